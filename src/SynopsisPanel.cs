/*
 * Intro panel that plays the main music, types out the synopsis text and then opens level
 * selection. Opening can happen either by a timer or by the skip button.
 */
using UnityEngine;

public class SynopsisPanel : BaseMenu
{
    public UITextTypeWriter typingText;
    public string textToType;

    // Use this for initialization
    void Start()
    {
        // Typing begins one second after Start, and level selection follows 18 seconds after
        // typing begins, so about 19 seconds in all unless skipped.
        Invoke("StartTypingText", 1.0f);
        SoundManager.Instance.Play_BGM(SoundManager.Instance.mainBgm);

        GameManager.Instance.googleAnalytic.LogScreen("Synopsis Panel");
    }

    // Update is called once per frame
    void Update()
    {

    }

    void StartTypingText()
    {
        typingText.StartTyping(textToType);

        Invoke("PushLevelSelection", 18f);
    }

    void PushLevelSelection()
    {
        MenuManager.Instance.PushMenu(GameManager.GameState.LevelSelection);
    }

    public void SkipBtnCallBack()
    {
        PushLevelSelection();
    }
}
