using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine stand-in is global state, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Loads the example's scene with PlayerPrefs in a fresh folder and drives it with the example's
/// commands, capturing what the game prints.
/// </summary>
public abstract class GameTest : IDisposable
{
    readonly string folder = Directory.CreateTempSubdirectory().FullName;
    readonly TextWriter console = Console.Out;
    protected readonly StringWriter output = new StringWriter();

    protected GameTest()
    {
        Application.persistentDataPath = folder;
        Application.platform = RuntimePlatform.LinuxPlayer;
        Console.SetOut(output);
        Scene.Load();
    }

    public void Dispose()
    {
        Console.SetOut(console);
        Directory.Delete(folder, true);
    }

    protected static void Run(params string[] commands)
    {
        commands.ToList().ForEach(Program.Run);
    }

    protected static PersistentData Data => GameManager.Instance.persistentData;

    protected static T Open<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();

    protected static GamePlayPanel Gameplay => GamePlayPanel.Instance;

    protected static string Shown => Open<DialogueManager>().nameBox.text + ": " + Open<DialogueManager>().dialogueBox.text;

    protected static string[] Portraits => Gameplay.characters.Where(c => c.activeSelf).Select(c => c.name).ToArray();

    // Through loading and Skip to the chapter selection, with a name already set as on a later start.
    protected static LevelSelectionPanel OpenChapterSelection()
    {
        Data.IsPlayerNameSet = "True";
        Run("wait 5", "press SkipBtnCallBack", "wait 1.5");
        return Open<LevelSelectionPanel>();
    }
}
