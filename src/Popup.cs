/*
 * Shows a message popup whose single button plays a tap sound, runs an optional callback, then
 * destroys the popup.
 */
using UnityEngine;
using UnityEngine.UI;

using System;
using DG.Tweening;



public class Popup : MonoBehaviour
{
	public Text msgText;
	public Text btnText;

	public void Init(string msg, string btnTitle, Action ButtonAction)
	{
		msgText.text = msg;
		btnText.text = btnTitle;
		btnText.transform.parent.GetComponent<Button>().onClick.AddListener(() =>{
			GameController.SharedController().soundManager.PlayButtonTapSound();
			if (ButtonAction != null) ButtonAction();
			Destroy(gameObject);
		});
		// A null or empty title hides the button's object; its listener is still attached.
		if (string.IsNullOrEmpty(btnTitle)) btnText.transform.parent.gameObject.SetActive(false);
	}
}
