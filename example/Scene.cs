// The scene the engine would load, built in code since engine scenes are not written here: the
// game's objects and the serialized fields that src/ uses, with the menu prefabs kept under an
// inactive root as assets are. Art and sound are blank named placeholders.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Rebuilds the game's objects from scratch on each Load, and the panels the game opens later are
/// copied from the inactive prefabs made here, so a field set on a prefab reaches every copy of it.
/// </summary>
public static class Scene
{
    public static void Load()
    {
        // This must come first: Reset destroys every object already listed, so anything built
        // before it would go with the old scene, and it sets the clock back to zero for the
        // Transitions and waits.
        EngineLoop.Reset();
        // Everything under this inactive root gets no Awake, OnEnable, Start or Update and is
        // skipped by FindObjectsOfType. Instantiate copies a prefab with no parent, so the copy is
        // active and starts up.
        GameObject assets = new GameObject("Assets");
        assets.SetActive(false);

        GameObject game = new GameObject("GameManager");
        // GameManager's Awake and OnEnable run inside this AddComponent, before persistentData and
        // googleAnalytic are set. Its Start waits for the first frame, and by then Load has filled
        // every field.
        GameManager gameManager = game.AddComponent<GameManager>();
        gameManager.persistentData = game.AddComponent<PersistentData>();
        gameManager.googleAnalytic = game.AddComponent<GoogleAnalyticsV4>();
        // The AudioSource goes on the same object as SoundManager, which fetches it with
        // GetComponent each time it plays or mutes.
        game.AddComponent<AudioSource>();
        SoundManager sound = game.AddComponent<SoundManager>();
        sound.mainBgm = new AudioClip("MainTheme");
        sound.level1BGM = new AudioClip("Chapter1Theme");
        sound.level2BGM = new AudioClip("Chapter2Theme");
        sound.level3BGM = new AudioClip("Chapter3Theme");
        sound.level4BGM = new AudioClip("Chapter4Theme");
        sound.level5BGM = new AudioClip("Chapter5Theme");
        sound.level6BGM = new AudioClip("Chapter6Theme");
        sound.level7BGM = new AudioClip("Chapter7Theme");
        sound.level9BGM = new AudioClip("Chapter9Theme");
        game.AddComponent<InAppPurchases>();
        // PushMenu picks an entry by (int)state, so moving one of these opens the wrong panel for
        // that state.
        game.AddComponent<MenuManager>().menuPrefabs = new BaseMenu[]
        {
            Child(assets, "LoadingPanel").AddComponent<LoadingPanel>(),
            Synopsis(assets),
            LevelSelection(assets),
            SetName(assets),
            GamePlay(assets),
            End(assets)
        };

        // It is kept outside the Assets root, so it is active, its lifecycle runs from the first
        // frame, and FindObjectOfType can reach it.
        new GameObject("DialogueParser").AddComponent<DialogueParser>();
    }

    static BaseMenu Synopsis(GameObject assets)
    {
        SynopsisPanel synopsis = Child(assets, "SynopsisPanel").AddComponent<SynopsisPanel>();
        // textToType is a public field, so Instantiate copies it into each new SynopsisPanel; the
        // typewriter sits on the panel's Text child.
        synopsis.typingText = Typewriter(synopsis.gameObject);
        synopsis.textToType = "A new town, a new school, and a story that is yours to write.";
        return synopsis;
    }

    static BaseMenu End(GameObject assets)
    {
        EndPanel end = Child(assets, "EndPanel").AddComponent<EndPanel>();
        end.typingText = Typewriter(end.gameObject);
        end.textToType = "The end. Thank you for playing.";
        return end;
    }

    static BaseMenu SetName(GameObject assets)
    {
        SetNamePanel setName = Child(assets, "SetNamePanel").AddComponent<SetNamePanel>();
        // The name field sits inside the Window child, whose TransitionScale grows from zero each
        // time it is shown. The panel itself stays active, since PushMenu shows it by copying it.
        setName.name_Field = Add<InputField>(Window(setName.gameObject), "NameField");
        return setName;
    }

