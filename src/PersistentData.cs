/*
 * Keeps the game's saved settings and progress in Unity PlayerPrefs, with one property per key.
 * Every getter first writes a default if its key is missing, then reads the stored value back, so
 * reading a property can itself create the key. Every setter writes the value through to
 * PlayerPrefs at once. Yes/no flags are kept as the strings "True" and "False", and counters and
 * indices as ints. PlayerPrefs is the real store, and the private fields only hold a copy of the
 * last read or write.
 */
using UnityEngine;

public class PersistentData : MonoBehaviour
{
    //first time open
    private string isFirstPlay;
    /// <summary>
    /// Defaults to "True" until something sets it, so a fresh install reports a first play.
    /// </summary>
    public string IsFirstPlay
    {
        get
        {
            // A missing key gets its default written before the read, so the GetString below never
            // relies on PlayerPrefs' own missing-key fallback and the default stays stored from
            // then on.
            if (!PlayerPrefs.HasKey("IsFirstPlay"))
            {
                PlayerPrefs.SetString("IsFirstPlay", "True");
            }
            // The field is overwritten on every read, so a value changed directly in PlayerPrefs
            // elsewhere is still picked up here.
            isFirstPlay = PlayerPrefs.GetString("IsFirstPlay");

            return isFirstPlay;
        }

        set
        {
            isFirstPlay = value;
            // Any string is accepted and stored exactly, so a later read returns the same text,
            // for example "False", and the default is never written again for this key.
            PlayerPrefs.SetString("IsFirstPlay", value);
        }
    }

    //name
    private string player_Name;
    /// <summary>
    /// Falls back to a fixed default name when none has been stored.
    /// </summary>
    public string Player_Name
    {
        get
        {
            if (!PlayerPrefs.HasKey("Player_Name"))
            {
                PlayerPrefs.SetString("Player_Name", "Natalie");
            }
            player_Name = PlayerPrefs.GetString("Player_Name");

            return player_Name;
        }

        set
        {
            player_Name = value;
            PlayerPrefs.SetString("Player_Name", value);
        }
    }

    private string isPlayerNameSet;
    /// <summary>
    /// Starts as "False", which is kept apart from Player_Name, so having a default name does not
    /// count as the name having been set.
    /// </summary>
    public string IsPlayerNameSet
    {
        get
        {
            if (!PlayerPrefs.HasKey("IsPlayerNameSet"))
            {
                PlayerPrefs.SetString("IsPlayerNameSet", "False");
            }
            isPlayerNameSet = PlayerPrefs.GetString("IsPlayerNameSet");

            return isPlayerNameSet;
        }

        set
        {
            isPlayerNameSet = value;
            PlayerPrefs.SetString("IsPlayerNameSet", value);
        }
    }

    //for sound
    private string isSoundOn;
    /// <summary>
    /// Sound starts on, stored as "True".
    /// </summary>
    public string IsSoundOn
    {
        get
        {
            if (!PlayerPrefs.HasKey("IsSoundOn"))
            {
                PlayerPrefs.SetString("IsSoundOn", "True");
            }
            isSoundOn = PlayerPrefs.GetString("IsSoundOn");

            return isSoundOn;
        }

        set
        {
            isSoundOn = value;
            PlayerPrefs.SetString("IsSoundOn", value);
        }
    }

    private string adsRemoved;
    /// <summary>
    /// Starts as "False" and keeps whatever string is written to it.
    /// </summary>
    public string AdsRemoved
    {
        get
        {
            if (!PlayerPrefs.HasKey("AdsRemoved"))
            {
                PlayerPrefs.SetString("AdsRemoved", "False");
            }
            adsRemoved = PlayerPrefs.GetString("AdsRemoved");

            return adsRemoved;
        }

        set
        {
            adsRemoved = value;
            PlayerPrefs.SetString("AdsRemoved", value);
        }
    }

    //Locked values
    private string isChapter2Locked;
    /// <summary>
    /// Each chapter from 2 to 9 has its own key, and each starts as "True", meaning locked, until a
    /// setter stores something else. For example, after IsChapter2Locked = "False" the key exists,
    /// so every later read returns "False".
    /// </summary>
    public string IsChapter2Locked
    {
        get
        {
            if (!PlayerPrefs.HasKey("IsChapter2Locked"))
            {
                PlayerPrefs.SetString("IsChapter2Locked", "True");
            }
            isChapter2Locked = PlayerPrefs.GetString("IsChapter2Locked");

            return isChapter2Locked;
        }

        set
        {
            isChapter2Locked = value;
            PlayerPrefs.SetString("IsChapter2Locked", value);
        }
    }

    private string isChapter3Locked;
    /// <summary>
    /// Follows the same default-then-read rule as chapter 2, under its own key.
    /// </summary>
    public string IsChapter3Locked
    {
        get
        {
            if (!PlayerPrefs.HasKey("IsChapter3Locked"))
            {
                PlayerPrefs.SetString("IsChapter3Locked", "True");
            }
            isChapter3Locked = PlayerPrefs.GetString("IsChapter3Locked");

            return isChapter3Locked;
        }

        set
        {
            isChapter3Locked = value;
            PlayerPrefs.SetString("IsChapter3Locked", value);
        }
    }

    private string isChapter4Locked;
    public string IsChapter4Locked
    {
        get
        {
            if (!PlayerPrefs.HasKey("IsChapter4Locked"))
            {
                PlayerPrefs.SetString("IsChapter4Locked", "True");
            }
            isChapter4Locked = PlayerPrefs.GetString("IsChapter4Locked");

            return isChapter4Locked;
        }

        set
        {
            isChapter4Locked = value;
            PlayerPrefs.SetString("IsChapter4Locked", value);
        }
    }

