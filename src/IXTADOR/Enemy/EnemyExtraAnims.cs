/*
 * When EnemyActions reports initialization, gives the enemy's child Animator a new
 * AnimatorOverrideController over its base controller, and fills each listed animation title with
 * one clip picked at random from its list.
 */
using UnityEngine;

namespace IXTADOR.Enemy
{
    public class EnemyExtraAnims : MonoBehaviour
    {
        public AnimData[] animationData;
        void Awake()
        {
            if (GetComponent<EnemyActions>())
            {
                GetComponent<EnemyActions>().OnInitialized += OnInitializedEnemy;
            }
        }

        void OnDestroy()
        {
            if (GetComponent<EnemyActions>())
            {
                GetComponent<EnemyActions>().OnInitialized -= OnInitializedEnemy;
            }
        }

        void OnInitializedEnemy(Renderer myRenderer)
        {
            Animator anim = GetComponentInChildren<Animator>();
            RuntimeAnimatorController ac = anim.runtimeAnimatorController;
            // check if anim is overridden controller
            AnimatorOverrideController aoc = ac as AnimatorOverrideController;
            if (aoc != null)
            {
                // switch before override if anim was overridden
                ac = aoc.runtimeAnimatorController;
            }
            // A new override is built on every initialization, so a reused enemy gets a fresh
            // random pick each time.
            AnimatorOverrideController myAOC = new AnimatorOverrideController();
            myAOC.runtimeAnimatorController = ac;
            for (int i=0; i<animationData.Length; i++)
            {
                AnimData anim_i = animationData[i];
                myAOC[anim_i.animTitle] = anim_i.animClips[Random.Range(0, anim_i.animClips.Length)];
            }

            anim.runtimeAnimatorController = myAOC;
        }
    }

    [System.Serializable]
    public class AnimData
    {
        public string animTitle;
        public AnimationClip[] animClips;
    }
}
