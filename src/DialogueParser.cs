/*
 * Loads one chapter's dialogue script, a text file of semicolon-separated lines, into a list and
 * answers per-line queries by index for DialogueManager. init picks the file by current language
 * and level, copies it to persistent storage first on Android, rebuilds the list, then switches to
 * the gameplay screen. Each getter returns an empty default for an index past the end of the list.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class DialogueParser : MonoBehaviour 
{
	#region Singleton
	private static DialogueParser instance;
	private DialogueParser() {}

	/// <summary>
	/// Found lazily on first access and cached; stays null if the scene holds no DialogueParser.
	/// </summary>
	public static DialogueParser Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType<DialogueParser>();
			}
			return instance;
		}
	}
	#endregion Singleton

	/// <summary>
	/// One parsed script line. Special kinds fill only name plus content, options or bgIndex; the
	/// rest keep the constructor's defaults of an empty options array and index 0.
	/// </summary>
	private struct DialogueLine
	{
		public string name;
		public string content;
		public int expression;
		public string position;
		public string popupType;
		public string[] options;
		public int bgIndex;

		public DialogueLine(string Name, string Content, int Expression, string Position, string PopupType)
		{
			name = Name;
			content = Content;
			expression = Expression;
			position = Position;
			popupType = PopupType;

			options = new string[0];

			bgIndex = 0;
		}
	}

	private List<DialogueLine> lines;

	public string file = string.Empty;

	void Start() {
	}

	/// <summary>
	/// levelID selects DialogueN.txt; any language other than English reads the Portuguese folder.
	/// </summary>
	public void init(int levelID)
	{
		// On Android, streaming assets sit inside the compressed package and can't be opened with
		// file IO, so the file is fetched with WWW and written out for StreamReader.
		if (Application.platform == RuntimePlatform.Android)
		{
			string filePath = "";
			if (GameManager.Instance.persistentData.CurrentLanguage == "English") {
				filePath = Path.Combine (Application.streamingAssetsPath, "English/Dialogue" + levelID + ".txt");
			} else {
				filePath = Path.Combine (Application.streamingAssetsPath, "Portuguese/Dialogue" + levelID + ".txt");
			}

			WWW levelFileLoader = new WWW (filePath);
			while (!levelFileLoader.isDone)
			{
			}
				
			// Every level overwrites this same db file.
			string tempPath = Application.persistentDataPath + "/db";

			File.WriteAllBytes (tempPath, levelFileLoader.bytes);

			file = tempPath;

		}
		else 
		{
			if (GameManager.Instance.persistentData.CurrentLanguage == "English") {
				file = Application.dataPath + "/StreamingAssets/English/Dialogue" + levelID + ".txt";
			} else {
				file = Application.dataPath + "/StreamingAssets/Portuguese/Dialogue" + levelID + ".txt";
			}
		}

		print (file);

		// A new list on each call, so lines from an earlier level are discarded before loading.
		lines = new List<DialogueLine>();
		LoadDialogue(file);

		MenuManager.Instance.PushMenu (GameManager.GameState.GameplayScreen);
	}

	void Update() {
	}

	/// <summary>
	/// The first field picks the format: Options;label:value;... keeps every later field as an
	/// option, BG;n parses n as the background index, Animation, AutoJump, Item and EndChapter keep
	/// field 1 as content, and anything else is name;content;expression;position;popupType. Lines
	/// are stored in file order, so a list index equals a script line index.
	/// </summary>
	private void LoadDialogue(string filename)
	{
		string currentLineContent;
		string[] currentLineParsed;

		using (StreamReader reader = new StreamReader(filename))
		{
			do
			{
				currentLineContent = reader.ReadLine();

				if (currentLineContent != null)
				{
					currentLineParsed = currentLineContent.Split(';');

					print(currentLineParsed[0]);

					if (currentLineParsed[0] == "Options")
					{
						DialogueLine tempLine = new DialogueLine(currentLineParsed[0], string.Empty, 0, string.Empty, string.Empty);
						// Options;a:1;b:2 gives the options a:1 and b:2; a bare Options line gives
						// an empty array.
						tempLine.options = new string[currentLineParsed.Length - 1];

						for (int i = 1; i < currentLineParsed.Length; ++i)
						{
							tempLine.options[i - 1] = currentLineParsed[i];
						}

						lines.Add (tempLine);
					} else if (currentLineParsed [0] == "BG") {
						DialogueLine tempLine = new DialogueLine(currentLineParsed[0], string.Empty, 0, string.Empty, string.Empty);

						tempLine.bgIndex = int.Parse (currentLineParsed [1]);

						lines.Add (tempLine);
					} else if (currentLineParsed [0] == "Animation") {
						DialogueLine tempLine = new DialogueLine(currentLineParsed[0], string.Empty, 0, string.Empty, string.Empty);
						tempLine.content = currentLineParsed [1];
						lines.Add (tempLine);
					}
					else if (currentLineParsed [0] == "AutoJump") {
						DialogueLine tempLine = new DialogueLine(currentLineParsed[0], string.Empty, 0, string.Empty, string.Empty);
						tempLine.content = currentLineParsed [1];
						lines.Add (tempLine);
					}
					else if (currentLineParsed [0] == "Item") {
						DialogueLine tempLine = new DialogueLine(currentLineParsed[0], string.Empty, 0, string.Empty, string.Empty);
						tempLine.content = currentLineParsed [1];
						lines.Add (tempLine);
					}
					else if (currentLineParsed [0] == "EndChapter") {
						DialogueLine tempLine = new DialogueLine(currentLineParsed[0], string.Empty, 0, string.Empty, string.Empty);
						tempLine.content = currentLineParsed [1];
						lines.Add (tempLine);
					}
					else
					{
						// A line with fewer than five fields throws IndexOutOfRangeException, and
						// a non-numeric expression makes int.Parse throw; blank lines are not
						// skipped.
						DialogueLine tempLine = new DialogueLine(currentLineParsed[0], currentLineParsed[1], int.Parse(currentLineParsed[2]), currentLineParsed[3], currentLineParsed[4]);
						lines.Add (tempLine);
					}
				}

			} while (currentLineContent != null);

			print ("Dialogues Loaded" + Time.timeSinceLevelLoad);

			reader.Close();
		}
	}

	/// <summary>
	/// Past the end this returns an empty string, which ParseLine treats as an unnamed character
	/// line.
	/// </summary>
	public string GetName(int lineNumber)
	{
		if (lineNumber < lines.Count)
		{
			return lines[lineNumber].name;
		}

		return "";
	}

	public string GetContent(int lineNumber)
	{
		if (lineNumber < lines.Count)
		{
			return lines[lineNumber].content;
		}

		return "";
	}

	public int GetExpression(int lineNumber)
	{
		if (lineNumber < lines.Count)
		{
			return lines[lineNumber].expression;
		}

		return 0;
	}

	public string GetPosition(int lineNumber)
	{
		if (lineNumber < lines.Count)
		{
			return lines[lineNumber].position;
		}

		return "";
	}

	public string GetPopupType(int lineNumber)
	{
		if (lineNumber < lines.Count)
		{
			return lines[lineNumber].popupType;
		}

		return "";
	}

	/// <summary>
	/// Returns the stored array itself.
	/// </summary>
	public string[] GetOptions(int lineNumber)
	{
		if (lineNumber < lines.Count)
		{
			return lines[lineNumber].options;
		}

		return new string[]{};
	}

	public int GetBGIndex(int lineNumber)
	{
		if (lineNumber < lines.Count) 
		{
			return lines [lineNumber].bgIndex;
		}

		return 0;
	}
}
