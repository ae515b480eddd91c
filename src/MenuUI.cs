/*
 * When Escape is pressed, a GameController is present and no in-game panel is showing, asks the
 * Java ads class to exit the game.
 */
using UnityEngine;

public class MenuUI : MonoBehaviour
{
	private void Update()
	{
		if( (GameController.SharedController()!=null) && 
			Input.GetKeyDown(KeyCode.Escape) &&
		    !GameController.SharedController().gameUI.IsInGamePanelShowing)
		{
			AndroidJavaClass cls = new AndroidJavaClass("com.crazy.craft.Ads");
			cls.CallStatic("exitGame");
		}
	}
}
