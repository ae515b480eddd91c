/*
 * Plays an enemy's attack-begin, attack and death sounds. Init stores the volume and, for each
 * category that has clips, adds one AudioSource and picks a random starting clip. Each Play call
 * then takes that category's next clip in order, wrapping to the first. A category without clips
 * gets no source and stays silent.
 */
using UnityEngine;

namespace IXTADOR.Enemy
{
    public class EnemySoundPlayer : MonoBehaviour
    {
        public AudioClip[] attackBeginClips;
        public AudioClip[] attackClips;
        public AudioClip[] deathClips;

        private float sfxVolume;

        private int attackBeginClipIndex = 0;
        private int attackClipIndex = 0;
        private int deathClipIndex = 0;

        private AudioSource attackBeginSource;
        private AudioSource attackSource;
        private AudioSource deathSource;

        private void PlayTempSource(AudioClip clip)
        {
            AudioSource tmpSource = GetAudioSource(clip);
            tmpSource.Play();

            // The temporary source is destroyed once its clip length has passed.
            Destroy(tmpSource, tmpSource.clip.length);
        }

        AudioSource GetAudioSource(AudioClip clip, bool loop = false)
        {
            AudioSource tmpSource = gameObject.AddComponent<AudioSource>();
            tmpSource.clip = clip;
            tmpSource.playOnAwake = false;
            tmpSource.rolloffMode = AudioRolloffMode.Linear;
            tmpSource.loop = loop;
            tmpSource.volume = sfxVolume;
            return tmpSource;
        }

        void PlaySound(AudioSource source, ref int clipIndex, AudioClip[] allClips)
        {
            if (source)
            {
                // Post-increment plays the current clip and then advances; with 3 clips and index
                // 2, clip 2 plays and the index wraps from 3 to 0.
                AudioClip nextClip = allClips[clipIndex++];
                if (clipIndex >= allClips.Length)
                {
                    clipIndex = 0;
                }
                // PlayOneShot plays the given clip and lets clips overlap on one source,
                // independent of the clip assigned at creation.
                source.PlayOneShot(nextClip);
            }
        }

        public void Init(float sfxVolume)
        {
            this.sfxVolume = sfxVolume;

            if (attackBeginClips.Length > 0)
            {
                attackBeginSource = GetAudioSource(attackBeginClips[0]);
                // A random start keeps enemies that share clips from all beginning with the same
                // one.
                attackBeginClipIndex = Random.Range(0, attackBeginClips.Length);
            }

            if (attackClips.Length > 0)
            {
                attackSource = GetAudioSource(attackClips[0]);
                attackClipIndex = Random.Range(0, attackClips.Length);
            }

            if (deathClips.Length > 0)
            {
                deathSource = GetAudioSource(deathClips[0]);
                deathClipIndex = Random.Range(0, deathClips.Length);
            }
        }

        public void PlayAttackBeginSound()
        {
            PlaySound(attackBeginSource, ref attackBeginClipIndex, attackBeginClips);
        }

        public void PlayAttackSound()
        {
            PlaySound(attackSource, ref attackClipIndex, attackClips);
        }

        public void PlayDeathSound()
        {
            PlaySound(deathSource, ref deathClipIndex, deathClips);
        }
    }
}
