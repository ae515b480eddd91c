/*
 * Holds the player reference that EnemyLocalController reads from provoke-trigger colliders.
 */
using UnityEngine;

public class EnemyTrigger : MonoBehaviour
{
    public PlayerController player;
}
