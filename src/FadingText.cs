/*
 * Replaces the sibling Text's string by fading it to transparent over half of duration, setting
 * the text, then fading to opaque white over the other half; DOKill first stops any fade still
 * running.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

[RequireComponent(typeof(Text))]
public class FadingText : MonoBehaviour 
{
	public float duration;

	public bool isTimeScaleIndependent = true;

	public void Show(string msg)
	{
		var myText = GetComponent<Text>();

		myText.DOKill();
		myText.DOColor(new Color(0,0,0,0), duration / 2.0f).SetEase(Ease.Linear).SetUpdate(isTimeScaleIndependent).OnComplete(()=>{
			
			myText.text = msg;
			myText.DOColor(new Color(1,1,1,1), duration / 2.0f).SetEase(Ease.Linear).SetUpdate(isTimeScaleIndependent);
		});
	}
}
