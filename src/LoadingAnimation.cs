using UnityEngine;

public class LoadingAnimation : MonoBehaviour
{
    // the logo beats until the next scene is loaded
    public void Animation()
    {
        LeanTween.scale(gameObject, new Vector3(1.2f, 1.2f, 1f), 0.4f).setEase(LeanTweenType.easeInOutExpo).setOnComplete(() =>
        {
            LeanTween.scale(gameObject, Vector3.one, 0.4f).setEase(LeanTweenType.easeInOutExpo).setOnComplete(Animation);
        });
    }
}