    static BaseMenu LevelSelection(GameObject assets)
    {
        LevelSelectionPanel levels = Child(assets, "LevelSelectionPanel").AddComponent<LevelSelectionPanel>();
        GameObject panel = levels.gameObject;
        levels.soundOnSprite = new Sprite("SoundOn");
        levels.soundOffSprite = new Sprite("SoundOff");
        levels.soundBtnImage = Add<Image>(panel, "SoundButton");
        // Each popup starts hidden, and showing one enables its Window, whose OnEnable plays the
        // scale-up.
        levels.rateUsPanel = Popup(panel, "RateUsPopup");
        levels.exitPanel = Popup(panel, "ExitPopup");
        levels.refreshPanel = Popup(panel, "RestartPopup");
        // Enumerable.Range(2, 8) yields 2 through 9, so the locks are Lock2 to Lock9 and chapter 1
        // has none; lockImages[0] belongs to chapter 2.
        levels.lockImages = Enumerable.Range(2, 8).Select(i => Child(panel, "Lock" + i)).ToArray();
        levels.playBtns = Enumerable.Range(1, 9).Select(i => Child(panel, "Play" + i)).ToArray();
        levels.refreshBtns = Enumerable.Range(1, 9).Select(i => Hidden(panel, "Restart" + i)).ToArray();
        levels.chapterName_English = Enumerable.Range(1, 9).Select(i => Label(panel, "ChapterName" + i, "Chapter " + i)).ToArray();
        // Both languages use the names ChapterName1 and so on, so each chapter has two labels with
        // the same name, told apart only by the array that holds them.
        levels.chapterName_Portuguese = Enumerable.Range(1, 9).Select(i => Label(panel, "ChapterName" + i, "Capítulo " + i)).ToArray();
        // Index 0 is English and index 1 Portuguese in all three localization arrays, so they must
        // stay aligned.
        levels.localization_Images = new[] { Add<Image>(panel, "EnglishButton"), Add<Image>(panel, "PortugueseButton") };
        levels.localization_Enable_Sprites = new[] { new Sprite("EnglishOn"), new Sprite("PortugueseOn") };
        levels.localization_Disable_Sprites = new[] { new Sprite("EnglishOff"), new Sprite("PortugueseOff") };
        return levels;
    }

    static BaseMenu GamePlay(GameObject assets)
    {
        GamePlayPanel gameplay = Child(assets, "GamePlayPanel").AddComponent<GamePlayPanel>();
        GameObject panel = gameplay.gameObject;
        DialogueManager dialogue = panel.AddComponent<DialogueManager>();
        gameplay.bg = Add<Image>(panel, "Background");
        // Sprites("Background", 7) names them Background0 to Background6, so a background index
        // counts from zero.
        gameplay.bgSprites = Sprites("Background", 7);
        // playForward slides the background's x from 270 to -270 over the Transition's default
        // 0.25 seconds, and playReverse slides it back.
        dialogue.bg = gameplay.bg.gameObject.AddComponent<TransitionMove>();
        dialogue.bg.from = new Vector3(270f, 0f, 0f);
        dialogue.bg.to = new Vector3(-270f, 0f, 0f);
        gameplay.thinkingLayer = Hidden(panel, "ThinkingLayer");

        // In the order DialogueManager.TurnOnCharacter numbers them.
        gameplay.characters = new[] { "James", "Natalie", "Mom", "Dad", "Rachael" }.Select(n => Character(panel, n)).ToArray();
        gameplay.boy = gameplay.characters[0];
        gameplay.boyDressesSprite = Sprites("JamesDress", 4);
        // Face returns the character's first child, which is the Face image that Character adds.
        gameplay.boyExpression = Face(gameplay.boy);
        gameplay.boyExpressionSprites = Sprites("JamesFace", 4);
        // girl holds Natalie's Image, where the other character fields hold GameObjects.
        gameplay.girl = gameplay.characters[1].GetComponent<Image>();
        gameplay.girlDressesSprite = Sprites("NatalieDress", 8);
        gameplay.girlExpression = Face(gameplay.characters[1]);
        gameplay.girlExpressionSprites = Sprites("NatalieFace", 4);
        gameplay.mother = gameplay.characters[2];
        gameplay.motherExpression = Face(gameplay.mother);
        gameplay.motherExpressionSprites = Sprites("MomFace", 4);
        gameplay.father = gameplay.characters[3];
        gameplay.fatherExpression = Face(gameplay.father);
        gameplay.fatherExpressionSprites = Sprites("DadFace", 4);
        gameplay.rachael = gameplay.characters[4];
        gameplay.rachaelDressesSprite = Sprites("RachaelDress", 4);
        gameplay.rachaelExpression = Face(gameplay.rachael);
        gameplay.rachaelExpressionSprites = Sprites("RachaelFace", 4);

        gameplay.speechBox = new Sprite("SpeechBox");
        gameplay.thinkingBox = new Sprite("ThinkingBox");
        gameplay.storyBox = new Sprite("StoryBox");
        gameplay.current_box = Add<Image>(panel, "DialogueBox");
        dialogue.nameBox = Add<Text>(gameplay.current_box.gameObject, "Name");
        dialogue.dialogueBox = Add<Text>(gameplay.current_box.gameObject, "Dialogue");
        // The typewriter goes on the Dialogue text and links back to this DialogueManager; since
        // both lie in one hierarchy, Instantiate points the links at the copies.
        UITextTypeWriter writer = dialogue.dialogueBox.gameObject.AddComponent<UITextTypeWriter>();
        writer.speed = 0.02f;
        writer.dialogueManager = dialogue;

        gameplay.mobile = Hidden(panel, "Phone");
        gameplay.mobile.AddComponent<Image>();
        // to is left at zero, so playForward turns the phone from 90 degrees about z to upright.
        gameplay.mobile.AddComponent<TransitionRotate>().from = new Vector3(0f, 0f, 90f);
        gameplay.itemSprites = Sprites("Item", 4);
        gameplay.clockAnimation = Hidden(panel, "ClockAnimation");
        gameplay.optionsPopup = Hidden(panel, "OptionsPopup");
        gameplay.screenWrapUpLeft = Add<Animator>(panel, "ScreenWrapUpLeft");
        gameplay.screenWrapUpLeft.enabled = false;
        gameplay.screenWrapUpRight = Add<Animator>(panel, "ScreenWrapUpRight");
        gameplay.screenWrapUpRight.enabled = false;

        // ChoiceBox is its own prefab under Assets, not a child of the gameplay panel. Instantiate
        // remaps only references inside the copied hierarchy, so the copied DialogueManager's
        // choiceBox still points at this inactive original.
        GameObject choice = Child(assets, "ChoiceBox");
        choice.AddComponent<Button>();
        choice.AddComponent<ChoiceButton>();
        // ChoiceButton.SetText finds this Text with GetComponent, so it must be on the same
        // object.
        choice.AddComponent<Text>();
        dialogue.choiceBox = choice;
        return gameplay;
    }

