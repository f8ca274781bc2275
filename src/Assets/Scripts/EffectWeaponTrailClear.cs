/*
 * Fades a detached weapon trail once it receives Clear, then destroys it.
 */
using UnityEngine;

[AddComponentMenu("BlastBreaker/Effect/Weapon Trail Clear")]
public class EffectWeaponTrailClear : MonoBehaviour {

    Vector2 fade = Vector2.zero;
    Renderer ren;
    void Start()
    {
        ren = GetComponent<Renderer>();
    }
    void Clear()
    {
        fade.y = 1f;
    }
    void FixedUpdate()
    {
        fade = MathX.Fade01(fade, 2.4f);
        ren.material.SetFloat(GameManager.shaPropId_Fade, MathX.SmoothStep(0f, 1f, fade.x));
        // Destruction follows 0.2 seconds after fade.x reaches 1.
        if (fade.x >= 1f) {
            Destroy(gameObject, 0.2f);
        }
    }
}
