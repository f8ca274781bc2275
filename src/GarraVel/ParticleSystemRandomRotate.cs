/*
 * Gives a particle system a random start rotation whenever it starts or is re-enabled, optionally
 * choosing the range by which way the object faces relative to the main camera.
 */
using UnityEngine;

public class ParticleSystemRandomRotate : MonoBehaviour {

    public float minAngle;
    public float maxAngle = 1;
    public bool rotateBySideScrollDirection=false;
    public float scrollRightMinAngle;
    public float scrollRightMaxAngle=1;
    public float scrollLeftMinAngle;
    public float scrollLeftMaxAngle=1;
    private ParticleSystem myParticle;

    void Start ()
    {
        setRotation();
    }

    void OnEnable ()
    {

        setRotation();
    }

    void setRotation ()
    {
        myParticle = GetComponent<ParticleSystem>();
        if (rotateBySideScrollDirection) {
            // A non-negative dot product means the object faces along the camera's right, which
            // selects the right-hand range; angles are given in degrees and converted to radians.
            float tDot = Vector3.Dot(transform.forward, Camera.main.transform.right);
            if (tDot >= 0) {
                myParticle.startRotation = Random.Range(scrollRightMinAngle, scrollRightMaxAngle) * Mathf.Deg2Rad;

            } else {

                myParticle.startRotation = Random.Range(scrollLeftMinAngle, scrollLeftMaxAngle) * Mathf.Deg2Rad;
             }
        } else {
            myParticle.startRotation = Random.Range(minAngle, maxAngle) * Mathf.Deg2Rad;
        }
    }


}
