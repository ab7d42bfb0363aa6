using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    public static GameManager instance = null;

    [SerializeField]
    private SMState[] gameStates;
    private SMState previousState;
    private SMState currentState;

    public GameObject LoaderUI;

    public int GameMode;
    public GamePlayers Players;
    public int playedGameIndex = -1;
    private bool _isSound = true;
    public bool isSound
    {
        get { return _isSound; }
        set { _isSound = value; }
    }

    /// <summary>
    /// The first manager survives scene loads; duplicates arriving with a reloaded scene destroy
    /// themselves.
    /// </summary>
    private void Awake()
    {
        //Check if instance already exists
        if (instance == null)

            //if not, set instance to this
            instance = this;

        //If instance already exists and it's not this:
        else if (instance != this)
        {
            //Then destroy this. This enforces our singleton pattern, meaning there can only ever be one instance of a GameManager.
            Destroy(gameObject);
            return;
        }

        //Sets this to not be destroyed when reloading scene
        DontDestroyOnLoad(gameObject);

        // Only the surviving manager enters the first state; a duplicate has returned above.
        InitGame();
    }

    private void InitGame()
    {
        // State 0 is the menu and state 1 the game, as used by OpenHome and OpenGame.
        currentState = gameStates[0];
        currentState.Enter();
    }

    public void OpenGame()
    {
        SwitchState(gameStates[1]);
    }

    public void OpenHome()
    {
        SwitchState(gameStates[0]);
    }

    void SwitchState(SMState nextState)
    {
        previousState = currentState;
        currentState = nextState;
        StartCoroutine(SwitchStateRoutine());
    }

    /// <summary>
    /// Enter runs only after the new scene finishes loading, so states can find that scene's tagged
    /// UI controller.
    /// </summary>
    IEnumerator SwitchStateRoutine()
    {
        previousState.Exit();
        if (LoaderUI != null)
            LoaderUI.SetActive(true);
        AsyncOperation asyncLoad = SceneManager.LoadSceneAsync(currentState.sceneIndex);

        while (!asyncLoad.isDone)
            yield return null;

        if (LoaderUI != null)
            LoaderUI.SetActive(false);

        currentState.Enter();
    }

}
