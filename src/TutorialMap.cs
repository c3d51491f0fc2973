using UnityEngine;

public class TutorialMap : MonoBehaviour
{
    public static TutorialMap instance;

    // the hint of each step, by step number
    public GameObject[] steps;

    void Awake()
    {
        instance = this;
    }

    public void SetStep(int step)
    {
        for (int i = 0; i < steps.Length; i++)
        {
            steps[i].SetActive(i == step);
        }
    }
}
