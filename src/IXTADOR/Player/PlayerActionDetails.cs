/*
 * Holds inspector-set prefabs, materials, clips and tuning numbers for the player's actions; it
 * has no behaviour, so other components read these fields directly.
 */
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

namespace IXTADOR.Player
{
	public class PlayerActionDetails : MonoBehaviour
	{
		public float sphereRadius;

		public MagicBall fireBallPrefab;
		public MagicBall iceBallPrefab;
		
		public GameObject waterSpellEffect;
		public GameObject waterSplashEffect;
		public GameObject waterTrailEffect;
		public GameObject[] turboWaterTrailEffect;
		public GameObject smokeEffect;

		public Propeller electricityPrefab;
		
		public Projectile mushroomPrefab;
		
		public Material invincibleMat;
		public AudioClip invinciblityClip;
		
		public float attackRadius = 5;
		
		public float invincibleTime = 4;
		
		public float randomSoundInterval = 25;
		public float runningSourceVolume = 0.1f;
		public float rideSoundInterval = 60;
	}
}
