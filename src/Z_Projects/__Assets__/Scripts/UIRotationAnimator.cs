/*
 * Spins this UI element about its Z axis each frame at rotateSpeed degrees per second, using
 * scaled or unscaled time.
 */
using UnityEngine;

public class UIRotationAnimator : MonoBehaviour
{

    private RectTransform node;
    public float rotateSpeed = 1f;
    public bool useUnscaledTime = false;

    void Start()
    {
        node = GetComponent<RectTransform>();
    }

    void Update()
    {
        node.localRotation = node.localRotation * Quaternion.Euler(0f, 0f, rotateSpeed * (!useUnscaledTime ? Time.deltaTime : Time.unscaledDeltaTime));
    }
}
