/*
 * Holds one player model's settings as inspector fields and has no behaviour of its own. Other
 * components read these fields; for example, PlayerSoundPlayer.Init finds this component in
 * children and copies its clips.
 */
using UnityEngine;

namespace IXTADOR.Player
{
    //schema class
    public class PlayerModelDetails : MonoBehaviour
    {
        public GameObject model;
        public GameObject idleEffectPrefab;
        public GameObject attackEffectPrefab;

        //collider
        public Vector3 colliderCenter;
        public float colliderRadius;
        public float colliderHeight;
        public int colliderAxis;

        //capacity
        public bool canSwim;
        public bool canFly;
        public bool canChangeModelPos;

        public bool canFlyOnWalk;

        //post 3.0
        public bool canHighFly;

        //post 3.5
        public float modelNormalYPos;
        public float modelSwimYPos;
        public float modelFlyingYPos;
        public float modelDeathYPos;
        public float modelAttackYPos;

        public float modelHighFlyingYPos;

        //post 3.7
        public float turboWaterXPos;
        public float turboWaterZPos;

        //effects
        public Transform throwTransform;
        public Transform idleEffectParentTransform;
        public Transform attackEffectParentTransform;
        public Transform actionEffectsParentTransform;

        //post 3.1
        public SkinnedMeshRenderer[] myRenderers;

        public Vector3 deathLocalPos;
        public Vector3 deathLocalAngles;

        public bool changeTransformOnDeath;

        public GameObject weapon;

        //clips
        public AudioClip[] attackClips;
        /// <summary>
        /// Attack, death and jump clips play in rotation, starting clips play at random and random
        /// clips play in rotation. Each array needs at least one entry for its sound, and
        /// PlayerSoundPlayer.Init indexes the attack and starting clips when it creates its
        /// sources.
        /// </summary>
        public AudioClip[] deathClips;
        public AudioClip[] startingClips;
        public AudioClip[] randomClips;
        public AudioClip[] jumpClips;

        public AudioClip flyingClip;
        public AudioClip swimmingClip;
        public AudioClip footStepClip;

        //post 3.4
        public AudioClip eatingClip;
        public AudioClip drinkingClip;

        public AudioClip pickUpClip;
        public AudioClip dropClip;

        /// <summary>
        /// Played before each footstep on a temporary source at the action details' running volume,
        /// like footStepClip.
        /// </summary>
        public AudioClip footStepBeforeClip;

        //post 3.9
        public AudioClip animalRideClip;

        //post 4.0
        public bool canShowWaterTrail = true;
        /// <summary>
        /// These initial values apply when the component is newly added; values serialised in
        /// scenes or prefabs override them.
        /// </summary>
        public float waterTrailEffectYPos = 0.34f;
        public float scaleMult = 1f;
    }
}
