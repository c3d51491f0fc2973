using UnityEngine;

public class TutorialUpgrade : MonoBehaviour
{
    // true while the upgrade tutorial runs on the map
    public static bool isTutorial;
}
