/*
 * Runs the coffee-making level. It shows a start popup with typed text and a voice-over, then a
 * making panel where the player picks a colour, cream, pattern, sticker and straw from sub bars
 * and drags milk and sugar in, then a gift popup and an end panel with links out. Each of the five
 * picker callbacks, and the drop handler in CoffeeSceneItems, sets one of seven done flags and
 * then calls CheckIfEverythingDone, which reveals the finish button once all seven are true. Steps
 * are chained with Invoke delays, so the timing between popup, panel, hints and end panel lives in
 * those calls. Locked items are opened through ads, and a rewarded-video event hides the lock that
 * asked for it.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoffeeScene : BaseMenu
{
    /// <summary>
    /// Filled by the Instance getter on first read and reused afterwards.
    /// </summary>
    private static CoffeeScene instance;

    //Refrences
    public Image mainCoffee1Colour, mainCoffee1Cream, mainCoffee1Pattern, mainCoffee1Sticker, mainCoffee1Straw, mainCoffee2Colour, mainCoffee2Cream, mainCoffee2Pattern, mainCoffee2Sticker, mainCoffee2Straw;

    public TransitionMove coffeeMakingPanel;
    /// <summary>
    /// Preview layers on the making panel. Each picker sets one of these, plus the matching
    /// mainCoffee1 and mainCoffee2 layer, to the same sprite, so all three stay in step.
    /// </summary>
    public Image colour, cream, pattern, sticker, straw;

    public GameObject subBarDoneBtn, mainBar;
    /// <summary>
    /// One sub bar per picker category. MainBarBtnsCallBack indexes this directly, so each main bar
    /// button's index must be below its length.
    /// </summary>
    public GameObject[] subBars;

    /// <summary>
    /// Each array is read with the picker button's index, which must be below that array's length.
    /// </summary>
    public Sprite[] colourSprites, creamSprites, patternSprites, stickerSprites, strawSprites;

    public GameObject milkBottlePouring, handMilk, handSugar;
    public GameObject coffeeDoneBtn;

    /// <summary>
    /// Five flags are set by the picker callbacks, and milk and sugar are set by CoffeeSceneItems
    /// on the drop trigger. Nothing in this class clears them, so a finished category stays done.
    /// </summary>
    public bool  isColourDone, isCreamDone, isPatternDone, isStickerDone, isStrawDone, isMilkDone, isSugarDone;

    public TransitionMove startPopup;
    public string startPopupText;
    public UITextTypeWriter textWriter;

    public GameObject giftPopUp, openGiftBox, closeGiftBox;
    public GameObject[] gifts;

    public GameObject levelCompleteBtn, endPanel;

    public UITextTypeWriter endTextLabel;
    public string endText;

    /// <summary>
    /// lockBtns[0] is the main-item lock that MainItemLockBtnCallBack hides. Start hides every
    /// entry when ads are removed.
    /// </summary>
    public GameObject[] lockBtns;
    /// <summary>
    /// Parent of the last sub-item lock that requested a rewarded video. RewardUser hides it.
    /// </summary>
    public GameObject lockBtnClicked;

    /// <summary>
    /// Lazily finds the first loaded CoffeeScene. Unity's overloaded == treats a destroyed object
    /// as null, so after a reload the getter searches again instead of returning the destroyed one.
    /// </summary>
    public static CoffeeScene Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<CoffeeScene>();
            }
            return instance;
        }
    }


    // Use this for initialization
    void Start()
    {
        // Invoke finds the method by its name string, so renaming ShowStartPopup without changing
        // this string silently stops the popup. The text starts typing at once, while the popup
        // slides in 0.2 s later.
        Invoke("ShowStartPopup", 0.2f);
        textWriter.StartTyping(startPopupText);
        giftPopUp.SetActive(false);
        SoundManager.Instance.Play_BGM(SoundManager.Instance.coffeeSceneBGM);

        // Any stored value other than exactly "False" counts as ads removed and hides every lock
        // button.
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
        // Subscribed only while enabled, so a rewarded video that finishes while this object is
        // inactive unlocks nothing.
        ConsoliAds.onRewardedVideoAdShownEvent += RewardUser;
    }
    void OnDisable()
    {
        ConsoliAds.onRewardedVideoAdShownEvent -= RewardUser;
    }

    void ShowStartPopup()
    {
        // The BGM is halved under the voice-over, and StartPopupCrossBtnCallBack restores it to
        // full.
        SoundManager.Instance.SetBGMVolume(0.5f);
        SoundManager.Instance.Play_OneShot(SoundManager.Instance.scene6VoiceOver);
        startPopup.playForward();
    }

    public void StartPopupCrossBtnCallBack()
    {
        SoundManager.Instance.SetBGMVolume(1.0f);
        SoundManager.Instance.Play_OneShot(SoundManager.Instance.click);
        startPopup.playReverse();
        // The 1 s delay lets the popup's reverse transition play before the panel enters. Added to
        // the 0.5 s in StartCoffeeMakingScene, the milk hint appears 1.5 s after the close click.
        Invoke("StartCoffeeMakingScene", 1f);
    }

    void StartCoffeeMakingScene()
    {
        coffeeMakingPanel.playForward();
        // Only the milk hint is shown now. The sugar hint follows the milk pour in DisableMilk.
        Invoke("PlayMilkHandTransition", 0.5f);
    }

    void PlayMilkHandTransition()
    {
        handMilk.SetActive(true);
    }

    // Update is called once per frame
    void Update()
    {


    }

    /// <summary>
    /// DisableAllBars runs first, so only the chosen sub bar ends up active while the main bar is
    /// hidden.
    /// </summary>
    public void MainBarBtnsCallBack(int index)
    {
        DisableAllBars();
        subBars[index].SetActive(true);
        subBarDoneBtn.SetActive(true);
        mainBar.SetActive(false);
    }

    public void SubColourBtnCallBack(int index)
    {
        GameManager.Instance.taskCompleteParticle.Play();
        // The int overload excludes the upper bound, so the value is 1, 2 or 3, and each praise
        // clip has equal odds.
        int randomNo = Random.Range(1, 4);
        switch (randomNo)
        {
            case 1:
                SoundManager.Instance.Play_OneShot(SoundManager.Instance.beautifull);
                break;
            case 2:
                SoundManager.Instance.Play_OneShot(SoundManager.Instance.superb);
                break;
            case 3:
                SoundManager.Instance.Play_OneShot(SoundManager.Instance.wonderfull);
                break;
            default:
                break;
        }
        isColourDone = true;
        // The check only reads flags, so calling it before the sprite updates changes nothing.
        // Picking again only replaces the sprite.
        CoffeeScene.Instance.CheckIfEverythingDone();
        colour.sprite = colourSprites[index];
        mainCoffee1Colour.sprite = colourSprites[index];
        mainCoffee2Colour.sprite = colourSprites[index];

        // activeInHierarchy is also false when a parent is inactive, while SetActive(true) sets
        // only this object's own flag.
        if (!colour.gameObject.activeInHierarchy)
        {
            colour.gameObject.SetActive(true);
        }
    }
    /// <summary>
    /// Same praise sound, flag, check and three-image update as the colour picker, applied to the
    /// cream layer.
    /// </summary>
    public void SubCreamBtnCallBack(int index)
    {
        GameManager.Instance.taskCompleteParticle.Play();
        int randomNo = Random.Range(1, 4);
        switch (randomNo)
        {
            case 1:
                SoundManager.Instance.Play_OneShot(SoundManager.Instance.beautifull);
                break;
            case 2:
                SoundManager.Instance.Play_OneShot(SoundManager.Instance.superb);
                break;
            case 3:
                SoundManager.Instance.Play_OneShot(SoundManager.Instance.wonderfull);
                break;
            default:
                break;
        }
        isCreamDone = true;
        CoffeeScene.Instance.CheckIfEverythingDone();
        cream.sprite = creamSprites[index];
        mainCoffee1Cream.sprite = creamSprites[index];
        mainCoffee2Cream.sprite = creamSprites[index];

        if (!cream.gameObject.activeInHierarchy)
        {
            cream.gameObject.SetActive(true);
        }
    }
    /// <summary>
    /// Same flow as the colour picker, for the pattern layer.
    /// </summary>
    public void SubPatternBtnCallBack(int index)
    {
        GameManager.Instance.taskCompleteParticle.Play();
        int randomNo = Random.Range(1, 4);
        switch (randomNo)
        {
            case 1:
                SoundManager.Instance.Play_OneShot(SoundManager.Instance.beautifull);
                break;
            case 2:
                SoundManager.Instance.Play_OneShot(SoundManager.Instance.superb);
                break;
            case 3:
                SoundManager.Instance.Play_OneShot(SoundManager.Instance.wonderfull);
                break;
            default:
                break;
        }
        isPatternDone = true;
        CoffeeScene.Instance.CheckIfEverythingDone();
        pattern.sprite = patternSprites[index];
        mainCoffee1Pattern.sprite = patternSprites[index];
        mainCoffee2Pattern.sprite = patternSprites[index];

        if (!pattern.gameObject.activeInHierarchy)
        {
            pattern.gameObject.SetActive(true);
        }
    }
    /// <summary>
    /// Same flow as the colour picker, for the sticker layer.
    /// </summary>
    public void SubStickerBtnCallBack(int index)
    {
        GameManager.Instance.taskCompleteParticle.Play();
        int randomNo = Random.Range(1, 4);
        switch (randomNo)
        {
            case 1:
                SoundManager.Instance.Play_OneShot(SoundManager.Instance.beautifull);
                break;
            case 2:
                SoundManager.Instance.Play_OneShot(SoundManager.Instance.superb);
                break;
            case 3:
                SoundManager.Instance.Play_OneShot(SoundManager.Instance.wonderfull);
                break;
            default:
                break;
        }
        isStickerDone = true;
        CoffeeScene.Instance.CheckIfEverythingDone();
        sticker.sprite = stickerSprites[index];
        mainCoffee1Sticker.sprite = stickerSprites[index];
        mainCoffee2Sticker.sprite = stickerSprites[index];

        if (!sticker.gameObject.activeInHierarchy)
        {
            sticker.gameObject.SetActive(true);
        }
    }
    /// <summary>
    /// Same flow as the colour picker, for the straw layer.
    /// </summary>
    public void SubStrawBtnCallBack(int index)
    {
        GameManager.Instance.taskCompleteParticle.Play();
        int randomNo = Random.Range(1, 4);
        switch (randomNo)
        {
            case 1:
                SoundManager.Instance.Play_OneShot(SoundManager.Instance.beautifull);
                break;
            case 2:
                SoundManager.Instance.Play_OneShot(SoundManager.Instance.superb);
                break;
            case 3:
                SoundManager.Instance.Play_OneShot(SoundManager.Instance.wonderfull);
                break;
            default:
                break;
        }
        isStrawDone = true;
        CoffeeScene.Instance.CheckIfEverythingDone();
        straw.sprite = strawSprites[index];
        mainCoffee1Straw.sprite = strawSprites[index];
        mainCoffee2Straw.sprite = strawSprites[index];

        if (!straw.gameObject.activeInHierarchy)
        {
            straw.gameObject.SetActive(true);
        }
    }
    /// <summary>
    /// Returns from a sub bar to the main bar and hides the done button until another category is
    /// opened.
    /// </summary>
    public void SubBarDoneBtnCallBack()
    {
        SoundManager.Instance.Play_OneShot(SoundManager.Instance.click);
        DisableAllBars();
        mainBar.SetActive(true);
        subBarDoneBtn.SetActive(false);
    }

    void DisableAllBars()
    {
        foreach (var item in subBars)
        {
            item.SetActive(false);
            // Each bar is left at zero scale as well as inactive, so reactivating it in
            // MainBarBtnsCallBack shows it at zero scale until its scale is changed.
            item.transform.localScale = Vector3.zero;
        }

    }

    /// <summary>
    /// The pour runs for 3 s before DisableMilk continues the sequence.
    /// </summary>
    public void PlayMilkPouringAnimation()
    {
        milkBottlePouring.SetActive(true);
        // Called by CoffeeSceneItems right after the milk bottle reaches the drop collider and
        // deactivates itself.
        Invoke("DisableMilk", 3f);

    }

    void DisableMilk()
    {
        // Hides the bottle's first child and then plays the bottle's own TransitionMove, so the
        // child order in the hierarchy decides which object disappears.
        milkBottlePouring.transform.GetChild(0).gameObject.SetActive(false);
        milkBottlePouring.GetComponent<TransitionMove>().playForward();
        handSugar.SetActive(true);
    }

    public void CoffeeDoneBtnCallBack()
    {
        SoundManager.Instance.Play_OneShot(SoundManager.Instance.click);
        // Both cups show their colour layer as the panel slides out, and the end panel follows 7 s
        // later through ShowGamesIcons.
        coffeeMakingPanel.playReverse();
        mainCoffee1Colour.gameObject.SetActive(true);
        mainCoffee2Colour.gameObject.SetActive(true);
        Invoke("ShowGamesIcons", 7f);
    }

    public void CheckIfEverythingDone()
    {
        // All seven flags must be true. Every setter calls this, so the button appears on
        // whichever step finishes last, and nothing here hides it again.
        if (isMilkDone && isSugarDone && isColourDone && isCreamDone && isStickerDone && isPatternDone && isStrawDone)
        {
            coffeeDoneBtn.SetActive(true);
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
        // Range(0, 4) yields 0 to 3, so gifts must hold at least four entries. A new pick is made
        // on each click.
        int index = Random.Range(0, 4);
        openGiftBox.SetActive(true);
        closeGiftBox.SetActive(false);
        gifts[index].SetActive(true);
        // After 3 s the popup closes and the end BGM starts.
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
        SoundManager.Instance.Play_BGM(SoundManager.Instance.coffeeSceneEndBGM);
    }

    void ShowGamesIcons()
    {
        endPanel.SetActive(true);
        // This call and the one in CloseGiftPopUp both select the same end track.
        SoundManager.Instance.Play_BGM(SoundManager.Instance.coffeeSceneEndBGM);
        SoundManager.Instance.SetBGMVolume(0.5f);
        SoundManager.Instance.Play_OneShot(SoundManager.Instance.scene6_2VoiceOver);
        endTextLabel.StartTyping(endText);
    }

    /// <summary>
    /// Each game button plays the click and then opens a fixed store page through
    /// Application.OpenURL, which hands off to an outside app.
    /// </summary>
    public void Game1BtnCallBack()
    {
		SoundManager.Instance.Play_OneShot (SoundManager.Instance.click);
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.rallenor.newneighbor.love.mystery");
    }

    public void Game2BtnCallBack()
    {
		SoundManager.Instance.Play_OneShot (SoundManager.Instance.click);
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.rallenor.high.school.secret.admirer");
    }

    public void Game3BtnCallBack()
    {
		SoundManager.Instance.Play_OneShot (SoundManager.Instance.click);
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.rallenor.high.school.mystery.breakup");
    }

    public void HomeBtnCallBack()
    {
        SoundManager.Instance.Play_OneShot(SoundManager.Instance.click);
        // Asks MenuManager to switch to the main menu state.
        MenuManager.Instance.PushMenu(GameManager.GameState.MainMenu);
    }

    public void MainItemLockBtnCallBack()
    {
        // The lock is hidden before the interstitial is shown, so the main item stays open
        // whatever the ad does. The next interstitial is loaded straight after.
        lockBtns[0].SetActive(false);
        ConsoliAds.Instance.Show(1);
        ConsoliAds.Instance.LoadInterstitial(1);
    }
    public void SubItemsLockBtnCallBack(Transform sender)
    {
        // The stored parent is what RewardUser hides when the rewarded-video event fires. A second
        // lock click before that event replaces it.
        lockBtnClicked = sender.parent.gameObject;
        ConsoliAds.Instance.ShowRewardedVideo(6);
        ConsoliAds.Instance.LoadRewarded(6);
    }
    void RewardUser()
    {
        lockBtnClicked.SetActive(false);
    }
}
