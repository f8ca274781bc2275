/*
 * Moves, rotates and scales the object each physics or late frame, as a straight-line drift over
 * time or a back-and-forth swing between plus and minus a magnitude, measured from the pose
 * captured when it is enabled. initialize runs on every enable and again at Start. It can first
 * restore a saved local pose, records start values and times, and builds the swing endpoints.
 * FixedUpdate drives the channels whose override flag is off, and LateUpdate drives those whose
 * flag is on. An optional timer sets stopByTime, which freezes every channel and can shrink the
 * object out of sight.
 */
using UnityEngine;

public class AnimationTransformController : MonoBehaviour
{
    /// <summary>
    /// When set, initialize schedules StopAnimation timeLimitRange seconds after each enable.
    /// </summary>
    public bool timeLimit;
    public float timeLimitRange;
    public bool timeLimit_HideAfterTimeLimit;
    /// <summary>
    /// Set by StopAnimation to halt all channels, and cleared again by initialize.
    /// </summary>
    bool stopByTime;
    public bool resetTransformOnEnable;
    public Vector3 resetTransform_Position = Vector3.zero;
    public Quaternion resetTransform_Rotation = Quaternion.identity;
    public Vector3 resetTransform_Scale = Vector3.one;
    //position
    public bool posEnabled = false;
    public bool posOverrideAnimation = false;
    public modes posMode = modes.Forward;
    public spaces posSpace = spaces.Local;
    public Vector3 posSpeed = Vector3.one;
    public Vector3 posMagnitude = Vector3.zero;
    public Vector3 posTimeOffset = Vector3.zero;
    float posStartTime = 0;
    float posCurrentTime = 0;
    Vector3 posStart = Vector3.zero;
    /// <summary>
    /// Two endpoints, +posMagnitude and -posMagnitude. These are built only in Swing mode, and the
    /// Swing branch of posAnimationApply reads them.
    /// </summary>
    Vector3[] posTarget;
    Vector3 posResult = Vector3.zero;
    //rolation
    public bool rolEnabled = false;
    public bool rolOverrideAnimation = false;
    public modes rolMode = modes.Forward;
    public spaces rolSpace = spaces.Local;
    public Vector3 rolSpeed = Vector3.one;
    public Vector3 rolMagnitude = Vector3.zero;
    public Vector3 rolTimeOffset = Vector3.zero;
    float rolStartTime = 0;
    float rolCurrentTime = 0;
    Quaternion rolStart = Quaternion.identity;
    /// <summary>
    /// One pair of opposite single-axis rotations for each of X, Y and Z, built only in Swing mode.
    /// </summary>
    Quaternion[][] rolTarget;
    Quaternion rolResult = Quaternion.identity;
    //scale
    public bool scaEnabled = false;
    public bool scaOverrideAnimation = false;
    public modes scaMode = modes.Forward;
    public Vector3 scaSpeed = Vector3.one;
    public Vector3 scaMagnitude = Vector3.zero;
    public Vector3 scaTimeOffset = Vector3.zero;
    float scaStartTime = 0;
    float scaCurrentTime = 0;
    Vector3 scaStart = Vector3.zero;
    Vector3[] scaTarget;
    Vector3 scaResult = Vector3.zero;

    void Start()
    {
        initialize();
    }
    void OnEnable()
    {
        initialize();
    }
    //initialize 
    void initialize()
    {
        // The reset runs before the start values are read, so every channel animates from the
        // saved pose rather than from wherever the object was left.
        if (resetTransformOnEnable)
        {
            transform.localPosition = resetTransform_Position;
            transform.localRotation = resetTransform_Rotation;
            transform.localScale = resetTransform_Scale;
        }
        if (posEnabled)
        {
            // In World space the start is the world position, and posAnimationApply writes back to
            // transform.position to match.
            posStart = (posSpace == spaces.Local) ? transform.localPosition : transform.position;
            posStartTime = Time.time;
            if (posMode == modes.Swing)
                posTarget = new Vector3[]{posMagnitude, -posMagnitude};
        }
        if (rolEnabled)
        {
            rolStart = (rolSpace == spaces.Local) ? transform.localRotation : transform.rotation;
            rolStartTime = Time.time;
            if (rolMode == modes.Swing)
            {
                rolTarget = new Quaternion[3][];
                rolTarget[0] = new Quaternion[] { Quaternion.Euler(rolMagnitude.x, 0, 0), Quaternion.Euler(-rolMagnitude.x, 0, 0) };
                rolTarget[1] = new Quaternion[] { Quaternion.Euler(0, rolMagnitude.y, 0), Quaternion.Euler(0, -rolMagnitude.y, 0) };
                rolTarget[2] = new Quaternion[] { Quaternion.Euler(0, 0, rolMagnitude.z), Quaternion.Euler(0, 0, -rolMagnitude.z) };
            }
        }
        if (scaEnabled)
        {
            // Scale has no space option, so it always works on localScale.
            scaStart = transform.localScale;
            scaStartTime = Time.time;
            if (scaMode == modes.Swing)
                scaTarget = new Vector3[]{scaMagnitude, -scaMagnitude};
        }
        stopByTime = false;
        if(timeLimit){
            // Invoke takes the method by name, so renaming StopAnimation would silently stop the
            // timer from firing.
            Invoke("StopAnimation", timeLimitRange);
        }
    }
    void StopAnimation()
    {
        stopByTime = true;
        // Shrinking to 0.001 hides the object while leaving it active, so OnEnable is not
        // triggered again.
        if (timeLimit_HideAfterTimeLimit)
        {
            transform.localScale = new Vector3(0.001f, 0.001f, 0.001f);
        }
    }
    //save transform data for resetTransform
    [ContextMenu("Save Transform Data")]
    void SaveTransformData()
    {
        resetTransform_Position = transform.localPosition;
        resetTransform_Rotation = transform.localRotation;
        resetTransform_Scale = transform.localScale;
        resetTransformOnEnable = true;
    }

