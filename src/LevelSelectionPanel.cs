/*
 * Drives the chapter selection menu. Start applies the saved language and sound settings, shows an
 * interstitial on every launch but the first unless ads are removed, and sets the lock overlays
 * and play/replay buttons from the chapter lock flags. It then opens the name screen after a delay
 * if no name is set. Button callbacks start chapters, toggle sound, switch language and open or
 * close the rate, exit and replay popups. All saved state is read from and written back to string
 * flags ("True"/"False") on the game manager's persistent data, and only exact matches count.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using ConsoliDLL;

public class LevelSelectionPanel : BaseMenu
{
    /// <summary>
    /// Cached scene instance that the Instance getter fills lazily.
    /// </summary>
    static LevelSelectionPanel instance;

	public Text logText;

    public Sprite soundOnSprite;
    public Sprite soundOffSprite;
    public Image soundBtnImage;

    public GameObject rateUsPanel;

    public GameObject exitPanel;

    public GameObject refreshPanel;

    /// <summary>
    /// Lock overlays start at chapter 2, so lockImages[0] belongs to chapter 2 and lockImages[7] to
    /// chapter 9; chapter 1 has no overlay.
    /// </summary>
    public GameObject[] lockImages;
    /// <summary>
    /// playBtns and refreshBtns are indexed by chapter minus one, so index 0 is chapter 1 and index
    /// 8 is chapter 9.
    /// </summary>
    public GameObject[] playBtns;
    public GameObject[] refreshBtns;
    /// <summary>
    /// Chapter chosen from a replay button, kept until the replay popup is confirmed in
    /// RefreshYesBtnCallBack.
    /// </summary>
    int refreshLevelNumber;

    /// <summary>
    /// Both name arrays are switched on or off as whole groups by CheckForLanguage.
    /// </summary>
    public GameObject[] chapterName_English;
    public GameObject[] chapterName_Portuguese;

    /// <summary>
    /// localization_Images, localization_Enable_Sprites and localization_Disable_Sprites are
    /// indexed together, with 0 for English and 1 for Portuguese, so all three arrays need matching
    /// lengths.
    /// </summary>
    public Image[] localization_Images;
    public Sprite[] localization_Enable_Sprites;
    public Sprite[] localization_Disable_Sprites;

    public Text debug_Text;

    private LevelSelectionPanel()
    {
    }

    /// <summary>
    /// Looks up the panel in the scene on first access and caches it; if none exists the lookup
    /// returns null and is tried again on the next access.
    /// </summary>
    public static LevelSelectionPanel Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<LevelSelectionPanel>();
            }
            return instance;
        }
    }

    // Use this for initialization
    void Start()
    {
        // Language runs first so the chapter names and flag highlight are right before the rest of
        // the panel is set up.
        CheckForLanguage();

        // Only the exact string "True" counts as sound on; any other stored value mutes all sounds
        // and shows the off sprite.
        if (GameManager.Instance.persistentData.IsSoundOn == "True")
        {
            soundBtnImage.sprite = soundOnSprite;
            SoundManager.Instance.UnmutesAllSounds();
        }
        else
        {
            soundBtnImage.sprite = soundOffSprite;
            SoundManager.Instance.MutesAllSounds();
        }
        soundBtnImage.SetNativeSize();

        // On the first launch the flag is cleared and no ad is shown; later launches show
        // interstitial slot 0 unless AdsRemoved is exactly "False" is false.
        if (GameManager.Instance.persistentData.IsFirstPlay == "True")
        {
            GameManager.Instance.persistentData.IsFirstPlay = "False";
        }
        else
        {
            if(GameManager.Instance.persistentData.AdsRemoved == "False")
                ConsoliAds.Instance.ShowInterstitial(0);
        }

        CheckForLockImages();
        CheckForUnLockBtns();

        SoundManager.Instance.Play_BGM(SoundManager.Instance.mainBgm);

        // Invoke finds the method by its string name, so renaming IsNameSet without changing this
        // string stops the name prompt.
        Invoke("IsNameSet", 1.0f);

        GameManager.Instance.googleAnalytic.LogScreen("Level Selection Panel");
    }

    // Update is called once per frame
    void Update()
    {
        // Escape, which is also the Android back key, only opens the exit popup; quitting needs
        // the popup's yes button.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            exitPanel.SetActive(true);
        }
    }

    /// <summary>
    /// Records the requested level even when it is locked. The chapter only starts, meaning
    /// dialogue init, level sound and interstitial slot 1, when its lock flag is exactly "False".
    /// </summary>
    public void LevelSelectionBtnCallBack(int levelID)
    {
        GameManager.Instance.currentLevelID = levelID;
        switch (levelID)
        {
            // Chapter 1 has no lock flag and always starts.
            case 1:
                DialogueParser.Instance.init(levelID);
                GamePlayPanel.Instance.PlaySound(levelID);
                if (GameManager.Instance.persistentData.AdsRemoved == "False")
                    ConsoliAds.Instance.ShowInterstitial(1);
                break;
            case 2:
                if (GameManager.Instance.persistentData.IsChapter2Locked == "False")
                {

                    DialogueParser.Instance.init(levelID);
                    GamePlayPanel.Instance.PlaySound(levelID);
                    if (GameManager.Instance.persistentData.AdsRemoved == "False")
                        ConsoliAds.Instance.ShowInterstitial(1);     
                }
                break;
            case 3:
                if (GameManager.Instance.persistentData.IsChapter3Locked == "False")
                {
                    DialogueParser.Instance.init(levelID);
                    GamePlayPanel.Instance.PlaySound(levelID);
                    if (GameManager.Instance.persistentData.AdsRemoved == "False")
                        ConsoliAds.Instance.ShowInterstitial(1);
                }
                break;
            case 4:
                if (GameManager.Instance.persistentData.IsChapter4Locked == "False")
                {
                    DialogueParser.Instance.init(levelID);
                    GamePlayPanel.Instance.PlaySound(levelID);
                    if (GameManager.Instance.persistentData.AdsRemoved == "False")
                        ConsoliAds.Instance.ShowInterstitial(1);
                }
                break;
            case 5:
                if (GameManager.Instance.persistentData.IsChapter5Locked == "False")
                {
                    DialogueParser.Instance.init(levelID);
                    GamePlayPanel.Instance.PlaySound(levelID);
                    if (GameManager.Instance.persistentData.AdsRemoved == "False")
                        ConsoliAds.Instance.ShowInterstitial(1);
                }
                break;
            case 6:
                if (GameManager.Instance.persistentData.IsChapter6Locked == "False")
                {
                    DialogueParser.Instance.init(levelID);
                    GamePlayPanel.Instance.PlaySound(levelID);
                    if (GameManager.Instance.persistentData.AdsRemoved == "False")
                        ConsoliAds.Instance.ShowInterstitial(1);
                }
                break;
            case 7:
                if (GameManager.Instance.persistentData.IsChapter7Locked == "False")
                {
                    DialogueParser.Instance.init(levelID);
                    GamePlayPanel.Instance.PlaySound(levelID);
                    if (GameManager.Instance.persistentData.AdsRemoved == "False")
                        ConsoliAds.Instance.ShowInterstitial(1);
                }
                break;
            case 8:
                if (GameManager.Instance.persistentData.IsChapter8Locked == "False")
                {
                    DialogueParser.Instance.init(levelID);
                    GamePlayPanel.Instance.PlaySound(levelID);
                    if (GameManager.Instance.persistentData.AdsRemoved == "False")
                        ConsoliAds.Instance.ShowInterstitial(1);
                }
                break;
            case 9:
                if (GameManager.Instance.persistentData.IsChapter9Locked == "False")
                {
                    DialogueParser.Instance.init(levelID);
                    GamePlayPanel.Instance.PlaySound(levelID);
                    if (GameManager.Instance.persistentData.AdsRemoved == "False")
                        ConsoliAds.Instance.ShowInterstitial(1);
                }
                break;
            // IDs outside 1 to 9 only update currentLevelID and start nothing.
            default:
                break;
        }
    }

    /// <summary>
    /// Once any progress is saved, every unlocked chapter shows a replay button instead of play.
    /// The saved chapter then gets its play button back so it can be continued.
    /// </summary>
    void CheckForUnLockBtns()
    {
        // A saved level of 0 leaves the buttons as the scene set them up.
        if (GameManager.Instance.persistentData.CurrentSavedLevel != 0)
        {

            // Chapter 1 is always treated as reached, so it gets a replay button without a lock
            // check.
            playBtns[0].SetActive(false);
            refreshBtns[0].SetActive(true);
            if (GameManager.Instance.persistentData.IsChapter2Locked == "False")
            {
                playBtns[1].SetActive(false);
                refreshBtns[1].SetActive(true);
            }
            if (GameManager.Instance.persistentData.IsChapter3Locked == "False")
            {
                playBtns[2].SetActive(false);
                refreshBtns[2].SetActive(true);
            }
            if (GameManager.Instance.persistentData.IsChapter4Locked == "False")
            {
                playBtns[3].SetActive(false);
                refreshBtns[3].SetActive(true);
            }
            if (GameManager.Instance.persistentData.IsChapter5Locked == "False")
            {
                playBtns[4].SetActive(false);
                refreshBtns[4].SetActive(true);
            }
            if (GameManager.Instance.persistentData.IsChapter6Locked == "False")
            {
                playBtns[5].SetActive(false);
                refreshBtns[5].SetActive(true);
            }
            if (GameManager.Instance.persistentData.IsChapter7Locked == "False")
            {
                playBtns[6].SetActive(false);
                refreshBtns[6].SetActive(true);
            }
            if (GameManager.Instance.persistentData.IsChapter8Locked == "False")
            {
                playBtns[7].SetActive(false);
                refreshBtns[7].SetActive(true);
            }
            if (GameManager.Instance.persistentData.IsChapter9Locked == "False")
            {
                playBtns[8].SetActive(false);
                refreshBtns[8].SetActive(true);
            }




            // Example: CurrentSavedLevel 3 with chapters 2 to 4 unlocked gives replay buttons at
            // indices 0 to 3, then index 2 returns to play, so chapter 3 continues and chapters 1,
            // 2 and 4 replay.
            refreshBtns[GameManager.Instance.persistentData.CurrentSavedLevel - 1].SetActive(false);
            playBtns[GameManager.Instance.persistentData.CurrentSavedLevel - 1].SetActive(true);



            // While chapter 2 is still locked, chapter 1 goes back to its play button even though
            // progress is saved.
            if(GameManager.Instance.persistentData.IsChapter2Locked == "True")
            {
                playBtns[0].SetActive(true);
                refreshBtns[0].SetActive(false);
            }
        }
    }


    /// <summary>
    /// Called one second after Start through Invoke; pushes the name entry screen only when the
    /// flag is exactly "False".
    /// </summary>
    void IsNameSet()
    {
        if (GameManager.Instance.persistentData.IsPlayerNameSet == "False")
        {
            MenuManager.Instance.PushMenu(GameManager.GameState.SetNameScreen);
        }
    }

    public void SetNameBtnCallBack()
    {
        MenuManager.Instance.PushMenu(GameManager.GameState.SetNameScreen);
    }

    /// <summary>
    /// Flips the stored sound flag, the mute state and the button sprite together, so they stay in
    /// step with the values Start applied.
    /// </summary>
    public void SoundBtnCallBack()
    {
        if (GameManager.Instance.persistentData.IsSoundOn == "True")
        {
            SoundManager.Instance.MutesAllSounds();
            soundBtnImage.sprite = soundOffSprite;
            GameManager.Instance.persistentData.IsSoundOn = "False";
        }
        else
        {
            SoundManager.Instance.UnmutesAllSounds();
            soundBtnImage.sprite = soundOnSprite;
            GameManager.Instance.persistentData.IsSoundOn = "True";
        }

        soundBtnImage.SetNativeSize();
    }

    public void RateUsBtnCallBack()
    {
        rateUsPanel.SetActive(true);
    }

    public void RemoveAdsBtnCallBack()
    {
        InAppPurchases.Instance.purchaseRemoveAds();
    }

    /// <summary>
    /// Unlike the No path, this hides the popup at once without waiting for the reverse scale
    /// animation, then opens the store page.
    /// </summary>
    public void RateUsYesBtnCallBack()
    {
        rateUsPanel.transform.GetChild(0).GetComponent<TransitionScale>().playReverse();
        rateUsPanel.SetActive(false);
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.visualnovel");
    }

    /// <summary>
    /// Plays the popup's scale animation in reverse, then hides the panel 0.25 seconds later so the
    /// animation can play out first.
    /// </summary>
    public void RateUsNoBtnCallBack()
    {
        rateUsPanel.transform.GetChild(0).GetComponent<TransitionScale>().playReverse();
        Invoke("TurnOffRateusPopup", 0.25f );
    }

    void TurnOffRateusPopup()
    {
        rateUsPanel.SetActive(false);
    }

    public void ExitYesBtnCallBack()
    {
        Application.Quit();
    }

    /// <summary>
    /// Closes the exit popup the same way: reverse animation first, deactivation after 0.25
    /// seconds.
    /// </summary>
    public void ExitNoBtnCallBack()
    {
        exitPanel.transform.GetChild(0).GetComponent<TransitionScale>().playReverse();
        Invoke("TurnOffExitPopup", 0.25f);
    }

    void TurnOffExitPopup()
    {
        exitPanel.SetActive(false);
    }
    /// <summary>
    /// Only hides overlays for unlocked chapters and never turns one back on, so it relies on the
    /// scene starting with every overlay active.
    /// </summary>
    void CheckForLockImages()
    {
        if (GameManager.Instance.persistentData.IsChapter2Locked == "False")
        {
            lockImages[0].SetActive(false);
        }
        if (GameManager.Instance.persistentData.IsChapter3Locked == "False")
        {
            lockImages[1].SetActive(false);
        }
        if (GameManager.Instance.persistentData.IsChapter4Locked == "False")
        {
            lockImages[2].SetActive(false);
        }
        if (GameManager.Instance.persistentData.IsChapter5Locked == "False")
        {
            lockImages[3].SetActive(false);
        }
        if (GameManager.Instance.persistentData.IsChapter6Locked == "False")
        {
            lockImages[4].SetActive(false);
        }
        if (GameManager.Instance.persistentData.IsChapter7Locked == "False")
        {
            lockImages[5].SetActive(false);
        }
        if (GameManager.Instance.persistentData.IsChapter8Locked == "False")
        {
            lockImages[6].SetActive(false);
        }
        if (GameManager.Instance.persistentData.IsChapter9Locked == "False")
        {
            lockImages[7].SetActive(false);
        }

    }

    /// <summary>
    /// Stores which chapter to replay and opens the confirmation popup; nothing starts until the
    /// yes button is pressed.
    /// </summary>
    public void RefreshBtnCallBack(int levelID)
    {
        refreshLevelNumber = levelID;
        refreshPanel.SetActive(true);
    }

    /// <summary>
    /// Goes through the same lock check and start sequence as a normal chapter press.
    /// </summary>
    public void RefreshYesBtnCallBack()
    {
        GameManager.Instance.currentLevelID = refreshLevelNumber;
        LevelSelectionBtnCallBack(refreshLevelNumber);
    }

    public void RefreshNoBtnCallBack()
    {
        refreshPanel.transform.GetChild(0).GetComponent<TransitionScale>().playReverse();
        Invoke("TurnOffRefreshPopup", 0.25f);
    }

    void TurnOffRefreshPopup()
    {
        refreshPanel.SetActive(false);
    }

    /// <summary>
    /// Shows one language's chapter-name group, hides the other, and highlights the matching flag
    /// button.
    /// </summary>
    void CheckForLanguage()
    {
        switch (GameManager.Instance.persistentData.CurrentLanguage)
        {
            case "Portuguese":
                foreach (GameObject item in chapterName_Portuguese)
                {
                    item.SetActive(true);
                }
                foreach (GameObject item in chapterName_English)
                {
                    item.SetActive(false);
                }
                LanguageBtnCallBack(1);
                break;
            case "English":
                foreach (GameObject item in chapterName_English)
                {
                    item.SetActive(true);
                }
                foreach (GameObject item in chapterName_Portuguese)
                {
                    item.SetActive(false);
                }
                LanguageBtnCallBack(0);
                break;
            // Any stored language other than these two strings leaves the names and flag sprites
            // unchanged.
            default:
                break;
        }
    }

    /// <summary>
    /// Resets every flag to its disabled sprite before enabling the chosen one, so only one flag
    /// appears selected. An id outside the arrays throws.
    /// </summary>
    public void LanguageBtnCallBack(int id)
    {
        DisableAllLanguages();
        localization_Images[id].sprite = localization_Enable_Sprites[id];
    }

    /// <summary>
    /// Saves the language string first because CheckForLanguage reads it back from persistent data.
    /// </summary>
    public void SetLanguage(string language)
    {
        GameManager.Instance.persistentData.CurrentLanguage = language;
        CheckForLanguage();
    }

    /// <summary>
    /// Loops over localization_Images, so localization_Disable_Sprites must have at least as many
    /// entries.
    /// </summary>
    void DisableAllLanguages()
    {
        for (int i = 0; i < localization_Images.Length; i++)
        {
            localization_Images[i].sprite = localization_Disable_Sprites[i];
        }
    }
    
}
