/*
 * Plays a player's sound effects from clips copied out of PlayerModelDetails and
 * PlayerActionDetails found in children. Init must run before any other method: it copies the
 * clips, creates the long-lived AudioSources for attacks, idle sounds, eating, drinking and
 * swimming, and starts a repeating timer for idle sounds. Short one-off sounds each get a
 * temporary AudioSource that is destroyed after the clip's length. CheckRideSound starts, replaces
 * or stops a separate repeating ride sound, and OnPlayRandomSound fires after every idle sound.
 */
using System;
using UnityEngine;

namespace IXTADOR.Player
{
    public class PlayerSoundPlayer : MonoBehaviour
    {
        public Action OnPlayRandomSound;

        //sound source
        private float sfxVolume;
        /// <summary>
        /// Footstep and swim volume from action details, used as is rather than scaled by
        /// sfxVolume; a zero sfxVolume still mutes them.
        /// </summary>
        private float runningVolume;

        private AudioSource attackSource;
        private AudioSource randomOrStartingSource;

        //post 3.4
        private AudioSource eatSource;
        private AudioSource drinkSource;
        private AudioSource swimSource;

        //post 3.9
        private AudioSource rideSource;

        //clips
        private AudioClip[] attackClips;
        private AudioClip[] deathClips;
        private AudioClip[] startingClips;
        private AudioClip[] randomClips;
        private AudioClip[] jumpClips;
        private AudioClip footStepClip;
        private AudioClip footStepBeforeClip;

        //clip info
        private bool isFirst = true;
        /// <summary>
        /// Each player keeps its own rotation through its attack, death and jump clips.
        /// </summary>
        private int attackClipIndex = 0;
        private int deathClipIndex = 0;
        private int jumpClipIndex = 0;
        private int randomSoundIndex = 0;

        //post 3.5
        private AudioClip invincibilityClip;

        /// <summary>
        /// Stops both the idle and ride timers. Re-enabling does not restart them; only Init and
        /// CheckRideSound do.
        /// </summary>
        private void OnDisable()
        {
            CancelInvoke();
        }

        /// <summary>
        /// The first call picks a random starting clip, since Random.Range with ints excludes the
        /// upper bound. Later calls walk randomClips and wrap, so with 3 clips the order is 0, 1,
        /// 2, 0.
        /// </summary>
        private void PlayRandomSound()
        {
            AudioClip clipToPlay = null;

            if (isFirst)
            {
                isFirst = false;

                clipToPlay = startingClips[UnityEngine.Random.Range(0, startingClips.Length)];
            }
            else
            {
                clipToPlay = randomClips[randomSoundIndex];

                randomSoundIndex++;

                if (randomSoundIndex >= randomClips.Length)
                {
                    randomSoundIndex = 0;
                }
            }

            randomOrStartingSource.PlayOneShot(clipToPlay);

            if (OnPlayRandomSound != null)
                OnPlayRandomSound();
        }

        /// <summary>
        /// Each call adds its own AudioSource and removes the component once the clip's length has
        /// passed, so overlapping sounds do not cut each other off.
        /// </summary>
        private AudioSource PlayTempSource(AudioClip clip)
        {
            AudioSource footStepSource = GetAudioSource(clip);
            footStepSource.Play();
            Destroy(footStepSource, footStepSource.clip.length);

            return footStepSource;
        }
        /// <summary>
        /// All sources use linear rolloff, no play on awake and the sfxVolume current at creation;
        /// callers adjust volume afterwards.
        /// </summary>
        private AudioSource GetAudioSource(AudioClip clip, bool loop = false)
        {
            AudioSource footStepStepSource = gameObject.AddComponent<AudioSource>();
            footStepStepSource.clip = clip;
            footStepStepSource.playOnAwake = false;
            footStepStepSource.rolloffMode = AudioRolloffMode.Linear;
            footStepStepSource.loop = loop;
            footStepStepSource.volume = sfxVolume;

            return footStepStepSource;
        }

        private void PlayFootStepSound()
        {
            AudioSource source = PlayTempSource(footStepClip);
            source.volume = runningVolume;

            // Only an sfx volume of exactly zero mutes the step; any other value leaves
            // runningVolume unscaled.
            if (sfxVolume == 0)
            {
                source.volume = 0;
            }
        }

        private void PlayFootStepBeforeSound()
        {
            AudioSource source = PlayTempSource(footStepBeforeClip);
            source.volume = runningVolume;

            if (sfxVolume == 0)
            {
                source.volume = 0;
            }
        }

        //post 3.9
        private void PlayRideSound()
        {
            rideSource.Play();
        }

