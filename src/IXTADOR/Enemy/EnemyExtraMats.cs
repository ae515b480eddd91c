/*
 * On each EnemyActions initialization, sets the renderer passed in to a random entry of
 * enemyExtraMats.
 */
using UnityEngine;

namespace IXTADOR.Enemy
{
    public class EnemyExtraMats : MonoBehaviour
    {
        public Material[] enemyExtraMats;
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
            // Integer Random.Range excludes the length, so any index from 0 to Length - 1 can be
            // chosen.
            myRenderer.material = enemyExtraMats[Random.Range(0, enemyExtraMats.Length)];
        }
    }
}
