using UnityEngine;

public class SettingSoundMusic : MonoBehaviour
{
    // the sound volume chosen in the settings
    public static float volumSound = 1;
}
