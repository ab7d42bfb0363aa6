// The engine player's part: builds the game's two scenes in code, as the editor's scenes hold them.
// Art and sounds are blank placeholders named after their fields.
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Each builder only creates and wires objects. It runs while Engine.loading is true, so nothing
/// wakes until Engine.Load has built the whole scene and wakes it in order.
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        // These indices match the sceneIndex values BuildMenu gives MenuState and GameState, and
        // the 0 that Player.Start loads.
        Engine.scenes[0] = BuildMenu;
        Engine.scenes[1] = BuildGame;
    }

    /// <summary>
    /// Objects start active, so shown false is what hides them. The parent is set first, and a
    /// hidden parent hides its children whatever their own flag.
    /// </summary>
    static GameObject Make(string name, GameObject parent = null, bool shown = true)
    {
        var go = new GameObject(name);
        go.transform.parent = parent?.transform;
        go.SetActive(shown);
        return go;
    }

    static T Make<T>(string name, GameObject parent = null, bool shown = true) where T : Component =>
        Make(name, parent, shown).AddComponent<T>();

    /// <summary>Array items are named after their field, as PlayerNames[0].</summary>
    static GameObject[] Make(string field, int count, GameObject parent, bool shown = true) =>
        Enumerable.Range(0, count).Select(i => Make($"{field}[{i}]", parent, shown)).ToArray();

    /// <summary>
    /// Each item gets its own T, so Make&lt;Text&gt;("resultName", 4, ...) gives resultName[0] to
    /// resultName[3].
    /// </summary>
    static T[] Make<T>(string field, int count, GameObject parent, bool shown = true) where T : Component =>
        Make(field, count, parent, shown).Select(g => g.AddComponent<T>()).ToArray();

    /// <summary>
    /// The Image becomes the button's image, and onClick is the Action that Player.Click calls
    /// after finding the button by name.
    /// </summary>
    static Button MakeButton(string name, GameObject parent, Action onClick, bool shown = true)
    {
        var button = Make<Button>(name, parent, shown);
        button.image = button.gameObject.AddComponent<Image>();
        button.onClick = onClick;
        return button;
    }

    /// <summary>
    /// Blank assets named like cardList[5], which is the name a report or sound line prints.
    /// </summary>
    static T[] Art<T>(string field, int count) where T : UnityEngine.Object, new() =>
        Enumerable.Range(0, count).Select(i => new T { name = $"{field}[{i}]" }).ToArray();

    static Sprite Art(string field) => new Sprite { name = field };

    static GameObject Controller()
    {
        var go = Make("UIController");
        // The controller carries the tag SMState.controllerTag, by which GameObject.FindWithTag
        // can reach it while it is active.
        go.tag = SMState.controllerTag;
        return go;
    }

    static SFXPlayer Sounds(GameObject controller)
    {
        var sfx = controller.AddComponent<SFXPlayer>();
        // Sounds reach the report only through AudioSource.heard, which records a clip only when
        // this source is enabled, active and above zero volume.
        sfx.sfxSource = controller.AddComponent<AudioSource>();
        // Makes 12 clips, sfxPlayList[0] to sfxPlayList[11].
        sfx.sfxPlayList = Art<AudioClip>("sfxPlayList", 12);
        return sfx;
    }

    static void BuildMenu()
    {
        var manager = Make<GameManager>("GameManager");
        var menu = manager.gameObject.AddComponent<MenuState>();
        var game = manager.gameObject.AddComponent<GameState>();
        menu.sceneIndex = 0;
        game.sceneIndex = 1;
        // gameStates is reached by reflection as a non-public instance field. If it were not one,
        // GetField would give null and SetValue would throw. The menu state comes first, then the
        // game state.
        typeof(GameManager).GetField("gameStates", BindingFlags.Instance | BindingFlags.NonPublic)
            .SetValue(manager, new SMState[] { menu, game });
        manager.LoaderUI = Make("LoaderUI", manager.gameObject, false);

        var controller = Controller();
        var ui = controller.AddComponent<MenuUI>();
        ui.sfxPlayer = Sounds(controller);
        ui.bgmPlayer = controller.AddComponent<AudioSource>();
        ui.helpImages = Art<Sprite>("helpImages", 4);
        ui.disabledNext = Art("disabledNext");
        ui.enabledNext = Art("enabledNext");

        // All five panels start hidden.
        ui.MainMenuUI = Make("MainMenuUI", null, false);
        ui.ModeUI = Make("ModeUI", null, false);
        ui.PlayerUI = Make("PlayerUI", null, false);
        ui.PlayerNameUI = Make("PlayerNameUI", null, false);
        ui.HelpUI = Make("HelpUI", null, false);
        // Three seats, each shown in its own right but hidden while PlayerNameUI is. Each seat
        // holds an input field named PlayerNames[i], so type PlayerNames[0] TEXT fills the first.
        ui.PlayerSelectionUI = Make("PlayerSelectionUI", 3, ui.PlayerNameUI);
        ui.PlayerNames = ui.PlayerSelectionUI.Select((seat, i) => Make<InputField>($"PlayerNames[{i}]", seat)).ToArray();
        // The three check marks start hidden under PlayerUI.
        ui.PlayerCheckUI = Make("PlayerCheckUI", 3, ui.PlayerUI, false);
        ui.helpStepImage = Make<Image>("helpStepImage", ui.HelpUI);
        ui.nextBt = MakeButton("nextBt", ui.HelpUI, ui.NextHelpStep).gameObject;
        ui.checkBt = MakeButton("checkBt", ui.HelpUI, ui.CloseHelpMenu, false).gameObject;
        ui.readyImage = Make("readyImage", ui.HelpUI, false);
        ui.PlayerSelectionBt = MakeButton("PlayerSelectionBt", ui.PlayerUI, ui.OnPlayerNumberSelection);
        // The selection button starts not pressable.
        ui.PlayerSelectionBt.interactable = false;
        ui.HomeBt = MakeButton("HomeBt", null, ui.OnReturn).gameObject;
        ui.soundOff = Make("soundOff");

        // Buttons are named after the method they call, so click OpenGameModes presses this one.
        MakeButton("OpenGameModes", ui.MainMenuUI, ui.OpenGameModes);
        MakeButton("OpenHelpMenu", ui.MainMenuUI, ui.OpenHelpMenu);
        for (int i = 0; i < 3; i++)
        {
            // The copy is needed because a lambda capturing i would see its final value, 3, for
            // every button.
            int n = i;
            // Names such as OnModeSelection(1) hold no space, so a single click word reaches them.
            MakeButton($"OnModeSelection({n})", ui.ModeUI, () => ui.OnModeSelection(n));
            MakeButton($"OnPlayerCheck({n})", ui.PlayerUI, () => ui.OnPlayerCheck(n));
        }
        MakeButton("StartGame", ui.PlayerNameUI, ui.StartGame);
        MakeButton("MuteSound", null, ui.MuteSound);
    }

    static void BuildGame()
    {
        var controller = Controller();
        var ui = controller.AddComponent<GameUI>();
        ui.sfxPlayer = Sounds(controller);
        ui.cardCover = Art("cardCover");
        ui.cardSpecial = Art("cardSpecial");
        ui.cardHand = Art<Sprite>("cardHand", 3);
        ui.cardList = Art<Sprite>("cardList", 36);
        ui.playerBanners = Art<Sprite>("playerBanners", 3);
        ui.playerColor = Art<Sprite>("playerColor", 3);
        ui.playerBadges = Art<Sprite>("playerBadges", 3);

        ui.GameHandsUI = Make("GameHandsUI");
        // Range hands each lambda call its own i, so no copy is needed here.
        ui.playerButtons = Enumerable.Range(0, 3)
            .Select(i => MakeButton($"playerButtons[{i}]", ui.GameHandsUI, () => ui.OnPlayerScore(i))).ToArray();
        foreach (var button in ui.playerButtons)
            button.interactable = false;
        ui.playerBonusFX = Make<UIBonusPoints>("playerBonusFX", 3, ui.GameHandsUI);
        foreach (var fx in ui.playerBonusFX)
        {
            // Each bonus effect gets an Animator, an Image and its own three sprites,
            // bonusSprites[0] to bonusSprites[2].
            fx.gameObject.AddComponent<Animator>();
            fx.gameObject.AddComponent<Image>();
            fx.bonusSprites = Art<Sprite>("bonusSprites", 3);
        }
        // The combo animators start hidden.
        ui.playerCombos = Make<Animator>("playerCombos", 3, ui.GameHandsUI, false);
        ui.playerComboNames = Make<Text>("playerComboNames", 3, ui.GameHandsUI);

        ui.GameplayUI = Make("GameplayUI", null, false);
        ui.playedCard = Make<Image>("playedCard", ui.GameplayUI);
        ui.cardSwap = Make<Animator>("cardSwap", ui.GameplayUI);
        ui.cardHandPlayer = Make<Text>("cardHandPlayer", ui.GameplayUI);
        // PauseBt starts hidden inside GameplayUI, which is hidden too.
        ui.PauseBt = MakeButton("PauseBt", ui.GameplayUI, ui.OpenPause, false).gameObject;

        ui.PauseUI = Make("PauseUI", null, false);
        // RestartGame and OpenHome appear in both PauseUI and ResultUI. Player.Click presses the
        // first copy that is shown and pressable, so only the open panel's button responds.
        MakeButton("ResumeGame", ui.PauseUI, ui.ResumeGame);
        MakeButton("RestartGame", ui.PauseUI, ui.RestartGame);
        MakeButton("OpenHome", ui.PauseUI, ui.OpenHome);

        ui.ResultUI = Make("ResultUI", null, false);
        ui.EmpateUI = Make("EmpateUI", ui.ResultUI);
        ui.VencedorUI = Make("VencedorUI", ui.ResultUI);
        // Two result boxes, four name, score and sprite slots, and three badges.
        ui.resultBox = Make("resultBox", 2, ui.ResultUI);
        ui.resultName = Make<Text>("resultName", 4, ui.ResultUI);
        ui.resultScore = Make<Text>("resultScore", 4, ui.ResultUI);
        ui.resultSprite = Make<Image>("resultSprite", 4, ui.ResultUI);
        ui.resultBadges = Make<Image>("resultBadges", 3, ui.ResultUI);
        ui.resultBanner = Make<Image>("resultBanner", ui.ResultUI);
        MakeButton("RestartGame", ui.ResultUI, ui.RestartGame);
        MakeButton("OpenHome", ui.ResultUI, ui.OpenHome);

        ui.ChallengeUI = Make("ChallengeUI", null, false);
        ui.ChallengeText = Make("ChallengeText", null, false);
        ui.ChallengeResult = Make("ChallengeResult", null, false);
        ui.ChallengeCards = Make<Image>("ChallengeCards", 4, ui.ChallengeResult);
        ui.ChallengePreview = Make("ChallengePreview", null, false);
        ui.PreviewCards = Make<Image>("PreviewCards", 4, ui.ChallengePreview);

        // countDown is a shown root object, so when the game scene wakes, CountdownClip starts its
        // 3 s wait. gameUI is set before then.
        var callback = Make<UICallback>("countDown");
        callback.gameUI = ui;
        callback.gameObject.AddComponent<CountdownClip>();
        ui.countDown = callback.gameObject;
        ui.tapaLogo = Make("tapaLogo");
        ui.starFX = Make("starFX");
        ui.soundOff = Make("soundOff");
        MakeButton("MuteSFX", null, ui.MuteSFX);
    }
}

/// <summary>
/// Stands in for the countdown's animation clip, whose event at its end calls UICallback.StartGame:
/// each time countDown is shown, it waits the clip's 3 s and makes that call.
/// </summary>
public class CountdownClip : MonoBehaviour
{
    /// <summary>
    /// Every time the object becomes active the wait starts over. Hiding it before 3 s drops the
    /// routine, since Engine removes routines whose owner is inactive.
    /// </summary>
    void OnEnable()
    {
        StartCoroutine(Play());
    }

    IEnumerator Play()
    {
        // With 0.02 s frames, this resumes 150 frames after it began.
        yield return new WaitForSeconds(3f);
        GetComponent<UICallback>().StartGame();
    }
}