        //public methods
        public void Init(float volume)
        {
            // Set first because GetAudioSource reads it for every source created below.
            sfxVolume = volume;

            //get values from model details
            PlayerModelDetails details = GetComponentInChildren<PlayerModelDetails>();

            //get values from action details
            PlayerActionDetails actionDetails = GetComponentInChildren<PlayerActionDetails>();

            //init clips
            attackClips = details.attackClips;
            deathClips = details.deathClips;
            startingClips = details.startingClips;
            randomClips = details.randomClips;

            footStepClip = details.footStepClip;
            footStepBeforeClip = details.footStepBeforeClip;

            jumpClips = details.jumpClips;

            invincibilityClip = actionDetails.invinciblityClip;

            //get clips
            AudioClip flyingClip = details.flyingClip;
            AudioClip swimmingClip = details.swimmingClip;
            AudioClip eatingClip = details.eatingClip;
            AudioClip drinkingClip = details.drinkingClip;
            AudioClip pickUpClip = details.pickUpClip;
            AudioClip dropClip = details.dropClip;

            runningVolume = actionDetails.runningSourceVolume;

            //init sources
            attackSource = GetAudioSource(attackClips[0]);
            // The attack and starting arrays need at least one clip for these indexes. The
            // source's own clip is not what plays, since playback passes a chosen clip to
            // PlayOneShot.
            randomOrStartingSource = GetAudioSource(startingClips[0]);

            //post 3.4
            eatSource = GetAudioSource(eatingClip, true);
            // The eating and drinking sources loop until Stop is called.
            drinkSource = GetAudioSource(drinkingClip, true);

            swimSource = GetAudioSource(swimmingClip);
            swimSource.volume = runningVolume;

            if (sfxVolume == 0)
            {
                swimSource.volume = 0;
            }

            // Only the attack and idle sources are set here. The first idle sound plays 1 s after
            // Init, then one plays every randomSoundInterval seconds.
            AdjustVolume(sfxVolume);

            //random sound
            InvokeRepeating("PlayRandomSound", 1f, actionDetails.randomSoundInterval);
        }

        /// <summary>
        /// Later temporary and ride sources take the new value, but the eat, drink and swim sources
        /// and any existing ride source keep the volume they were created with.
        /// </summary>
        public void AdjustVolume(float val)
        {
            sfxVolume = val;
            attackSource.volume = val;
            randomOrStartingSource.volume = val;
        }

        public void PlayInvincibilitySound()
        {
            PlayTempSource(invincibilityClip);
        }

        public void PlayAttackSound()
        {
            // Attack clips rotate, and any attack still sounding on the shared source is stopped
            // before the next one starts.
            AudioClip clipToPlay = attackClips[attackClipIndex];
            attackClipIndex++;

            if (attackClipIndex >= attackClips.Length)
            {
                attackClipIndex = 0;
            }

            if (attackSource.isPlaying)
                attackSource.Stop();

            attackSource.PlayOneShot(clipToPlay);
        }

        public void PlayJumpSound()
        {
            AudioClip clipToPlay = jumpClips[jumpClipIndex];
            jumpClipIndex++;

            if (jumpClipIndex >= jumpClips.Length)
            {
                jumpClipIndex = 0;
            }

            // Jump and death use temporary sources, so they can overlap with other sounds.
            PlayTempSource(clipToPlay);
        }

        public void PlayDeathSound()
        {
            AudioClip clipToPlay = deathClips[deathClipIndex];
            deathClipIndex++;

            if (deathClipIndex >= deathClips.Length)
            {
                deathClipIndex = 0;
            }

            PlayTempSource(clipToPlay);
        }

        public void PlayWalkStepSound()
        {
            PlayFootStepSound();
        }

        public void PlayRunStepSound()
        {
            PlayFootStepSound();
        }

        public void PlayWalkStepBeforeSound()
        {
            PlayFootStepBeforeSound();
        }

        public void PlayRunStepBeforeSound()
        {
            PlayFootStepBeforeSound();
        }

        public void PlayEatSound()
        {
            eatSource.Play();
        }

        public void PlayDrinkSound()
        {
            drinkSource.Play();
        }

        public void StopEatSound()
        {
            eatSource.Stop();
        }

        public void StopDrinkSound()
        {
            drinkSource.Stop();
        }

        public void PlaySwimSound()
        {
            // The guard keeps repeated swim events from restarting the clip.
            if (!swimSource.isPlaying)
                swimSource.Play();
        }

        public void StopSwimSound()
        {
            swimSource.Stop();
        }

        //post 3.9
        public void CheckRideSound(AudioClip clip, float interval)
        {
            // After 0.1 s the clip replays every interval seconds, and Play restarts it if the
            // previous play is still running. A null clip stops the timer and removes the source.
            if (clip != null)
            {
                //plays the sound repeatedly, in place of an earlier ride sound
                if (rideSource != null)
                {
                    CancelInvoke("PlayRideSound");
                    Destroy(rideSource);
                }
                rideSource = GetAudioSource(clip);
                InvokeRepeating("PlayRideSound", 0.1f, interval);
            }
            else
            {
                if (rideSource != null)
                {
                    CancelInvoke("PlayRideSound");
                    Destroy(rideSource);
                    rideSource = null;
                }
            }
        }
    }
}
