/*
 * Keeps a physics-driven hair bone fixed at one local position and feeds it torque with a soft
 * cap. FixedUpdate snaps the bone back whenever it drifts too far, so only its rotation is left to
 * the joint and rigidbody. AddTorque wakes the body, scales the input and compresses large
 * components. Stop and Disable put the body to sleep.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(ConfigurableJoint))]
public class HairBoneControl : MonoBehaviour
{
    public float swingForcePower = 1f;
    public static readonly float swingForceMaximum = 4.0f;
    public Vector3 targetLocalPosition = Vector3.zero;
    private Transform thisTransform;
    private Rigidbody myRigidbody;
    private Vector3 swingForceTotal = Vector3.zero;
    void Start()
    {
        thisTransform = transform;
        myRigidbody = GetComponent<Rigidbody>();
    }

    void FixedUpdate()
    {
        // 0.0075 is a squared distance, so the bone snaps back once it drifts about 0.087 units.
        if ((thisTransform.localPosition - targetLocalPosition).sqrMagnitude > 0.0075)
        {
            thisTransform.localPosition = targetLocalPosition;
        }
    }
    public void AddTorque(Vector3 torquePower, ForceMode forceMode)
    {
        if (myRigidbody != null)
        {
            if (myRigidbody.IsSleeping())
                myRigidbody.WakeUp();
            // The input is scaled by swingForcePower and then by 0.8.
            swingForceTotal.x = torquePower.x * swingForcePower * 0.8f;
            swingForceTotal.y = torquePower.y * swingForcePower * 0.8f;
            swingForceTotal.z = torquePower.z * swingForcePower * 0.8f;
            //limit.
            swingForceTotal.x = (swingForceTotal.x < swingForceMaximum) ? swingForceTotal.x : (swingForceMaximum + ((swingForceTotal.x - swingForceMaximum) * 0.05f));
            swingForceTotal.y = (swingForceTotal.y < swingForceMaximum) ? swingForceTotal.y : (swingForceMaximum + ((swingForceTotal.y - swingForceMaximum) * 0.05f));
            swingForceTotal.z = (swingForceTotal.z < swingForceMaximum) ? swingForceTotal.z : (swingForceMaximum + ((swingForceTotal.z - swingForceMaximum) * 0.05f));
            myRigidbody.AddTorque(swingForceTotal, forceMode);
        }
    }
    public void Stop()
    {
        if (!myRigidbody.IsSleeping())
            myRigidbody.Sleep();
    }
    public void Disable()
    {
        // The Rigidbody is fetched again here so this works even if Start has not run yet.
        myRigidbody = GetComponent<Rigidbody>();
        myRigidbody.useGravity = false;
        if (!myRigidbody.IsSleeping())
            myRigidbody.Sleep();
        myRigidbody.detectCollisions = false;
        this.enabled = false;
    }
}
