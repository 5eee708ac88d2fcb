/*
 * Opens the loading menu when the scene starts and holds the current level ID, the PersistentData
 * object and the analytics component, all reached through a lazily found singleton.
 */
using UnityEngine;

public class GameManager : MonoBehaviour
{
    static GameManager instance;

    /// <summary>
    /// MenuManager picks each menu prefab by casting the state to int, so this order must match
    /// menuPrefabs.
    /// </summary>
    public enum GameState
    {
        LoadingPanel,
        SynopsisPanel,
        LevelSelection,
        SetNameScreen,
        GameplayScreen,
        EndPanel
    }

    public int currentLevelID;

    public PersistentData persistentData;

    public GoogleAnalyticsV4 googleAnalytic;

    public static GameManager Instance
    {
        get
        {
            // The object is looked up once and cached; if none is found, the field stays null and
            // the search runs again on the next access.
            if (instance == null)
            {
                instance = FindObjectOfType<GameManager>();
            }
            return instance;
        }
    }

    void Start()
    {
        MenuManager.Instance.PushMenu(GameState.LoadingPanel);
    }

    /// <summary>
    /// Stores the name and marks it as set, since PersistentData's name setter leaves that flag alone.
    /// </summary>
    public void SetPlayerName(string playerName)
    {
        persistentData.Player_Name = playerName;
        persistentData.IsPlayerNameSet = "True";
    }
}
