/*
 * Keeps one effects audio source and three clips reachable through the static instance;
 * PlayOneShot just forwards a clip to the given source.
 */
using UnityEngine;

public class SoundEngine : MonoBehaviour
{
    public static SoundEngine instance;
    public AudioSource _AUdioSourceSFX2;
    public AudioClip _soundStar1;
    public AudioClip _soundFix;
    public AudioClip _soundPutIBoard;

    void Awake()
    {
        instance = this;
    }

    public void PlayOneShot(AudioSource source, AudioClip clip)
    {
        source.PlayOneShot(clip);
    }
}
