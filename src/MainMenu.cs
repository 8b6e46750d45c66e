/*
 * Runs the main menu. On start it may show an interstitial, restarts the background music, and
 * schedules the intro sounds and a rotating more apps icon. It also applies the saved sound and
 * effects flags to the sound button and audio sources. Button callbacks play a cue and then push
 * another menu, open a store page, or toggle sound.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class MainMenu : BaseMenu
{ 
	void Start()
	{
        // Settings are stored as the strings True and False. The interstitial shows only when
        // returning from the coffee scene with ads not removed, and the next one is loaded right
        // after.
        if (GameManager.Instance.previousState == GameManager.GameState.CoffeeScene && GameManager.Instance.gameStats.AdsRemoved == "False")
        {
            ConsoliAds.Instance.Show(5);
            ConsoliAds.Instance.LoadInterstitial(5);
        }
        SoundManager.Instance.otherLoop.Stop();
        SoundManager.Instance.Play_BGM(SoundManager.Instance.bgm);
        Invoke("PlayGameName", 0.5f);
        StartCoroutine(PlaySounds());
        // Starts after one second and moves to the next of the three icons every half second.
        InvokeRepeating("ChangeMoreAppsIcons", 1f, 0.5f);

        // Here the sound flag mutes only the music; effects follow the separate IsSfxOn flag.
        if (GameManager.Instance.gameStats.IsSoundOn == "True")
        {
            soundBtn.sprite = soundOnSprite;
            SoundManager.Instance.BGM.mute = false;
        }
        else
        {
            soundBtn.sprite = soundOffSprite;
            SoundManager.Instance.BGM.mute = true;
        }
        if (GameManager.Instance.gameStats.IsSfxOn == "True")
        {
            SoundManager.Instance.oneshot.mute = false;
            SoundManager.Instance.otherLoop.mute = false;
        }
        else
        {
            SoundManager.Instance.oneshot.mute = true;
            SoundManager.Instance.otherLoop.mute = true;
        }
    }

    void Update()
    {
    }

    public void PlayBtnCallBack()
    {
        SoundManager.Instance.Play_OneShot(SoundManager.Instance.letsStart);
        // The 1.5 second delay lets the start cue play before the story line menu is pushed.
        Invoke("PushStoryLine", 1.5f);
    }

    void PushStoryLine()
    {
        MenuManager.Instance.PushMenu(GameManager.GameState.StoryLineScreen);
    }

    void PlayGameName()
    {
        SoundManager.Instance.Play_OneShot(SoundManager.Instance.gameName);
    }

    public void RateUsBtnCallBack()
    {
        SoundManager.Instance.Play_OneShot(SoundManager.Instance.click);
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.examplestudio.dressup.story");
    }

    public void StoreBtnCallBack()
    {
        SoundManager.Instance.Play_OneShot(SoundManager.Instance.click);
        MenuManager.Instance.PushMenu(GameManager.GameState.Store);
    }

    IEnumerator PlaySounds()
    {
        // Plays four appear cues at 3.0, 3.3, 3.6 and 3.9 seconds after start.
        yield return new WaitForSeconds(3f);
        SoundManager.Instance.Play_OneShot(SoundManager.Instance.uiItemAppear);
        yield return new WaitForSeconds(0.3f);
        SoundManager.Instance.Play_OneShot(SoundManager.Instance.uiItemAppear);
        yield return new WaitForSeconds(0.3f);
        SoundManager.Instance.Play_OneShot(SoundManager.Instance.uiItemAppear);
        yield return new WaitForSeconds(0.3f);
        SoundManager.Instance.Play_OneShot(SoundManager.Instance.uiItemAppear);
    }

    public GameObject moreAppsIcon1, moreAppsIcon2, moreAppsIcon3;

    void ChangeMoreAppsIcons()
    {
        // Shows icons 1, 2 and 3 in turn; if none is active, the else branch starts the cycle at
        // icon 1.
        if(moreAppsIcon1.activeInHierarchy)
        {
            moreAppsIcon1.SetActive(false);
            moreAppsIcon2.SetActive(true);
        }
        else if(moreAppsIcon2.activeInHierarchy)
        {
            moreAppsIcon2.SetActive(false);
            moreAppsIcon3.SetActive(true);
        }
        else
        {
            moreAppsIcon3.SetActive(false);
            moreAppsIcon1.SetActive(true);
        }
    }

    public void MoreAppsBtnCallBack()
    {
        Application.OpenURL("https://play.google.com/store/apps/developer?id=Example+Studio");
    }
    public Image soundBtn;
    public Sprite soundOnSprite, soundOffSprite;

    public void SoundBtnCallBack()
    {
        // The toggle reads the current sprite rather than the stored flag, and Start keeps the two
        // in step. Only IsSoundOn is written, although all sounds are muted or unmuted.
        if (soundBtn.sprite == soundOffSprite)
        {
            soundBtn.sprite = soundOnSprite;
            SoundManager.Instance.UnmutesAllSounds();
            GameManager.Instance.gameStats.IsSoundOn = "True";
        }
        else
        {
            soundBtn.sprite = soundOffSprite;
            SoundManager.Instance.MutesAllSounds();
            GameManager.Instance.gameStats.IsSoundOn = "False";
        }
    }
}
