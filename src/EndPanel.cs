/*
 * Plays the closing text: one second after the panel starts, and after logging the screen view,
 * the typewriter begins, and fifteen seconds later the game returns to level selection.
 */
using UnityEngine;

public class EndPanel : BaseMenu
{
	public UITextTypeWriter typingText;
	public string textToType;

	void Start ()
	{
		Invoke ("StartTypingText", 1f);
		GameManager.Instance.googleAnalytic.LogScreen ("End Panel");
	}

	void Update ()
	{
		
	}

	private void StartTypingText()
	{
		typingText.StartTyping (textToType);
		Invoke ("PushLevelSelection", 15f);
	}

	private void PushLevelSelection()
	{
		MenuManager.Instance.PushMenu (GameManager.GameState.LevelSelection);
	}
}
