/*
 * Applies one set of Rigidbody settings, waits delayTime seconds, then applies a second set plus a
 * one-off force. This lets a body, for example, hang without gravity for one second and then drop.
 * The sequence runs on Start when onStart is set and on each enable when onEnable is set.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(Rigidbody))]
public class delayChangePhy : MonoBehaviour {

    public bool StartUseGravity = true;
    public bool EndUseGravity = true;
    public float delayTime = 1;
    public float StartDrag;
    public float EndDrag;
    public bool onStart;
    public bool onEnable = true;
    public Vector3 additionForceAfter;
    public ForceMode AddForceMode;
    public bool ClearVelocityOnEnd;
    public Rigidbody rigid;

    /// <summary>
    /// Awake runs before OnEnable, so rigid is ready when the first enable starts the sequence.
    /// </summary>
    void Awake()
    {
        rigid = this.GetComponent<Rigidbody>();
    }
	void Start () {
        if (onStart)
        {
            startPhy();
            StartCoroutine(delayGravity());
        }
	}

    void OnEnable()
    {
        if (onEnable)
        {
            startPhy();
            StartCoroutine(delayGravity());
        }
    }

    public IEnumerator delayGravity()
    {
        yield return new WaitForSeconds(delayTime);
        endPhy();
    }

    public void startPhy()
    {
        // ClearVelocityOnEnd zeroes the velocity both here at the start and again in OnDisable.
        if (ClearVelocityOnEnd)
        {
            rigid.velocity = Vector3.zero;
        }
        rigid.useGravity = StartUseGravity;
        rigid.drag = StartDrag;
    }

    public void endPhy()
    {
        rigid.useGravity = EndUseGravity;
        rigid.drag = EndDrag;
        rigid.AddForce(additionForceAfter, AddForceMode);
    }

    void OnDisable()
    {
        if (ClearVelocityOnEnd)
        {
            rigid.velocity = Vector3.zero;
        }
    }
}
