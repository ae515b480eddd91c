/*
 * Spins a rigidbody wheel about its local x axis with the up and down arrow keys and passes its
 * normalized spin to a material's _MotionAmount property.
 */
using UnityEngine;

public class ExampleWheelController : MonoBehaviour
{
    public float acceleration;
    public Renderer motionVectorRenderer;

    Rigidbody m_Rigidbody;

    void Start()
    {
        m_Rigidbody = GetComponent<Rigidbody>();
        m_Rigidbody.maxAngularVelocity = 100f;
    }

    void Update()
    {
        if (Input.GetKey(KeyCode.UpArrow))
        {
            m_Rigidbody.AddRelativeTorque(new Vector3(-1f * acceleration, 0f, 0f), ForceMode.Acceleration);
        }
        else if (Input.GetKey(KeyCode.DownArrow))
        {
            m_Rigidbody.AddRelativeTorque(new Vector3(1f * acceleration, 0f, 0f), ForceMode.Acceleration);
        }

        // The x angular velocity is negated, divided by the 100 rad/s cap and clamped to ±0.25.
        // For example, -40 rad/s gives 0.4, which is clamped to 0.25.
        float motionAmount = -m_Rigidbody.angularVelocity.x / m_Rigidbody.maxAngularVelocity;

        if (motionVectorRenderer)
        {
            motionVectorRenderer.material.SetFloat(Uniforms._MotionAmount, Mathf.Clamp(motionAmount, -0.25f, 0.25f));
        }
    }

    static class Uniforms
    {
        /// <summary>
        /// The property ID is looked up once, so each frame skips the string-to-ID lookup.
        /// </summary>
        internal static readonly int _MotionAmount = Shader.PropertyToID("_MotionAmount");
    }
}
