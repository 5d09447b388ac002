using UnityEngine;

/// <summary>
/// Plays the game's sounds through the AudioSource beside it.
/// </summary>
public class SoundManager : MonoBehaviour
{
    public static SoundManager Instance;

    public AudioClip button;
    public AudioClip tick;
    public AudioClip unlock;
    public AudioClip banner;
    public AudioClip rewarded;

    AudioSource source;

    void Awake()
    {
        Instance = this;
        source = GetComponent<AudioSource>();
    }

    // Every caller plays a one-shot at full volume.
    public void PlaySound(AudioClip clip, bool oneShot, float volume)
    {
        source.PlayOneShot(clip, volume);
    }
}
