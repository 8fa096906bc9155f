using UnityEngine;

// There is no audio device: the clips are only logged.
public static class SoundFxManager
{
    public static void PlayUI(AudioClip clip, bool loop = false, float volume = 1f)
    {
        Debug.Log("[Sound] PlayUI " + (clip != null ? clip.name : "none") + (loop ? " loop" : "") + " volume " + volume);
    }
}
