/*
 * Schedules rain and snow spells on repeating timers, shows one randomly chosen effect object for
 * each spell, and fires lightning every 5 seconds while it rains. The isRaining and isSnowing
 * flags keep the two from overlapping: a timer that fires during the other weather does nothing
 * until its next repeat. All sound volumes are set once at Start from the game's sfx volume.
 */
using DigitalRuby.ThunderAndLightning;
using UnityEngine;

public class EnvironmentalEffectsHandler : MonoBehaviour
{
	public bool canSnow;
	
	public GameObject[] rainEffects;
	public GameObject[] snowEffects;

	public float firstRainTime;
	public float otherRainTime;
	public float rainDurationInMinutes;
	public float firstSnowTime;
	public float otherSnowTime;
	public float snowDurationInMinutes;
	
	private ThunderAndLightningScript thunderAndLightening;

	private int snowEffectIndex;

	private bool isRaining;
	private bool isSnowing;
	
	void Start()
	{
		thunderAndLightening = FindObjectOfType<ThunderAndLightningScript>();

		// The timing fields are minutes, converted to seconds here; for example firstRainTime 2
		// and otherRainTime 10 give the first rain at 120 s and further attempts every 600 s.
		InvokeRepeating("AddRain", firstRainTime * 60f, otherRainTime * 60f);
		
		if (canSnow)
			InvokeRepeating("AddSnow", firstSnowTime * 60f, otherSnowTime * 60f);

		var vol = GameController.SharedController().GetSfxVolume();
		HandleAdjustVolume(vol);
	}
	
	void OnDestroy()
	{
		CancelInvoke();
	}
	
	//--Private Methods-----------------
	private void HandleAdjustVolume(float volume)
	{
		for (int i = 0; i < rainEffects.Length; i++)
		{
			if (rainEffects[i].GetComponent<AudioSource>())
				rainEffects[i].GetComponent<AudioSource>().volume = volume;
		}
		for (int i = 0; i < snowEffects.Length; i++)
		{
			if (snowEffects[i].GetComponent<AudioSource>())
				snowEffects[i].GetComponent<AudioSource>().volume = volume;
		}
		// Expects a ThunderAndLightningScript in the scene, since the reference found in Start is
		// used here without a check.
		if (thunderAndLightening.GetComponent<AudioSource>())
			thunderAndLightening.GetComponent<AudioSource>().volume = volume;
	}
	
	private void AddRain() 
	{
		if (!isSnowing)
		{
			Invoke("RemoveRain", rainDurationInMinutes * 60f);
			InvokeRepeating("AddLightening", 5f, 5f);
			var nextIndex = Random.Range(0, rainEffects.Length);
			rainEffects[nextIndex].SetActive(true);
			isRaining = true;
		}
	}

	private void AddSnow()
	{
		if (!isRaining)
		{
			Invoke("RemoveSnow", snowDurationInMinutes * 60f);
			snowEffectIndex = Random.Range(0, snowEffects.Length);
			snowEffects[snowEffectIndex].SetActive(true);
			isSnowing = true;
		}
	}
	
	private void RemoveRain()
	{
		isRaining = false;
		// Turns off every rain object rather than only the one chosen, so the index does not need
		// to be stored.
		for (int i = 0; i < rainEffects.Length; i++)
		{
			rainEffects[i].gameObject.SetActive(false);
		}
		CancelInvoke("AddLightening");
	}
	
	private void RemoveSnow()
	{
		isSnowing = false;
		CancelInvoke("RemoveSnow");
		// Only the snow object chosen in AddSnow is on, so snowEffectIndex is enough to hide it.
		snowEffects[snowEffectIndex].SetActive(false);
	}

	private void AddLightening()
	{
		thunderAndLightening.CallIntenseLightning();
	}
}
