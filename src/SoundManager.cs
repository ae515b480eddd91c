/*
 * Plays all game audio through AudioSource components added at runtime to the main camera's
 * object. Init must run first: it creates the looping background source and the shared button-tap
 * source, and the volume and play methods touch these without null checks. Music rotates through
 * day or night clip lists, picked by the IsDay flag. Short effects either play on the tap source
 * or get their own source, which is destroyed once its clip ends.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour {

	public Camera mainCamera;

	public AudioSource []extraBackgroundSources;

	public AudioClip menuBackgroundClip;
	public AudioClip[] gameplayDayClips;
	public AudioClip[] gameplayNightClips;
	public AudioClip buttonTapClip;
	public AudioClip upgradeClip;
	public AudioClip magicPurchaseClip;
	public AudioClip ambushClip;
	public AudioClip energyLowClip;
	public AudioClip portClip;
	public AudioClip questCompleteClip;
	public AudioClip[] woodBuildClips;
	public AudioClip tamingEatClip;
	public AudioClip tamedClip;
	public AudioClip animalMountClip;
	public AudioClip mateFoundClip;
	public AudioClip mateReplyClip;
	public AudioClip craftButtonClip;
	public AudioClip bookFoundClip;
	public AudioClip nymphFoundClip;
	public AudioClip magicItemFoundClip;
	public AudioClip potionFoundClip;
	public AudioClip bossDefeatClip;
	public AudioClip gameFinishClip;
	public AudioClip mushroomCollectClip;
	public AudioClip bonFireStartClip;
	public AudioClip bonFireLoopClip;
	
	private float sfxVolume;
	private float musicVolume;

	private AudioSource backgroundSource;
	private AudioSource buttonTapSource;

	/// <summary>
	/// Static, so the playlist position is shared by all SoundManager instances and carries over
	/// when a new one is created.
	/// </summary>
	private static int dayBackgroundIndex;
	private static int nightBackgroundIndex;

	private bool isDay = true;

	//All methods for adding and removing sounds from the main camera
	private float PlayTempSource(AudioClip clip){
		// Each call adds a separate component, so several effects can overlap. The returned clip
		// length lets callers wait for the sound to finish.
		AudioSource source = GetEffectAudioSource (clip);
		source.Play ();
		Destroy (source, source.clip.length);
		return source.clip.length;
	}

	private AudioSource GetEffectAudioSource(AudioClip clip){
		AudioSource source = Camera.main.gameObject.AddComponent<AudioSource> ();
		
		source.clip = clip;
		source.playOnAwake = false;
		source.rolloffMode = AudioRolloffMode.Linear;
		source.loop = false;
		// Uses the volume stored at creation time. Later ChangeSfxVolume calls do not reach
		// sources that are already playing.
		source.volume = sfxVolume;
		return source;
	}

	private AudioSource GetMusicAudioSource(AudioClip clip,bool playOnAwake=false, AudioRolloffMode rollOff = AudioRolloffMode.Linear){
		AudioSource source = Camera.main.gameObject.AddComponent<AudioSource> ();
		
		source.clip = clip;
		source.playOnAwake = playOnAwake;
		source.rolloffMode = rollOff;
		// Music sources loop, so the background keeps playing until it is stopped or its clip is
		// swapped.
		source.loop = true;
		source.volume = musicVolume;
		return source;
	}

	//Initializer method
	public void Init(float sfxVolume, float musicVolume){

		this.sfxVolume = sfxVolume;
		this.musicVolume = musicVolume;

		backgroundSource = GetMusicAudioSource (menuBackgroundClip);
		buttonTapSource = GetEffectAudioSource (buttonTapClip);

		// Applying the volumes again after creating the sources also sets the extra background
		// sources, which the factory methods never touch.
		ChangeBackgroundVolume (musicVolume);
		ChangeSfxVolume (sfxVolume);
	}

	//Methods to play menu background or in game background
	public void PlayMenuBackgroundSound(){
		backgroundSource.Stop ();
		backgroundSource.clip = menuBackgroundClip;
		backgroundSource.Play ();
	}

	/// <summary>
	/// The day or night list must hold at least one clip, or indexing throws. With 3 day clips and
	/// the index at 2, clip 2 plays, the index becomes 3 and wraps to 0, so the next call starts
	/// the list again.
	/// </summary>
	public void PlayGameBackgroundSound(){
		backgroundSource.Stop ();
		AudioClip clip = null;
		//take background from special day or night deck
		if (isDay) {
			clip = gameplayDayClips [dayBackgroundIndex];
			dayBackgroundIndex++;
			if(dayBackgroundIndex>=gameplayDayClips.Length)
				dayBackgroundIndex = 0;
		}
		else{
			clip = gameplayNightClips[nightBackgroundIndex];
			nightBackgroundIndex++;
			if(nightBackgroundIndex>=gameplayNightClips.Length)
				nightBackgroundIndex = 0;
		}
			
		backgroundSource.clip = clip;
		backgroundSource.Play ();
	}

	//Methods to change volumes of audio sources
	public void ChangeSfxVolume(float val){
		sfxVolume = val;
		// Only the tap source is updated here. Temporary effect sources pick up the new value only
		// when they are created afterwards.
		buttonTapSource.volume = sfxVolume;
	}

	public void ChangeBackgroundVolume(float val){
		musicVolume = val;
		backgroundSource.volume = musicVolume;

		// extraBackgroundSources must be assigned, even as an empty array, or this loop throws.
		for(int i=0; i<extraBackgroundSources.Length;i++){
			extraBackgroundSources[i].volume = val;
		}
	}

	/////////

	//The below methods are all the sounds for different stuff in the game that we will use as necessary

	public void PlayButtonTapSound(){
		// PlayOneShot on the shared source lets rapid taps overlap without cutting off the earlier
		// sound.
		buttonTapSource.PlayOneShot(buttonTapClip);
	}

	public void PlayUpgradeSound(){
		buttonTapSource.PlayOneShot (upgradeClip);
	}

	public void PlayMagicPurchaseSound(){
		buttonTapSource.PlayOneShot (magicPurchaseClip);
	}

	public void PlayAmbushSound(){
		PlayTempSource (ambushClip);
	}

	public void PlayEnergyLowSound(){
		PlayTempSource (energyLowClip);
	}

	public void PlayPortSound(){
		PlayTempSource (portClip);
	}

	public void PlayQuestCompleteSound(){
		PlayTempSource (questCompleteClip);
	}

	public void PlayWoodBuildSound(){
		//Play a random wood build sound
		PlayTempSource (woodBuildClips[Random.Range(0,woodBuildClips.Length)]);
	}

	public float PlayTamingEatSound(){
		return PlayTempSource (tamingEatClip);
	}

	public void PlayTamingSound(){
		PlayTempSource (tamedClip);
	}

	public void PlayAnimalMountSound(){
		PlayTempSource (animalMountClip);
	}

	public void PlayMateFoundSound(){
		PlayTempSource (mateFoundClip);
	}

	public void PlayMateReplySound(){
		PlayTempSource (mateReplyClip);
	}

	public void PlayCraftButtonSound(){
		PlayTempSource (craftButtonClip);
	}

	public void PlayBookFoundSound(){
		PlayTempSource (bookFoundClip);
	}

	public void PlayNymphFoundSound(){
		PlayTempSource (nymphFoundClip);
	}

	public void PlayMagicItemFoundSound(){
		PlayTempSource (magicItemFoundClip);
	}

	public void PlayPotionFoundSound(){
		PlayTempSource (potionFoundClip);
	}

	public void PlayBossDefeatSound(){
		PlayTempSource (bossDefeatClip);
	}

	public void PlayGameFinishSound(){
		PlayTempSource (gameFinishClip);
	}

	public void PlayMushroomCollectSound(){
		PlayTempSource (mushroomCollectClip);
	}

	public float PlayBonFireStartSound(){
		return PlayTempSource (bonFireStartClip);
	}

	public void PlayBonFireLoopSound(){
		PlayTempSource (bonFireLoopClip);
	}

	public void MuteBackgroundSources(bool mute){
		backgroundSource.mute = mute;
		for (int i = 0; i < extraBackgroundSources.Length; i++)
			extraBackgroundSources [i].mute = mute;
	}

	////
	
	public bool IsDay{
		// Write-only. It changes nothing by itself and only affects the next
		// PlayGameBackgroundSound call.
		set{ isDay = value;}
	}
}
