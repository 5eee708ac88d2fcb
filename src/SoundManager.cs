using UnityEngine;

public class SoundManager : MonoBehaviour
{
    static SoundManager instance;

    public AudioClip mainBgm;
    // Chapter 8 plays level1BGM, so there is no level8BGM.
    public AudioClip level1BGM;
    public AudioClip level2BGM;
    public AudioClip level3BGM;
    public AudioClip level4BGM;
    public AudioClip level5BGM;
    public AudioClip level6BGM;
    public AudioClip level7BGM;
    public AudioClip level9BGM;

    public static SoundManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<SoundManager>();
            }
            return instance;
        }
    }

    /// <summary>
    /// Plays the clip as looping background music; a clip that is already playing goes on.
    /// </summary>
    public void Play_BGM(AudioClip clip)
    {
        AudioSource source = GetComponent<AudioSource>();

        if (source.clip != clip)
        {
            source.clip = clip;
            source.loop = true;
            source.Play();
        }
    }

    public void MutesAllSounds()
    {
        GetComponent<AudioSource>().mute = true;
    }

    public void UnmutesAllSounds()
    {
        GetComponent<AudioSource>().mute = false;
    }
}
