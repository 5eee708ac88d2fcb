/*
 * Runs a scripted scene one line at a time: each advance calls ShowDialogue, which asks
 * DialogueParser for the line at lineNum and, by the line's kind, shows choice buttons, swaps the
 * background, plays a timed animation, shows an item, jumps, ends the chapter or shows a character
 * speaking. Update advances on a mouse click, and UpdateUI runs every frame to start the
 * typewriter for new text and fill the name box. Callers normally show a line and then increment
 * lineNum, so between frames lineNum points at the line after the one on screen. Progress is
 * written to GameManager's persistent data on Escape and at chapter end.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class DialogueManager : MonoBehaviour
{
	/// <summary>
	/// Background transition that ParseLine plays in reverse when the speaker is at position L and
	/// forward when the speaker is at position R.
	/// </summary>
	public TransitionMove bg;

	[SerializeField]
	private bool isBGLeftAligned;

	private DialogueParser parser;
	public string dialogue;
	public string characterName;
	/// <summary>
	/// Index of the next parser line to show; AutoJump lines and ChangeBG rewrite it as well as the
	/// click handler.
	/// </summary>
	public int lineNum;
	private int expression;
	private string position;
	private string popupType;
	private string[] options;
	private int bgIndex;

	/// <summary>
	/// True only while choice buttons are up; it blocks click advancing and keeps UpdateUI from
	/// destroying the buttons.
	/// </summary>
	public bool playerTalking;

	private List<Button> buttons = new List<Button>();

	public Text dialogueBox;
	public Text nameBox;

	public GameObject choiceBox;

	/// <summary>
	/// Set while a timed animation runs; its Invoke callback clears it and shows the next line, so
	/// clicks are ignored until then.
	/// </summary>
	private bool isAnimationPlaying;

	public bool isTyping; // if the dialogue box is still typing

	private bool tempTyping; // dirty variable to make sure the dialogue is shown once before toggle back isTyping to avoid showing the dialogue multiple times in a single frame

	private void Start()
	{
		if (GameManager.Instance.currentLevelID == GameManager.Instance.persistentData.CurrentSavedLevel) {
			lineNum = GameManager.Instance.persistentData.CurrentLineNumber;
			print ("Current line Number: " + lineNum);
		} else {
			lineNum = 0;
			print ("Current line Number: " + lineNum);
		}

		dialogue = string.Empty;
		characterName = string.Empty;

		expression = 0;

		position = "L";
		position = string.Empty;

		playerTalking = false;

		// Needs a scene object named DialogueParser whose init has already run, since its getters
		// read the list that init builds.
		parser = GameObject.Find("DialogueParser").GetComponent<DialogueParser>();
		ShowDialogue();

		// Moves lineNum past the line just shown, so the first click shows the following line.
		lineNum++;
	}

	void Update()
	{
		if (Input.GetMouseButtonDown(0))
		{
			// A click advances only when no choice is pending, no animation runs and isTyping is
			// false; a visible item is hidden by the click that moves past it.
			if (!playerTalking && !isAnimationPlaying && !isTyping) {
				if (GamePlayPanel.Instance.mobile.activeInHierarchy) {
					GamePlayPanel.Instance.mobile.SetActive (false);
				}

				// Clearing tempTyping lets UpdateUI start typing the new line once on its next
				// call.
				tempTyping = false;
				ShowDialogue ();
				lineNum++;
			}
		}

		UpdateUI ();

		if (Input.GetKeyDown (KeyCode.Escape)) {
			GameManager.Instance.persistentData.CurrentLineNumber = lineNum - 1;
			GameManager.Instance.persistentData.CurrentSavedLevel = GameManager.Instance.currentLevelID;

			MenuManager.Instance.PushMenu (GameManager.GameState.LevelSelection);
		}
	}

	/// <summary>
	/// Shows the line at lineNum without advancing it; the caller increments afterwards.
	/// </summary>
	public void ShowDialogue()
	{
		ParseLine();
	}

	private void UpdateUI()
	{
		// Buttons are destroyed on any frame where playerTalking is false, so they last only as
		// long as the choice is pending.
		if (!playerTalking) {
			ClearButtons ();				
		}

		if (dialogueBox.gameObject.activeInHierarchy) {
			if (!tempTyping) {
				// A fixed character name written in the script is replaced by the name the player
				// saved, both here and in the name box below.
				if (dialogue.Contains ("Natalie")) {
					dialogue = dialogue.Replace ("Natalie", GameManager.Instance.persistentData.Player_Name);
				}

				print ("Current Dialogue: " + dialogue);

				dialogueBox.GetComponent<UITextTypeWriter> ().StartTyping (dialogue);
				isTyping = true;
				tempTyping = true;
			}
		}

		// The System speaker shows an empty name box.
		if (characterName == "System") {
			nameBox.text = string.Empty;
		} else if (characterName == "Natalie") {
			nameBox.text = GameManager.Instance.persistentData.Player_Name;
		} else {
			nameBox.text = characterName;
		}
	}

	private void ClearButtons()
	{
		// Walks backwards so each removal doesn't shift the indexes still to visit; each button's
		// GameObject is destroyed too.
		for (int i = buttons.Count - 1; i >= 0; --i)
		{
			print("Clearing buttons");

			Button button = buttons[i];
			buttons.Remove(button);
			Destroy(button.gameObject);
		}
	}

	/// <summary>
	/// Dispatches on the line's name field. Each special kind resets the per-line fields so the
	/// previous speaker's data doesn't carry over; only the final character branch reads
	/// expression, position and popup type.
	/// </summary>
	private void ParseLine()
	{
		if (parser.GetName(lineNum) == "Options") {
			playerTalking = true;

			characterName = string.Empty;
			dialogue = string.Empty;
			expression = 0;
			position = string.Empty;
			popupType = string.Empty;
			options = parser.GetOptions(lineNum);
			bgIndex = 0;

			CreateButtons();
		} else if (parser.GetName(lineNum) == "BG") {
			playerTalking = false;

			characterName = string.Empty;
			dialogue = string.Empty;
			expression = 0;
			position = string.Empty;
			popupType = string.Empty;
			options = parser.GetOptions(lineNum);
			bgIndex = parser.GetBGIndex(lineNum);

			print ("BG Index" + bgIndex);

			ChangeBG ();
		} else if (parser.GetName (lineNum) == "Animation") {
			playerTalking = false;

			characterName = string.Empty;
			dialogue = string.Empty;
			expression = 0;
			position = string.Empty;
			popupType = string.Empty;
			options = parser.GetOptions(lineNum);
			bgIndex = 0;

			// An unrecognised animation name plays nothing and leaves isAnimationPlaying false, so
			// the next click moves on.
			if (parser.GetContent (lineNum) == "ScreenWrapUpLeft") {
				PlayScreenWrapupAnimation (true);
			} else if (parser.GetContent (lineNum) == "ScreenWrapUpRight") {
				PlayScreenWrapupAnimation (false);
			} else if (parser.GetContent (lineNum) == "ClockAnimation") {
				PlayClockAnimation ();
			}
		} else if (parser.GetName (lineNum) == "EndChapter") {
			playerTalking = false;

			characterName = string.Empty;
			dialogue = string.Empty;
			expression = 0;
			position = string.Empty;
			popupType = string.Empty;
			options = parser.GetOptions(lineNum);
			bgIndex = 0;

			// The content must be an integer chapter number, or int.Parse throws FormatException.
			LevelComplete (int.Parse(parser.GetContent (lineNum)));
		} else if (parser.GetName (lineNum) == "Item") {
			playerTalking = false;

			characterName = string.Empty;
			dialogue = parser.GetContent (lineNum);
			expression = 0;
			position = string.Empty;
			popupType = string.Empty;
			options = parser.GetOptions(lineNum);
			bgIndex = 0;
						
			ShowItem ();
		} else if (parser.GetName (lineNum) == "AutoJump") {
			playerTalking = false;

			characterName = string.Empty;
			dialogue = parser.GetContent (lineNum);
			expression = 0;
			position = string.Empty;
			popupType = string.Empty;
			options = parser.GetOptions(lineNum);
			bgIndex = 0;

			lineNum = int.Parse (dialogue);

			ShowDialogue ();
		} else {
			playerTalking = false;

			characterName = parser.GetName(lineNum);
			dialogue = parser.GetContent(lineNum);
			expression = parser.GetExpression(lineNum);
			position = parser.GetPosition(lineNum);
			popupType = parser.GetPopupType(lineNum);

			// The speaker's sprite is set to expression 3 first; ChangeExpressions swaps in the
			// line's own expression half a second later.
			if (characterName == "James") {
				GamePlayPanel.Instance.boyExpression.sprite = GamePlayPanel.Instance.boyExpressionSprites [3];
			} else if (characterName == "Rachael") {
				GamePlayPanel.Instance.rachaelExpression.sprite = GamePlayPanel.Instance.rachaelExpressionSprites [3];
			} else {
				GamePlayPanel.Instance.girlExpression.sprite = GamePlayPanel.Instance.girlExpressionSprites [3];
			}

			if (position == "L")
			{
				// The transition plays only when the side differs from isBGLeftAligned, so
				// consecutive lines on one side don't replay it.
				if (!isBGLeftAligned) {
					bg.playReverse ();
					isBGLeftAligned = true;
				}

				// The four named speakers map to character slots 0, 2, 3 and 4; any other name,
				// including an empty one, uses slot 1.
				if (characterName == "James")
				{
					TurnOnCharacter(0);
				}
				else if (characterName == "Mom")
				{
					TurnOnCharacter(2);
				}
				else if (characterName == "Dad")
				{
					TurnOnCharacter(3);
				}
				else if (characterName == "Rachael")
				{
					TurnOnCharacter(4);
				}
				else
				{
					TurnOnCharacter(1);
				}
			}

			if (position == "R")
			{
				// Mirror of the L branch, with the transition played forward.
				if (isBGLeftAligned) {
					bg.playForward ();
					isBGLeftAligned = false;
				}

				if (characterName == "James")
				{
					TurnOnCharacter(0);
				}
				else if (characterName == "Mom")
				{
					TurnOnCharacter(2);
				}
				else if (characterName == "Dad")
				{
					TurnOnCharacter(3);
				}
				else if (characterName == "Rachael")
				{
					TurnOnCharacter(4);
				}
				else
				{
					TurnOnCharacter(1);
				}
			}

			// Speaker marks narration, so the character just turned on is hidden again. An unknown
			// popup type keeps the box sprite and thinking layer from the previous line.
			if (popupType == "Speaker")
			{
				GamePlayPanel.Instance.current_box.sprite = GamePlayPanel.Instance.storyBox;
				GamePlayPanel.Instance.thinkingLayer.SetActive(false);
				TurnOffAllCharacters();
			}
			else if (popupType == "Dialogue")
			{
				GamePlayPanel.Instance.current_box.sprite = GamePlayPanel.Instance.speechBox;
				GamePlayPanel.Instance.thinkingLayer.SetActive(false);
			}
			else if (popupType == "Thinking")
			{
				GamePlayPanel.Instance.current_box.sprite = GamePlayPanel.Instance.thinkingBox;
				GamePlayPanel.Instance.thinkingLayer.SetActive(true);
			}

			GamePlayPanel.Instance.current_box.gameObject.SetActive (true);

			StartCoroutine (ChangeExpressions());
		}
	}

	/// <summary>
	/// The popup grows with the option count: 3 options give height 677 at y 179, 2 give 469 at y
	/// 75, and any other count, including 1 or 4, gives 260 at y -29.
	/// </summary>
	private void CreateButtons()
	{
		if (options.Length == 3) {
			GamePlayPanel.Instance.optionsPopup.GetComponent<RectTransform> ().localPosition = new Vector3 (0f, 179f, 0f);
			GamePlayPanel.Instance.optionsPopup.GetComponent<RectTransform> ().sizeDelta = new Vector2 (671f, 677f);
		} else if (options.Length == 2) {
			GamePlayPanel.Instance.optionsPopup.GetComponent<RectTransform> ().localPosition = new Vector3 (0f, 75f, 0f);
			GamePlayPanel.Instance.optionsPopup.GetComponent<RectTransform> ().sizeDelta = new Vector2 (671f, 469f);
		} else {
			GamePlayPanel.Instance.optionsPopup.GetComponent<RectTransform> ().localPosition = new Vector3 (0f, -29f, 0f);
			GamePlayPanel.Instance.optionsPopup.GetComponent<RectTransform> ().sizeDelta = new Vector2 (671f, 260f);
		}

		for (int i = 0; i < options.Length; ++i) {
			GameObject btn = Instantiate<GameObject> (choiceBox);
			Button button = btn.GetComponent<Button> ();
			ChoiceButton choiceButton = btn.GetComponent<ChoiceButton> ();

			// Each option is label:value; the label is the text before the first colon and the
			// value the text after it. An option with no colon throws IndexOutOfRangeException,
			// and text after a second colon is dropped.
			choiceButton.SetText (options [i].Split (':')[0]);
			choiceButton.option = options [i].Split (':')[1];

			// Gives the button a reference back to this manager.
			choiceButton.box = this;

			button.transform.SetParent (transform);
			// Buttons stack upward 200 units apart: index 0 at y -25, 1 at 175, 2 at 375.
			button.transform.localPosition = new Vector3 (0f, (-25 + (i * 200)));
			button.transform.localScale = new Vector3 (1f, 1f, 1f);

			// Kept so ClearButtons can destroy them once playerTalking turns false.
			buttons.Add (button);
		}

		TurnOffAllCharacters ();

		GamePlayPanel.Instance.optionsPopup.SetActive (true);
		GamePlayPanel.Instance.current_box.gameObject.SetActive (false);
	}

	public void TurnOffAllCharacters()
	{
		foreach (GameObject character in GamePlayPanel.Instance.characters) {
			character.SetActive (false);
		}
	}

	/// <summary>
	/// Shows only slot id after hiding the rest; id must be a valid index into
	/// GamePlayPanel.characters.
	/// </summary>
	public void TurnOnCharacter(int id)
	{
		TurnOffAllCharacters ();

		GamePlayPanel.Instance.characters [id].SetActive (true);

		if (position == "L") 
		{
			GamePlayPanel.Instance.characters [id].transform.localPosition = new Vector3 (0f, -57f, 0f);
		}
		else if (position == "R")
		{
			GamePlayPanel.Instance.characters [id].transform.localPosition = new Vector3 (0f, -57f, 0f);
		}
	} 

	/// <summary>
	/// Reads characterName and expression when it resumes after 0.5 s, not when it starts, so it
	/// applies whichever line is current by then; expression must be a valid index into that
	/// character's sprite array.
	/// </summary>
	IEnumerator ChangeExpressions()
	{
		yield return new WaitForSeconds (0.5f);

		if (characterName == "James") {
			GamePlayPanel.Instance.boyExpression.sprite = GamePlayPanel.Instance.boyExpressionSprites [expression];
		} else if (characterName == "Mom") {
			GamePlayPanel.Instance.motherExpression.sprite = GamePlayPanel.Instance.motherExpressionSprites [expression];
		} else if (characterName == "Rachael") {
			GamePlayPanel.Instance.rachaelExpression.sprite = GamePlayPanel.Instance.rachaelExpressionSprites [expression];
		} else if (characterName == "Dad") {
			GamePlayPanel.Instance.fatherExpression.sprite = GamePlayPanel.Instance.fatherExpressionSprites [expression];
		} else {
			GamePlayPanel.Instance.girlExpression.sprite = GamePlayPanel.Instance.girlExpressionSprites [expression];
		}

		StopCoroutine (ChangeExpressions());
	}

	/// <summary>
	/// Persists the new index as CurrentBGIndex and clears the stage. It increments lineNum before
	/// showing the next line, the reverse of the usual order, and the caller's own increment
	/// follows when it returns.
	/// </summary>
	private void ChangeBG()
	{
		GamePlayPanel.Instance.bg.sprite = GamePlayPanel.Instance.bgSprites[parser.GetBGIndex (lineNum)];
		GameManager.Instance.persistentData.CurrentBGIndex = parser.GetBGIndex (lineNum);
		GamePlayPanel.Instance.thinkingLayer.SetActive (false);

		if (GamePlayPanel.Instance.current_box.gameObject.activeInHierarchy) {
			GamePlayPanel.Instance.current_box.gameObject.SetActive (false);
		}

		TurnOffAllCharacters ();

		// No text is typed for a BG line, so isTyping is cleared to keep the next click from being
		// blocked.
		isTyping = false;

		lineNum++;
		ShowDialogue ();
	}

	/// <summary>
	/// The content names an item sprite. The first two items also play the rotate-in transition,
	/// while the SMS items only swap the sprite, and an unknown name keeps the last sprite. The
	/// item stays visible until the next advancing click hides it.
	/// </summary>
	private void ShowItem()
	{
		if (dialogue == "Mobile") {
			GamePlayPanel.Instance.mobile.GetComponent<Image> ().sprite = GamePlayPanel.Instance.itemSprites [0];
			GamePlayPanel.Instance.mobile.GetComponent<TransitionRotate> ().playForward ();
		} else if (dialogue == "MobileRachael") {
			GamePlayPanel.Instance.mobile.GetComponent<Image> ().sprite = GamePlayPanel.Instance.itemSprites [1];
			GamePlayPanel.Instance.mobile.GetComponent<TransitionRotate> ().playForward ();
		} else if (dialogue == "MobileSms1") {
			GamePlayPanel.Instance.mobile.GetComponent<Image> ().sprite = GamePlayPanel.Instance.itemSprites [2];
		} else if (dialogue == "MobileSms2") {
			GamePlayPanel.Instance.mobile.GetComponent<Image> ().sprite = GamePlayPanel.Instance.itemSprites [3];
		}

		GamePlayPanel.Instance.mobile.SetActive (true);

		GamePlayPanel.Instance.thinkingLayer.SetActive (false);

		TurnOffAllCharacters ();

		isTyping = false;

		GamePlayPanel.Instance.current_box.gameObject.SetActive (false);
	}

	/// <summary>
	/// Clears the stage and plays the chosen side's state by name, and after 2.5 s EndAnimation
	/// shows the next line; the state strings must match the names in the animation setup.
	/// </summary>
	private void PlayScreenWrapupAnimation(bool isLeft)
	{
		isTyping = false;

		isAnimationPlaying = true;

		GamePlayPanel.Instance.thinkingLayer.SetActive (false);

		TurnOffAllCharacters ();

		GamePlayPanel.Instance.current_box.gameObject.SetActive (false);

		if (isLeft) {
			GamePlayPanel.Instance.screenWrapUpLeft.enabled = true;
			GamePlayPanel.Instance.screenWrapUpLeft.Play ("ScreenWraupLeft");
		} else {
			GamePlayPanel.Instance.screenWrapUpRight.enabled = true;
			GamePlayPanel.Instance.screenWrapUpRight.Play ("ScreenWraupRight");
		}

		Invoke ("EndAnimation", 2.5f);
	}

	/// <summary>
	/// lineNum already points past the Animation line because the caller incremented it, so this
	/// shows that next line and increments again.
	/// </summary>
	private void EndAnimation()
	{
		isAnimationPlaying = false;

		ShowDialogue ();
		lineNum++;
	}

	/// <summary>
	/// Same flow as the screen wrap-up, with the clock object shown for a fixed 2.5 s.
	/// </summary>
	private void PlayClockAnimation()
	{
		TurnOffAllCharacters ();

		GamePlayPanel.Instance.thinkingLayer.SetActive (false);

		GamePlayPanel.Instance.current_box.gameObject.SetActive (false);

		isTyping = false;

		isAnimationPlaying = true;

		GamePlayPanel.Instance.clockAnimation.SetActive (true);

		Invoke ("EndClockAnimation", 2.5f);
	}

	private void EndClockAnimation()
	{
		GamePlayPanel.Instance.clockAnimation.SetActive (false);

		isAnimationPlaying = false;

		ShowDialogue ();
		lineNum++;
	}

	private void LevelComplete(int currentLevel)
	{		
		switch (currentLevel) {
		case 1:
			GameManager.Instance.persistentData.CurrentBGIndex = 2;
			GameManager.Instance.persistentData.IsChapter2Locked = "False";
			break;
		case 2:
			GameManager.Instance.persistentData.CurrentBGIndex = 4;
			GameManager.Instance.persistentData.IsChapter3Locked = "False";
			break;
		case 3:
			GameManager.Instance.persistentData.CurrentBGIndex = 4;
			GameManager.Instance.persistentData.IsChapter4Locked = "False";
			break;
		case 4:
			GameManager.Instance.persistentData.CurrentBGIndex = 2;
			GameManager.Instance.persistentData.IsChapter5Locked = "False";
			break;
		case 5:
			GameManager.Instance.persistentData.CurrentBGIndex = 4;
			GameManager.Instance.persistentData.IsChapter6Locked = "False";
			break;
		case 6:
			GameManager.Instance.persistentData.CurrentBGIndex = 6;
			GameManager.Instance.persistentData.IsChapter7Locked = "False";
			break;
		case 7:
			GameManager.Instance.persistentData.CurrentBGIndex = 0;
			GameManager.Instance.persistentData.IsChapter8Locked = "False";
			break;
		case 8:
			GameManager.Instance.persistentData.CurrentBGIndex = 0;
			GameManager.Instance.persistentData.IsChapter9Locked = "False";
			break;
		case 9:			
			break;
		default:
			break;
		}

		if (currentLevel != 9) {
			GameManager.Instance.persistentData.CurrentLineNumber = 0;
			GameManager.Instance.persistentData.CurrentSavedLevel = currentLevel + 1;

			MenuManager.Instance.PushMenu (GameManager.GameState.LevelSelection);

		} else {
			MenuManager.Instance.PushMenu (GameManager.GameState.EndPanel);
		}
	}
}