    private string isChapter5Locked;
    public string IsChapter5Locked
    {
        get
        {
            if (!PlayerPrefs.HasKey("IsChapter5Locked"))
            {
                PlayerPrefs.SetString("IsChapter5Locked", "True");
            }
            isChapter5Locked = PlayerPrefs.GetString("IsChapter5Locked");

            return isChapter5Locked;
        }

        set
        {
            isChapter5Locked = value;
            PlayerPrefs.SetString("IsChapter5Locked", value);
        }
    }

    private string isChapter6Locked;
    public string IsChapter6Locked
    {
        get
        {
            if (!PlayerPrefs.HasKey("IsChapter6Locked"))
            {
                PlayerPrefs.SetString("IsChapter6Locked", "True");
            }
            isChapter6Locked = PlayerPrefs.GetString("IsChapter6Locked");

            return isChapter6Locked;
        }

        set
        {
            isChapter6Locked = value;
            PlayerPrefs.SetString("IsChapter6Locked", value);
        }
    }

 

    /// <summary>
    /// Same locked-by-default pattern for chapter 7.
    /// </summary>
    private string isChapter7Locked;
    public string IsChapter7Locked
    {
        get
        {
            if (!PlayerPrefs.HasKey("IsChapter7Locked"))
            {
                PlayerPrefs.SetString("IsChapter7Locked", "True");
            }
            isChapter7Locked = PlayerPrefs.GetString("IsChapter7Locked");

            return isChapter7Locked;
        }

        set
        {
            isChapter7Locked = value;
            PlayerPrefs.SetString("IsChapter7Locked", value);
        }
    }

    private string isChapter8Locked;
    public string IsChapter8Locked
    {
        get
        {
            if (!PlayerPrefs.HasKey("IsChapter8Locked"))
            {
                PlayerPrefs.SetString("IsChapter8Locked", "True");
            }
            isChapter8Locked = PlayerPrefs.GetString("IsChapter8Locked");

            return isChapter8Locked;
        }

        set
        {
            isChapter8Locked = value;
            PlayerPrefs.SetString("IsChapter8Locked", value);
        }
    }

    /// <summary>
    /// The last chapter flag here, also locked by default.
    /// </summary>
    private string isChapter9Locked;
    public string IsChapter9Locked
    {
        get
        {
            if (!PlayerPrefs.HasKey("IsChapter9Locked"))
            {
                PlayerPrefs.SetString("IsChapter9Locked", "True");
            }
            isChapter9Locked = PlayerPrefs.GetString("IsChapter9Locked");

            return isChapter9Locked;
        }

        set
        {
            isChapter9Locked = value;
            PlayerPrefs.SetString("IsChapter9Locked", value);
        }
    }

    //for saving
    private int currentSavedLevel;
    /// <summary>
    /// Int keys start at 0 when missing, so an empty save reads as level 0.
    /// </summary>
    public int CurrentSavedLevel
    {
        get
        {
            // The presence check keeps a stored 0 distinct from a missing key in PlayerPrefs,
            // although both read back as 0.
            if (!PlayerPrefs.HasKey("CurrentSavedLevel"))
            {
                PlayerPrefs.SetInt("CurrentSavedLevel", 0);
            }
            currentSavedLevel = PlayerPrefs.GetInt("CurrentSavedLevel");

            return currentSavedLevel;
        }

        set
        {
            currentSavedLevel = value;
            PlayerPrefs.SetInt("CurrentSavedLevel", value);
        }
    }


    //for loading
    private int currentLineNumber;
    /// <summary>
    /// Saved line position, 0 by default, stored separately from the level so both can be restored
    /// together.
    /// </summary>
    public int CurrentLineNumber
    {
        get
        {
            if (!PlayerPrefs.HasKey("CurrentLineNumber"))
            {
                PlayerPrefs.SetInt("CurrentLineNumber", 0);
            }
            currentLineNumber = PlayerPrefs.GetInt("CurrentLineNumber");

            return currentLineNumber;
        }

        set
        {
            currentLineNumber = value;
            PlayerPrefs.SetInt("CurrentLineNumber", value);
        }
    }

    //for loading background
    private int currentBGIndex;
    /// <summary>
    /// Saved background index, 0 when no value has been stored.
    /// </summary>
    public int CurrentBGIndex
    {
        get
        {
            if (!PlayerPrefs.HasKey("CurrentBGIndex"))
            {
                PlayerPrefs.SetInt("CurrentBGIndex", 0);
            }
            currentBGIndex = PlayerPrefs.GetInt("CurrentBGIndex");

            return currentBGIndex;
        }

        set
        {
            currentBGIndex = value;
            PlayerPrefs.SetInt("CurrentBGIndex", value);
        }
    }

    private int currentBGM;
    /// <summary>
    /// Saved background music index, 0 by default.
    /// </summary>
    public int CurrentBGM
    {
        get
        {
            if (!PlayerPrefs.HasKey("CurrentBGM"))
            {
                PlayerPrefs.SetInt("CurrentBGM", 0);
            }
            currentBGM = PlayerPrefs.GetInt("CurrentBGM");

            return currentBGM;
        }

        set
        {
            currentBGM = value;
            PlayerPrefs.SetInt("CurrentBGM", value);
        }
    }

    //for language
    private string currentLanguage;
    /// <summary>
    /// Language name kept as plain text, "English" until set.
    /// </summary>
    public string CurrentLanguage
    {
        get
        {
            if (!PlayerPrefs.HasKey("CurrentLanguage"))
            {
                PlayerPrefs.SetString("CurrentLanguage", "English");
            }
            currentLanguage = PlayerPrefs.GetString("CurrentLanguage");

            return currentLanguage;
        }

        set
        {
            currentLanguage = value;
            PlayerPrefs.SetString("CurrentLanguage", value);
        }
    }

}
