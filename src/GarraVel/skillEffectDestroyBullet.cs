/*
 * Sends Clear to the bullet transform when this object's trigger is entered, unless
 * DestroyAtMinRange is set; then hits are collected and movement is tracked each physics step.
 */
using UnityEngine;
using System.Collections.Generic;

public class skillEffectDestroyBullet : MonoBehaviour
{

    public Transform bullet;
    public bool DestroyAtMinRange;
    public float minRange = 0.1f;
    public LayerMask hitLayer;
    public string hitTag = "";
    public bool hitDown;
    private bool isDown;
    private Vector3 PosCurr;
    private Vector3 PosPrev;
    private Vector3 DirCurr = Vector3.zero;
    private Vector3 DirPrev;

    private List<Collider> ColliderList = new List<Collider>();

    // Use this for initialization
    void Start()
    {
        this.PosCurr = this.transform.position;
        this.PosPrev = this.transform.position;
    }


    void FixedUpdate()
    {
        if (this.DestroyAtMinRange) {
            this.PosPrev = this.PosCurr;
            this.PosCurr = this.transform.position;
            this.DirPrev = this.DirCurr;
            // Positions shift every step, so DirCurr comes from the last step's movement and
            // DirPrev keeps the previous value.
            this.DirCurr = ExMethode.Direction(this.PosPrev, this.PosCurr);
            if (this.ColliderList.Count > 0) {
                this.ColliderList.ForEach(c => { c.ClosestPointOnBounds(this.transform.position); });
            }
        }
    }

    public void OnTriggerEnter(Collider HitCollider)
    {
        if (this.DestroyAtMinRange) {
            // A collider is added again on every entry, and nothing here removes it.
            this.ColliderList.Add(HitCollider);
        } else {
            sendMsg();
        }
    }

    private void sendMsg()
    {
        // No error occurs if the bullet has no Clear handler.
        this.bullet.SendMessage("Clear", 0f, SendMessageOptions.DontRequireReceiver);
    }

}
