/*
 * Leaves the menu by loading the scene "Loading" when any device presses Action1 or the menu
 * button; StartGame is public and can also be called directly.
 */
using UnityEngine;
using InControl;

public class MenuController : MonoBehaviour 
{
	// Update is called once per frame
	void Update () 
	{
        bool inputPress = false;
        for (int i=0; i < InputManager.Devices.Count; i++)
        {
            if (InputManager.Devices[i].Action1.WasPressed)
            {
                inputPress = true;
                break;
            }
        }

		if (InputManager.MenuWasPressed || inputPress) {
			StartGame();
		}
	}

	public void StartGame() {
		Application.LoadLevel ("Loading");
	}
}
