/*
 * Relays StartGame to the assigned GameUI so that another object can trigger it.
 */
using UnityEngine;

public class UICallback: MonoBehaviour
{
    public GameUI gameUI;

    public void StartGame()
    {
        gameUI.StartGame();
    }
}
