// Stand-in for LeanTween, the asset-store tweening library: the two tweens the scripts use, run on the
// engine stand-in's frames. The value moves evenly to its target and is set exactly at the end, then the
// completion action runs; ease and estimated time change nothing here.
using System;
using System.Collections;
using UnityEngine;

public enum LeanTweenType { easeInCubic, easeInOutExpo }

public class LTDescr
{
    Action onComplete;

    internal LTDescr(GameObject gameObject, float time, Action<float> apply) => Engine.StartCoroutine(gameObject, Run(time, apply));

    IEnumerator Run(float time, Action<float> apply)
    {
        double start = Engine.time;
        while (true)
        {
            float done = (float)Math.Min(1, (Engine.time - start) / time);
            apply(done);
            if (done >= 1) break;
            yield return null;
        }
        onComplete?.Invoke();
    }

    public LTDescr setEase(LeanTweenType ease) => this;
    public LTDescr setUseEstimatedTime(bool useEstimatedTime) => this;

    public LTDescr setOnComplete(Action action)
    {
        onComplete = action;
        return this;
    }
}

public static class LeanTween
{
    public static LTDescr moveLocalX(GameObject gameObject, float to, float time)
    {
        var t = gameObject.transform;
        float from = t.localPosition.x;
        return new LTDescr(gameObject, time, done => t.localPosition.x = from + (to - from) * done);
    }

    public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
    {
        var t = gameObject.transform;
        var from = t.localScale;
        return new LTDescr(gameObject, time, done => t.localScale = new Vector3(
            from.x + (to.x - from.x) * done, from.y + (to.y - from.y) * done, from.z + (to.z - from.z) * done));
    }
}
