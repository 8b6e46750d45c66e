using UnityEngine;

/// <summary>
/// Plays the music on BGM, the one-shot clips on oneshot, and leaves otherLoop to the scripts
/// that loop a sound.
/// </summary>
public class SoundManager : MonoBehaviour
{
    private static SoundManager instance;

    public AudioSource BGM, oneshot, otherLoop;

    public AudioClip bgm, gameName, letsStart, click, uiItemAppear, levelBtnPop, sparkles, beautifull, superb, wonderfull, tadaaaa, congratulations, faceWash, hairBrush, milkPuring, sugarDrop;
    public AudioClip dressupSceneBGM, dressupSceneEndBGM, coffeeSceneBGM, coffeeSceneEndBGM, scene2VoiceOver, scene2_1VoiceOver, scene6VoiceOver, scene6_2VoiceOver;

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

    public void Play_BGM(AudioClip clip)
    {
        BGM.clip = clip;
        BGM.loop = true;
        BGM.Play();
    }

    public void Play_OneShot(AudioClip clip)
    {
        oneshot.PlayOneShot(clip);
    }

    public void SetBGMVolume(float volume)
    {
        BGM.volume = volume;
    }

    public void MutesAllSounds()
    {
        SetMute(true);
    }

    public void UnmutesAllSounds()
    {
        SetMute(false);
    }

    void SetMute(bool mute)
    {
        BGM.mute = mute;
        oneshot.mute = mute;
        otherLoop.mute = mute;
    }
}
