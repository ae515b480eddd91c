/*
 * Settings panel for music volume, effects volume and quality. Init loads the saved values and
 * subscribes to the sliders. Each OnEnable reloads from PlayerPrefs, and each OnDisable saves the
 * sliders and the first quality toggle that is on. Slider changes update the percent label and are
 * passed on through OnMusicChanged and OnSfxChanged, and the quality buttons apply the level
 * through GameController and MyDataController.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class SettingsUI : MonoBehaviour
{

	#region Public Variables

	public Action<float> OnSfxChanged;
	public Action<float> OnMusicChanged;

	public SliderControl musicSlider;
	public SliderControl sfxSlider;

	[Tooltip("Add in Ascending Order (Low, Medium, High)")]
	public Toggle[] qualityToggles;

	#endregion

	#region Private Variables

	const string musicKey = "musicKey";
	const string sfxKey = "sfxKey";
	const string qualityLevelKey = "qualityLevelKey";

	#endregion

	#region Private Methods

	void OnDestroy()
	{
		OnSfxChanged = null;
		OnMusicChanged = null;
	}

	void OnEnable()
	{
		UpdateUI();
		AndroidJavaClass cls = new AndroidJavaClass("com.crazy.craft.Ads");
		cls.CallStatic("showInterstitial", "intervalupgrade");
	}

	void OnDisable()
	{
		//Persist
		PersistValues();
	}

	void UpdateUI()
	{
		//restore from player prefs
		float musicVolume = PlayerPrefs.GetFloat(musicKey, 0.8f);
		// Missing keys fall back to full volume for effects here and to 0.8 for music above.
		float sfxVolume = PlayerPrefs.GetFloat(sfxKey, 1f);
		// Percentages are truncated, so 0.555 becomes 55%.
		int musicPercent = (int)(musicVolume * 100f);
		int sfxPercent = (int)(sfxVolume * 100f);
		// Setting a Slider's value fires onValueChanged when the value changes, so after Init this
		// also pushes the saved volumes to OnMusicChanged and OnSfxChanged.
		musicSlider.slider.value = musicVolume;
		sfxSlider.slider.value = sfxVolume;
		musicSlider.valueText.text = musicPercent + "%";
		sfxSlider.valueText.text = sfxPercent + "%";

		int qualityIndex = PlayerPrefs.GetInt(qualityLevelKey, 2);
		// The default index is 2, so with toggles in Low, Medium, High order, High is on by
		// default.
		qualityToggles[qualityIndex].isOn = true;
	}

	void OnMusicValueChanged(float val)
	{
		int percentage = (int)(val * 100f);
		musicSlider.valueText.text = percentage + "%";
		if (OnMusicChanged != null)
		{
			OnMusicChanged(val);
		}
	}

	void OnSfxValueChanged(float val)
	{
		int percentage = (int)(val * 100f);
		sfxSlider.valueText.text = percentage + "%";
		if (OnSfxChanged != null)
		{
			OnSfxChanged(val);
		}
	}

	void PersistValues()
	{
		PlayerPrefs.SetFloat(musicKey, musicSlider.slider.value);
		PlayerPrefs.SetFloat(sfxKey, sfxSlider.slider.value);

		// The first toggle that is on gets saved, and if none is on, 0 is stored.
		int selectedQualityIndex = 0;
		for (int i = 0; i < qualityToggles.Length; ++i)
		{
			if (qualityToggles[i].isOn)
			{
				selectedQualityIndex = i; break;
			}
		}
		PlayerPrefs.SetInt(qualityLevelKey, selectedQualityIndex);

		//flush values
		PlayerPrefs.Save();
	}

	void SetQuality(QualityLevel quality)
	{
		GameController.SharedController().soundManager.PlayButtonTapSound();

		GameController.SharedController().ChangeQuality(quality);

		MyDataController.SetCurrentQuality(quality);
	}
	#endregion

	#region Public Methods

	public void Init()
	{
		UpdateUI();

		// AddListener adds the handler again on every call, so each extra Init call adds another
		// listener.
		musicSlider.slider.onValueChanged.AddListener(OnMusicValueChanged);
		sfxSlider.slider.onValueChanged.AddListener(OnSfxValueChanged);
	}

	public void OnLowQualityPressed()
	{
		SetQuality(QualityLevel.kLow);
	}

	public void OnMediumQualityPressed()
	{
		SetQuality(QualityLevel.kMedium);
	}

	public void OnHighQualityPressed()
	{
		SetQuality(QualityLevel.kHigh);
	}

	public float GetMusicVolume()
	{
		return musicSlider.slider.value;
	}

	public float GetSfxVolume()
	{
		return sfxSlider.slider.value;
	}
	#endregion
}

[System.Serializable]
public class SliderControl
{
	public Slider slider;
	public Text valueText;
}
