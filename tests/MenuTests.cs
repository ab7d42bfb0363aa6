/*
 * Drives the menu scene through Player commands such as "click Name" and "type Field text".
 * Player.Execute returns null when a command is done, or a message saying why it was refused. Do
 * turns any refusal into a test failure. StartMatch chains the help, mode, seat, name and start
 * steps so match tests can begin from the menu. The tests cover the first-run help, the two-seat
 * rule for continuing, stepping back, what carries into the match, and muting.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The menu, through the player's scenes and presses.</summary>
public class MenuTests : Fresh
{
    public MenuTests() => Player.Start();

    static MenuUI Menu => GameObject.FindWithTag(SMState.controllerTag).GetComponent<MenuUI>();

    /// <summary>Each line must be done, not refused.</summary>
    internal static void Do(params string[] lines)
    {
        // Stops at the first refused line, and the failed assertion shows its message.
        foreach (var line in lines)
            Assert.Null(Player.Execute(line));
    }

    /// <summary>Picks the mode and the seats, types the names and starts the match.</summary>
    internal static void StartMatch(int mode, int[] seats, params string[] names)
    {
        // Help shows only on a first run, so it is closed when present. Closing takes three next
        // presses and a check.
        if (Menu.HelpUI.activeSelf)
            CloseHelp();
        Do("click OpenGameModes", $"click OnModeSelection({mode})");
        // A seat check toggles, so listing a seat twice would leave it unchecked.
        Do(seats.Select(s => $"click OnPlayerCheck({s})").ToArray());
        Do("click PlayerSelectionBt");
        // Names pair with seats by position; a checked seat with no name keeps its default, such
        // as "JOGADOR 3".
        Do(names.Select((name, i) => $"type PlayerNames[{seats[i]}] {name}").ToArray());
        Do("click StartGame");
    }

    static void CloseHelp() => Do("click nextBt", "click nextBt", "click nextBt", "click checkBt");

    [Fact]
    public void StartShowsMainMenuAndHelpOnFirstRun()
    {
        Assert.Same(Menu.MainMenuUI, Menu.currentUI);
        Assert.True(Menu.HelpUI.activeInHierarchy);
        Assert.Equal("helpImages[0]", Menu.helpStepImage.sprite.name);
        Assert.False(Menu.HomeBt.activeSelf);
    }

    [Fact]
    public void HelpPagesEndInReadyAndClosingStoresTutorial()
    {
        // After two next presses the check button is still hidden. The third press reaches the
        // last page, helpImages[3], with the ready image in place of the next button.
        Do("click nextBt", "click nextBt");
        Assert.False(Menu.checkBt.activeSelf);
        Do("click nextBt");
        Assert.Equal("helpImages[3]", Menu.helpStepImage.sprite.name);
        Assert.True(Menu.readyImage.activeSelf);
        Assert.False(Menu.nextBt.activeSelf);
        // Closing help stores tutorial = 1 in PlayerPrefs.
        Do("click checkBt");
        Assert.Equal(1, PlayerPrefs.GetInt("tutorial"));
        Assert.True(Menu.MainMenuUI.activeInHierarchy);
        Assert.False(Menu.HelpUI.activeSelf);

        // The scene and manager are reset but PlayerPrefs is kept, so this start behaves as a
        // second run and skips the help.
        Engine.Reset();
        GameManager.instance = null;
        Player.Start();
        Assert.True(Menu.MainMenuUI.activeInHierarchy);
        Assert.False(Menu.HelpUI.activeSelf);
    }

    [Fact]
    public void ContinueNeedsTwoCheckedPlayers()
    {
        CloseHelp();
        // With one seat checked, continue is refused and shows disabledNext. A second seat enables
        // it, and unchecking seat 1 again hides its check mark and disables it.
        Do("click OpenGameModes", "click OnModeSelection(1)", "click OnPlayerCheck(0)");
        Assert.Equal("PlayerSelectionBt cannot be pressed", Player.Execute("click PlayerSelectionBt"));
        Assert.Equal("disabledNext", Menu.PlayerSelectionBt.image.sprite.name);
        Do("click OnPlayerCheck(1)");
        Assert.True(Menu.PlayerSelectionBt.interactable);
        Assert.Equal("enabledNext", Menu.PlayerSelectionBt.image.sprite.name);
        Do("click OnPlayerCheck(1)");
        Assert.False(Menu.PlayerCheckUI[1].activeSelf);
        Assert.False(Menu.PlayerSelectionBt.interactable);
    }

    [Fact]
    public void ReturnStepsBackOneScreen()
    {
        CloseHelp();
        // From the names screen, HomeBt steps back to seats, then modes, then the main menu, where
        // the button is no longer shown.
        Do("click OpenGameModes", "click OnModeSelection(0)", "click OnPlayerCheck(0)", "click OnPlayerCheck(1)", "click PlayerSelectionBt");
        Assert.Same(Menu.PlayerNameUI, Menu.currentUI);
        Do("click HomeBt");
        Assert.Same(Menu.PlayerUI, Menu.currentUI);
        Do("click HomeBt");
        Assert.Same(Menu.ModeUI, Menu.currentUI);
        Do("click HomeBt");
        Assert.True(Menu.MainMenuUI.activeInHierarchy);
        Assert.Equal("HomeBt is not shown", Player.Execute("click HomeBt"));
    }

    [Fact]
    public void NamesModeAndSeatsCarryIntoTheMatch()
    {
        // Only seat 0 gets a name, and it is upper-cased. Seat 2 keeps "JOGADOR 3", while the
        // unchecked seat 1 is inactive, scores -1 and has its button hidden.
        StartMatch(2, new[] { 0, 2 }, "ana maria");
        var players = GameManager.instance.Players;
        Assert.Equal(2, GameManager.instance.GameMode);
        Assert.Equal(new[] { "ANA MARIA", "JOGADOR 2", "JOGADOR 3" }, players.playerName);
        Assert.Equal(new[] { true, false, true }, players.activePlayer);

        var game = GameObject.FindWithTag(SMState.controllerTag).GetComponent<GameUI>();
        Assert.NotNull(game);
        Assert.Equal(new[] { 0, -1, 0 }, game.playerScore);
        Assert.False(game.playerButtons[1].gameObject.activeSelf);
        Assert.Equal("ANA MARIA", game.playerComboNames[0].text);
        Assert.True(game.countDown.activeSelf);
    }

    [Fact]
    public void MutingInTheMenuKeepsTheMatchSilent()
    {
        // Muting in the menu sets the music volume to 0.
        Do("click MuteSound");
        Assert.True(Menu.soundOff.activeSelf);
        Assert.Equal(0, Menu.bgmPlayer.volume);
        // The match scene's effects player is left to find its audio source itself.
        var build = Engine.scenes[1];
        Engine.scenes[1] = () => { build(); Object.FindObjectOfType<SFXPlayer>().sfxSource = null; };
        StartMatch(0, new[] { 0, 1 });
        // Menu sounds are cleared first, so after five seconds of the match, countdown included,
        // nothing may have been heard.
        AudioSource.heard.Clear();

        var game = GameObject.FindWithTag(SMState.controllerTag).GetComponent<GameUI>();
        Do("wait 5");
        Assert.False(GameManager.instance.isSound);
        Assert.True(game.soundOff.activeSelf);
        Assert.Equal(0, game.sfxPlayer.sfxSource.volume);
        Assert.Empty(AudioSource.heard);
    }
}
