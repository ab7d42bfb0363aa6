/*
 * The base state for GameManager's state machine. Each state names the scene to load, and
 * GameManager calls Exit before that scene loads and Enter after it finishes. Subclasses find
 * their scene controller through controllerTag.
 */
using UnityEngine;

public class SMState: MonoBehaviour
{
    private GameManager _gameManager;
    public GameManager gameManager
    {
        get 
        {
            // The singleton is cached on first read, and it is only non-null once
            // GameManager.Awake has run.
            if (_gameManager == null)
                _gameManager = GameManager.instance;
            return _gameManager;
        }
        set { _gameManager = value; }
    }

    public int sceneIndex;
    public const string controllerTag = "UIController";

    public virtual void Enter()
    {

    }

    public virtual void Exit()
    {

    }

    public virtual void Return()
    {

    }

}
