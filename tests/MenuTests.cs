/*
 * Checks the menus around the chapters: loading and synopsis timing, the name popup, lock and
 * button states, sound, language, ads, purchases, rating and quitting. Each test starts from the
 * fresh scene and PlayerPrefs folder that GameTest sets up. Several tests set Data and call
 * Scene.Load to prove a value survives a restart. The wait lengths are chosen in pairs so that the
 * asserted states bracket each timed transition.
 */
using System.Linq;
using ConsoliDLL;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
    [Fact]
    public void LoadingOpensTheSynopsisWhichTypesThenOpensTheChapterSelection()
    {
        // The loading panel is still up at 4.1 s and gone by 4.3 s.
        Run("wait 4.1");
        Assert.NotNull(Open<LoadingPanel>());
        Run("wait 0.2");
        Assert.Null(Open<LoadingPanel>());
        Run("wait 2");
        Assert.StartsWith("A new", Open<SynopsisPanel>().typingText.GetComponent<Text>().text);
        // The synopsis hands over to the chapter selection between 22.8 s (4.1 + 0.2 + 2 + 16.5)
        // and 23.3 s after start.
        Run("wait 16.5");
        Assert.Null(Open<LevelSelectionPanel>());
        Run("wait 0.5");
        Assert.NotNull(Open<LevelSelectionPanel>());
        Assert.Null(Open<SynopsisPanel>());
        // The exact newline-joined order shows the main theme starts between the loading and
        // synopsis screens.
        Assert.Contains("screen Loading Panel\nAudio: MainTheme looping\nAnalytics: screen Synopsis Panel", output.ToString());
        Assert.Contains("Analytics: screen Level Selection Panel", output.ToString());
    }

    [Fact]
    public void TheNamePopupKeepsATypedNameThatStandsWhereTheScriptSaysNatalie()
    {
        // The player name is left unset here, unlike in OpenChapterSelection, so the name popup
        // can appear.
        Run("wait 5", "press SkipBtnCallBack", "wait 0.5");
        LevelSelectionPanel levels = Open<LevelSelectionPanel>();
        Assert.Null(Open<SetNamePanel>());
        // The popup is not there 0.5 s after Skip but is there after this press, and an empty name
        // keeps it open.
        Run("wait 1", "press SetNameInFiles", "wait 1");
        Assert.NotNull(Open<SetNamePanel>());
        Run("type Ana", "press SetNameInFiles", "wait 1");
        Assert.Null(Open<SetNamePanel>());
        // Assert.Same proves the name popup closed over the same selection panel rather than
        // reloading it.
        Assert.Same(levels, Open<LevelSelectionPanel>());
        Assert.Equal("True", Data.IsPlayerNameSet);
        Run("press LevelSelectionBtnCallBack 1", "wait 2");
        Assert.Equal("Ana: Today I start at a new school.", Shown);
        Run("click", "wait 2");
        // The typed name replaces "Natalie" in both the speaker and the text of each line.
        Assert.Equal("Mom: Ana, breakfast is ready!", Shown);
    }

    [Fact]
    public void LocksAndButtonsFollowTheSavedProgressAndLockedChaptersDoNothing()
    {
        LevelSelectionPanel levels = OpenChapterSelection();
        // With fresh progress every lock and play button is active.
        Assert.All(levels.lockImages.Concat(levels.playBtns), b => Assert.True(b.activeSelf));
        // Pressing a locked chapter opens no gameplay.
        Run("press LevelSelectionBtnCallBack 2");
        Assert.Null(Open<GamePlayPanel>());

        Data.IsChapter2Locked = "False";
        Data.IsChapter3Locked = "False";
        Data.CurrentSavedLevel = 3;
        Scene.Load();
        levels = OpenChapterSelection();
        // There are 8 locks (chapters 2 to 9) but 9 play and restart buttons (chapters 1 to 9).
        // With saved level 3, chapters 1 and 2 swap play for restart, while chapter 3 still shows
        // play.
        Assert.Equal(new[] { false, false, true, true, true, true, true, true }, levels.lockImages.Select(l => l.activeSelf));
        Assert.Equal(new[] { false, false, true, true, true, true, true, true, true }, levels.playBtns.Select(b => b.activeSelf));
        Assert.Equal(new[] { true, true, false, false, false, false, false, false, false }, levels.refreshBtns.Select(b => b.activeSelf));
        Run("press LevelSelectionBtnCallBack 1");
        Assert.NotNull(Open<GamePlayPanel>());
    }

    [Fact]
    public void TheSoundButtonMutesAndTheChoiceHoldsAtTheNextStart()
    {
        LevelSelectionPanel levels = OpenChapterSelection();
        Assert.False(GameManager.Instance.GetComponent<AudioSource>().mute);
        Run("press SoundBtnCallBack");
        Assert.True(GameManager.Instance.GetComponent<AudioSource>().mute);
        Assert.Equal("SoundOff", levels.soundBtnImage.sprite.name);
        Scene.Load();
        levels = OpenChapterSelection();
        // Muting is saved, so after Scene.Load the audio source starts muted and shows the
        // SoundOff sprite.
        Assert.True(GameManager.Instance.GetComponent<AudioSource>().mute);
        Assert.Equal("SoundOff", levels.soundBtnImage.sprite.name);
        Run("press SoundBtnCallBack");
        Assert.False(GameManager.Instance.GetComponent<AudioSource>().mute);
    }

    [Fact]
    public void PortugueseShowsItsChapterNamesAndPlaysItsScriptUntilEnglishIsChosen()
    {
        LevelSelectionPanel levels = OpenChapterSelection();
        Run("press SetLanguage Portuguese");
        Assert.All(levels.chapterName_Portuguese, n => Assert.True(n.activeSelf));
        Assert.All(levels.chapterName_English, n => Assert.False(n.activeSelf));
        // The two flag images swap sprites to mark the active language.
        Assert.Equal(new[] { "EnglishOff", "PortugueseOn" }, levels.localization_Images.Select(i => i.sprite.name));
        Run("press LevelSelectionBtnCallBack 1", "wait 2");
        Assert.Equal("Natalie: Hoje começo numa escola nova.", Shown);
        // Portuguese stays chosen across playing a chapter until English is pressed.
        Run("escape", "wait 1", "press SetLanguage English");
        levels = Open<LevelSelectionPanel>();
        Assert.All(levels.chapterName_English, n => Assert.True(n.activeSelf));
        Assert.All(levels.chapterName_Portuguese, n => Assert.False(n.activeSelf));
        Run("press LevelSelectionBtnCallBack 1", "wait 2");
        Assert.Equal("Natalie: Today I start at a new school.", Shown);
    }

    [Fact]
    public void InterstitialsShowAfterTheFirstChapterSelectionAndAtEachChapterStartUntilAdsAreRemoved()
    {
        // The interstitial count is compared to its value at the start rather than to zero.
        int before = ConsoliAds.Instance.interstitialsShown;
        OpenChapterSelection();
        Assert.Equal(before, ConsoliAds.Instance.interstitialsShown);
        Run("press LevelSelectionBtnCallBack 1");
        Assert.Equal(before + 1, ConsoliAds.Instance.interstitialsShown);
        Run("escape", "wait 1");
        // Both opening a chapter and escaping back to the selection show an interstitial.
        Assert.Equal(before + 2, ConsoliAds.Instance.interstitialsShown);
        Data.AdsRemoved = "True";
        Run("press LevelSelectionBtnCallBack 1", "escape", "wait 1");
        // Once AdsRemoved is "True", neither step shows one.
        Assert.Equal(before + 2, ConsoliAds.Instance.interstitialsShown);
    }

    [Fact]
    public void AdsAreRemovedOnlyByAPaidPurchaseAndRestoringRunsOnApplePlatformsOnly()
    {
        OpenChapterSelection();
        // An unpaid purchase leaves AdsRemoved at "False"; payNextPurchase makes the next one go
        // through.
        Run("press RemoveAdsBtnCallBack");
        Assert.Equal("False", Data.AdsRemoved);
        UnityPurchasing.payNextPurchase = true;
        Run("press RemoveAdsBtnCallBack");
        Assert.Equal("True", Data.AdsRemoved);
        Run("press RestorePurchases");
        // Restore does nothing on LinuxPlayer and only starts on IPhonePlayer.
        Assert.DoesNotContain("RestorePurchases started", output.ToString());
        Application.platform = RuntimePlatform.IPhonePlayer;
        Run("press RestorePurchases");
        Assert.Contains("RestorePurchases started", output.ToString());
    }

    [Fact]
    public void RateUsYesOpensTheStorePageAndNoClosesThePopupWhichReopensFullSize()
    {
        LevelSelectionPanel levels = OpenChapterSelection();
        Run("press RateUsBtnCallBack", "press RateUsNoBtnCallBack", "wait 0.5");
        Assert.False(levels.rateUsPanel.activeSelf);
        Run("press RateUsBtnCallBack", "wait 0.5");
        Assert.True(levels.rateUsPanel.activeSelf);
        // Reopening after No restores the popup's inner child to full scale.
        Assert.Equal(new Vector3(1f, 1f, 1f), levels.rateUsPanel.transform.GetChild(0).localScale);
        Run("press RateUsYesBtnCallBack");
        Assert.False(levels.rateUsPanel.activeSelf);
        // Yes closes the popup and opens the game's Google Play store page.
        Assert.Contains("OpenURL: https://play.google.com/store/apps/details?id=", output.ToString());
    }

    [Fact]
    public void EscapeOnTheChapterSelectionAsksBeforeQuitting()
    {
        LevelSelectionPanel levels = OpenChapterSelection();
        // Escape on the selection opens the exit popup instead of quitting.
        Run("escape");
        Assert.True(levels.exitPanel.activeSelf);
        Run("press ExitNoBtnCallBack", "wait 0.5");
        Assert.False(levels.exitPanel.activeSelf);
        Assert.False(EngineLoop.quitRequested);
        Run("escape", "press ExitYesBtnCallBack");
        // Only ExitYesBtnCallBack sets EngineLoop.quitRequested; No just closes the popup.
        Assert.True(EngineLoop.quitRequested);
    }
}
