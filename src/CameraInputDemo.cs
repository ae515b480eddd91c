using UnityEngine;
using DG.Tweening;

public class CameraInputDemo : MonoBehaviour
{
	private SWS.splineMove myMove;      //reference   
	public string infoText = "Welcome to this customized input example";

	void Start()
	{
		myMove = gameObject.GetComponent<SWS.splineMove>();
		// Pausing right after the start leaves the camera waiting at its first waypoint until "Up"
		// is pressed.
		myMove.StartMove();         //camera is set to "waitTillVisible", so we start moving
		myMove.Pause();     //direct pause because "pauseFor(0)"
	}

	void Update()
	{
		// Input is ignored until a tween exists and while it plays, so "Up" only resumes a paused
		// move.
		if (myMove.tween == null || myMove.tween.IsPlaying())
			return;

		//move to next waypoint when pressing "Up"
		if (Input.GetKeyDown(KeyCode.UpArrow))
			myMove.Resume();
	}

	void OnGUI()
	{
		// The info box is drawn only while the camera is stopped.
		if (myMove.tween != null && myMove.tween.IsPlaying())
			return;

		GUI.Box(new Rect(Screen.width - 150, Screen.height / 2, 150, 100), string.Empty);
		Rect rect = new Rect(Screen.width - 130, Screen.height / 2 + 10, 110, 90);
		GUI.Label(rect, infoText);
	}

	public void ShowInformation(string text)
	{
		infoText = text;         //dynamical informationtext
	}
}
