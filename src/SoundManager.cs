/*
 * Plays one of four assigned clips as a one-shot through the AudioSource on its own object,
 * fetched in Awake, so that source must already be on the object when Awake runs. Awake also
 * stores the static instance.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    public static SoundManager instance;

    public AudioClip buttonClick, buyIAP, buttonClosed, buttonPlay;
    AudioSource audioSource;

    void Awake()
    {
        instance = this;
        audioSource = GetComponent<AudioSource>();
    }

    public void SoundButtonClick()
    {
        audioSource.PlayOneShot(buttonClick);
    }

    public void Sound_BuyIAP()
    {
        audioSource.PlayOneShot(buyIAP);
    }

    public void SoundButtonClosed()
    {
        audioSource.PlayOneShot(buttonClosed);
    }

    public void Sound_ButtonPlay()
    {
        audioSource.PlayOneShot(buttonPlay);
    }
}
