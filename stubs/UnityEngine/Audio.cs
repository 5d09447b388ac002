// Stand-in for the engine's audio, not rebuilt: a sound is one printed line with the volume heard.
namespace UnityEngine
{
    public class AudioClip : Object
    {
    }

    public class AudioListener : Behaviour
    {
        public static float volume = 1f;
    }

    public class AudioSource : Behaviour
    {
        // Heard at 0 when the main camera's listener is off.
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            AudioListener listener = Camera.main ? Camera.main.GetComponent<AudioListener>() : null;
            float heard = listener && listener.enabled ? AudioListener.volume * volumeScale : 0f;
            Debug.Log("Sound " + clip.name + " at volume " + heard);
        }
    }
}
