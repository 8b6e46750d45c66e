/*
 * Runs the dress-up level. After a start popup, a side bar and main grid appear, and each main
 * item opens a sub grid of coats, shoes or umbrellas whose buttons swap sprites on the character.
 * itemToDrag holds the current step, and GridDoneBtnCallBack advances it from Dress to Umbrella to
 * Shoes, closing the open sub grid and showing the next hint hand, until a final press shows the
 * level-complete button. A gift popup then leads to an end screen and, 6 s later, to the map with
 * level 3's lock flag cleared. Locked items are opened through ads, with a rewarded-video event
 * hiding the requesting lock.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DressUp : BaseMenu
{
    private static DressUp instance;

    public enum ItemToDrag
    {
        FaceRemover, Comb, Dress, Umbrella, Shoes
    };

    /// <summary>
    /// Public, so the starting step is set in the Inspector. GridDoneBtnCallBack only moves forward
    /// from Dress or Umbrella.
    /// </summary>
    public ItemToDrag itemToDrag;

    public Image makeupRemover;

    public Sprite cotton, removerBottle;

    public TransitionScale sideBar;

    public GameObject progressBar;
    public Image frontProgressBar;

    /// <summary>
    /// Indexed directly: gridItems[3] is enabled for the umbrella step and gridItems[4] by the main
    /// lock button, so the array needs at least five entries.
    /// </summary>
    public InteractableItem[] gridItems;

    public TransitionMove[] gridItemTransitions;
    /// <summary>
    /// One set of scale transitions per sub grid. The Show methods play a set forward, and
    /// GridDoneBtnCallBack reverses the set for the step it closes.
    /// </summary>
    public TransitionScale[] gridSubItemShoesTransitions, gridISubtemCoatsTransitions, gridSubItemUmbrellaTransitions;

    public Sprite[] coatImages, shoesImages, umbrellaImages;

    public GameObject dress, dress_Changed, face, face_Changed, hair, hair_Changed, umbrella, shoes, shoes_Changed;

    /// <summary>
    /// hands[0] is shown after the start popup, hands[3] for the umbrella step and hands[4] for
    /// shoes.
    /// </summary>
    public TransitionMove[] hands;

    public TransitionMove startPopup;
    public string startPopupText;
    public UITextTypeWriter textWriter;

    public GameObject giftPopUp, openGiftBox, closeGiftBox;
    public GameObject[] gifts;

    public GameObject levelCompleteBtn;

    public GameObject gridDoneBtn;

    public GameObject endScreen;
    public UITextTypeWriter endScreentext;
    public string endText;

    public GameObject[] lockBtns;
    public GameObject lockBtnClicked;

    /// <summary>
    /// Lazily finds the first loaded DressUp and searches again once the cached one has been
    /// destroyed.
    /// </summary>
    public static DressUp Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<DressUp>();
            }
            return instance;
        }
    }


    // Use this for initialization
    void Start()
    {
        Invoke("ShowStartPopup", 0.2f);
        textWriter.StartTyping(startPopupText);
        giftPopUp.SetActive(false);
        SoundManager.Instance.Play_BGM(SoundManager.Instance.dressupSceneBGM);

        // Any stored value other than exactly "False" hides every lock button.
        if (GameManager.Instance.gameStats.AdsRemoved != "False")
        {
            foreach (GameObject item in lockBtns)
            {
                item.SetActive(false);
            }
        }

    }

    void OnEnable()
    {
        ConsoliAds.onRewardedVideoAdShownEvent += RewardUser;
    }
    void OnDisable()
    {
        ConsoliAds.onRewardedVideoAdShownEvent -= RewardUser;
    }

    void ShowStartPopup()
    {
        SoundManager.Instance.SetBGMVolume(0.5f);
        SoundManager.Instance.Play_OneShot(SoundManager.Instance.scene2VoiceOver);
        startPopup.playForward();
    }

    public void StartPopupCrossBtnCallBack()
    {
        SoundManager.Instance.SetBGMVolume(1.0f);
        SoundManager.Instance.Play_OneShot(SoundManager.Instance.click);
        startPopup.playReverse();
        // Closing the popup shows the first hint hand and brings in the side bar and grid in the
        // same frame, with no delay.
        hands[0].gameObject.SetActive(true);
        PlaySideBarAnimation();
    }

    // Update is called once per frame
    void Update()
    {

    }

    void PlaySideBarAnimation()
    {
        // The coroutine waits 0.2 s before its first pop, so the click below sounds first.
        StartCoroutine(PlaySounds());

        SoundManager.Instance.Play_OneShot(SoundManager.Instance.click);
        sideBar.playForward();

        foreach (TransitionMove item in gridItemTransitions)
        {
            item.playForward();
        }
    }

    public void LevelCompleteBtnCallBack()
    {
        SoundManager.Instance.Play_OneShot(SoundManager.Instance.click);
        ShowGiftBox();
    }

    public void GiftButtonClicked()
    {
        SoundManager.Instance.Play_OneShot(SoundManager.Instance.tadaaaa);
        // Yields 0 to 3, so gifts needs four or more entries.
        int index = Random.Range(0, 4);
        openGiftBox.SetActive(true);
        closeGiftBox.SetActive(false);
        gifts[index].SetActive(true);
        Invoke("CloseGiftPopUp", 3f);
    }

    void ShowGiftBox()
    {
        giftPopUp.SetActive(true);
        SoundManager.Instance.Play_OneShot(SoundManager.Instance.congratulations);
    }

    void CloseGiftPopUp()
    {
        giftPopUp.SetActive(false);
        endScreen.SetActive(true);
        endScreentext.StartTyping(endText);
        SoundManager.Instance.Play_BGM(SoundManager.Instance.dressupSceneEndBGM);
        SoundManager.Instance.SetBGMVolume(0.5f);
        SoundManager.Instance.Play_OneShot(SoundManager.Instance.scene2_1VoiceOver);
        // Together with the 3 s gift delay, the map opens 9 s after the gift is clicked.
        Invoke("GoToMap", 6f);
    }
    void GoToMap()
    {
        SoundManager.Instance.SetBGMVolume(1.0f);
        // Stored as the string "False", the same string form that is checked for AdsRemoved.
        GameManager.Instance.gameStats.IsLevel3locked = "False";
        MenuManager.Instance.PushMenu(GameManager.GameState.MapScreen);
    }

    #region Grids
    public void ShowSubGridShoes()
    {
        StartCoroutine(PlaySounds());

        // Hides the main grid before the shoes sub grid scales in. The done button lets
        // GridDoneBtnCallBack reverse this.
        foreach (TransitionMove item in gridItemTransitions)
        {
            item.playReverse();
        }

        foreach (TransitionScale item in gridSubItemShoesTransitions)
        {
            item.playForward();
        }
       
        gridDoneBtn.SetActive(true);
    }
    public void ShowSubGridCoats()
    {
        StartCoroutine(PlaySounds());

        foreach (TransitionMove item in gridItemTransitions)
        {
            item.playReverse();
        }

        foreach (TransitionScale item in gridISubtemCoatsTransitions)
        {
            item.playForward();
        }

        gridDoneBtn.SetActive(true);
    }

    public void ShowSubGridUmbrella()
    {
        StartCoroutine(PlaySounds());

        foreach (TransitionMove item in gridItemTransitions)
        {
            item.playReverse();
        }

        foreach (TransitionScale item in gridSubItemUmbrellaTransitions)
        {
            item.playForward();
        }
        gridDoneBtn.SetActive(true);
    }
    public void SubCoatsBtnCallBack(int index)
    {

        // Unlike the shoes picker, this leaves the original dress object as it is and only shows
        // dress_Changed.
        dress_Changed.GetComponent<Image>().sprite = coatImages[index];
        SoundManager.Instance.Play_OneShot(SoundManager.Instance.sparkles);
        GameManager.Instance.taskCompleteParticle.Play();
        dress_Changed.SetActive(true);
    }
    public void SubShoesBtnCallBack(int index)
    {
        shoes_Changed.GetComponent<Image>().sprite = shoesImages[index];
        SoundManager.Instance.Play_OneShot(SoundManager.Instance.sparkles);
        GameManager.Instance.taskCompleteParticle.Play();
        // The original shoes are hidden before the changed pair is shown.
        shoes.SetActive(false);
        shoes_Changed.SetActive(true);
    }
    public void SubUmbrellaBtnCallBack(int index)
    {
        // Reached through Instance, which is this object while it is the only DressUp loaded.
        Instance.umbrella.GetComponent<Image>().sprite = umbrellaImages[index];
        SoundManager.Instance.Play_OneShot(SoundManager.Instance.sparkles);
        GameManager.Instance.taskCompleteParticle.Play();
        Instance.umbrella.SetActive(true);
    }

    /// <summary>
    /// Steps run Dress, then Umbrella (hands[3], gridItems[3]), then Shoes (hands[4]). Any other
    /// state, FaceRemover and Comb included, closes the shoes grid and shows level complete.
    /// </summary>
    public void GridDoneBtnCallBack()
    {
        StartCoroutine(PlaySounds());
        if (itemToDrag == ItemToDrag.Dress)
        {
            itemToDrag = ItemToDrag.Umbrella;
            hands[3].gameObject.SetActive(true);
            // Enables the umbrella grid item's InteractableItem for the coming step.
            gridItems[3].enabled = true;
            gridDoneBtn.SetActive(false);
            foreach (TransitionMove item in gridItemTransitions)
            {
                item.playForward();
            }
            // Closes the coats sub grid, the one opened during the Dress step.
            foreach (TransitionScale item in gridISubtemCoatsTransitions)
            {
                item.playReverse();
            }
        }
        else if (itemToDrag == ItemToDrag.Umbrella)
        {
            // Writes through Instance rather than this; with a single DressUp in the scene, both
            // refer to the same object.
            Instance.itemToDrag = ItemToDrag.Shoes;
            Instance.hands[4].gameObject.SetActive(true);
            gridDoneBtn.SetActive(false);

            foreach (TransitionMove item in gridItemTransitions)
            {
                item.playForward();
            }

            foreach (TransitionScale item in gridSubItemUmbrellaTransitions)
            {
                item.playReverse();
            }

        }
        else
        {
            gridDoneBtn.SetActive(false);

            foreach (TransitionMove item in gridItemTransitions)
            {
                item.playForward();
            }

            foreach (TransitionScale item in gridSubItemShoesTransitions)
            {
                item.playReverse();
            }

            // The final press also reverses the shoes sub grid, and the level-complete button then
            // starts the gift flow.
            levelCompleteBtn.SetActive(true);
        }
    }
    #endregion

    /// <summary>
    /// Plays five pops 0.2 s apart, at 0.2, 0.4, 0.6, 0.8 and 1.0 s after start. Each call starts
    /// its own coroutine, so quick repeated presses overlap their pops.
    /// </summary>
    IEnumerator PlaySounds()
    {
        yield return new WaitForSeconds(0.2f);
        SoundManager.Instance.Play_OneShot(SoundManager.Instance.levelBtnPop);

        yield return new WaitForSeconds(0.2f);
        SoundManager.Instance.Play_OneShot(SoundManager.Instance.levelBtnPop);

        yield return new WaitForSeconds(0.2f);
        SoundManager.Instance.Play_OneShot(SoundManager.Instance.levelBtnPop);

        yield return new WaitForSeconds(0.2f);
        SoundManager.Instance.Play_OneShot(SoundManager.Instance.levelBtnPop);

        yield return new WaitForSeconds(0.2f);
        SoundManager.Instance.Play_OneShot(SoundManager.Instance.levelBtnPop);

    }


    public void MainItemLockBtnCallBack()
    {
        lockBtns[0].SetActive(false);
        // Unlocking the main item also enables gridItems[4] at once, before the interstitial is
        // shown.
        Instance.gridItems[4].enabled = true;
        ConsoliAds.Instance.Show(1);
        ConsoliAds.Instance.LoadInterstitial(1);
    }
    public void SubItemsLockBtnCallBack(Transform sender)
    {
        // RewardUser hides the parent stored here when the rewarded-video event fires.
        lockBtnClicked = sender.parent.gameObject;
        ConsoliAds.Instance.ShowRewardedVideo(6);
        ConsoliAds.Instance.LoadRewarded(6);
    }
    void RewardUser()
    {
        lockBtnClicked.SetActive(false);
    }
}
