/*
 * Half a second after being enabled, slides the object left by xPosDecVal and back again,
 * repeating forever. Disabling kills the tween and puts back the anchored position recorded on
 * enable.
 */
using UnityEngine;
using DG.Tweening;

public class MoveLeftRight : MonoBehaviour 
{

	public float xPosDecVal;
	public float animTime;
	public Ease ease;

	private Vector3 startingPos;

	void OnEnable ()
	{
		startingPos = GetComponent<RectTransform>().anchoredPosition;
	
		Invoke("Animate", 0.5f);
	}

	void Animate ()
	{
		float currentX =transform.localPosition.x;
		
		//Animate Left to right
		Tweener t1 = transform.DOLocalMoveX(currentX - xPosDecVal,animTime).SetEase(ease);
		Tweener t2 = transform.DOLocalMoveX(currentX,animTime).SetEase(ease);
		
		Sequence sequence = DOTween.Sequence();
		sequence.Append(t1);
		sequence.Append(t2);
		// An endless loop targeting the transform, so OnDisable's DOKill stops it.
		sequence.SetLoops(-1).SetTarget(transform);
	}

	void OnDisable ()
	{
		transform.DOKill(false);
		// Restoring here means the next enable records and animates from the original spot rather
		// than from wherever the slide stopped.
		GetComponent<RectTransform>().anchoredPosition = startingPos;
	}
}
