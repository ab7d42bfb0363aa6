/*
 * On entry, this state finds the scene object tagged with the shared controller tag, takes its
 * GameUI and runs its setup.
 */
using UnityEngine;

public class GameState: SMState
{
    [SerializeField] public GameUI stateUI;

    public override void Enter()
    {
        base.Enter();
        stateUI = GameObject.FindWithTag(controllerTag).GetComponent<GameUI>();
        stateUI.GameSetup();
    }
}
