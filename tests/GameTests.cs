/*
 * Runs the game's main menu and its two levels through scripted input, then checks the results in
 * scene objects, game stats and console text. Before each test the constructor points the console
 * at a private writer and loads the scene. Play feeds command strings one by one to Host.Do and
 * returns only what those commands wrote. Shown, Sprite, OpenMenu and Stats read state back, and
 * OpenDressUp and OpenCoffee replay the opening steps many level tests share. Checks match console
 * lines by prefixes such as "sound:", "ad:" and "particles:", so the order of commands and the
 * waits between them decide what each check sees.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

// The engine stand-in keeps its scene in static state.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test loads the example's scene and plays the lines that a user types.
/// </summary>
public class GameTests
{
    /// <summary>
    /// Holds everything written to the console. xUnit makes a new instance of the class for each
    /// test, so each test starts with an empty writer.
    /// </summary>
    readonly StringWriter output = new StringWriter();

    /// <summary>
    /// Runs before every test. The console must be redirected before Host.Load, so that text
    /// written while the scene loads, such as the main menu's first music line, lands in output.
    /// </summary>
    public GameTests()
    {
        Console.SetOut(output);
        Host.Load();
    }

    string Play(params string[] lines)
    {
        // Clearing the builder, rather than making a new writer, keeps Console pointed at the same
        // object. It drops text from the constructor or from earlier Play calls, so the returned
        // string holds only this call's lines.
        output.GetStringBuilder().Clear();
        foreach (string line in lines)
        {
            // Commands run in order on shared scene state. Timed effects only show after a "wait"
            // line, so removing or shortening a wait changes which later checks pass.
            Host.Do(line);
        }
        return output.ToString();
    }

    static bool Shown(string name)
    {
        // activeInHierarchy is false when the object or any of its parents is inactive, so this
        // checks whether the object is active in the scene tree, not just its own flag.
        return Host.Find(name).activeInHierarchy;
    }

    static string Sprite(string name)
    {
        // Returns the sprite's name, which tests compare with names such as "soundOnSprite". It
        // throws if the object has no Image or the Image has no sprite.
        return Host.Find(name).GetComponent<Image>().sprite.name;
    }

    static BaseMenu OpenMenu
    {
        // Finds an active BaseMenu in the scene, which the tests treat as the menu on screen. If
        // several are active, this code does not decide which one comes back.
        get { return Object.FindObjectOfType<BaseMenu>(); }
    }

    static GameManager.GameStats Stats
    {
        // The stats hold their flags as the strings "True" and "False", and the tests both set and
        // read them in that form.
        get { return GameManager.Instance.gameStats; }
    }

    void OpenDressUp()
    {
        // Opens the dress-up level, waits out the start popup, closes it and waits again, so the
        // grid and the first hint are ready.
        Play("tap MenuManager.PushMenu DressUp", "wait 1", "tap DressUp.StartPopupCrossBtnCallBack", "wait 1");
    }

    void OpenCoffee()
    {
        // The final 1.5-second wait goes past the 1.4 to 1.5 seconds the milk hint needs to appear
        // after the popup closes.
        Play("tap MenuManager.PushMenu CoffeeScene", "wait 1", "tap CoffeeScene.StartPopupCrossBtnCallBack", "wait 1.5");
    }

    [Fact]
    public void MainMenuOpensWithMusicSoundButtonIconsAndInterstitialOnlyFromCoffee()
    {
        // Reads output directly instead of through Play, because the background music starts while
        // the constructor loads the scene.
        Assert.Contains("sound: BGM plays bgm", output.ToString());
        Assert.Equal("soundOnSprite", Sprite("soundBtn"));
        // The more-apps icons rotate every half second: icon 2 after the first second, then 3,
        // then back to 1, and each step hides the icon before it.
        Assert.Contains("sound: oneshot plays gameName", Play("wait 1"));
        Assert.True(Shown("moreAppsIcon2") && !Shown("moreAppsIcon1"));
        Play("wait 0.5");
        Assert.True(Shown("moreAppsIcon3") && !Shown("moreAppsIcon2"));
        Play("wait 0.5");
        Assert.True(Shown("moreAppsIcon1") && !Shown("moreAppsIcon3"));

        // Setting the flag directly and then re-entering the main menu checks that the menu reads
        // the flag when it opens. Leaving DressUp must not write any ad line.
        Stats.IsSoundOn = "False";
        Assert.DoesNotContain("ad:", Play("tap MenuManager.PushMenu DressUp", "tap MenuManager.PushMenu MainMenu"));
        Assert.Equal("soundOffSprite", Sprite("soundBtn"));
        Assert.True(SoundManager.Instance.BGM.mute);

        // Coming back from CoffeeScene shows interstitial 5 and loads the next one. Once
        // AdsRemoved is "True", the same round trip writes no ad line at all.
        string back = Play("tap MenuManager.PushMenu CoffeeScene", "tap MenuManager.PushMenu MainMenu");
        Assert.Contains("ad: show interstitial 5", back);
        Assert.Contains("ad: load interstitial 5", back);
        Stats.AdsRemoved = "True";
        Assert.DoesNotContain("ad:", Play("tap MenuManager.PushMenu CoffeeScene", "tap MenuManager.PushMenu MainMenu"));
    }

    [Fact]
    public void PlayButtonSaysLetsStartThenPushesTheStoryLine()
    {
        // The clip plays at once, but the menu only changes after more than 1.4 seconds. At 1.4
        // the main menu is still open, and 0.1 seconds later it shows the story line.
        Assert.Contains("sound: oneshot plays letsStart", Play("tap MainMenu.PlayBtnCallBack", "wait 1.4"));
        Assert.IsType<MainMenu>(OpenMenu);
        Play("wait 0.1");
        Assert.Equal(GameManager.GameState.StoryLineScreen, OpenMenu.state);
        Assert.Equal(GameManager.GameState.MainMenu, GameManager.Instance.previousState);
    }

    [Fact]
    public void SoundButtonMutesAndUnmutesEverythingAndStoresTheFlag()
    {
        SoundManager sound = SoundManager.Instance;
        Play("tap MainMenu.SoundBtnCallBack");
        Assert.Equal("soundOffSprite", Sprite("soundBtn"));
        Assert.True(sound.BGM.mute && sound.oneshot.mute && sound.otherLoop.mute);
        Assert.Equal("False", Stats.IsSoundOn);
        // Clicks still play while sound is off; the log marks them "(muted)" instead of leaving
        // them out.
        Assert.Contains("sound: oneshot plays click (muted)", Play("tap MainMenu.RateUsBtnCallBack"));

        Play("tap MainMenu.SoundBtnCallBack");
        Assert.Equal("soundOnSprite", Sprite("soundBtn"));
        Assert.False(sound.BGM.mute || sound.oneshot.mute || sound.otherLoop.mute);
        Assert.Equal("True", Stats.IsSoundOn);
    }

    [Fact]
    public void RateUsAndMoreAppsOpenTheirLinksAndStorePushesTheStore()
    {
        // Each of these buttons writes an "open URL" line, while the store button pushes the store
        // menu instead.
        string played = Play("tap MainMenu.RateUsBtnCallBack", "tap MainMenu.MoreAppsBtnCallBack");
        Assert.Contains("open URL: https://play.google.com/store/apps/details?id=com.examplestudio.dressup.story", played);
        Assert.Contains("open URL: https://play.google.com/store/apps/developer?id=Example+Studio", played);
        Play("tap MainMenu.StoreBtnCallBack");
        Assert.Equal(GameManager.GameState.Store, OpenMenu.state);
    }

    [Fact]
    public void DressUpStartShowsThePopupThenTheHintSideBarAndGrid()
    {
        // While the start popup is up, the music is halved to 0.5 and the popup text is set. No
        // hint hand or gift popup shows yet.
        string played = Play("tap MenuManager.PushMenu DressUp", "wait 1");
        Assert.Contains("sound: BGM plays dressupSceneBGM", played);
        Assert.Contains("sound: oneshot plays scene2VoiceOver", played);
        Assert.Equal(0.5f, SoundManager.Instance.BGM.volume);
        Assert.Equal(0f, Host.Find("startPopup").transform.localPosition.y);
        Assert.Equal("startPopupText", Host.Find("textWriter").GetComponent<Text>().text);
        Assert.False(Shown("giftPopUp") || Shown("hands0"));

        // Closing the popup restores full volume, moves the popup down to -600 and brings in the
        // side bar and the first grid.
        played = Play("tap DressUp.StartPopupCrossBtnCallBack", "wait 1");
        Assert.Equal(1f, SoundManager.Instance.BGM.volume);
        // Splitting on the clip name gives one more piece than there are matches, so five
        // "levelBtnPop" lines give six pieces, hence the minus one.
        Assert.Equal(5, played.Split("levelBtnPop").Length - 1);
        Assert.True(Shown("hands0"));
        Assert.Equal(-600f, Host.Find("startPopup").transform.localPosition.y);
        Assert.Equal(1f, Host.Find("sideBar").transform.localScale.x);
        Assert.Equal(0f, Host.Find("gridItemTransitions0").transform.localPosition.y);
    }

    [Fact]
    public void RubbingTheFaceAndHairFillsTheBarKeepsProgressAndMovesOn()
    {
        OpenDressUp();
        // Two rub steps leave the bar between 0.3 and 0.5, still short of full. The face keeps its
        // old state, the hint hides and the tool shows the remover sprite.
        string played = Play("rub gridItems0 face 2");
        Assert.Contains("sound: otherLoop plays faceWash", played);
        Assert.Contains("sound: otherLoop stops faceWash", played);
        float fill = Host.Find("fill").GetComponent<Image>().fillAmount;
        Assert.InRange(fill, 0.3f, 0.5f);
        Assert.True(Shown("face") && !Shown("hands0"));
        Assert.Equal("removerBottle", Sprite("gridItems0"));

        // Four more steps, six in all, finish the face. The changed face shows, the bar hides, and
        // the level moves on to the comb, enabling only its grid item and showing its hint.
        played = Play("rub gridItems0 face 4", "wait 0.2");
        Assert.Contains("particles: taskCompleteParticle", played);
        Assert.True(Shown("face_Changed") && !Shown("face") && !Shown("barFiller"));
        Assert.Equal(DressUp.ItemToDrag.Comb, DressUp.Instance.itemToDrag);
        Assert.True(DressUp.Instance.gridItems[1].enabled && !DressUp.Instance.gridItems[0].enabled);
        Assert.True(Shown("hands1"));

        Assert.Contains("sound: otherLoop plays hairBrush", Play("rub gridItems1 hair 6"));
        Assert.True(Shown("hair_Changed") && !Shown("hair"));
        Assert.Equal(DressUp.ItemToDrag.Dress, DressUp.Instance.itemToDrag);
        Assert.True(DressUp.Instance.gridItems[2].enabled && Shown("hands2"));
    }

    [Fact]
    public void DressUmbrellaAndShoesOpenTheirGridsSetTheirSpritesAndCompleteTheLevel()
    {
        OpenDressUp();
        // Six steps each finish the face and the hair at once, so the dress is next.
        Play("rub gridItems0 face 6", "rub gridItems1 hair 6");
        // Dropping the dress on the face is ignored; only a drop on the model opens the coat grid
        // and the done button.
        Play("drag gridItems2 face");
        Assert.False(Shown("gridDoneBtn"));
        Play("drag gridItems2 model", "wait 1");
        Assert.True(Shown("gridDoneBtn") && !Shown("hands2"));
        Assert.Equal(1f, Host.Find("gridISubtemCoatsTransitions0").transform.localScale.x);
        Assert.Equal(-600f, Host.Find("gridItemTransitions0").transform.localPosition.y);
        // Picking coat 1 and pressing done sets the dress sprite and moves on to the umbrella.
        Play("tap DressUp.SubCoatsBtnCallBack 1", "tap DressUp.GridDoneBtnCallBack");
        Assert.Equal("coatImages1", Sprite("dress_Changed"));
        Assert.Equal(DressUp.ItemToDrag.Umbrella, DressUp.Instance.itemToDrag);
        Assert.True(Shown("hands3") && !Shown("gridDoneBtn"));

        Play("drag gridItems3 model", "tap DressUp.SubUmbrellaBtnCallBack 2", "tap DressUp.GridDoneBtnCallBack");
        Assert.True(Shown("umbrella"));
        Assert.Equal("umbrellaImages2", Sprite("umbrella"));
        Assert.Equal(DressUp.ItemToDrag.Shoes, DressUp.Instance.itemToDrag);
        // Shoes start locked, and the drag is refused. Pressing the main lock button unlocks them,
        // and then choosing shoes 0 and pressing done brings up the level-complete button.
        Assert.Contains("gridItems4 can't be dragged", Play("drag gridItems4 model"));
        Assert.False(Shown("gridDoneBtn"));

        Play("tap DressUp.MainItemLockBtnCallBack", "drag gridItems4 model", "tap DressUp.SubShoesBtnCallBack 0");
        Assert.True(Shown("shoes_Changed") && !Shown("shoes"));
        Assert.Equal("shoesImages0", Sprite("shoes_Changed"));
        Assert.False(Shown("levelCompleteBtn"));
        Play("tap DressUp.GridDoneBtnCallBack");
        Assert.True(Shown("levelCompleteBtn"));
    }

    [Theory]
    [InlineData("DressUp")]
    [InlineData("CoffeeScene")]
    public void LocksShowAdsAndTheRewardUnlocksTheClickedOneUnlessAdsAreRemoved(string level)
    {
        Play("tap MenuManager.PushMenu " + level, "tap MenuManager.PushMenu " + level);
        string played = Play("tap " + level + ".MainItemLockBtnCallBack");
        // The main lock shows interstitial 1 and hides lockBtns0. The sub-item lock gets the
        // clicked button's name, shows rewarded video 6 and hides only lockBtns2, so lockBtns1
        // stays.
        Assert.Contains("ad: show interstitial 1", played);
        Assert.Contains("ad: load interstitial 1", played);
        Assert.False(Shown("lockBtns0"));
        if (level == "DressUp")
        {
            Assert.True(DressUp.Instance.gridItems[4].enabled);
        }

        played = Play("tap " + level + ".SubItemsLockBtnCallBack lockBtns2Btn");
        Assert.Contains("ad: show rewarded video 6", played);
        Assert.Contains("ad: load rewarded video 6", played);
        Assert.False(Shown("lockBtns2"));
        Assert.True(Shown("lockBtns1"));

        // With ads removed, reopening the level shows none of lockBtns0 to lockBtns2.
        Stats.AdsRemoved = "True";
        Play("tap MenuManager.PushMenu " + level);
        Assert.DoesNotContain(Enumerable.Range(0, 3), i => Shown("lockBtns" + i));
    }

    [Fact]
    public void SubMenuItemPlaysItsMenuOnceOnClick()
    {
        OpenDressUp();
        // Unlike "tap", "click" goes through the object's button. After a second the sub menu sits
        // at 0 and the button is no longer interactable, so it cannot play again.
        Play("click subMenuBtn", "wait 1");
        Assert.Equal(0f, Host.Find("subMenu").transform.localPosition.y);
        Assert.False(Host.Find("subMenuBtn").GetComponent<Button>().interactable);
    }

    [Fact]
    public void CoffeeStartShowsThePopupThenThePanelWithTheMilkHint()
    {
        string played = Play("tap MenuManager.PushMenu CoffeeScene", "wait 0.2");
        Assert.Contains("sound: BGM plays coffeeSceneBGM", played);
        Assert.Contains("sound: oneshot plays scene6VoiceOver", played);
        Assert.Equal(0.5f, SoundManager.Instance.BGM.volume);
        // The milk hint appears between 1.4 and 1.5 seconds after the popup closes, and the sugar
        // hint waits for the milk to be done.
        Play("tap CoffeeScene.StartPopupCrossBtnCallBack", "wait 1.4");
        Assert.Equal(1f, SoundManager.Instance.BGM.volume);
        Assert.False(Shown("handMilk"));
        Play("wait 0.1");
        Assert.True(Shown("handMilk"));
        Assert.Equal(0f, Host.Find("coffeeMakingPanel").transform.localPosition.y);
        Assert.False(Shown("handSugar"));
    }

    [Fact]
    public void MilkAndSugarDroppedOnTheCupAreDone()
    {
        OpenCoffee();
        CoffeeScene coffee = CoffeeScene.Instance;
        // Only a drop on SugarCollider counts: dropping milk and sugar on each other marks neither
        // as done.
        Play("drag MilkBottle Sugar", "drag Sugar MilkBottle");
        Assert.False(coffee.isMilkDone || coffee.isSugarDone);

        Assert.Contains("sound: oneshot plays milkPuring", Play("drag MilkBottle SugarCollider"));
        Assert.True(coffee.isMilkDone && Shown("milkBottlePouring") && !Shown("MilkBottle") && !Shown("handMilk"));
        // The sugar hint appears between 2.9 and 3.5 seconds after the milk pour starts. By then
        // the pouring bottle is back at 0 and the milk is hidden.
        Play("wait 2.9");
        Assert.False(Shown("handSugar"));
        Play("wait 0.6");
        Assert.True(Shown("handSugar") && !Shown("milk"));
        Assert.Equal(0f, Host.Find("milkBottlePouring").transform.localPosition.y);

        Assert.Contains("sound: oneshot plays sugarDrop", Play("drag Sugar SugarCollider", "wait 0.5"));
        Assert.True(coffee.isSugarDone && !Shown("handSugar"));
        Assert.Equal(0f, Host.Find("Sugar").transform.localScale.x);
    }

    [Fact]
    public void DecoratingSetsEachLayerAndTheDoneButtonWaitsForAllSeven()
    {
        OpenCoffee();
        // Opening bar 2, closing it and opening it again checks the grow-in: the bar is
        // part-scaled 0.2 seconds in and at full scale by 0.5. The other sub bars and the main bar
        // stay hidden.
        Play("tap CoffeeScene.MainBarBtnsCallBack 2", "wait 0.5", "tap CoffeeScene.SubBarDoneBtnCallBack", "tap CoffeeScene.MainBarBtnsCallBack 2", "wait 0.2");
        Assert.InRange(Host.Find("subBars2").transform.localScale.x, 0.1f, 0.9f);
        Play("wait 0.3");
        Assert.True(Shown("subBars2") && Shown("subBarDoneBtn") && !Shown("mainBar"));
        Assert.DoesNotContain(new[] { 0, 1, 3, 4 }, i => Shown("subBars" + i));
        Assert.Equal(1f, Host.Find("subBars2").transform.localScale.x);

        // Each layer's choice 1 plays particles and one of three praise clips. It sets the same
        // sprite name on the layer and on both mainCoffee copies.
        foreach (string layer in new[] { "Colour", "Cream", "Pattern", "Sticker", "Straw" })
        {
            string played = Play("tap CoffeeScene.Sub" + layer + "BtnCallBack 1");
            Assert.Contains("particles: taskCompleteParticle", played);
            Assert.Contains(new[] { "beautifull", "superb", "wonderfull" }, clip => played.Contains("oneshot plays " + clip));
            string field = layer.ToLower();
            Assert.True(Shown(field));
            Assert.Equal(field + "Sprites1", Sprite(field));
            Assert.Equal(field + "Sprites1", Sprite("mainCoffee1" + layer));
            Assert.Equal(field + "Sprites1", Sprite("mainCoffee2" + layer));
        }
        Play("tap CoffeeScene.SubBarDoneBtnCallBack");
        Assert.True(Shown("mainBar") && !Shown("subBarDoneBtn") && !Shown("subBars2"));

        // The five layers alone do not show the done button; it also waits for the milk and the
        // sugar, seven steps in all.
        Play("drag MilkBottle SugarCollider");
        Assert.False(Shown("coffeeDoneBtn"));
        Play("drag Sugar SugarCollider");
        Assert.True(Shown("coffeeDoneBtn"));
    }

    [Fact]
    public void CoffeeDoneShowsTheEndPanelWithItsLinksAndHomeShowsTheInterstitial()
    {
        OpenCoffee();
        // After done, the panel leaves at once. The end panel is still hidden 6.9 seconds after
        // the press and shows from 7.0 seconds, with its music, voice and text set.
        Play("tap CoffeeScene.CoffeeDoneBtnCallBack", "wait 0.5");
        Assert.True(Shown("mainCoffee1Colour") && Shown("mainCoffee2Colour"));
        Assert.Equal(-600f, Host.Find("coffeeMakingPanel").transform.localPosition.y);
        Play("wait 6.4");
        Assert.False(Shown("endPanel"));
        string played = Play("wait 0.1", "wait 1");
        Assert.True(Shown("endPanel"));
        Assert.Contains("sound: BGM plays coffeeSceneEndBGM", played);
        Assert.Contains("sound: oneshot plays scene6_2VoiceOver", played);
        Assert.Equal(0.5f, SoundManager.Instance.BGM.volume);
        Assert.Equal("endText", Host.Find("endTextLabel").GetComponent<Text>().text);

        played = Play("tap CoffeeScene.Game1BtnCallBack", "tap CoffeeScene.Game2BtnCallBack", "tap CoffeeScene.Game3BtnCallBack");
        Assert.Contains("id=com.rallenor.newneighbor.love.mystery", played);
        Assert.Contains("id=com.rallenor.high.school.secret.admirer", played);
        Assert.Contains("id=com.rallenor.high.school.mystery.breakup", played);
        // Home shows interstitial 5 and returns to the main menu.
        Assert.Contains("ad: show interstitial 5", Play("tap CoffeeScene.HomeBtnCallBack"));
        Assert.IsType<MainMenu>(OpenMenu);
    }

    [Theory]
    [InlineData("DressUp")]
    [InlineData("CoffeeScene")]
    public void GiftShowsOneOfFourThenClosesAndDressUpGoesOnToTheEndScreenAndMap(string level)
    {
        Play("tap MenuManager.PushMenu " + level);
        Assert.Contains("congratulations", Play("tap " + level + ".LevelCompleteBtnCallBack"));
        Assert.True(Shown("giftPopUp"));
        Assert.Contains("tadaaaa", Play("tap " + level + ".GiftButtonClicked"));
        // Exactly one of the four gifts shows after opening. Three seconds later the popup closes
        // and the level's end music starts, which is where the coffee case stops.
        Assert.Single(Enumerable.Range(0, 4), i => Shown("gifts" + i));
        Assert.True(Shown("openGiftBox") && !Shown("closeGiftBox"));
        string played = Play("wait 3");
        Assert.False(Shown("giftPopUp"));
        Assert.Contains("sound: BGM plays " + (level == "DressUp" ? "dressupSceneEndBGM" : "coffeeSceneEndBGM"), played);
        if (level == "CoffeeScene")
        {
            return;
        }

        Assert.True(Shown("endScreen"));
        Assert.Contains("sound: oneshot plays scene2_1VoiceOver", played);
        Assert.Equal(0.5f, SoundManager.Instance.BGM.volume);
        Play("wait 1");
        Assert.Equal("endText", Host.Find("endScreentext").GetComponent<Text>().text);
        // Level 3 stays locked until the map opens. The same 5-second step that pushes the map
        // screen also sets the flag to "False" and restores full volume.
        Assert.Equal("True", Stats.IsLevel3locked);
        Play("wait 5");
        Assert.Equal(GameManager.GameState.MapScreen, OpenMenu.state);
        Assert.Equal("False", Stats.IsLevel3locked);
        Assert.Equal(1f, SoundManager.Instance.BGM.volume);
    }
}
