/*
 * Sets up the gameplay screen for a level: a lazily found singleton exposes the panel, and
 * PlaySound, keyed by level number, starts that level's background music, picks a background
 * sprite and dresses the characters. The background choice shares state with GameManager's
 * persistent data. When the level being played equals the saved level, the saved background index
 * is reused. Otherwise a per-level default is shown and written back as the new saved index. Start
 * only records an analytics screen view, so the level setup happens only when PlaySound is called.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GamePlayPanel : BaseMenu
{
    /// <summary>
    /// Cached reference filled on the first access to Instance; it stays null until then.
    /// </summary>
    static GamePlayPanel instance;

    public Image bg;
    public GameObject thinkingLayer;
    /// <summary>
    /// Indexed by the saved CurrentBGIndex and by the per-level defaults in PlaySound (0, 2, 4 and
    /// 6), so it needs at least seven entries.
    /// </summary>
    public Sprite[] bgSprites;

    [Space(10)]
    public GameObject[] characters;

    [Space(10)]
    [Header("Boy")]
    public GameObject boy;
    /// <summary>
    /// PlaySound indexes this with 1, 2 and 3, so it needs at least four entries.
    /// </summary>
    public Sprite[] boyDressesSprite;
    public Image boyExpression;
    public Sprite[] boyExpressionSprites;

    [Space(10)]
    [Header("Girl")]
    public Image girl;
    /// <summary>
    /// PlaySound indexes this with 3, 4, 5 and 7, so it needs at least eight entries.
    /// </summary>
    public Sprite[] girlDressesSprite;
    public Image girlExpression;
    public Sprite[] girlExpressionSprites;

    [Space(10)]
    [Header("Mother")]
    public GameObject mother;
    public Image motherExpression;
    public Sprite[] motherExpressionSprites;

    [Space(10)]
    [Header("Father")]
    public GameObject father;
    public Image fatherExpression;
    public Sprite[] fatherExpressionSprites;

    [Space(10)]
    [Header("Rachael")]
    public GameObject rachael;
    /// <summary>
    /// Only level 9 uses this, with index 3, so it needs at least four entries.
    /// </summary>
    public Sprite[] rachaelDressesSprite;
    public Image rachaelExpression;
    public Sprite[] rachaelExpressionSprites;

    [Space(10)]
    public Sprite speechBox;
    public Sprite thinkingBox;
    public Sprite storyBox;
    public Image current_box;

    [Space(10)]
    public GameObject mobile;
    public GameObject clockAnimation;
    public GameObject optionsPopup;

    [Space(10)]
    public Animator screenWrapUpLeft;
    public Animator screenWrapUpRight;

    [Space(10)]
    public Sprite[] itemSprites;

    /// <summary>
    /// Private parameterless constructor, so other code cannot write new GamePlayPanel(); Unity
    /// still creates the component itself when it is attached to a GameObject.
    /// </summary>
    GamePlayPanel()
    {
    }

    /// <summary>
    /// Returns the cached panel and searches the loaded scenes with FindObjectOfType only while the
    /// cache is null. A destroyed panel compares equal to null in Unity, so after a scene change
    /// the next access searches again. If no active GamePlayPanel exists, the result is null.
    /// </summary>
    public static GamePlayPanel Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<GamePlayPanel>();
            }

            return instance;
        }
    }

    private void Start()
    {
        // Builds the screen name from the current level ID; for example, level 3 logs "Level 3
        // Panel".
        GameManager.Instance.googleAnalytic.LogScreen("Level " + GameManager.Instance.currentLevelID + " Panel");
    }

    // Update is called once per frame
    private void Update()
    {

    }

    /// <summary>
    /// Despite the name, this also sets the background and the character dresses for levelID. Each
    /// case plays that level's music and resolves the background, then assigns dress sprites.
    /// Values outside 1 to 9 fall to default and change nothing.
    /// </summary>
    public void PlaySound(int levelID)
    {
        switch (levelID)
        {
            case 1:
                SoundManager.Instance.Play_BGM(SoundManager.Instance.level1BGM);
                // Resuming the saved level keeps whatever background was stored in CurrentBGIndex.
                // Starting any other level shows level 1's default, index 4, and saves it so that
                // a later resume shows the same background.
                if (GameManager.Instance.currentLevelID == GameManager.Instance.persistentData.CurrentSavedLevel)
                {
                    Instance.bg.sprite = Instance.bgSprites[GameManager.Instance.persistentData.CurrentBGIndex];
                }
                else
                {
                    bg.sprite = Instance.bgSprites[4];
                    GameManager.Instance.persistentData.CurrentBGIndex = 4;
                }
                // Dress sprites are set whether or not the level is resumed; level 1 dresses only
                // the girl.
                girl.GetComponent<Image>().sprite = girlDressesSprite[4];
                break;
            case 2:
                SoundManager.Instance.Play_BGM(SoundManager.Instance.level2BGM);
                if (GameManager.Instance.currentLevelID == GameManager.Instance.persistentData.CurrentSavedLevel)
                {
                    Instance.bg.sprite = Instance.bgSprites[GameManager.Instance.persistentData.CurrentBGIndex];
                }
                else
                {
                    bg.sprite = Instance.bgSprites[0];
                    GameManager.Instance.persistentData.CurrentBGIndex = 0;
                }
                boy.GetComponent<Image>().sprite = boyDressesSprite[1];
                break;
            case 3:
                SoundManager.Instance.Play_BGM(SoundManager.Instance.level3BGM);
                if (GameManager.Instance.currentLevelID == GameManager.Instance.persistentData.CurrentSavedLevel)
                {
                    Instance.bg.sprite = Instance.bgSprites[GameManager.Instance.persistentData.CurrentBGIndex];
                }
                else
                {
                    bg.sprite = Instance.bgSprites[4];
                    GameManager.Instance.persistentData.CurrentBGIndex = 4;
                }
                girl.GetComponent<Image>().sprite = girlDressesSprite[7];
                break;
            case 4:
                SoundManager.Instance.Play_BGM(SoundManager.Instance.level4BGM);
                if (GameManager.Instance.currentLevelID == GameManager.Instance.persistentData.CurrentSavedLevel)
                {
                    Instance.bg.sprite = Instance.bgSprites[GameManager.Instance.persistentData.CurrentBGIndex];
                }
                else
                {
                    bg.sprite = Instance.bgSprites[4];
                    GameManager.Instance.persistentData.CurrentBGIndex = 4;
                }
                // Level 4 assigns no dress, so each character keeps the sprite it already shows.
                break;
            case 5:
                SoundManager.Instance.Play_BGM(SoundManager.Instance.level5BGM);
                if (GameManager.Instance.currentLevelID == GameManager.Instance.persistentData.CurrentSavedLevel)
                {
                    Instance.bg.sprite = Instance.bgSprites[GameManager.Instance.persistentData.CurrentBGIndex];
                }
                else
                {
                    bg.sprite = Instance.bgSprites[2];
                    GameManager.Instance.persistentData.CurrentBGIndex = 2;
                }
                girl.GetComponent<Image>().sprite = girlDressesSprite[5];
                boy.GetComponent<Image>().sprite = boyDressesSprite[1];
                break;
            case 6:
                SoundManager.Instance.Play_BGM(SoundManager.Instance.level6BGM);
                if (GameManager.Instance.currentLevelID == GameManager.Instance.persistentData.CurrentSavedLevel)
                {
                    Instance.bg.sprite = Instance.bgSprites[GameManager.Instance.persistentData.CurrentBGIndex];
                }
                else
                {
                    bg.sprite = Instance.bgSprites[4];
                    GameManager.Instance.persistentData.CurrentBGIndex = 4;
                }
                girl.GetComponent<Image>().sprite = girlDressesSprite[3];
                boy.GetComponent<Image>().sprite = boyDressesSprite[2];
                break;
            case 7:
                // Example: if the saved level is 5 and level 7 starts, 7 differs from 5, so
                // bgSprites[6] is shown and CurrentBGIndex becomes 6.
                SoundManager.Instance.Play_BGM(SoundManager.Instance.level7BGM);
                if (GameManager.Instance.currentLevelID == GameManager.Instance.persistentData.CurrentSavedLevel)
                {
                    Instance.bg.sprite = Instance.bgSprites[GameManager.Instance.persistentData.CurrentBGIndex];
                }
                else
                {
                    bg.sprite = Instance.bgSprites[6];
                    GameManager.Instance.persistentData.CurrentBGIndex = 6;
                }
                girl.GetComponent<Image>().sprite = girlDressesSprite[7];
                break;
            case 8:
                // Level 8 reuses level1BGM as its music.
                SoundManager.Instance.Play_BGM(SoundManager.Instance.level1BGM);
                if (GameManager.Instance.currentLevelID == GameManager.Instance.persistentData.CurrentSavedLevel)
                {
                    Instance.bg.sprite = Instance.bgSprites[GameManager.Instance.persistentData.CurrentBGIndex];
                }
                else
                {
                    bg.sprite = Instance.bgSprites[0];
                    GameManager.Instance.persistentData.CurrentBGIndex = 0;
                }
                girl.GetComponent<Image>().sprite = girlDressesSprite[4];
                boy.GetComponent<Image>().sprite = boyDressesSprite[3];
                break;
            case 9:
                SoundManager.Instance.Play_BGM(SoundManager.Instance.level9BGM);
                if (GameManager.Instance.currentLevelID == GameManager.Instance.persistentData.CurrentSavedLevel)
                {
                    Instance.bg.sprite = Instance.bgSprites[GameManager.Instance.persistentData.CurrentBGIndex];
                }
                else
                {
                    bg.sprite = Instance.bgSprites[0];
                    GameManager.Instance.persistentData.CurrentBGIndex = 0;
                }
                girl.GetComponent<Image>().sprite = girlDressesSprite[4];
                boy.GetComponent<Image>().sprite = boyDressesSprite[2];
                // Level 9 is the only case that also dresses Rachael.
                rachael.GetComponent<Image>().sprite = rachaelDressesSprite[3];
                break;
            default:
                break;
        }
    }
}
