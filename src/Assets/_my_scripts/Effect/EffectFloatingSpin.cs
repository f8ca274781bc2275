/*
 * Spins the object by spinDirection times spinSpeed degrees each fixed step. It also bobs the
 * object along floatingDirection around the local position captured in Start, scaled by
 * floatingRange.
 */
using UnityEngine;

[AddComponentMenu("BlastBreaker/Effect/Floating Spin")]
public class EffectFloatingSpin : MonoBehaviour {

    private Vector3 startLocalPos = Vector3.zero;
    public float floatingSpeed = 1f;
    public float floatingRange = 1f;
    public Vector3 floatingDirection = Vector3.forward;

    public Vector3 spinDirection = Vector3.forward;
    public float spinSpeed = 1f;
	
	void Start () {
        startLocalPos = transform.localPosition;
	}
	
    void FixedUpdate()
    {
        // Euler angles are read back and rebuilt each step, so the spin rate is per physics step
        // rather than per second.
        transform.localRotation = Quaternion.Euler(new Vector3(transform.localEulerAngles.x + spinDirection.x * spinSpeed, transform.localEulerAngles.y + spinDirection.y * spinSpeed, transform.localEulerAngles.z + spinDirection.z * spinSpeed));
        transform.localPosition = startLocalPos + floatingDirection * (MathX.Sin01(Time.time*floatingSpeed) * floatingRange);
    }

}
