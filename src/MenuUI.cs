/*
 * Drives the menu scene's panels: the main menu, game modes, player selection, player names and a
 * help carousel. Each Open method hides the current panel, records it as previousUI and shows its
 * own, and OnReturn goes back one panel by checking which panel is current. Player check marks
 * keep a running count and enable the next button only at two or more. StartGame hands the chosen
 * mode and players to the GameManager singleton before switching to the game state. UpdateUI must
 * run before OnPlayerNumberSelection, since it allocates the arrays that method writes.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public struct GamePlayers
{
    /// <summary>
    /// Both arrays are indexed by the three player slots, and UpdateUI allocates each with length
    /// 3.
    /// </summary>
    public bool[] activePlayer;
    public string[] playerName;
}

public class MenuUI : UIController
{
    public static MenuUI instance = null;

    public GameObject HomeBt;
    public Button PlayerSelectionBt;
    public Image helpStepImage;
    public Sprite[] helpImages;
    public GameObject checkBt;
    public GameObject nextBt;
    public GameObject readyImage;
    public Sprite disabledNext;
    public Sprite enabledNext;

    public GameObject MainMenuUI;
    public GameObject ModeUI;
    public GameObject PlayerUI;
    public GameObject PlayerNameUI;
    public GameObject HelpUI;

    public GameObject[] PlayerSelectionUI;
    public GameObject[] PlayerCheckUI;
    public InputField[] PlayerNames;

    public GamePlayers players;

    /// <summary>
    /// Stays 1 until OnModeSelection overwrites it, and is copied to GameManager.GameMode when the
    /// game starts.
    /// </summary>
    private int gameMode = 1;
    private int playerCount = 0;

    /// <summary>
    /// This is the index into helpImages for the step currently shown, running from 0 up to 3.
    /// </summary>
    [SerializeField] private int helpStep;

    public void UpdateUI()
    {
        // The arrays are replaced rather than cleared, so the copies already handed to GameManager
        // keep their own values.
        players.activePlayer = new bool[3];
        players.playerName = new string[3];
    }

    public void OnReturn()
    {
        sfxPlayer.PlaySFX(0);
        // Only these three panels have a back step, so on any other panel this call just plays the
        // sound.
        if (currentUI == ModeUI)
        {
            OpenMainMenu();
        }
        else if (currentUI == PlayerUI)
        {
            OpenGameModes();
        }
        else if (currentUI == PlayerNameUI)
        {
            OpenPlayerSelection();
        }
    }

    public void OpenMainMenu()
    {
        if (currentUI != null)
        {
            currentUI.SetActive(false);
            previousUI = currentUI;
        }
        currentUI = MainMenuUI;
        // HomeBt is hidden on the main menu and shown again by OpenGameModes.
        HomeBt.SetActive(false);
        currentUI.SetActive(true);

        // PlayerPrefs.GetInt returns 0 for a missing key, so the help opens on first launch until
        // CloseHelpMenu stores 1.
        if(PlayerPrefs.GetInt("tutorial") == 0)
            OpenHelpMenu();
    }

    public void OpenHelpMenu()
    {
        sfxPlayer.PlaySFX(0);
        helpStep = 0;
        helpStepImage.sprite = helpImages[helpStep];
        nextBt.SetActive(true);
        // The panel is hidden but currentUI is left unchanged, so CloseHelpMenu can show the same
        // panel again.
        if (currentUI != null)
            currentUI.SetActive(false);
        HelpUI.SetActive(true);
    }

    public void NextHelpStep()
    {
        sfxPlayer.PlaySFX(0);
        helpStep += 1;
        // With steps 0 to 3, helpImages needs at least four sprites. Step 3 swaps the next button
        // for the check button.
        helpStepImage.sprite = helpImages[helpStep];
        if (helpStep == 3)
        {
            readyImage.SetActive(true);
            checkBt.SetActive(true);
            nextBt.SetActive(false);
        }
    }
    public void CloseHelpMenu()
    {
        sfxPlayer.PlaySFX(0);
        HelpUI.SetActive(false);
        if (currentUI != null)
            currentUI.SetActive(true);
        // The final-step widgets are reset here, and OpenHelpMenu re-enables nextBt, so a later
        // help visit starts cleanly.
        readyImage.SetActive(false);
        checkBt.SetActive(false);
        PlayerPrefs.SetInt("tutorial", 1);
    }

    public void OnModeSelection(int mode)
    {
        // The chosen mode is kept here until SetupGameInformation copies it to the GameManager.
        gameMode = mode;
        OpenPlayerSelection();
    }

    public void OpenPlayerSelection()
    {
        sfxPlayer.PlaySFX(0);
        if (currentUI != null)
        {
            currentUI.SetActive(false);
            previousUI = currentUI;
        }
        currentUI = PlayerUI;
        currentUI.SetActive(true);
    }

    public void OnPlayerCheck(int i)
    {
        sfxPlayer.PlaySFX(0);
        // The check mark's active state is itself the selection. For example, checking slots 0 and
        // 2 gives a count of 2 and enables the button, and unchecking one drops the count to 1 and
        // disables it again.
        if (PlayerCheckUI[i].activeSelf)
        {
            PlayerCheckUI[i].SetActive(false);
            playerCount -= 1;
        }
        else
        {
            PlayerCheckUI[i].SetActive(true);
            playerCount += 1;
        }
        if(playerCount < 2)
        {
            PlayerSelectionBt.image.sprite = disabledNext;
            PlayerSelectionBt.interactable = false;
        }
        else
        {
            PlayerSelectionBt.image.sprite = enabledNext;
            PlayerSelectionBt.interactable = true;
        }
    }

    public void OnPlayerNumberSelection()
    {
        // The check marks are copied into activePlayer, and OpenPlayerNames then shows one name
        // row for each checked slot.
        players.activePlayer[0] = PlayerCheckUI[0].activeSelf;
        players.activePlayer[1] = PlayerCheckUI[1].activeSelf;
        players.activePlayer[2] = PlayerCheckUI[2].activeSelf;
        OpenPlayerNames();
    }

    public void OpenPlayerNames()
    {
        sfxPlayer.PlaySFX(0);
        PlayerSelectionUI[0].SetActive(players.activePlayer[0]);
        PlayerSelectionUI[1].SetActive(players.activePlayer[1]);
        PlayerSelectionUI[2].SetActive(players.activePlayer[2]);

        if (currentUI != null)
        {
            currentUI.SetActive(false);
            previousUI = currentUI;
        }
        currentUI = PlayerNameUI;
        currentUI.SetActive(true);
    }

    public void OpenGameModes()
    {
        sfxPlayer.PlaySFX(0);
        if (currentUI != null)
        {
            currentUI.SetActive(false);
            previousUI = currentUI;
        }
        currentUI = ModeUI;
        HomeBt.SetActive(true);
        currentUI.SetActive(true);
    }

    public void StartGame()
    {
        sfxPlayer.PlaySFX(2);
        SetupGameInformation();
        GameManager.instance.OpenGame();
    }

    private void SetupGameInformation()
    {
        sfxPlayer.PlaySFX(0);
        // An empty field falls back to a numbered label and typed text is uppercased, so an empty
        // slot 1 becomes "JOGADOR 2" and "ana" becomes "ANA". All three slots are filled, checked
        // or not.
        if (PlayerNames[0].text == string.Empty)
        {
            players.playerName[0] = "JOGADOR 1";
        }
        else
        {
            players.playerName[0] = PlayerNames[0].text.ToUpper();
        }

        if (PlayerNames[1].text == string.Empty)
        {
            players.playerName[1] = "JOGADOR 2";
        }
        else
        {
            players.playerName[1] = PlayerNames[1].text.ToUpper();
        }

        if (PlayerNames[2].text == string.Empty)
        {
            players.playerName[2] = "JOGADOR 3";
        }
        else
        {
            players.playerName[2] = PlayerNames[2].text.ToUpper();
        }

        GameManager.instance.GameMode = gameMode;
        // GamePlayers is a struct, so it is copied, but its arrays are shared by reference with
        // this menu until UpdateUI replaces them.
        GameManager.instance.Players = players;
    }

}
