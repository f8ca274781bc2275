/*
 * Exposes an opaque and a transparent shader slot in the inspector.
 */
using UnityEngine;

public class ChaWeaponEffect : MonoBehaviour
{
    public Shader shaderOpaque;
    public Shader shaderTransparent;

    void Start()
    {

    }

    void Update()
    {

    }
}