    /// <summary>
    /// Channels without the override flag run here, so a later animation pass can overwrite them.
    /// </summary>
    void FixedUpdate()
    {
        if (!stopByTime)
        {
            if (posEnabled && !posOverrideAnimation)
                posAnimationApply();
            if (rolEnabled && !rolOverrideAnimation)
                rolAnimationApply();
            if (scaEnabled && !scaOverrideAnimation)
                scaAnimationApply();
        }
    }
    /// <summary>
    /// LateUpdate runs after animation has written the pose, so channels with the override flag win
    /// over it.
    /// </summary>
    void LateUpdate()
    {
        if (!stopByTime)
        {
            if (posEnabled && posOverrideAnimation)
                posAnimationApply();
            if (rolEnabled && rolOverrideAnimation)
                rolAnimationApply();
            if (scaEnabled && scaOverrideAnimation)
                scaAnimationApply();
        }
    }
    void posAnimationApply()
    {
        // Elapsed time is counted from posStartTime, so re-enabling restarts the motion.
        posCurrentTime = Time.time - posStartTime;
        if (posMode == modes.Forward)
        {
            posResult = posStart;
            // Forward adds speed times (elapsed plus offset) on each axis. For example, with
            // speed.x 2, offset.x 0.5 and 1 s elapsed, x moves 3 units from the start.
            posResult.x += posSpeed.x * (posCurrentTime + posTimeOffset.x);
            posResult.y += posSpeed.y * (posCurrentTime + posTimeOffset.y);
            posResult.z += posSpeed.z * (posCurrentTime + posTimeOffset.z);
        }
        else
        {
            posResult = posStart;
            // Swing adds a value blended from +magnitude to -magnitude, with the weight taken from
            // MathX.Sin01 of speed times the shifted time.
            posResult.x += MathX.Lerp(posTarget[0].x, posTarget[1].x, MathX.Sin01(posSpeed.x * (posCurrentTime + posTimeOffset.x)));
            posResult.y += MathX.Lerp(posTarget[0].y, posTarget[1].y, MathX.Sin01(posSpeed.y * (posCurrentTime + posTimeOffset.y)));
            posResult.z += MathX.Lerp(posTarget[0].z, posTarget[1].z, MathX.Sin01(posSpeed.z * (posCurrentTime + posTimeOffset.z)));
        }
        if (posSpace == spaces.Local)
            transform.localPosition = posResult;
        else
            transform.position = posResult;
    }
    void rolAnimationApply()
    {
        rolCurrentTime = Time.time - rolStartTime;
        if (rolMode == modes.Forward)
        {
            rolResult = rolStart;
            // The Euler turns are multiplied on in X, then Y, then Z order, so each later axis
            // turns in the frame already rotated by the earlier ones.
            rolResult = rolResult * Quaternion.Euler(rolSpeed.x * (rolCurrentTime + rolTimeOffset.x), 0, 0);
            rolResult = rolResult * Quaternion.Euler(0, rolSpeed.y * (rolCurrentTime + rolTimeOffset.y), 0);
            rolResult = rolResult * Quaternion.Euler(0, 0, rolSpeed.z * (rolCurrentTime + rolTimeOffset.z));
        }
        else
        {
            rolResult = rolStart;
            // Each axis Slerps between its own plus and minus rotation, and the three results are
            // chained onto the start rotation.
            rolResult = rolResult * Quaternion.Slerp(rolTarget[0][0], rolTarget[0][1], MathX.Sin01(rolSpeed.x * (rolCurrentTime + rolTimeOffset.x)));
            rolResult = rolResult * Quaternion.Slerp(rolTarget[1][0], rolTarget[1][1], MathX.Sin01(rolSpeed.y * (rolCurrentTime + rolTimeOffset.y)));
            rolResult = rolResult * Quaternion.Slerp(rolTarget[2][0], rolTarget[2][1], MathX.Sin01(rolSpeed.z * (rolCurrentTime + rolTimeOffset.z)));
        }
        if (rolSpace == spaces.Local)
            transform.localRotation = rolResult;
        else
            transform.rotation = rolResult;
    }
    void scaAnimationApply()
    {
        scaCurrentTime = Time.time - scaStartTime;
        if (scaMode == modes.Forward)
        {
            scaResult = scaStart;
            // Forward scale grows linearly without limit, and a negative speed can drive it
            // through zero.
            scaResult.x += scaSpeed.x * (scaCurrentTime + scaTimeOffset.x);
            scaResult.y += scaSpeed.y * (scaCurrentTime + scaTimeOffset.y);
            scaResult.z += scaSpeed.z * (scaCurrentTime + scaTimeOffset.z);
        }
        else
        {
            scaResult = scaStart;
            scaResult.x += MathX.Lerp(scaTarget[0].x, scaTarget[1].x, MathX.Sin01(scaSpeed.x * (scaCurrentTime + scaTimeOffset.x)));
            scaResult.y += MathX.Lerp(scaTarget[0].y, scaTarget[1].y, MathX.Sin01(scaSpeed.y * (scaCurrentTime + scaTimeOffset.y)));
            scaResult.z += MathX.Lerp(scaTarget[0].z, scaTarget[1].z, MathX.Sin01(scaSpeed.z * (scaCurrentTime + scaTimeOffset.z)));
        }
        transform.localScale = scaResult;
    }

    public enum modes { Forward, Swing }
    public enum spaces { Local, World }
}
