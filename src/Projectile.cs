/*
 * Launches the object as a physics impulse forward and slightly upward from the player's facing,
 * and enables its box collider after 0.25 s. It also detaches the object from its holder and sets
 * its audio volume to the sfx setting.
 */
using Networking;
using IXTADOR.Player;
using UnityEngine;

public class Projectile : MonoBehaviour
{
    private BoxCollider myCollider;
    private Rigidbody myRigidbody;

    private void EnableCollider()
    {
        myCollider.enabled = true;
    }

    public void Throw(Transform playerTransform, float force = 1000)
    {
        myCollider = GetComponent<BoxCollider>();
        myRigidbody = GetComponent<Rigidbody>();
        myRigidbody.isKinematic = false;

        Invoke("EnableCollider", 0.25f);

        // With the default force of 1000 and a 0.02 s fixed step, the impulse is about 20 × 1.28 ≈
        // 25.6.
        myRigidbody.AddForce(playerTransform.TransformDirection(new Vector3(0, 0.8f, 1)) * force * Time.fixedDeltaTime, ForceMode.Impulse);

        transform.parent = transform.root.parent;

        //sound
        if (GetComponent<AudioSource>())
            GetComponent<AudioSource>().volume = GameController.SharedController().GetSfxVolume();
    }
}
