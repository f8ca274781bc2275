/*
 * Pushes this component's ambient colour and fog settings into the global RenderSettings, so a
 * character prefab carries its own scene lighting.
 */
using UnityEngine;

/// <summary>
/// Script for Character, Attach in Model Prefeb to Sync Scene light setting 
/// </summary>
public class InteriorLight : MonoBehaviour
{

    public Color ambientLight = Color.white;
    public bool sceneFogEnabled = true;
    public FogMode sceneFogMode = FogMode.Linear;
    public Color sceneFogColor = Color.white;
    /// <summary>
    /// With linear fog, fog begins at the start distance and is full at the end distance.
    /// </summary>
    public float sceneFogStartDistance = 120f;
    public float sceneFogEndDistance = 240f;
    private bool overrideRenderSettings=false;
    // Use this for initialization
    void Start()
    {
        // Start applies all six settings once.
        RenderSettings.ambientLight = this.ambientLight;
        RenderSettings.fog = this.sceneFogEnabled;
        RenderSettings.fogMode = this.sceneFogMode;
        RenderSettings.fogColor = this.sceneFogColor;
        RenderSettings.fogStartDistance = this.sceneFogStartDistance;
        RenderSettings.fogEndDistance = this.sceneFogEndDistance;
    }

    /// <summary>
    /// Each frame after Update, ambient colour, fog colour and fog distances are written again,
    /// overriding changes made elsewhere; fog on/off and mode are set only in Start.
    /// </summary>
    void LateUpdate()
    {
     
            RenderSettings.ambientLight = this.ambientLight;
            RenderSettings.fogColor = this.sceneFogColor;
            RenderSettings.fogStartDistance = this.sceneFogStartDistance;
            RenderSettings.fogEndDistance = this.sceneFogEndDistance;


    }

    /// <summary>
    /// Inspector context-menu action that copies the current scene settings into these fields, the
    /// reverse of Start.
    /// </summary>
    [ContextMenu("Copy From Scene Render Setting")]
    private void CopyRenderSetting()
    {
        this.ambientLight= RenderSettings.ambientLight ;
        this.sceneFogEnabled = RenderSettings.fog;
        this.sceneFogMode = RenderSettings.fogMode;
        this.sceneFogColor= RenderSettings.fogColor;
        this.sceneFogStartDistance= RenderSettings.fogStartDistance ;
        this.sceneFogEndDistance = RenderSettings.fogEndDistance ;
    }
}
