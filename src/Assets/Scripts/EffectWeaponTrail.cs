/*
 * Builds a ribbon mesh behind a melee weapon. Each tick it samples two blade nodes as a bottom/top
 * pair, either in world space or in rootNode's space, and keeps the latest 32 pairs. It smooths
 * those pairs into a strip with Hermite curves that use Catmull-Rom tangents. A coroutine polls
 * every 0.01 seconds and, from trailEnabled and the squared distance between rootNode and the
 * camera's reference node, creates the trail object, rebuilds its mesh or clears it. Clearing
 * hands the live object a frozen copy of the mesh and its own material copy, then sends it Clear
 * so EffectWeaponTrailClear can fade it out. Hermite weights, UV arrays and triangle arrays are
 * static, shared by every instance and cached per vertex count.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Weapon trail effect for melee character based on CatmullRom spline
/// This class is smart method for optimization. It will disable work when camera's far too away
/// </summary>
[AddComponentMenu("BlastBreaker/Effect/Weapon Trail")]
public class EffectWeaponTrail : MonoBehaviour
{
    /// <summary>
    /// Requested state, set from outside; the coroutine compares it with trailActive on each tick,
    /// so a change takes effect within one poll.
    /// </summary>
    public bool trailEnabled;
    /// <summary>
    /// What the coroutine last acted on: true once a trail object was created, false after it was
    /// cleared.
    /// </summary>
    private bool trailActive;
    /// <summary>
    /// Is moving trail relatively with character?
    /// </summary>
    public bool simulateInWorldSpace;

    /// <summary>
    /// Its distance to the camera's reference node gates the trail; when simulateInWorldSpace is
    /// false it is also the trail object's parent and the space that sampled points are stored in.
    /// </summary>
    public Transform rootNode;
    /// <summary>
    /// First and Second transform reference for generate plane based on weapon node
    /// </summary>
    public Transform[] trailNodes;

    /// <summary>
    /// Blade width, measured once in Start between trailNodes[0] and trailNodes[1]; interpolated
    /// pairs in genTrail are rebuilt to this length.
    /// </summary>
    private float trailNodesDistance;
    /// <summary>
    /// Stack for store the previous position
    /// </summary>
    private List<Vector3> trailPosReference = new List<Vector3>();

    /// <summary>
    /// Points actually splined: a new list padded with interpolated pairs when trailPosReference
    /// holds exactly two or three pairs, otherwise the same list object as trailPosReference. Both
    /// lists alternate bottom (trailNodes[0]) and top (trailNodes[1]) points, oldest first.
    /// </summary>
    private List<Vector3> trailPos_Result = new List<Vector3>();
    #region Trail Property
    /// <summary>
    /// Maximum position will be used for calculation of weapon trail
    /// </summary>
    private static readonly int trailPosLimit = 64;

    /// <summary>
    /// Trail game object
    /// </summary>
    private GameObject trailObj;

    private MeshFilter trailMeshFilter;
    /// <summary>
    /// This contains the default mesh for one game object
    /// </summary>
    private Mesh trailMesh;
    /// <summary>
    /// Rebuilt on every genTrail call; vertices run from the newest pair to the oldest, with even
    /// indices on the bottom edge and odd indices on the top edge.
    /// </summary>
    private Vector3[] trailVertices;

    private int[] trailTriangles;
    /// <summary>
    /// UV of animation trail
    /// </summary>
    private Vector2[] trailUV;

    /// <summary>
    /// How many the segment in every position nodes
    /// </summary>
    private static readonly int trailSegments = 4;

    /// <summary>
    /// Tangent value of CatmullRom
    /// </summary>
    private static readonly float trailTangent = 0.5f;

    /// <summary>
    /// Trail material
    /// </summary>
    public Material trailMaterial;

    #endregion Trail Property

    #region Temporary Variable
    /// <summary>
    /// Scratch values for the current span: Start and End are its two pairs, Prev and Next the
    /// neighbouring pairs, M the half chord (End - Start) * trailTangent, and M0 and M1 the
    /// tangents at Start and End.
    /// </summary>
    private Vector3 botM = Vector3.zero;
    private Vector3 botM0 = Vector3.zero;
    private Vector3 botM1 = Vector3.zero;
    private Vector3 topM = Vector3.zero;
    private Vector3 topM0 = Vector3.zero;
    private Vector3 topM1 = Vector3.zero;
    private Vector3 botPrev = Vector3.zero;
    private Vector3 topPrev = Vector3.zero;
    private Vector3 botStart = Vector3.zero;
    private Vector3 topStart = Vector3.zero;
    private Vector3 botEnd = Vector3.zero;
    private Vector3 topEnd = Vector3.zero;
    private Vector3 botNext = Vector3.zero;
    private Vector3 topNext = Vector3.zero;

    /// <summary>
    /// Hermite basis weights for Start, start tangent, end tangent and End, sampled at t =
    /// 1/trailSegments up to 1. With four segments t is 0.25, 0.5, 0.75 and 1; at t = 0.5 the
    /// weights are 0.5, 0.125, -0.125 and 0.5.
    /// </summary>
    private static float[] elapsed0 = new float[0];
    private static float[] elapsed1 = new float[0];
    private static float[] elapsed2 = new float[0];
    private static float[] elapsed3 = new float[0];

    /// <summary>
    /// Corner UVs: u runs along the trail from the newest pair (0) to the oldest (1), and v is 0 on
    /// the bottom edge and 1 on the top.
    /// </summary>
    private static readonly Vector2 uv00 = new Vector2(0f, 0f);
    private static readonly Vector2 uv01 = new Vector2(0f, 1f);
    private static readonly Vector2 uv10 = new Vector2(1f, 0f);
    private static readonly Vector2 uv11 = new Vector2(1f, 1f);

    private int triOffset;
    #endregion Temporary Variable

    /// <summary>
    /// Keyed by vertex count and shared across instances, because the UV layout and triangle
    /// indices depend only on that count; this class only ever adds entries.
    /// </summary>
    public static Dictionary<int, Vector2[]> trailUVsData = new Dictionary<int, Vector2[]>();
    public static Dictionary<int, int[]> trailTrianglesData = new Dictionary<int, int[]>();

    private Vector3 newPoint0 = Vector3.zero;
    private Vector3 newPoint1 = Vector3.zero;

    /// <summary>
    /// Holds the raw point count first, then the count of trailPos_Result once padding is done.
    /// </summary>
    private int trailPosReferenceTotal;
    private int posIndex;
    private int trailVerticesTotal;
    /// <summary>
    /// Used only when padding two or three pairs: the lerped bottom and top points, the unit
    /// direction between them, their distance, and the shift that restores the blade width.
    /// </summary>
    private Vector3 segV0_point = Vector3.zero;
    private Vector3 segV1_point = Vector3.zero;
    private Vector3 segV0V1_dir = Vector3.zero;
    private float segV0V1_dis;
    private float segV0V1_offset;

    /// <summary>
    /// Each instance gets its own mesh, reused across trails; only the first Awake of any instance
    /// fills the static weight tables, guarded by their empty initial length.
    /// </summary>
    void Awake()
    {
        trailMesh = new Mesh();
        if (elapsed0.Length < 1) {
            elapsed0 = new float[trailSegments];
            elapsed1 = new float[trailSegments];
            elapsed2 = new float[trailSegments];
            elapsed3 = new float[trailSegments];
            float step = 1f / trailSegments;
            float t = step;
            float t2, t3;
            for (int i = 0; i < trailSegments; i++) {
                t2 = t * t;
                t3 = t2 * t;
                elapsed0[i] = 2f * t3 - 3f * t2 + 1f;
                elapsed1[i] = t3 - 2f * t2 + t;
                elapsed2[i] = t3 - t2;
                elapsed3[i] = -2f * t3 + 3f * t2;

                t += step;
            }
        }
    }

    void Start()
    {
        // Requires trailNodes to hold at least two transforms; the width comes from their
        // positions at this moment.
        trailNodesDistance = Vector3.Distance(trailNodes[0].position, trailNodes[1].position);
        // The polling starts here, so nothing is drawn before Start.
        StartCoroutine(trailUpdate());
    }
    /// <summary>
    /// Unity optimization method: check trail in every 0.01 second.
    /// </summary>
    /// <returns></returns>
    IEnumerator trailUpdate()
    {
        while (true) {
            // A yield always resumes on a later frame, so at longer frame times this runs once per
            // frame rather than every 0.01 seconds.
            yield return new WaitForSeconds(0.01f);
            // While the camera has no reference node nothing happens, and an active trail keeps
            // its last mesh.
            if (CameraControl.main.referenceNode) {
                // Squared distance avoids a square root; 32 corresponds to a radius of about 5.66
                // units.
                if ((this.rootNode.position - CameraControl.main.referenceNode.position).sqrMagnitude <= 32f) {
                    // Not yet active: enabling creates the object but draws nothing until the next
                    // tick, and disabling resets any leftover points.
                    if (!this.trailActive) {
                        if (this.trailEnabled) {
                            this.trailActive = this.trailEnabled;
                            createTrailObject();
                        }
                        else {
                            this.trailActive = this.trailEnabled;
                            clearTrailObj();
                        }
                    }
                    else {
                        if (this.trailEnabled) {
                            this.trailActive = this.trailEnabled;
                            // Active and enabled: append the current blade pair and rebuild the
                            // mesh.
                            genTrail(true);
                        }
                        else {
                            this.trailActive = this.trailEnabled;
                            clearTrailObj();
                        }
                    }
                }
                else {
                    // Out of range: clear once; the next in-range tick with trailEnabled still
                    // true creates a fresh object.
                    if (trailActive) {
                        trailActive = false;
                        clearTrailObj();
                    }
                }
            }
        }
    }
    void OnDestroy()
    {
        // Sends any live trail through the reparent-and-fade path instead of leaving it under
        // rootNode.
        clearTrailObj();
    }
    /// <summary>
    /// Create game object for trail and Once only
    /// </summary>
    private void createTrailObject()
    {
        // The instance ID in the name tells apart objects from different wielders; a new object
        // sits at the world origin, which is what world-space points need when it stays
        // unparented.
        trailObj = new GameObject("Weapon Trail " + this.transform.gameObject.GetInstanceID());
        trailObj.layer = LayerMask.NameToLayer("Efx");
        if (!simulateInWorldSpace) {
            // Local points are relative to rootNode, so the object must sit exactly on it, with no
            // offset or rotation, for them to land in place.
            trailObj.transform.parent = rootNode;
            trailObj.transform.localPosition = Vector3.zero;
            trailObj.transform.localRotation = Quaternion.identity;
        }
        trailMeshFilter = trailObj.AddComponent<MeshFilter>();
        // The filter shares trailMesh, so edits made in genTrail show on the live object.
        trailMeshFilter.mesh = trailMesh;
        MeshRenderer trailMeshRenderer = trailObj.AddComponent<MeshRenderer>();
        trailMeshRenderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
        trailMeshRenderer.receiveShadows = false;
        trailMeshRenderer.material = trailMaterial;
        // The fade handler that clearTrailObj triggers through the Clear message.
        trailObj.AddComponent(typeof(EffectWeaponTrailClear));
    }
    /// <summary>
    /// Clear trail game object and Reset to default value
    /// </summary>
    private void clearTrailObj()
    {
        if (trailObj != null) {
            // Reparented so the fading object no longer follows rootNode or goes away with it.
            trailObj.transform.parent = ClientManager.EffectRoot;
            MeshFilter tmf = trailObj.transform.GetComponent<MeshFilter>();
            // The live mesh is copied into a new Mesh because trailMesh is cleared below and
            // reused by the next trail object.
            Mesh tm = new Mesh();
            tm.name = "WeaponTrail";
            tm.vertices = trailMesh.vertices;
            tm.uv = trailMesh.uv;
            tm.triangles = trailMesh.triangles;
            tmf.mesh = tm;
            // A separate material copy lets the fade change its shader property without touching
            // trailMaterial.
            trailObj.GetComponent<Renderer>().material = new Material(trailMaterial);
            trailObj.transform.SendMessage("Clear", null, SendMessageOptions.DontRequireReceiver);
            // Dropping the reference makes the next enable build a new object instead of reusing
            // the fading one.
            trailObj = null;
        }
        // Runs even when no object exists, so disabling always resets the recorded points.
        trailPosReference.Clear();
        trailMesh.Clear();
    }
    /// <summary>
    /// Main method: Drawing trail by newpoint and Catmull-Rom spline algorithm;
    /// </summary>
    /// <param name="getNewPosition">If true, record position node from transform reference</param>
    private void genTrail(bool getNewPosition)
    {
        if (trailObj != null) {
            // Each call appends one pair, bottom from trailNodes[0] and then top from
            // trailNodes[1]. Both branches do the same, so the count stays even.
            if (getNewPosition) {
                if (trailPosReference.Count < 2) {
                    newPoint0 = simulateInWorldSpace ? trailNodes[0].transform.position : rootNode.InverseTransformPoint(trailNodes[0].transform.position);
                    newPoint1 = simulateInWorldSpace ? trailNodes[1].transform.position : rootNode.InverseTransformPoint(trailNodes[1].transform.position);
                    trailPosReference.Add(newPoint0);
                    trailPosReference.Add(newPoint1);
                }
                else {
                    newPoint0 = simulateInWorldSpace ? trailNodes[0].transform.position : rootNode.InverseTransformPoint(trailNodes[0].transform.position);
                    newPoint1 = simulateInWorldSpace ? trailNodes[1].transform.position : rootNode.InverseTransformPoint(trailNodes[1].transform.position);
                    trailPosReference.Add(newPoint0);
                    trailPosReference.Add(newPoint1);
                }
            }
            //Remove some position for sharpening spline
            if (trailPosReference.Count > trailPosLimit) {
                // The oldest points sit at the front; trimming keeps the newest 64. At a count of
                // 66 the two front points, one pair, are dropped.
                int trimPos = trailPosReference.Count - trailPosLimit;
                for (int i = 0; i < trimPos; i++) {
                    trailPosReference.RemoveAt(0);
                }
            }
            //Calculating and draw new frame
            trailVertices = new Vector3[0];
            // Stays 0 when fewer than two pairs exist, which skips the mesh update below.
            trailVerticesTotal = 0;
            trailPosReferenceTotal = trailPosReference.Count;
            //At least two node have to exist
            if (trailPosReferenceTotal > 2) {
                #region Double Adapt
                // Two pairs give a single span with no neighbours, and the spline code reads index
                // Total - 6. Two extra pairs are inserted at 1/3 and 2/3, making 8 points.
                if (trailPosReferenceTotal == 4) {
                    trailPos_Result = new List<Vector3>();
                    trailPos_Result.Add(trailPosReference[0]);
                    trailPos_Result.Add(trailPosReference[1]);

                    // Each edge is lerped on its own, which shortens the pair when the blade
                    // turned between samples; the next lines restore the width.
                    segV0_point = VectorX.LerpV3(trailPosReference[0], trailPosReference[2], 0.333f);
                    segV1_point = VectorX.LerpV3(trailPosReference[1], trailPosReference[3], 0.333f);
                    segV0V1_dir = (segV1_point - segV0_point).normalized;
                    segV0V1_dis = Vector3.Distance(segV0_point, segV1_point);
                    // Bottom shifts along the pair's direction by half the width deficit, and top
                    // is placed exactly trailNodesDistance beyond it. With width 1 and a lerped
                    // distance of 0.8, bottom moves 0.1 toward top and top ends 1 unit past the
                    // new bottom.
                    segV0V1_offset = (trailNodesDistance - segV0V1_dis) * 0.5f;
                    segV0_point += segV0V1_dir * segV0V1_offset;
                    trailPos_Result.Add(segV0_point);
                    trailPos_Result.Add(segV0_point + segV0V1_dir * trailNodesDistance);

                    segV0_point = VectorX.LerpV3(trailPosReference[0], trailPosReference[2], 0.666f);
                    segV1_point = VectorX.LerpV3(trailPosReference[1], trailPosReference[3], 0.666f);
                    segV0V1_dir = (segV1_point - segV0_point).normalized;
                    segV0V1_dis = Vector3.Distance(segV0_point, segV1_point);
                    segV0V1_offset = (trailNodesDistance - segV0V1_dis) * 0.5f;
                    segV0_point += segV0V1_dir * segV0V1_offset;
                    trailPos_Result.Add(segV0_point);
                    trailPos_Result.Add(segV0_point + segV0V1_dir * trailNodesDistance);

                    trailPos_Result.Add(trailPosReference[2]);
                    trailPos_Result.Add(trailPosReference[3]);

                    trailPosReferenceTotal = trailPos_Result.Count;
                    // Two cap vertices, plus trailSegments samples and an End pair per span. For 8
                    // points that is 3 spans: 2 + 3 * (4 * 2 + 2) = 32, which equals 8 + 6 * 4.
                    trailVertices = new Vector3[trailPosReferenceTotal + (trailPosReferenceTotal - 2) * trailSegments];
                    trailVerticesTotal = trailVertices.Length;
                }
                else if (trailPosReferenceTotal == 6) {
                    trailPos_Result = new List<Vector3>();
                    trailPos_Result.Add(trailPosReference[0]);
                    trailPos_Result.Add(trailPosReference[1]);

                    segV0_point = VectorX.LerpV3(trailPosReference[0], trailPosReference[2], 0.5f);
                    segV1_point = VectorX.LerpV3(trailPosReference[1], trailPosReference[3], 0.5f);
                    segV0V1_dir = (segV1_point - segV0_point).normalized;
                    segV0V1_dis = Vector3.Distance(segV0_point, segV1_point);
                    segV0V1_offset = (trailNodesDistance - segV0V1_dis) * 0.5f;
                    segV0_point += segV0V1_dir * segV0V1_offset;
                    trailPos_Result.Add(segV0_point);
                    trailPos_Result.Add(segV0_point + segV0V1_dir * trailNodesDistance);

                    trailPos_Result.Add(trailPosReference[2]);
                    trailPos_Result.Add(trailPosReference[3]);

                    segV0_point = VectorX.LerpV3(trailPosReference[2], trailPosReference[4], 0.5f);
                    segV1_point = VectorX.LerpV3(trailPosReference[3], trailPosReference[5], 0.5f);
                    segV0V1_dir = (segV1_point - segV0_point).normalized;
                    segV0V1_dis = Vector3.Distance(segV0_point, segV1_point);
                    segV0V1_offset = (trailNodesDistance - segV0V1_dis) * 0.5f;
                    segV0_point += segV0V1_dir * segV0V1_offset;
                    trailPos_Result.Add(segV0_point);
                    trailPos_Result.Add(segV0_point + segV0V1_dir * trailNodesDistance);

                    trailPos_Result.Add(trailPosReference[4]);
                    trailPos_Result.Add(trailPosReference[5]);

                    trailPosReferenceTotal = trailPos_Result.Count;
                    trailVertices = new Vector3[trailPosReferenceTotal + (trailPosReferenceTotal - 2) * trailSegments];
                    trailVerticesTotal = trailVertices.Length;
                }
                else {
                #endregion Double Adapt
                    // Four or more pairs are splined unpadded.
                    trailVertices = new Vector3[trailPosReferenceTotal + (trailPosReferenceTotal - 2) * trailSegments];
                    trailVerticesTotal = trailVertices.Length;
                    trailPos_Result = trailPosReference;
                }

                //First load two node (cap node)
                posIndex = 0;
                // The newest pair becomes the first two vertices (u = 0), so the strip runs from
                // the blade backwards in time.
                trailVertices[posIndex] = trailPos_Result[trailPosReferenceTotal - 2];
                posIndex++;
                trailVertices[posIndex] = trailPos_Result[trailPosReferenceTotal - 1];

                posIndex++;
                //Load other node
                botPrev = botStart = trailVertices[0];
                topPrev = topStart = trailVertices[1];
                botEnd = trailPos_Result[trailPosReferenceTotal - 4];
                topEnd = trailPos_Result[trailPosReferenceTotal - 3];
                botNext = trailPos_Result[trailPosReferenceTotal - 6];
                topNext = trailPos_Result[trailPosReferenceTotal - 5];
                // M0 is half the chord, and M1 works out to 0.5 * (Next - Start), the Catmull-Rom
                // tangent at End.
                botM0 = botM = (botEnd - botStart) * trailTangent;
                botM1 = botM + (botNext - botEnd) * trailTangent;
                topM0 = topM = (topEnd - topStart) * trailTangent;
                topM1 = topM + (topNext - topEnd) * trailTangent;

                // Each span writes trailSegments sampled pairs and then its End pair; the last
                // sample uses t = 1.
                for (int i = 0; i < trailSegments; i++) {
                    trailVertices[posIndex] = elapsed0[i] * botStart + elapsed1[i] * botM0 + elapsed2[i] * botM1 + elapsed3[i] * botEnd;
                    posIndex++;
                    trailVertices[posIndex] = elapsed0[i] * topStart + elapsed1[i] * topM0 + elapsed2[i] * topM1 + elapsed3[i] * topEnd;
                    posIndex++;
                }
                trailVertices[posIndex] = botEnd;
                posIndex++;
                trailVertices[posIndex] = topEnd;
                posIndex++;

                // Middle spans step toward older points two indices at a time, (N - 6) / 2 times
                // with N points (once for 8 points). The pairs at offsets i, i+2, i+4 and i+6 from
                // the end serve as Prev, Start, End and Next.
                for (int i = 2; i < trailPosReferenceTotal - 4; i += 2) {
                    botPrev = trailPos_Result[trailPosReferenceTotal - i];
                    topPrev = trailPos_Result[trailPosReferenceTotal - (i - 1)];
                    botStart = trailPos_Result[trailPosReferenceTotal - (i + 2)];
                    topStart = trailPos_Result[trailPosReferenceTotal - (i + 1)];
                    botEnd = trailPos_Result[trailPosReferenceTotal - (i + 4)];
                    topEnd = trailPos_Result[trailPosReferenceTotal - (i + 3)];
                    botNext = trailPos_Result[trailPosReferenceTotal - (i + 6)];
                    topNext = trailPos_Result[trailPosReferenceTotal - (i + 5)];
                    botM = (botEnd - botStart) * trailTangent;
                    // The start tangent works out to 0.5 * (End - Prev) and the end tangent to 0.5
                    // * (Next - Start).
                    botM0 = (botStart - botPrev) * trailTangent + botM;
                    botM1 = botM + (botNext - botEnd) * trailTangent;
                    topM = (topEnd - topStart) * trailTangent;
                    topM0 = (topStart - topPrev) * trailTangent + topM;
                    topM1 = topM + (topNext - topEnd) * trailTangent;

                    for (int j = 0; j < trailSegments; j++) {
                        trailVertices[posIndex] = elapsed0[j] * botStart + elapsed1[j] * botM0 + elapsed2[j] * botM1 + elapsed3[j] * botEnd;
                        posIndex++;
                        trailVertices[posIndex] = elapsed0[j] * topStart + elapsed1[j] * topM0 + elapsed2[j] * topM1 + elapsed3[j] * topEnd;
                        posIndex++;
                    }
                    trailVertices[posIndex] = botEnd;
                    posIndex++;
                    trailVertices[posIndex] = topEnd;
                    posIndex++;
                }
                // The last span ends at the oldest pair (indices 0 and 1); with no older
                // neighbour, Next equals End and the end tangent is half the chord.
                botPrev = trailPos_Result[4];
                topPrev = trailPos_Result[5];
                botStart = trailPos_Result[2];
                topStart = trailPos_Result[3];
                botEnd = botNext = trailPos_Result[0];
                topEnd = topNext = trailPos_Result[1];
                botM1 = botM = (botEnd - botStart) * trailTangent;
                botM0 = (botStart - botPrev) * trailTangent + botM;
                topM1 = topM = (topEnd - topStart) * trailTangent;
                topM0 = (topStart - topPrev) * trailTangent + topM;

                for (int i = 0; i < trailSegments; i++) {
                    trailVertices[posIndex] = elapsed0[i] * botStart + elapsed1[i] * botM0 + elapsed2[i] * botM1 + elapsed3[i] * botEnd;
                    posIndex++;
                    trailVertices[posIndex] = elapsed0[i] * topStart + elapsed1[i] * topM0 + elapsed2[i] * topM1 + elapsed3[i] * topEnd;
                    posIndex++;
                }
                // No increment after this write: posIndex ends at trailVerticesTotal - 1, the last
                // slot allocated above.
                trailVertices[posIndex] = botEnd;
                posIndex++;
                trailVertices[posIndex] = topEnd;
            }
            //Generate Mesh
            if (trailVerticesTotal > 2) {
                trailMesh.Clear();
                trailMesh.name = "WeaponTrail";
                trailMesh.vertices = trailVertices;
                // Every normal points straight up, whatever the strip's orientation.
                Vector3[] trailNormals = new Vector3[trailVerticesTotal];
                for (int i = 0; i < trailVerticesTotal; i++) {
                    trailNormals[i] = Vector3.up;
                }
                trailMesh.normals = trailNormals;
                //Check exist Trail UVs Data
                if (trailUVsData.ContainsKey(trailVerticesTotal)) {
                    trailMesh.uv = trailUVsData[trailVerticesTotal];
                }
                else {
                    trailUV = new Vector2[trailVerticesTotal];
                    trailUV[0] = uv00;
                    trailUV[1] = uv01;

                    if (trailVerticesTotal > 4) {
                        // Pairs are spaced evenly in u, not by distance: 32 vertices make 16
                        // pairs, so the step is 1/15 and pair k gets u = k/15.
                        float step = 1f / (trailVerticesTotal * 0.5f - 1f); ;
                        float pt = step;
                        for (int i = 2; i < trailVerticesTotal - 2; i += 2) {
                            trailUV[i] = new Vector2(pt, 0f);
                            trailUV[i + 1] = new Vector2(pt, 1f);
                            pt += step;
                        }
                    }
                    trailUV[trailVerticesTotal - 2] = uv10;
                    trailUV[trailVerticesTotal - 1] = uv11;
                    trailUVsData.Add(trailVerticesTotal, trailUV);
                    trailMesh.uv = trailUV;
                }
                //Check exist Trail Triangles Data
                if (trailTrianglesData.ContainsKey(trailVerticesTotal)) {
                    trailMesh.triangles = trailTrianglesData[trailVerticesTotal];
                }
                else {
                    // Two triangles per quad between consecutive pairs: 32 vertices give 15 quads
                    // and 90 indices.
                    trailTriangles = new int[(trailVerticesTotal - 2) * 3];
                    triOffset = 0;
                    for (int i = 0; i < trailTriangles.Length; i += 6) {
                        // The quad at offset o uses triangles (o, o+2, o+1) and (o+1, o+2, o+3); o
                        // and o+2 are bottom points, o+1 and o+3 top points.
                        trailTriangles[i] = triOffset;
                        trailTriangles[i + 1] = trailTriangles[i + 4] = triOffset + 2;
                        trailTriangles[i + 2] = trailTriangles[i + 3] = triOffset + 1;
                        trailTriangles[i + 5] = triOffset + 3;
                        triOffset += 2;
                    }
                    trailTrianglesData.Add(trailVerticesTotal, trailTriangles);
                    trailMesh.triangles = trailTriangles;
                }
                trailMeshFilter.mesh = trailMesh;
            }
        }
    }
}
