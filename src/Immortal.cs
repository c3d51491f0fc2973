/*
 * Keeps one object alive across scene loads, records itself in the static instance, and switches
 * the mixer's "isSound" parameter between 0 and -80, resetting it to 0 on every enable.
 */
using UnityEngine;
using UnityEngine.Audio;

public class Immortal : MonoBehaviour
{
    [SerializeField]
    private AudioMixer _audioMixed;

    private float unmute = 0f;
    private float mute = -80f;

    private string sound = "isSound";


    public static Immortal instance = null;
    void OnEnable()
    {
        _audioMixed.SetFloat(sound, unmute);
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void MuteSound()
    {

        _audioMixed.SetFloat(sound, mute);
    }

    public void UnmuteSound()
    {
        _audioMixed.SetFloat(sound, unmute);
    }



}
