using UnityEngine;

/// <summary>
/// Sits on "SoundEffectsAudioSource" and plays each game sound once on that object's AudioSource.
/// The clips are set in the inspector.
/// </summary>
public class SoundEffects : MonoBehaviour
{
    public AudioClip jumpClip;
    public AudioClip pickupObjectClip;
    public AudioClip winLevelClip;
    public AudioClip loseLevelClip;
    public AudioClip starClip;

    private AudioSource audioSource;

    private void Awake()
    {
        audioSource = GetComponent<AudioSource>();
    }

    public void PlayJumpMusic()
    {
        audioSource.PlayOneShot(jumpClip);
    }

    public void PlayPickupObjectMusic()
    {
        audioSource.PlayOneShot(pickupObjectClip);
    }

    public void PlayWinLeveltMusic()
    {
        audioSource.PlayOneShot(winLevelClip);
    }

    public void PlayLoseLevelMusic()
    {
        audioSource.PlayOneShot(loseLevelClip);
    }

    public void PlayStarSound()
    {
        audioSource.PlayOneShot(starClip);
    }
}
