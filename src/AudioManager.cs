/*
 * Central audio player reached through the static Instance, which other scripts null-check before
 * use. Music plays on bgmSource, starting with startMusicClip looped on Start. Short sounds play
 * either on the shared sfxSource or on temporary copies of a prefab source placed at a world
 * position.
 */
using UnityEngine;
public class AudioManager : MonoBehaviour
{
    public static AudioManager Instance { get; private set; }
    public AudioSource bgmSource;
    public AudioSource sfxSource;
    public AudioClip startMusicClip;

    [SerializeField] private AudioSource soundFXObject;
    [SerializeField] private AudioSource soundFX3DObject;

    private void Awake()
    {
        // Only the first manager to wake becomes Instance. A later one is not destroyed but stays
        // unreachable, and OnDestroy clears Instance only for the registered one.
        if (Instance == null)
        {
            Instance = this;
        }
    }

    private void OnDestroy() //Initialize singleton in awake, destroy in onDestroy.
    {
        if (Instance == this)
            Instance = null;
    }

    private void Start()
    {
        PlayAudio(startMusicClip,true);
    }

    // Controls specific only to BGM..
    public void PlayAudio(AudioClip audioClip, bool isLoop)
    {
        if (audioClip != null)
        {
            bgmSource.clip = audioClip;
            bgmSource.loop = isLoop;
            bgmSource.Play();
        }
    }

    public void PlayAudioIfNoPlaying(AudioClip audioClip, bool isLoop)
    {
        if (audioClip != null)
        {
            // Compares clip names only, so a different asset with the same name, or the same clip
            // still assigned after it stopped, does not restart playback.
            if (bgmSource.clip == null || audioClip.name != bgmSource.clip.name)
            {
                bgmSource.clip = audioClip;
                bgmSource.loop = isLoop;
                bgmSource.Play();
            }
        }
    }

    // Controls specific only to SFX.
    public void PlayAudioShot(AudioClip audioClip)
    {
        sfxSource.PlayOneShot(audioClip);
    }

    public void PlaySoundFXClip(AudioClip audioClip, Vector3 position, float volume = 1f)
    {

        AudioSource audioSource = Instantiate(soundFXObject, position, Quaternion.identity);
        audioSource.PlayOneShot(audioClip);
        audioSource.volume = volume;

        float clipDuration = audioClip.length;

        // The copy is removed after the clip's length in seconds, so a 1.5 s clip destroys its
        // object 1.5 s later.
        Destroy(audioSource.gameObject, clipDuration);
    }
    public void PlaySoundFX3DClip(AudioClip audioClip, Vector3 position, float volume = 1f)
    {

        AudioSource audioSource = Instantiate(soundFX3DObject, position, Quaternion.identity);
        audioSource.PlayOneShot(audioClip);
        audioSource.volume = volume;

        float clipDuration = audioClip.length;

        Destroy(audioSource.gameObject, clipDuration);
    }

    // Manage BGM Playing
    public void StopAudio()
    {
        bgmSource.Stop();
        // Clearing the clip lets PlayAudioIfNoPlaying start any next clip, even one with the
        // previous name.
        bgmSource.clip = null;
        bgmSource.loop = false;
    }
}
