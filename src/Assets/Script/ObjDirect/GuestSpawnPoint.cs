/*
 * Chooses one randomised position per instance and reuses it for both the character and its label.
 */
using System;
using UnityEngine;
public class GuestSpawnPoint : MonoBehaviour {
    public float xOffset;   //水平位移
    public Vector2 depthSet = Vector2.zero; //2層深度設置點
    private bool randomPositionInitialize;
    private Vector3 randomPosition = Vector3.zero;
    public Vector3 getChaPosition() {
        randomPos();
        return randomPosition;
    }
    public Vector3 getLabelPosition() {
        randomPos();
        // The label uses the same x at fixed height 1.5, with z 0.4 less than the character's.
        return new Vector3(randomPosition.x, 1.5f, randomPosition.z - 0.4f);
    }
    private void randomPos() {
        // Computed once, then latched. x lies within ±xOffset of the transform, and z is
        // depthSet.x or depthSet.y, because Random.Range(0,2) returns 0 or 1. y stays at the
        // transform's height.
        if (!randomPositionInitialize){
            randomPosition = transform.position;
            randomPosition.x = (transform.position.x + UnityEngine.Random.Range(-xOffset, xOffset));
            randomPosition.z = depthSet[UnityEngine.Random.Range(0,2)];
            randomPositionInitialize = true;
        }
    }


    private void OnDrawGizmos()
    {
        Gizmos.DrawIcon(transform.position, "gizmoStartPoint.png", true);
    }





}
