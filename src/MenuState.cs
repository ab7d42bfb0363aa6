/*
 * On entry, this state finds the tagged controller's MenuUI, allocates fresh player arrays and
 * then shows the main menu.
 */
using UnityEngine;

public class MenuState: SMState
{
    [SerializeField] public MenuUI stateUI;

    public override void Enter()
    {
        base.Enter();

        stateUI = GameObject.FindWithTag(controllerTag).GetComponent<MenuUI>();

        stateUI.UpdateUI();
        stateUI.OpenMainMenu();
    }

}
