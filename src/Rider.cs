/*
 * Fires the Animator's Idle trigger on start and freezes the animation by disabling the Animator
 * in Stop.
 */
using Networking;
using IXTADOR.Player;
using UnityEngine;

public class Rider : MonoBehaviour
{
    private Animator myAnimator;

    private void Start()
    {
        myAnimator = GetComponent<Animator>();
        myAnimator.SetTrigger("Idle");
    }

    public void Stop()
    {
        myAnimator.enabled = false;
    }
}
