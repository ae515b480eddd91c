/*
 * Builds one hidden instance of each of the three effect prefabs under a shared parent and shows
 * them on cue. Init must run before any other call, since the effect fields are only set there. A
 * prefab left unset yields a null effect, which the reset, disable and take-damage or attack calls
 * skip.
 */
using UnityEngine;
using UnityEngine.Assertions;

public class ActionEffectHandler : MonoBehaviour
{
	public GameObject deathEffectPrefab;
	public GameObject takeDamageEffectPrefab;
	public GameObject attackBeginEffectPrefab;
	
	public Transform effectsParentTransform;

	private GameObject deathEffect;
	private GameObject takeDamageEffect;
	private GameObject attackBeginEffect;
	
	private float sfxVolume;

	/// <summary>
	/// Copies the prefab's local position and rotation after reparenting, so the instance sits
	/// where the prefab sits relative to the parent. It applies the stored volume to any
	/// AudioSource and starts inactive; a null prefab returns null.
	/// </summary>
	private GameObject InitEffect(GameObject effectPrefab)
	{
		if (effectPrefab != null)
		{
			var effect = Instantiate(effectPrefab);
			effect.transform.SetParent(effectsParentTransform);
			effect.transform.localPosition = effectPrefab.transform.localPosition;
			effect.transform.localEulerAngles = effectPrefab.transform.localEulerAngles;
			effect.transform.localScale = Vector3.zero;
			if (effect.GetComponent<AudioSource>())
				effect.GetComponent<AudioSource>().volume = sfxVolume;
			effect.gameObject.SetActive(false);
			return effect;
		}

		return null;
	}
	
	/// <summary>
	/// Reparenting undoes the move made by PlayDeathEffect, returning the effect to the shared
	/// parent.
	/// </summary>
	private void ResetEffect(GameObject effect)
	{
		if (effect != null)
		{
			effect.transform.SetParent(effectsParentTransform);
			effect.gameObject.SetActive(false);
		}
	}

	private void DisableEffect(GameObject effect)
	{
		if (effect != null)
			effect.gameObject.SetActive(false);
	}

	public void Init(float sfxVolume)
	{
		this.sfxVolume = sfxVolume;

		deathEffect = InitEffect(deathEffectPrefab);
		takeDamageEffect = InitEffect(takeDamageEffectPrefab);
		attackBeginEffect = InitEffect(attackBeginEffectPrefab);
	}
	
	/// <summary>
	/// Sets the parent before Init, because InitEffect parents each new instance to it.
	/// </summary>
	public void Init(Transform effectsParentTransform, float sfxVolume)
	{
		this.effectsParentTransform = effectsParentTransform;

		Init(sfxVolume);
	}

	public void ResetEffects()
	{
		ResetEffect(deathEffect);
		ResetEffect(takeDamageEffect);
		ResetEffect(attackBeginEffect);
	}

	public void DisableEffects()
	{
		DisableEffect(deathEffect);
		DisableEffect(takeDamageEffect);
		DisableEffect(attackBeginEffect);
	}

	public bool CanPlayDeathEffect()
	{
		return (deathEffect != null);
	}
	
	/// <summary>
	/// Expects a death effect to exist, which CanPlayDeathEffect reports; the effect is moved under
	/// the given parent after it is shown.
	/// </summary>
	public void PlayDeathEffect(Transform effectsParent)
	{
		deathEffect.SetActive(true);
		deathEffect.transform.SetParent(effectsParent);
	}
	
	public void PlayTakeDamageEffect()
	{
		if (takeDamageEffect != null)
		{
			// Turning an active effect off and on again fires its OnEnable once more, so a repeat
			// hit restarts the effect instead of being ignored.
			if (takeDamageEffect.activeSelf)
				takeDamageEffect.SetActive(false);
			takeDamageEffect.SetActive(true);
		}
	}

	public void PlayAttackBeginEffect()
	{
		if (attackBeginEffect != null)
		{
			if (attackBeginEffect.activeSelf)
				attackBeginEffect.SetActive(false);
			attackBeginEffect.SetActive(true);
		}
	}
}
