/*
 * Pushes its Rigidbody with an explosion force on every physics step while start is set. The force
 * is centred on manualExplosionPoint in Manual mode and on autoExplosionCenterNode in Auto mode.
 * Its strength is force times forceBlend.x; MathX.Fade01 advances forceBlend each step at
 * forceClearSpeed, and it is reset to (1,0) on every enable and disable. Auto mode starts by
 * itself, after autoModeDelay when that is positive. Manual mode waits for start or begin.
 * Disabling stops the push and can restore the local transform captured in Start.
 */
using UnityEngine;

public class ForceExplosion : MonoBehaviour {

    public enum modes
    {
        Manual,
        Auto
    }

    public modes mode;
    public Transform autoExplosionCenterNode;

    public Vector3 manualExplosionPoint;
    public float force = 1.0f;
    public float radius = 1.0f;
    public float forceClearSpeed = 1.0f;
    public bool start;

    public float autoModeDelay;
    public bool resetTransformOnDisable;

    Vector3 resetPos = Vector3.zero;
    Quaternion resetRol = Quaternion.identity;
    Vector3 resetScale = Vector3.one;

    Vector2 forceBlend = new Vector2(1, 0);

    Rigidbody rigid;

    void Start()
    {
        resetPos = this.transform.localPosition;
        resetRol = this.transform.localRotation;
        resetScale = this.transform.localScale;

        rigid = this.GetComponent<Rigidbody>();
        forceBlend = new Vector2(1,0);

        initialize();
    }

    void OnEnable()
    {
        // OnEnable runs before Start on the first activation, so the Rigidbody has to be fetched
        // here as well.
        if (rigid == null)
        {
            rigid = this.GetComponent<Rigidbody>();
        }
        forceBlend = new Vector2(1, 0);

        initialize();
    }

    void OnDisable()
    {
        start = false;
        rigid.Sleep();
        forceBlend = new Vector2(1, 0);
        if (resetTransformOnDisable)
        {
            this.transform.localPosition = resetPos;
            this.transform.localRotation = resetRol;
            this.transform.localScale = resetScale;
        }
    }

	void FixedUpdate () {

        if (start)
        {

            if (mode == modes.Manual)
            {
                forceBlend = MathX.Fade01(forceBlend, forceClearSpeed);
                rigid.AddExplosionForce(force * forceBlend.x, manualExplosionPoint, radius);
            }
            else
            {
                forceBlend = MathX.Fade01(forceBlend, forceClearSpeed);
                rigid.AddExplosionForce(force * forceBlend.x, autoExplosionCenterNode.position, radius);
            }
        }
	}

    void initialize()
    {
        if (mode == modes.Auto)
        {
            if (autoModeDelay > 0)
            {
                rigid.Sleep();
                // Invoke calls begin by name, so renaming begin silently stops the delayed start.
                Invoke("begin", autoModeDelay);
            }
            else
            {
                start = true;
            }
        }
    }

    public void begin()
    {
        rigid.WakeUp();
        start = true;
    }
}
