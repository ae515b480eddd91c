/*
 * Shows health as the fill of an image, tinted green, yellow or red by the share of health left,
 * and Init must set the maximum before any change. At zero or below, health is clamped to 0,
 * OnHealthZero runs and the bar hides itself.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class HealthBar : MonoBehaviour
{

	#region Public Variables

	public Image progressImage;

	#endregion

	#region Private Variables

	int maxHealth;
	int currentHealth;

	Color normalColor = Color.green;
	Color lessThan30Color = Color.yellow;
	Color lessThan10Color = Color.red;

	public Action OnHealthZero;

	#endregion

	#region Private Methods

	void SetHealth()
	{
		if(currentHealth <= 0){
			currentHealth = 0;
			if (OnHealthZero != null)
			{
				OnHealthZero();
			}
			gameObject.SetActive(false);
		}
		float progress = (float)currentHealth / (float)maxHealth;
		progressImage.fillAmount = progress;

		// With maxHealth 100, a health of 25 gives 0.25 and yellow, and a health of 10 gives 0.1
		// and red.
		if (progress <= 0.1f)
		{
			progressImage.color = lessThan10Color;
		}
		else if (progress <= 0.3f)
		{
			progressImage.color = lessThan30Color;
		}
		else
		{
			progressImage.color = normalColor;
		}
	}

	#endregion

	#region Public Methods

	public void Init(int maxHealth)
	{
		this.maxHealth = maxHealth;
		currentHealth = maxHealth;
		progressImage.fillAmount = 1f;
		progressImage.color = normalColor;
		this.gameObject.SetActive(true);
	}

	public int ReduceHealth(int health)
	{
		currentHealth -= health;
		SetHealth();
		return currentHealth;
	}

	public void SetCurrentHealth(int health){
		currentHealth = health;
		SetHealth();
	}
	#endregion
}