    static GameObject Child(GameObject parent, string name)
    {
        GameObject child = new GameObject(name);
        // A new object is active until SetParent moves it under its parent. Under the Assets root
        // it then counts as inactive, so components added to it later are not woken.
        child.transform.SetParent(parent.transform);
        return child;
    }

    static T Add<T>(GameObject parent, string name) where T : Component
    {
        return Child(parent, name).AddComponent<T>();
    }

    static GameObject Hidden(GameObject parent, string name)
    {
        GameObject child = Child(parent, name);
        // Clone copies activeSelf, so a prefab child hidden here starts hidden in each copy too.
        child.SetActive(false);
        return child;
    }

    static GameObject Label(GameObject parent, string name, string text)
    {
        Text label = Add<Text>(parent, name);
        label.text = text;
        return label.gameObject;
    }

    static UITextTypeWriter Typewriter(GameObject panel)
    {
        UITextTypeWriter writer = Add<Text>(panel, "Text").gameObject.AddComponent<UITextTypeWriter>();
        // The synopsis and end texts use 0.05, against 0.02 for the dialogue writer.
        writer.speed = 0.05f;
        return writer;
    }

    // A popup's first child is its window, which scales open.
    static GameObject Window(GameObject popup)
    {
        GameObject window = Child(popup, "Window");
        // from stays at zero, so the window grows from nothing to full size.
        window.AddComponent<TransitionScale>().to = new Vector3(1f, 1f, 1f);
        return window;
    }

    static GameObject Popup(GameObject parent, string name)
    {
        GameObject popup = Child(parent, name);
        // The Window is added before the popup is hidden, so it is the first child and sits under
        // the hidden popup in every copy.
        Window(popup);
        popup.SetActive(false);
        return popup;
    }

    static GameObject Character(GameObject panel, string name)
    {
        // The character starts hidden, with its body Image on itself and the Face image as its
        // only child.
        GameObject character = Hidden(panel, name);
        character.AddComponent<Image>();
        Add<Image>(character, name + "Face");
        return character;
    }

    static Image Face(GameObject character)
    {
        return character.transform.GetChild(0).GetComponent<Image>();
    }

    static Sprite[] Sprites(string name, int count)
    {
        // Names run from name0 to name(count-1), so Sprites("Item", 4) gives Item0 to Item3.
        return Enumerable.Range(0, count).Select(i => new Sprite(name + i)).ToArray();
    }
}
