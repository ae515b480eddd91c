/*
 * Makes this object visible and blinks its Text, or its Image if there is no Text, by fading out
 * and back in for the given loop count, then hides the object when the loops end. Any running
 * sequence is killed first and again on disable, so a new call replaces the current flash.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class FlashUIElement : MonoBehaviour 
{

	private Sequence seq;

	public bool isTimeScaleIndependent = true;

	void OnDisable ()
	{
		if (seq != null)
		{
			seq.Kill(false);
			seq = null;
		}
	}

	public void Flash(float duration, int loops, string text = "", Sprite sprite = null)
	{
		if (!gameObject.activeSelf)
		{
			gameObject.SetActive(true);
		}
		if (seq != null)
		{
			seq.Kill(false);
			seq = null;
		}

		var myText = GetComponent<Text>();
		if (myText)
		{
			// An empty text here, or a null sprite below, keeps the current content.
			if (!string.IsNullOrEmpty(text))
			{
				myText.text = text;
			}
			seq = DOTween.Sequence();
			seq.Append(myText.DOFade(0, duration));
			seq.Append(myText.DOFade(1, duration));
			seq.SetLoops(loops).SetUpdate(isTimeScaleIndependent).OnComplete(()=>{				
				gameObject.SetActive(false);
			});
		}
		else
		{
			var myImage = GetComponent<Image>();
			if (myImage)
			{
				if (sprite != null)
				{
					myImage.sprite = sprite;
				}
				seq = DOTween.Sequence();
				seq.Append(myImage.DOFade(0, duration));
				seq.Append(myImage.DOFade(1, duration));
				seq.SetLoops(loops).SetUpdate(isTimeScaleIndependent).OnComplete(()=>{

					gameObject.SetActive(false);
				});
			}
		}
	}
}
