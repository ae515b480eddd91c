/*
 * At start, a button that is still interactable is disabled and shown as unavailable: it gets new
 * text at a fixed size of 18, and its text and dimImages go to half alpha. Buttons that are not
 * interactable are left as they are.
 */
using UnityEngine;
using UnityEngine.UI;

public class RankingButton : MonoBehaviour
{

	#region Public Variables

	public Text mainText;
	public Image[] dimImages;

	#endregion

	#region Unity Methods

	void Start()
	{
		Button butt = GetComponent<Button>();
		if (butt.interactable)
		{
			mainText.text = "敬请\n期待";
			mainText.resizeTextForBestFit = false;
			mainText.fontSize = 18;
			butt.interactable = false;
			mainText.color = new Color(mainText.color.r, mainText.color.g, mainText.color.b, 0.5f);
			for (int i = 0; i < dimImages.Length; ++i)
			{
				Image img = dimImages[i];
				img.color = new Color(img.color.r, img.color.g, img.color.b, 0.5f);
			}
		}
	}

	#endregion
}
