using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One button of an Options line. option is the chosen line: an absolute 0-based line index, like
/// AutoJump's.
/// </summary>
public class ChoiceButton : MonoBehaviour
{
    public string option;
    public DialogueManager box;

    public void SetText(string label)
    {
        GetComponent<Text>().text = label;
    }

    /// <summary>
    /// The button's On Click: hides the options and jumps to the chosen line as a click shows a line.
    /// </summary>
    public void ChooseOption()
    {
        GamePlayPanel.Instance.optionsPopup.SetActive(false);
        box.playerTalking = false;
        box.lineNum = int.Parse(option);
        box.ShowDialogue();
        box.lineNum++;
    }
}
