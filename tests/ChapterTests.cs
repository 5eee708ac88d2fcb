/*
 * Plays story chapters end to end through the shared GameTest harness and checks what the player
 * sees. Each test reaches the chapter selection and sometimes seeds PersistentData with a saved
 * level and line, so that pressing a chapter button resumes mid-script. It then feeds tap, wait,
 * press and escape commands through Run. It checks the dialogue via Shown (speaker and text joined
 * by ": "), the box sprite, portraits, background and panels.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ChapterTests : GameTest
{
    [Fact]
    public void EachTapShowsTheNextLineWithItsNameBoxPortraitAndExpression()
    {
        OpenChapterSelection();
        // The two-second wait lets the first line finish typing before Shown is read.
        Run("press LevelSelectionBtnCallBack 1", "wait 2");
        Assert.Equal("Background1", Gameplay.bg.sprite.name);
        Assert.Equal(1, Data.CurrentBGIndex);
        Assert.Equal("Natalie: Today I start at a new school.", Shown);
        Assert.Equal("ThinkingBox", Gameplay.current_box.sprite.name);
        Assert.True(Gameplay.thinkingLayer.activeSelf);
        Assert.Equal(new[] { "Natalie" }, Portraits);
        Assert.Equal("NatalieFace0", Gameplay.girlExpression.sprite.name);
        // The background's local x follows the speaker: +270 for Natalie here and -270 for Mom
        // below, so changing either offset breaks this test.
        Assert.Equal(new Vector3(270f, 0f, 0f), Gameplay.bg.transform.localPosition);

        // The second tap falls while the line still types.
        Run("click", "click", "wait 2");
        // Two taps land on Mom's line, so a tap while a line is still typing must not advance past
        // the following line.
        Assert.Equal("Mom: Natalie, breakfast is ready!", Shown);
        Assert.Equal("SpeechBox", Gameplay.current_box.sprite.name);
        Assert.Equal(new[] { "Mom" }, Portraits);
        Assert.Equal("MomFace1", Gameplay.motherExpression.sprite.name);
        Assert.Equal(new Vector3(-270f, 0f, 0f), Gameplay.bg.transform.localPosition);

        // These taps pass Natalie's "Coming, Mom!" (the third line, as the escape test shows) and
        // reach Dad's line.
        Run("click", "wait 2", "click", "wait 2");
        Assert.Equal("Dad: Good luck today, Natalie.", Shown);
        Assert.Equal("StoryBox", Gameplay.current_box.sprite.name);
        // Lines in the StoryBox show no portrait at all.
        Assert.Empty(Portraits);

        // This tap raises the phone overlay showing Item0 and hides the dialogue box until the
        // next tap.
        Run("click", "wait 1");
        Assert.True(Gameplay.mobile.activeSelf);
        Assert.Equal("Item0", Gameplay.mobile.GetComponent<Image>().sprite.name);
        Assert.False(Gameplay.current_box.gameObject.activeSelf);
        Run("click", "wait 2");
        Assert.False(Gameplay.mobile.activeSelf);
        // The name box is empty on this line, so Shown starts with ": ".
        Assert.Equal(": A message arrives from an unknown number.", Shown);
    }

    [Fact]
    public void AnimationsHoldTapsForTwoAndAHalfSecondsThenGoOn()
    {
        OpenChapterSelection();
        Data.CurrentSavedLevel = 1;
        Data.CurrentLineNumber = 6;
        Run("press LevelSelectionBtnCallBack 1", "wait 2", "click", "click", "wait 2");
        Assert.True(Gameplay.clockAnimation.activeSelf);
        // By 4 s after the taps the animation has ended and its line has switched the background
        // to Background3.
        Run("wait 2");
        Assert.False(Gameplay.clockAnimation.activeSelf);
        Assert.Equal("Background3", Gameplay.bg.sprite.name);
        Assert.Equal("James: Hi, you must be new here. I am James.", Shown);

        Run("escape", "wait 1");
        // Escape saved the current line, so it is overwritten here to resume at 14, where a
        // screen-wrap animation starts.
        Data.CurrentLineNumber = 14;
        Run("press LevelSelectionBtnCallBack 1", "wait 2", "click", "click", "wait 2");
        Assert.True(Gameplay.screenWrapUpLeft.enabled);
        Assert.False(Gameplay.current_box.gameObject.activeSelf);
        Run("wait 2");
        Assert.Equal("James: See you tomorrow, Natalie.", Shown);
    }

    [Fact]
    public void OptionsShowOneButtonPerChoiceAndAChoiceOrAutoJumpJumpsToItsLine()
    {
        OpenChapterSelection();
        Data.CurrentSavedLevel = 1;
        Data.CurrentLineNumber = 9;
        Run("press LevelSelectionBtnCallBack 1", "wait 2", "click", "click", "wait 1");
        Assert.True(Gameplay.optionsPopup.activeSelf);
        ChoiceButton[] choices = UnityEngine.Object.FindObjectsOfType<ChoiceButton>();
        Assert.Equal(new[] { "Say hello", "Walk away" }, System.Array.ConvertAll(choices, c => c.GetComponent<Text>().text));
        // Choosing the second option ("Walk away") jumps to its own target line, and no choice
        // buttons stay active afterwards.
        Run("choose 2", "wait 2");
        Assert.False(Gameplay.optionsPopup.activeSelf);
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<ChoiceButton>());
        Assert.Equal("Natalie: Sorry, I am in a hurry.", Shown);

        Run("escape", "wait 1");
        Data.CurrentLineNumber = 11;
        Run("press LevelSelectionBtnCallBack 1", "wait 2", "click", "wait 2");
        Assert.Equal("Rachael: Who is the new girl?", Shown);
    }

    [Fact]
    public void EscapeSavesTheLineOnScreenAndReopeningResumesThereWithItsBackground()
    {
        OpenChapterSelection();
        Run("press LevelSelectionBtnCallBack 1", "wait 2", "click", "wait 2", "click", "wait 2", "escape", "wait 1");
        Assert.NotNull(Open<LevelSelectionPanel>());
        Assert.Null(Open<GamePlayPanel>());
        Assert.Equal(1, Data.CurrentSavedLevel);
        Assert.Equal(3, Data.CurrentLineNumber);
        // Scene.Load rebuilds the scene over the same PlayerPrefs folder, so what follows checks
        // that the save survives a restart.
        Scene.Load();
        OpenChapterSelection();
        Run("press LevelSelectionBtnCallBack 1", "wait 2");
        Assert.Equal("Natalie: Coming, Mom!", Shown);
        Assert.Equal("Background1", Gameplay.bg.sprite.name);
    }

    [Fact]
    public void EndChapterUnlocksTheNextAndTheLastOpensTheEndPanel()
    {
        Data.IsChapter2Locked = "False";
        OpenChapterSelection();
        Run("press LevelSelectionBtnCallBack 2", "wait 2", "click", "wait 2", "click", "wait 1");
        Assert.Equal("False", Data.IsChapter3Locked);
        Assert.Equal(3, Data.CurrentSavedLevel);
        Assert.Equal(0, Data.CurrentLineNumber);
        Assert.Equal(4, Data.CurrentBGIndex);
        // Lock images start at chapter 2, so index 1 is chapter 3's lock.
        Assert.False(Open<LevelSelectionPanel>().lockImages[1].activeSelf);

        Data.IsChapter9Locked = "False";
        Run("press LevelSelectionBtnCallBack 9", "wait 2", "click", "wait 2", "click", "wait 2");
        Assert.StartsWith("The end", Open<EndPanel>().typingText.GetComponent<Text>().text);
        // The end panel lasts about 14 s: at 13.9 s the chapter selection is still absent, and by
        // 14.1 s it has replaced the end panel.
        Run("wait 13.9");
        Assert.Null(Open<LevelSelectionPanel>());
        Run("wait 0.2");
        Assert.Null(Open<EndPanel>());
        Assert.NotNull(Open<LevelSelectionPanel>());
    }

    [Fact]
    public void RestartYesPlaysAChapterFromItsFirstLineAndNoClosesThePopup()
    {
        Data.IsChapter2Locked = "False";
        Data.CurrentSavedLevel = 2;
        Data.CurrentLineNumber = 1;
        LevelSelectionPanel levels = OpenChapterSelection();
        // No closes the restart popup after its 0.5 s close animation.
        Run("press RefreshBtnCallBack 1", "press RefreshNoBtnCallBack", "wait 0.5");
        Assert.False(levels.refreshPanel.activeSelf);
        Run("press RefreshBtnCallBack 1", "press RefreshYesBtnCallBack", "wait 2");
        Assert.Equal("Natalie: Today I start at a new school.", Shown);
    }

    [Fact]
    public void OnAndroidTheScriptIsCopiedToPersistentStorageAndPlayedFromThere()
    {
        // Set after the constructor chose LinuxPlayer; persistentDataPath is the test's temporary
        // folder, which Dispose deletes along with the copy.
        Application.platform = RuntimePlatform.Android;
        OpenChapterSelection();
        Run("press LevelSelectionBtnCallBack 1", "wait 2");
        string copy = Application.persistentDataPath + "/db";
        Assert.Equal(copy, DialogueParser.Instance.file);
        // The copied script must match the streaming-assets file byte for byte.
        Assert.Equal(File.ReadAllBytes(Application.streamingAssetsPath + "/English/Dialogue1.txt"), File.ReadAllBytes(copy));
        Assert.Equal("Natalie: Today I start at a new school.", Shown);
    }
}
