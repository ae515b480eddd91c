/*
 * EnableRagdoll(true) turns on every collider on this object and its children and makes their
 * rigidbodies non-kinematic; false turns the colliders off and makes the rigidbodies kinematic.
 */
using UnityEngine;

public class RagdollSwitcher : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
	}

	public void EnableRagdoll (bool enable)
	{
        var rigidbodies = gameObject.GetComponentsInChildren<Rigidbody>();
        var colliders = gameObject.GetComponentsInChildren<Collider>();
        foreach(var c in colliders)
        {
            c.enabled = enable;
        }
        for (var i=0; i<rigidbodies.Length; i++)
        {
            rigidbodies[i].isKinematic = !enable;
        }
	}
}
