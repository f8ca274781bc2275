/*
 * Builds and maintains a Unity character's visible model. createCharacter instantiates a template,
 * wires its animation, bones and materials, and queues the head and body part meshes, which
 * FixedUpdate swaps in one per step. After the last swap, a combine job spread over many fixed
 * steps merges the part meshes into one skinned mesh and switches rendering to it, restarting if
 * the body equipment changed meanwhile. Weapons, headgear and hair are instantiated from loaded
 * assets and parented to named bones, with layers, shadows and visibility chosen by the director's
 * mode and lobby state. Update and LateUpdate keep weapon visibility, the hair root and the shadow
 * height in step every frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("BlastBreaker/Unit/Character/Custom")]
public class ChaCustom : MonoBehaviour
{
    public CharacterController chaControl;
    public ChaDirector chaDirector;
    public ChaEffect chaEffect;
    private ChaAnimation chaAnimation;
    /// <summary>
    /// Read from the template's setup in createCharacter and applied there as a uniform scale to
    /// the instantiated template.
    /// </summary>
    private float unitScale = 1.0f;

    //Weapon 
    public enum weaponAttachSides : int
    {
        /// <summary>
        /// Right is 0 and Left is 1; the attach methods only test for Right, so any other value is
        /// treated as Left.
        /// </summary>
        Right = 0,
        Left = 1
    }
    public enum weaponAttachTypes : int
    {
        Carry = 0,
        Ready = 1
    }

    /// <summary>
    /// Containers for the equipped right and left weapon; equipWeapon creates each one and puts the
    /// instantiated weapon prefab under it as a child named Wpn.
    /// </summary>
    public GameObject wprObj;
    public GameObject wplObj;

    /// <summary>
    /// Renderers and lens flares under each weapon container, collected by equipWeaponSetupRenderer
    /// and toggled together by switchRenderers.
    /// </summary>
    public Renderer[] wprRenderers;
    public Renderer[] wplRenderers;

    public LensFlare[] wprLensFlare;
    public LensFlare[] wplLensFlare;

    /// <summary>
    /// Damage controllers created by wpnAddController in Play mode outside the lobby; they are
    /// separate objects from the visual weapon containers.
    /// </summary>
    public ChaWeaponControl wprControl;
    public ChaWeaponControl wplControl;

    /// <summary>
    /// True when createAttachNode found the matching carry child under the spine attachment prefab;
    /// chkAttachWeapon consults these for lobby Play or Guest characters.
    /// </summary>
    private bool wpnCarryAttachR = false;
    private bool wpnCarryAttachL = false;

    private Transform wpnCarryAttachRNode;
    private Transform wpnCarryAttachLNode;

    /// <summary>
    /// True when the matching hand weapon bone resolved to a non-null transform; these are used in
    /// every other attachment case.
    /// </summary>
    private bool wpnReadyAttachR = false;
    private bool wpnReadyAttachL = false;

    public Transform wpnReadyAttachRNode;
    public Transform wpnReadyAttachLNode;

    /// <summary>
    /// Copied by equipWeapon from the weapon setup, read by customBullet to restyle right-hand
    /// bullets, and cleared by stripWeapon.
    /// </summary>
    public bool wprBulletCustom = false;
    public Mesh wprBulletCustomMesh;
    public Material wprBulletCustomMaterial;
    public Material wprBulletCustomTrailMaterial;

    public bool wplBulletCustom = false;
    public Mesh wplBulletCustomMesh;
    public Material wplBulletCustomMaterial;
    public Material wplBulletCustomTrailMaterial;

    //Hair Setting
    public Transform hairRootBone;
    /// <summary>
    /// Current hair instance, replaced whole by setHairStyle; while it is null,
    /// setHairStyleByHeadgear always builds new hair.
    /// </summary>
    private GameObject hairObj;
    private Transform hairObjRoot;
    /// <summary>
    /// Once setHairStyle sets this, LateUpdate snaps the hair root back to hairObjRoot_LocalPos
    /// whenever its local position is not zero.
    /// </summary>
    private bool hairObjRoot_Available = false;
    private Vector3 hairObjRoot_CurrentPos = Vector3.zero;
    private static readonly Vector3 hairObjRoot_LocalPos = Vector3.zero;
    public SkinnedMeshRenderer hairRenderer;
    public Material hairMaterial;
    /// <summary>
    /// Hair bone controls taken from the hair prefab's PreSetupHair in setHairStyle.
    /// </summary>
    [HideInInspector]
    public HairBoneControl[] hairControls;

    /// <summary>
    /// Instance of the character template made in createCharacter; its world-to-local matrix
    /// defines the space the combined mesh is built in.
    /// </summary>
    [HideInInspector]
    public GameObject temObj;
    /// <summary>
    /// Per-part skinned renderers from the template, indexed by DataBaseCharacter.parts; replace
    /// swaps their meshes and startCombine reads them.
    /// </summary>
    [HideInInspector]
    public SkinnedMeshRenderer[] chaPartRenderer;
    /// <summary>
    /// Shows the merged mesh once Combine commits; it is disabled whenever the separate part
    /// renderers are shown.
    /// </summary>
    [HideInInspector]
    public SkinnedMeshRenderer chaCombineRenderer;
    private Material _chaMaterial;
    /// <summary>
    /// Material shared by the part renderers and the merged renderer; replace writes each part's
    /// textures into it.
    /// </summary>
    public Material chaMaterial
    {
        get
        {
            // In Guest mode the material is looked up through ClientManager by the body equipment
            // id instead of the local field.
            if (chaDirector.mode == ChaDirector.modes.Guest)
                return ClientManager.main.guestsChaMaterialGet(chaDirector.equipId[(int)DataBaseCharacter.parts.Body]);
            return _chaMaterial;
        }
        set
        {
            // In Guest mode the assigned value is not kept in the local field; only the body
            // equipment id is passed to ClientManager.
            if (chaDirector.mode == ChaDirector.modes.Guest)
                ClientManager.main.guestsChaMaterialSet(chaDirector.equipId[(int)DataBaseCharacter.parts.Body]);
            else
                _chaMaterial = value;
        }
    }
    /// <summary>
    /// Bind poses from the template setup, assigned to the merged mesh in the last combine phase so
    /// it skins against unitBones.
    /// </summary>
    private Matrix4x4[] chaBindPoses;

    //Make Random Part
    private bool mrpEnabled = false;
    /// <summary>
    /// Asset paths, three strings each as passed to DataManager.assetLoad, waiting to be applied by
    /// replace one per FixedUpdate while mrpEnabled is set.
    /// </summary>
    public Queue<string[]> mrpQueue = new Queue<string[]>();

    //Make Combine Body
    private bool mcbEnabled = false;
    /// <summary>
    /// Body equipment id captured when a combine starts; phase 7 compares it with the current id
    /// before committing the result.
    /// </summary>
    private string mcbKey = string.Empty;
    /// <summary>
    /// Per-part source data and the merged output arrays of the combine in progress.
    /// </summary>
    private MeshX.MCBInstance[] mcbInstances;
    private MeshX.MCBProduct mcbProduct;
    private Mesh mcbMesh;
    /// <summary>
    /// Combine phase: 0 positions, 1 normals, 2 tangents, 3 UVs, 4 bone weights, 5 mesh creation, 6
    /// triangles, 7 commit.
    /// </summary>
    private int mcbPhase;
    /// <summary>
    /// Index of the part being copied in the current phase.
    /// </summary>
    private int mcbCurrent;
    /// <summary>
    /// First vertex slot of the current part in the merged arrays, the sum of the vertex counts of
    /// the parts before it; it resets to zero at each phase change and in phase 6 is added to every
    /// triangle index.
    /// </summary>
    private int mcbOffset;
    /// <summary>
    /// First triangle-index slot of the current part, advanced only in phase 6.
    /// </summary>
    private int mcbTriangleOfs;
    /// <summary>
    /// Elements copied per FixedUpdate step, so a 12-vertex part needs three steps per vertex
    /// phase: 0-4, 5-9, then 10-11.
    /// </summary>
    private static readonly int mcbVPF = 5;
    /// <summary>
    /// Index within the current part where the next step resumes copying.
    /// </summary>
    private int mcbVPFOfs = 0;

    //Head Part
    public GameObject headObj;
    public Renderer[] headRenderers;
    public LensFlare[] headLensFlare;
    private dbSocketElement headSocketData;

    //FaceMotionSystem
    public GameObject faceUpperObj;
    public Renderer[] faceUpperRenderers;
    public GameObject faceLowerObj;
    public Renderer[] faceLowerRenderers;
    public AnimationCurve faceBlinkCurve;

    //Shadow Efx Snap Ground
    private bool shadowEfxSnapGroundEnabled = false;
    private Transform shadowTransform;

    /// <summary>
    /// Scratch vectors reused for each tangent in phase 2 of Combine.
    /// </summary>
    private Vector3 combineTempV3 = Vector3.zero;
    private Vector4 combineTempV4 = Vector4.zero;

    /// <summary>
    /// Once the director reports ready, weapon visibility is refreshed every frame: in Play it
    /// follows the animation's render triggers, in CostumeStage and Indivisual both weapons are
    /// always shown.
    /// </summary>
    void Update()
    {
        if (chaDirector.isReady)
        {
            if (chaDirector.mode == ChaDirector.modes.Play)
            {
                updateWeaponDisplay();
            }
            else if (chaDirector.mode == ChaDirector.modes.CostumeStage || chaDirector.mode == ChaDirector.modes.Indivisual)
            {
                updateWeaponDisplayInCostumeMode();
            }
        }
    }

    void FixedUpdate()
    {
        if (mrpEnabled)
        {
            if (mrpQueue.Count > 0)
            {
                // The count is read before dequeuing, so only the last queued part tells replace
                // to start a combine; earlier parts only turn the part renderers on.
                int totalQueue = mrpQueue.Count;
                replace(mrpQueue.Dequeue(), totalQueue == 1);
            }
            else
            {
                // An empty queue ends part replacement; if the director is not ready yet, setReady
                // finishes placing the character.
                mrpEnabled = false;
                if (!chaDirector.isReady)
                    StartCoroutine(setReady());
            }
        }
        // Combine runs after part replacement in the same step, so a combine started by the last
        // replace takes its first step at once.
        if (mcbEnabled)
        {
            Combine();
        }
    }

    void LateUpdate()
    {
        if (hairObjRoot_Available)
        {
            hairObjRoot_CurrentPos = hairObjRoot.localPosition;
            // LateUpdate runs after animation in Unity's frame order, so any offset given to the
            // hair root earlier in the frame is cleared before rendering, keeping the hair on the
            // head bone.
            if (hairObjRoot_CurrentPos.x != 0 || hairObjRoot_CurrentPos.y != 0 || hairObjRoot_CurrentPos.z != 0)
            {
                hairObjRoot.localPosition = hairObjRoot_LocalPos;
            }
        }
        if (shadowEfxSnapGroundEnabled)
        {
            // Keeps the fake shadow's X and Z but pins its world height to 0.002, just above
            // height zero.
            shadowTransform.position = new Vector3(shadowTransform.position.x, 0.002f, shadowTransform.position.z);
        }
    }

    /// <summary>
    /// Routes a slot by index: slots below the Body value load a weapon, other slots below 2 a body
    /// part, slot 2 headgear, and larger slots do nothing. The asset path comes from
    /// chaDirector.equipId[slotId].
    /// </summary>
    public void equip(int slotId)
    {
        if (slotId < (int)DataBaseCharacter.parts.Body)
        {
            equipWeapon(ClientManager.getPathChaWeapon(chaDirector.equipId[slotId]));
        }
        else if (slotId < 2)
        {
            equipPart(ClientManager.getPathChaEquip(chaDirector.equipId[slotId]));
        }
        else if (slotId < 3)
        {
            equipHeadgear(ClientManager.getPathChaEquip(chaDirector.equipId[slotId]));
        }
    }

    /// <summary>
    /// Uses the same slot ranges as equip; stripping the body re-equips the naked body mesh instead
    /// of hiding it.
    /// </summary>
    public void strip(int slotId)
    {
        if (slotId < (int)DataBaseCharacter.parts.Body)
        {
            stripWeapon(slotId);
        }
        else if (slotId < 2)
        {
            stripBody();
        }
        else if (slotId < 3)
        {
            stripHeadgear();
        }
    }

    public void startCombine()
    {
        // Cancels any combine in progress, dropping its partial arrays.
        clearCombine();

        // The key records which body equipment this combine is for; phase 7 discards the result if
        // the key has changed.
        mcbKey = getCombineKey();

        SkinnedMeshRenderer[] rendererPack = chaPartRenderer;
        // Each part is brought into the template's local space by multiplying the template's
        // world-to-local matrix by the part's local-to-world matrix.
        Matrix4x4 combineTransform = temObj.transform.worldToLocalMatrix;
        mcbInstances = new MeshX.MCBInstance[rendererPack.Length];
        mcbProduct = new MeshX.MCBProduct();
        int totalVertices = 0;
        int totalTriangles = 0;
        for (int i = 0; i < rendererPack.Length; i++)
        {
            mcbInstances[i] = new MeshX.MCBInstance();
            mcbInstances[i].vertexCount = rendererPack[i].sharedMesh.vertexCount;
            // Only submesh 0 is read, and this count is the number of triangle indices, three per
            // triangle, not the number of triangles.
            mcbInstances[i].triangleCount = rendererPack[i].sharedMesh.GetTriangles(0).Length;
            mcbInstances[i].vertices = rendererPack[i].sharedMesh.vertices;
            mcbInstances[i].normals = rendererPack[i].sharedMesh.normals;
            mcbInstances[i].tangents = rendererPack[i].sharedMesh.tangents;
            mcbInstances[i].uv = rendererPack[i].sharedMesh.uv;
            mcbInstances[i].triangles0 = rendererPack[i].sharedMesh.GetTriangles(0);
            mcbInstances[i].SetBoneWeights(rendererPack[i].sharedMesh.boneWeights);
            mcbInstances[i].transform = combineTransform * rendererPack[i].transform.localToWorldMatrix;
            // Normals and tangents are transformed by the inverse transpose so they stay
            // perpendicular to the surface under non-uniform scale.
            mcbInstances[i].inverseTranspose = mcbInstances[i].transform.inverse.transpose;
            mcbInstances[i].renderer = rendererPack[i];
            // The totals size the merged arrays; parts of 12 and 30 vertices give 42 slots, with
            // the second part starting at slot 12.
            totalVertices += mcbInstances[i].vertexCount;
            totalTriangles += mcbInstances[i].triangleCount;
        }
        mcbCurrent = 0;
        mcbPhase = 0;
        mcbOffset = 0;
        mcbTriangleOfs = 0;
        mcbVPFOfs = 0;
        mcbProduct.vertices = new Vector3[totalVertices];
        mcbProduct.normals = new Vector3[totalVertices];
        mcbProduct.tangents = new Vector4[totalVertices];
        mcbProduct.uv = new Vector2[totalVertices];
        mcbProduct.boneWeights = new BoneWeight[totalVertices];
        mcbProduct.triangles = new int[totalTriangles];
        // From here FixedUpdate calls Combine once per step until phase 7 commits or the combine
        // is cleared.
        mcbEnabled = true;
    }

    private string getCombineKey()
    {
        // Only the body equipment id forms the key, so a headgear or weapon change does not void a
        // running combine.
        return chaDirector.equipId[(int)DataBaseCharacter.parts.Body].ToString();
    }

    private void Combine()
    {
        // Each call copies at most mcbVPF elements of one part in one phase, spreading the merge
        // over many fixed steps.
        int i = 0;
        bool finalPhase = false;
        if (mcbPhase < 5)
        {
            i = mcbVPFOfs + mcbVPF;
            // When fewer than mcbVPF elements remain, the end is clamped to the part's count and
            // the part is marked finished; a count that is a multiple of five costs one extra
            // empty step, e.g. 10 vertices copy 0-4, 5-9, then finish at offset 10.
            if (mcbInstances[mcbCurrent].vertexCount - mcbVPFOfs < mcbVPF)
            {
                i = mcbInstances[mcbCurrent].vertexCount;
                finalPhase = true;
            }
        }
        else if (mcbPhase == 6)
        {
            // Phase 6 batches the same way over the part's triangle-index count instead of its
            // vertex count.
            i = mcbVPFOfs + mcbVPF;
            if (mcbInstances[mcbCurrent].triangleCount - mcbVPFOfs < mcbVPF)
            {
                i = mcbInstances[mcbCurrent].triangleCount;
                finalPhase = true;
            }
        }

        if (mcbPhase == 0)
        {
            for (int j = mcbVPFOfs; j < i; j++)
            {
                mcbProduct.vertices[j + mcbOffset] = mcbInstances[mcbCurrent].transform.MultiplyPoint(mcbInstances[mcbCurrent].vertices[j]);
                mcbVPFOfs++;
            }

            // A finished part moves the write offset past its vertices; after the last part the
            // indices reset and the next phase starts again at the first part. The other vertex
            // phases below repeat this bookkeeping.
            if (finalPhase)
            {
                finalPhase = false;
                mcbVPFOfs = 0;
                mcbOffset += mcbInstances[mcbCurrent].vertexCount;
                if (mcbCurrent == mcbInstances.Length - 1)
                {
                    mcbCurrent = 0;
                    mcbOffset = 0;
                    mcbPhase++;
                }
                else
                {
                    mcbCurrent++;
                }
            }
        }
        else if (mcbPhase == 1)
        {
            for (int k = mcbVPFOfs; k < i; k++)
            {
                // Normals are renormalized because the inverse transpose does not preserve length.
                mcbProduct.normals[k + mcbOffset] = mcbInstances[mcbCurrent].inverseTranspose.MultiplyVector(mcbInstances[mcbCurrent].normals[k]).normalized;
                mcbVPFOfs++;
            }

            if (finalPhase)
            {
                finalPhase = false;
                mcbVPFOfs = 0;
                mcbOffset += mcbInstances[mcbCurrent].vertexCount;
                if (mcbCurrent == mcbInstances.Length - 1)
                {
                    mcbCurrent = 0;
                    mcbOffset = 0;
                    mcbPhase++;
                }
                else
                {
                    mcbCurrent++;
                }
            }
        }
        else if (mcbPhase == 2)
        {
            for (int l = mcbVPFOfs; l < i; l++)
            {
                // Only the xyz direction of a tangent is transformed; w is copied unchanged
                // because Unity uses it as the sign of the bitangent.
                combineTempV3.x = mcbInstances[mcbCurrent].tangents[l].x;
                combineTempV3.y = mcbInstances[mcbCurrent].tangents[l].y;
                combineTempV3.z = mcbInstances[mcbCurrent].tangents[l].z;
                combineTempV3 = mcbInstances[mcbCurrent].inverseTranspose.MultiplyVector(combineTempV3).normalized;
                combineTempV4.x = combineTempV3.x;
                combineTempV4.y = combineTempV3.y;
                combineTempV4.z = combineTempV3.z;
                combineTempV4.w = mcbInstances[mcbCurrent].tangents[l].w;
                mcbProduct.tangents[l + mcbOffset] = combineTempV4;
                mcbVPFOfs++;
            }

            if (finalPhase)
            {
                finalPhase = false;
                mcbVPFOfs = 0;
                mcbOffset += mcbInstances[mcbCurrent].vertexCount;
                if (mcbCurrent == mcbInstances.Length - 1)
                {
                    mcbCurrent = 0;
                    mcbOffset = 0;
                    mcbPhase++;
                }
                else
                {
                    mcbCurrent++;
                }
            }
        }
        else if (mcbPhase == 3)
        {
            for (int l2 = mcbVPFOfs; l2 < i; l2++)
            {
                mcbProduct.uv[l2 + mcbOffset] = mcbInstances[mcbCurrent].uv[l2];
                mcbVPFOfs++;
            }

            if (finalPhase)
            {
                finalPhase = false;
                mcbVPFOfs = 0;
                mcbOffset += mcbInstances[mcbCurrent].vertexCount;
                if (mcbCurrent == mcbInstances.Length - 1)
                {
                    mcbCurrent = 0;
                    mcbOffset = 0;
                    mcbPhase++;
                }
                else
                {
                    mcbCurrent++;
                }
            }
        }
        else if (mcbPhase == 4)
        {
            for (int m = mcbVPFOfs; m < i; m++)
            {
                // Each part's bone indices refer to its own renderer's bones array;
                // recalBoneWeights rewrites them as indices into the shared unitBones by bone
                // name, keeping the weights.
                mcbProduct.boneWeights[m + mcbOffset] = recalBoneWeights(mcbInstances[mcbCurrent].boneWeights[m], mcbInstances[mcbCurrent].BoneWeightIndex[m], chaDirector.unitBonesHash,
                    mcbInstances[mcbCurrent].renderer.bones);
                mcbVPFOfs++;
            }

            if (finalPhase)
            {
                finalPhase = false;
                mcbVPFOfs = 0;
                mcbOffset += mcbInstances[mcbCurrent].vertexCount;
                if (mcbCurrent == mcbInstances.Length - 1)
                {
                    mcbCurrent = 0;
                    mcbOffset = 0;
                    mcbPhase++;
                }
                else
                {
                    mcbCurrent++;
                }
            }
        }
        else if (mcbPhase == 5)
        {
            // Phase 5 takes a single step, building the mesh from the finished vertex streams so
            // they are in place before SetTriangles in phase 7, which Unity checks against the
            // vertex count.
            mcbMesh = new Mesh();
            mcbMesh.name = "CombinedMesh";
            mcbMesh.vertices = mcbProduct.vertices;
            mcbMesh.normals = mcbProduct.normals;
            mcbMesh.tangents = mcbProduct.tangents;
            mcbMesh.uv = mcbProduct.uv;
            mcbMesh.subMeshCount = 1;
            mcbVPFOfs = 0;
            mcbCurrent = 0;
            mcbOffset = 0;
            mcbPhase++;
        }
        else if (mcbPhase == 6)
        {
            int[] triangles2 = mcbInstances[mcbCurrent].triangles0;
            for (int n = mcbVPFOfs; n < i; n++)
            {
                // Triangle indices are shifted by the part's first vertex slot; after a 12-vertex
                // part, index 3 of the second part becomes 15.
                mcbProduct.triangles[n + mcbTriangleOfs] = triangles2[n] + mcbOffset;
                mcbVPFOfs++;
            }

            if (finalPhase)
            {
                finalPhase = false;
                mcbVPFOfs = 0;
                mcbOffset += mcbInstances[mcbCurrent].vertexCount;
                // Triangle slots advance by the part's index count, separately from the vertex
                // offset.
                mcbTriangleOfs += mcbInstances[mcbCurrent].triangleCount;
                if (mcbCurrent == mcbInstances.Length - 1)
                {
                    mcbCurrent = 0;
                    mcbOffset = 0;
                    mcbPhase++;
                }
                else
                {
                    mcbCurrent++;
                }
            }
        }
        else if (mcbPhase == 7)
        {
            // If the body equipment changed while combining, the result is dropped and
            // updateEquipmentDisplay starts a new combine from the current parts.
            if (mcbKey == getCombineKey())
            {
                mcbMesh.SetTriangles(mcbProduct.triangles, 0);
                chaCombineRenderer.sharedMesh = mcbMesh;
                // Bind poses, bone weights and bones must all follow unitBones order, which also
                // defines the indices written in phase 4.
                chaCombineRenderer.sharedMesh.bindposes = chaBindPoses;
                chaCombineRenderer.sharedMesh.boneWeights = mcbProduct.boneWeights;
                chaCombineRenderer.bones = chaDirector.unitBones;
                // Bounds are recalculated because the mesh was assembled by hand.
                chaCombineRenderer.sharedMesh.RecalculateBounds();

                // Clearing stops further Combine calls before the parts are hidden and the merged
                // renderer shown.
                clearCombine();
                rendererCombineEnabled();
            }
            else
                updateEquipmentDisplay(true);
        }
    }

    /// <summary>
    /// Resets all combine state and stops the per-step Combine; it runs before each new combine and
    /// whenever a part is queued.
    /// </summary>
    private void clearCombine()
    {
        mcbEnabled = false;
        StopCoroutine("startCombine");

        mcbInstances = null;
        mcbProduct = new MeshX.MCBProduct();
        mcbMesh = null;
        mcbPhase = 0;
        mcbCurrent = 0;
        mcbOffset = 0;
        mcbTriangleOfs = 0;
        mcbVPFOfs = 0;
    }

    /// <summary>
    /// Queuing a part stops any running combine; the swap happens later in FixedUpdate, which
    /// restarts the combine after the last queued part.
    /// </summary>
    private void equipPart(string[] path)
    {
        clearCombine();

        mrpQueue.Enqueue(path);
        mrpEnabled = true;
    }

    private void replace(string[] path, bool startCombinePart)
    {
        // Path elements 0, 1 and 2 go to DataManager.assetLoad; the prefab is spawned far below
        // the scene and destroyed at the end, after its mesh and textures have been taken.
        GameObject temReplaceObj = Instantiate(DataManager.assetLoad<GameObject>(path[0], path[1], path[2]), new Vector3(0, -1000, 0), Quaternion.identity) as GameObject;
        PreSetupEquipment temPreSetup = temReplaceObj.GetComponent(typeof(PreSetupEquipment)) as PreSetupEquipment;
        if (temPreSetup != null)
        {
            // A prefab may redirect to a shared prefab; the first instance is then replaced by one
            // of the target, and the target's own setup is used.
            if (temPreSetup.sharedPrefab)
            {
                GameObject temSharedObj = Instantiate(temPreSetup.sharedPrefabTarget, new Vector3(0, -1000, 0), Quaternion.identity) as GameObject;
                Destroy(temReplaceObj);
                temReplaceObj = temSharedObj;
                temPreSetup = temSharedObj.GetComponent(typeof(PreSetupEquipment)) as PreSetupEquipment;
            }
        }
        if (temPreSetup != null)
        {
            // Only the first skinned renderer found under the prefab is used.
            SkinnedMeshRenderer temReplaceSkinRenderer = temReplaceObj.GetComponentsInChildren(typeof(SkinnedMeshRenderer))[0] as SkinnedMeshRenderer;
            int temPartIndex = (int)temPreSetup.part;
            // The part's bones are remapped by name onto the character's skeleton before its mesh
            // is assigned.
            chaPartRenderer[temPartIndex].bones = replaceBones(temReplaceSkinRenderer);
            chaPartRenderer[temPartIndex].sharedMesh = temReplaceSkinRenderer.sharedMesh;
            // Shader property names are built from the part's enum name, so the Body part sets
            // _BodyTex, _BodyEfxTex and _BodyEfxParam; the parameter packs emission, shininess and
            // specular power with w left at zero.
            chaMaterial.SetTexture("_" + (DataBaseCharacter.parts)temPartIndex + "Tex", temPreSetup.textureBase);
            chaMaterial.SetTexture("_" + (DataBaseCharacter.parts)temPartIndex + "EfxTex", temPreSetup.textureEffect);
            chaMaterial.SetVector("_" + (DataBaseCharacter.parts)temPartIndex + "EfxParam", new Vector4(temPreSetup.Emission, temPreSetup.Shininess, temPreSetup.SpecularPower, 0));

            updateEquipmentDisplay(startCombinePart);
        }
        else
        {
            Debug.Log("Equipment render data not found.");
        }
        Destroy(temReplaceObj);
    }

    /// <summary>
    /// Queues the naked body mesh and shows the part renderers at once; the combine started here is
    /// restarted by replace when the naked part is applied.
    /// </summary>
    private void stripBody()
    {
        equipPart(ClientManager.getPathChaNaked(chaDirector.chaPerson, chaDirector.chaType, DataBaseCharacter.parts.Body));
        updateEquipmentDisplay(true);
    }

    /// <summary>
    /// Shows the separate parts and hides the merged renderer, then optionally begins a fresh
    /// combine that swaps back once it commits.
    /// </summary>
    public void updateEquipmentDisplay(bool startCombinePart)
    {
        rendererPartEnabled();
        if (startCombinePart)
        {
            startCombine();
        }
    }

    private void rendererPartEnabled()
    {
        chaPartRenderer[(int)DataBaseCharacter.parts.Head].enabled = true;
        // The body part is shown only while its equipment id is not zero.
        chaPartRenderer[(int)DataBaseCharacter.parts.Body].enabled = (chaDirector.equipId[(int)DataBaseCharacter.parts.Body] != 0);
        chaCombineRenderer.enabled = false;
    }

    /// <summary>
    /// Swaps to the merged mesh by hiding the head and body part renderers.
    /// </summary>
    private void rendererCombineEnabled()
    {
        chaPartRenderer[(int)DataBaseCharacter.parts.Head].enabled = false;
        chaPartRenderer[(int)DataBaseCharacter.parts.Body].enabled = false;
        chaCombineRenderer.enabled = true;
    }

    /// <summary>
    /// Play and Indivisual cast and receive shadows; every other mode does neither.
    /// </summary>
    private void rendererSetting(SkinnedMeshRenderer skinRenderer, bool enabled)
    {
        if (chaDirector.mode == ChaDirector.modes.Play || chaDirector.mode == ChaDirector.modes.Indivisual)
        {
            skinRenderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On;
            skinRenderer.receiveShadows = true;
        }
        else
        {
            skinRenderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
            skinRenderer.receiveShadows = false;
        }
        skinRenderer.quality = SkinQuality.Auto;
        skinRenderer.updateWhenOffscreen = false;
        // Fixed local bounds of a 2-unit cube around the origin, with updateWhenOffscreen off, so
        // culling uses this box instead of recomputed skinned bounds.
        skinRenderer.localBounds = new Bounds(Vector3.zero, Vector3.one * 2);
        skinRenderer.enabled = enabled;
    }

    /// <summary>
    /// Resolves each bone of the source renderer by name to the same-named bone in unitBones,
    /// keeping the order so the mesh's bone indices still match; every name must be in
    /// unitBonesHash or the lookup throws KeyNotFoundException.
    /// </summary>
    private Transform[] replaceBones(SkinnedMeshRenderer skinRenderer)
    {
        Transform[] temReplaceBones = new Transform[skinRenderer.bones.Length];
        int totalBones = skinRenderer.bones.Length;
        for (int i = 0; i < totalBones; i++)
        {
            temReplaceBones[i] = chaDirector.unitBones[chaDirector.unitBonesHash[skinRenderer.bones[i].name]];
        }
        return temReplaceBones;
    }

    /// <summary>
    /// weightIndex holds four indices into the part's bones array; each of those bones is looked up
    /// by name in bonesHash to get its unitBones index. Only the indices change; the four weights
    /// pass through.
    /// </summary>
    private BoneWeight recalBoneWeights(BoneWeight weights, int[] weightIndex, Dictionary<string, int> bonesHash, Transform[] bones)
    {
        weights.boneIndex0 = bonesHash[bones[weightIndex[0]].name];
        weights.boneIndex1 = bonesHash[bones[weightIndex[1]].name];
        weights.boneIndex2 = bonesHash[bones[weightIndex[2]].name];
        weights.boneIndex3 = bonesHash[bones[weightIndex[3]].name];
        return weights;
    }

    /// <summary>
    /// Sizes the CharacterController as a capsule 1 unit tall and 0.25 in radius, centred at half
    /// height so its bottom sits at the character's origin.
    /// </summary>
    public void createCollider()
    {
        chaControl.height = 1;
        chaControl.radius = 0.25f;
        chaControl.slopeLimit = 45;
        chaControl.stepOffset = 0.1f;
        chaControl.center = new Vector3(0, 0.5f, 0);
    }

    private void createObstructTrigger()
    {
        GameObject temObj = new GameObject("Obstruct");
        temObj.tag = "Obstruct";
        temObj.layer = LayerMask.NameToLayer("ObstructPlayer");

        BoxCollider temObjBox = temObj.AddComponent(typeof(BoxCollider)) as BoxCollider;
        temObjBox.isTrigger = true;
        // The trigger box matches the controller's footprint and height; with the createCollider
        // values it is 0.5 by 1 by 0.5, centred at y 0.5.
        temObjBox.size = new Vector3(chaControl.radius * 2, chaControl.height, chaControl.radius * 2);
        temObjBox.center = new Vector3(0, chaControl.height * 0.5f, 0);
        // A kinematic, gravity-free Rigidbody lets the trigger move with the character and take
        // part in trigger events without being driven by physics.
        Rigidbody temObjRigid = temObj.AddComponent(typeof(Rigidbody)) as Rigidbody;
        temObjRigid.useGravity = false;
        temObjRigid.isKinematic = true;

        // The UnitObstruct is stored on the director and points back to it.
        chaDirector.obstruct = temObj.AddComponent(typeof(UnitObstruct)) as UnitObstruct;
        chaDirector.obstruct.unitType = UnitDirector.types.Character;
        chaDirector.obstruct.character = chaDirector;

        temObj.transform.parent = transform;
        temObj.transform.localPosition = Vector3.zero;
        temObj.transform.localRotation = Quaternion.identity;
    }

    public void createCharacter()
    {
        // Only Play mode gets controller settings, and only the player also gets the obstruct
        // trigger.
        if (chaDirector.mode == ChaDirector.modes.Play)
        {
            createCollider();
            if (chaDirector.isPlayer)
            {
                createObstructTrigger();
            }
        }

        temObj = Instantiate(ClientManager.getChaTemplate(chaDirector.chaPerson, chaDirector.chaType));
        temObj.transform.parent = transform;
        temObj.transform.localPosition = new Vector3(0, 0, 0);
        temObj.transform.localRotation = Quaternion.identity;

        ChaAnimation temChaAnimation = temObj.transform.GetComponent<ChaAnimation>();
        temChaAnimation.chaControl = chaControl;
        temChaAnimation.chaDirector = chaDirector;
        temChaAnimation.chaCustom = this;
        temChaAnimation.chaEffect = chaEffect;
        temChaAnimation.myAnimation.cullingType = AnimationCullingType.BasedOnRenderers;
        // SendMessage calls getChaAnimation on the components of this object, which sets
        // chaAnimation; later steps such as the costume animation collapse and the hair setup
        // depend on it.
        transform.SendMessage("getChaAnimation", temChaAnimation, SendMessageOptions.DontRequireReceiver);
        temChaAnimation.createAnimation();

        PreSetupCharacter temCharacterSetup = temObj.transform.GetComponent<PreSetupCharacter>();
        // Part and merged renderers come from the template's setup; the parts array is indexed by
        // DataBaseCharacter.parts.
        chaPartRenderer = temCharacterSetup.partsRenderer;
        chaCombineRenderer = temCharacterSetup.combineRenderer;
        // CostumeStage and Indivisual draw parts on the Unlit layer and every other mode on
        // Character; only CostumeStage also collapses the animation.
        if (chaDirector.mode == ChaDirector.modes.CostumeStage)
        {
            for (int renderIndex = 0; renderIndex < chaPartRenderer.Length; renderIndex++)
            {
                chaPartRenderer[renderIndex].gameObject.layer = LayerMask.NameToLayer("Unlit");
            }
            chaCombineRenderer.gameObject.layer = LayerMask.NameToLayer("Unlit");

            chaAnimation.collapeAnimationForCostumeMode();
        }
        else if (chaDirector.mode == ChaDirector.modes.Indivisual)
        {
            for (int renderIndex = 0; renderIndex < chaPartRenderer.Length; renderIndex++)
            {
                chaPartRenderer[renderIndex].gameObject.layer = LayerMask.NameToLayer("Unlit");
            }
            chaCombineRenderer.gameObject.layer = LayerMask.NameToLayer("Unlit");
        }
        else
        {
            for (int renderIndex = 0; renderIndex < chaPartRenderer.Length; renderIndex++)
            {
                chaPartRenderer[renderIndex].gameObject.layer = LayerMask.NameToLayer("Character");
            }
            chaCombineRenderer.gameObject.layer = LayerMask.NameToLayer("Character");
        }

        // The hash maps each bone name to its index in unitBones; Dictionary.Add throws if two
        // bones share a name.
        chaDirector.unitBones = temCharacterSetup.bones;
        chaBindPoses = temCharacterSetup.bindPoses;
        chaDirector.unitBonesHash = new Dictionary<string, int>();
        int boneIndex = 0;
        foreach (Transform bone in chaDirector.unitBones)
        {
            chaDirector.unitBonesHash.Add(bone.name, boneIndex);
            boneIndex++;
        }

        // In Play, attack timing tables are filled from parallel arrays keyed by animation name,
        // and motion and damage nodes are added under the root.
        if (chaDirector.mode == ChaDirector.modes.Play)
        {
            for (int i = 0; i < temCharacterSetup.atkAnimationName.Length; i++)
            {
                temChaAnimation.actChainTriggerTime.Add(temCharacterSetup.atkAnimationName[i], temCharacterSetup.atkAnimationChainTriggerTime[i]);
                temChaAnimation.actEfxTriggerTime.Add(temCharacterSetup.atkAnimationName[i], temCharacterSetup.atkAnimationEfxTriggerTime[i]);
            }

            chaDirector.nodeMotion = new GameObject("Motion Node").transform;
            chaDirector.nodeMotion.parent = transform;
            chaDirector.nodeMotion.localPosition = Vector3.zero;
            chaDirector.nodeMotion.localRotation = Quaternion.identity;

            chaDirector.nodeDamage = new GameObject("Damage Node").transform;
            chaDirector.nodeDamage.parent = transform;
            chaDirector.nodeDamage.localPosition = Vector3.zero;
            chaDirector.nodeDamage.localRotation = Quaternion.identity;

            chaDirector.nodeHead = temCharacterSetup.nodeHead;
            chaDirector.nodeCenter = temCharacterSetup.nodeCenter;
        }

        // Motion curves are written into the shared character data only while that type's table is
        // still empty, only in Play, and never while staying in the lobby.
        if (!ClientManager.stayInLobby && chaDirector.mode == ChaDirector.modes.Play && DataBase.CheckData<DataBaseCharacter>((int)chaDirector.chaType) && DataBase.AccessData<DataBaseCharacter>((int)chaDirector.chaType).motionCurves.Count == 0)
        {
            Dictionary<string, UnitMotionCurve> motionSet = new Dictionary<string, UnitMotionCurve>();
            for (int i = 0; i < temCharacterSetup.animationName.Length; i++)
            {
                motionSet.Add(temCharacterSetup.animationName[i], temCharacterSetup.animationMontionCurve[i]);
            }
            DataBase.AccessData<DataBaseCharacter>((int)chaDirector.chaType).motionCurves = motionSet;

        }

        unitScale = temCharacterSetup.unitScale;
        temObj.transform.localScale = Vector3.one * unitScale;
        temCharacterSetup.Clear();

        chaDirector.sfxAttackHits = temCharacterSetup.sfxAttackHit;
        // The aura uses the head and centre nodes, which are taken from the setup only in Play
        // mode.
        chaEffect.efxAura = new Effect.Aura(transform, chaDirector.nodeHead, chaDirector.nodeCenter);

        // CostumeStage uses the unlit shader variants for body and hair; other modes use the lit
        // ones.
        if (chaDirector.mode == ChaDirector.modes.CostumeStage)
        {
            chaMaterial = new Material(GameManager.shaChaBody_AlphaTest_Unlit);
            hairMaterial = new Material(GameManager.shaChaHair_AlphaTest_Unlit);
        }
        else
        {
            chaMaterial = new Material(GameManager.shaChaBody_AlphaTest);
            hairMaterial = new Material(GameManager.shaChaHair_AlphaTest);
        }

        // Queues one head and one body path, the naked body when the body id is negative and the
        // equipped body otherwise; each part renderer gets the shared material and starts
        // disabled.
        for (int i = 0; i < 2; i++)
        {
            string[] temPath;
            if (i == (int)DataBaseCharacter.parts.Head)
            {
                temPath = ClientManager.getPathChaNaked(chaDirector.chaPerson, chaDirector.chaType, DataBaseCharacter.parts.Head);
            }
            else
            {
                if (chaDirector.equipId[(int)DataBaseCharacter.parts.Body] < 0)
                {
                    temPath = ClientManager.getPathChaNaked(chaDirector.chaPerson, chaDirector.chaType, DataBaseCharacter.parts.Body);
                }
                else
                {
                    temPath = ClientManager.getPathChaEquip(chaDirector.equipId[(int)DataBaseCharacter.parts.Body]);
                }
            }
            mrpQueue.Enqueue(temPath);

            chaPartRenderer[i].material = chaMaterial;
            rendererSetting(chaPartRenderer[i], false);
        }
        chaCombineRenderer.material = chaMaterial;
        rendererSetting(chaCombineRenderer, false);

        // Part replacement starts on the next FixedUpdate, one queued path per step.
        mrpEnabled = true;

        // Headgear is loaded when slot 2 holds a non-negative id; setHeadDisplay(true) then sets
        // up hair for the current headgear state, treating the hair style as changed.
        if (chaDirector.equipId[2] > -1)
        {
            equipHeadgear(ClientManager.getPathChaEquip(chaDirector.equipId[2]));
        }
        setHeadDisplay(true);

        // Procedural hair is disabled in CostumeStage and Indivisual; otherwise its
        // previous-position fields are seeded from the current root transform.
        if (chaDirector.mode == ChaDirector.modes.CostumeStage || chaDirector.mode == ChaDirector.modes.Indivisual)
        {
            chaAnimation.hairProceduralDisable();
        }
        else
        {
            chaAnimation.hairRootLastPos = transform.position;
            chaAnimation.hairRootPrevF = transform.localPosition + transform.forward;
            chaAnimation.hairRootPrevR = transform.localPosition + transform.right;
            chaAnimation.hairRootPrevU = transform.localPosition + transform.up;
        }

        // The attach nodes must exist before any weapon or damage controller is parented.
        createAttachNode();

        if (!ClientManager.stayInLobby && chaDirector.mode == ChaDirector.modes.Play)
        {
            // Damage controllers are added only in Play outside the lobby.
            wpnAddController();
        }

        if (chaDirector.equipId[0] >= 0)
        {
            equipWeapon(ClientManager.getPathChaWeapon(chaDirector.equipId[0]));
        }
        else
        {
            // With no weapon equipped, a default is chosen by character type using integer
            // division: type 203 gives 203 / 100 - 1 = 1, so defaultWeapon[1].
            equipWeapon(ClientManager.getPathChaWeapon(DataBaseCharacter.defaultWeapon[(int)chaDirector.chaType / 100 - 1]));
        }

        if (chaDirector.isPlayer)
        {
            if (chaDirector.mode == ChaDirector.modes.Play)
            {
                chaAnimation.efxFootStep_Create();
            }
        }

        GameObject temFakeShadow;
        // CostumeStage gets its own tilted, larger shadow; other modes get a flat shadow, which
        // LateUpdate pins to ground height except in the lobby.
        if (chaDirector.mode == ChaDirector.modes.CostumeStage)
        {
            temFakeShadow = Instantiate(Resources.Load<GameObject>("Efx/Mobile/objEfxUnit_ShadowCostume"));
            temFakeShadow.transform.SetParent(transform);
            temFakeShadow.transform.localPosition = new Vector3(0, -0.11f, -0.8f);
            temFakeShadow.transform.localRotation = Quaternion.Euler(275, 0, 0);
            temFakeShadow.transform.localScale = Vector3.one * 2.2f;
        }
        else
        {
            temFakeShadow = Instantiate(Resources.Load<GameObject>("Efx/Mobile/objEfxUnit_Shadow"));
            temFakeShadow.transform.SetParent(transform);
            temFakeShadow.transform.localPosition = new Vector3(0, 0.002f, 0);
            temFakeShadow.transform.localRotation = Quaternion.Euler(270, 0, 0);
            temFakeShadow.transform.localScale = Vector3.one * 1.6f;
            if (!ClientManager.stayInLobby)
            {
                shadowEfxSnapGroundEnabled = true;
                shadowTransform = temFakeShadow.transform;
            }
        }



        //Move it to invisible area
        chaAnimation.transform.position = new Vector3(0f, 2000, 0f);
    }

    /// <summary>
    /// Runs once part replacement has emptied the queue: it returns the model to local zero and
    /// marks the director ready, which lets Update refresh weapons.
    /// </summary>
    private IEnumerator setReady()
    {
        if (chaDirector.mode == ChaDirector.modes.Play)
        {
            if (chaDirector.isPlayer)
            {
                chaAnimation.transform.localPosition = Vector3.zero;
            }
            else if (chaDirector.isMercenary)
            {
                chaAnimation.transform.localPosition = Vector3.zero;
            }
            else
            {
                // Non-player, non-mercenary Play units are moved down one unit while on the Player
                // layer, and the Character layer is restored after the end of the frame.
                chaDirector.gameObject.layer = LayerMask.NameToLayer("Player");
                chaDirector.unitControl.Move(new Vector3(0, -1, 0));
                yield return new WaitForEndOfFrame();
                chaDirector.gameObject.layer = LayerMask.NameToLayer("Character");
                chaAnimation.transform.localPosition = Vector3.zero;
            }
            chaDirector.isReady = true;
            // Procedural hair starts only in Play and Guest, the modes where createCharacter did
            // not disable it.
            chaAnimation.hairProceduralStart();
        }
        else if (chaDirector.mode == ChaDirector.modes.Guest)
        {
            chaAnimation.transform.localPosition = Vector3.zero;
            updateWeaponDisplayInCostumeMode();

            chaDirector.isReady = true;
            chaAnimation.hairProceduralStart();
        }
        else if (chaDirector.mode == ChaDirector.modes.Indivisual)
        {
            chaAnimation.transform.localPosition = Vector3.zero;

            chaDirector.isReady = true;
        }
        else if (chaDirector.mode == ChaDirector.modes.CostumeStage)
        {
            chaAnimation.transform.localPosition = Vector3.zero;

            chaDirector.isReady = true;
        }
    }

    //Weapon
    public void equipWeapon(string[] weaponPath)
    {
        // Loads a weapon setup whose right and left prefabs are instantiated into new containers;
        // the setup instance itself is only a carrier and is destroyed at the end.
        Debug.Log(weaponPath[0] + "   " + weaponPath[1] + "   " + weaponPath[2]);
        GameObject temWeapon = Instantiate(DataManager.assetLoad<GameObject>(weaponPath[0], weaponPath[1], weaponPath[2]), new Vector3(0, -1000, 0), Quaternion.identity) as GameObject;
        PreSetupWeapon temWeaponSetup = temWeapon.transform.GetComponent(typeof(PreSetupWeapon)) as PreSetupWeapon;

        // Existing weapons and their trails are removed before the new ones are built.
        if (wprObj != null)
        {
            chaEffect.efxWeaponTrailClear(ChaEffect.weaponTrailTypes.Right);
            Destroy(wprObj);
        }
        if (wplObj != null)
        {
            chaEffect.efxWeaponTrailClear(ChaEffect.weaponTrailTypes.Left);
            Destroy(wplObj);
        }

        // A side is built only when the setup provides its prefab and chkAttachWeapon finds the
        // node the weapon would attach to in the current mode.
        if (temWeaponSetup.rightWeapon != null && chkAttachWeapon(weaponAttachSides.Right))
        {
            wprObj = new GameObject("R_Weapon");

            GameObject temWeaponRight = Instantiate(temWeaponSetup.rightWeapon, new Vector3(0, -1000, 0), Quaternion.identity) as GameObject;
            temWeaponRight.name = "Wpn";
            temWeaponRight.transform.parent = wprObj.transform;
            temWeaponRight.transform.localPosition = Vector3.zero;
            temWeaponRight.transform.localRotation = Quaternion.identity;

            // Custom bullet data is kept for customBullet, or cleared so bullets keep their
            // defaults.
            if (temWeaponSetup.rightBullet)
            {
                wprBulletCustom = true;
                wprBulletCustomMesh = temWeaponSetup.rightBulletMesh;
                wprBulletCustomMaterial = temWeaponSetup.rightBulletMaterial;
                wprBulletCustomTrailMaterial = temWeaponSetup.rightBulletTrailMaterial;
            }
            else
            {
                wprBulletCustom = false;
                wprBulletCustomMesh = null;
                wprBulletCustomMaterial = null;
                wprBulletCustomTrailMaterial = null;
            }

            // Renderers start disabled; updateWeaponDisplay at the end decides visibility.
            equipWeaponSetupRenderer(wprObj, ref wprRenderers, ref wprLensFlare);
            attachWeapon(wprObj.transform, weaponAttachSides.Right);

            // Weapon trails are set up only in Play mode.
            if (chaDirector.mode == ChaDirector.modes.Play)
            {
                if (temWeaponSetup.rightTrailEffect)
                {
                    chaEffect.efxWeaponTrailSetup(wprObj.transform, ChaEffect.weaponTrailTypes.Right, temWeaponSetup.rightTrailMaterial);
                }
            }
        }

        if (temWeaponSetup.leftWeapon != null && chkAttachWeapon(weaponAttachSides.Left))
        {
            wplObj = new GameObject("L_Weapon");

            GameObject temWeaponLeft = Instantiate(temWeaponSetup.leftWeapon, new Vector3(0, -1000, 0), Quaternion.identity) as GameObject;
            temWeaponLeft.name = "Wpn";
            temWeaponLeft.transform.parent = wplObj.transform;
            temWeaponLeft.transform.localPosition = Vector3.zero;
            temWeaponLeft.transform.localRotation = Quaternion.identity;

            if (temWeaponSetup.leftBullet)
            {
                wplBulletCustom = true;
                wplBulletCustomMesh = temWeaponSetup.leftBulletMesh;
                wplBulletCustomMaterial = temWeaponSetup.leftBulletMaterial;
                wplBulletCustomTrailMaterial = temWeaponSetup.leftBulletTrailMaterial;
            }
            else
            {
                wplBulletCustom = false;
                wplBulletCustomMesh = null;
                wplBulletCustomMaterial = null;
                wplBulletCustomTrailMaterial = null;
            }

            equipWeaponSetupRenderer(wplObj, ref wplRenderers, ref wplLensFlare);
            attachWeapon(wplObj.transform, weaponAttachSides.Left);

            if (chaDirector.mode == ChaDirector.modes.Play)
            {
                if (temWeaponSetup.leftTrailEffect)
                {
                    chaEffect.efxWeaponTrailSetup(wplObj.transform, ChaEffect.weaponTrailTypes.Left, temWeaponSetup.leftTrailMaterial);
                }
            }
        }

        Destroy(temWeapon);
        updateWeaponDisplay();
    }

    /// <summary>
    /// Collects every renderer under the new weapon, disables each one and picks its layer by mode,
    /// then returns them and the disabled lens flares through the ref arrays that switchRenderers
    /// uses later.
    /// </summary>
    private void equipWeaponSetupRenderer(GameObject newWeaponObj, ref Renderer[] refWeaponRenderers, ref LensFlare[] refWeaponLensFlares)
    {
        List<Renderer> temWeaponRenderers = new List<Renderer>();
        foreach (Renderer z in newWeaponObj.transform.GetComponentsInChildren(typeof(Renderer)))
        {
            Renderer temWeaponZ = z as Renderer;
            if (chaDirector.mode == ChaDirector.modes.CostumeStage)
            {
                temWeaponZ.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
                temWeaponZ.receiveShadows = false;
            }
            temWeaponZ.enabled = false;
            temWeaponRenderers.Add(temWeaponZ);
        }
        refWeaponRenderers = temWeaponRenderers.ToArray();

        if (chaDirector.mode == ChaDirector.modes.CostumeStage)
        {
            foreach (WeaponRenderer z2 in newWeaponObj.transform.GetComponentsInChildren(typeof(WeaponRenderer)))
            {
                WeaponRenderer temWeaponRendererZ2 = z2 as WeaponRenderer;
                temWeaponRendererZ2.setUnlitMode();
            }
            foreach (Renderer z3 in refWeaponRenderers)
            {
                Renderer temWeaponRendererZ3 = z3 as Renderer;
                temWeaponRendererZ3.gameObject.layer = LayerMask.NameToLayer("Unlit");
            }
        }
        else if (chaDirector.mode == ChaDirector.modes.Indivisual)
        {
            foreach (Renderer z3 in refWeaponRenderers)
            {
                Renderer temWeaponRendererZ3 = z3 as Renderer;
                temWeaponRendererZ3.gameObject.layer = LayerMask.NameToLayer("Unlit");
            }
        }
        else
        {
            foreach (Renderer z3 in refWeaponRenderers)
            {
                Renderer temWeaponRendererZ3 = z3 as Renderer;
                temWeaponRendererZ3.gameObject.layer = LayerMask.NameToLayer("Character");
            }
        }

        List<LensFlare> temWeaponLensFlares = new List<LensFlare>();
        foreach (LensFlare x in newWeaponObj.transform.GetComponentsInChildren(typeof(LensFlare)))
        {
            LensFlare temWeaponLensFlare = x as LensFlare;
            temWeaponLensFlare.enabled = false;
            temWeaponLensFlares.Add(temWeaponLensFlare);
        }
        refWeaponLensFlares = temWeaponLensFlares.ToArray();
    }

    /// <summary>
    /// Builds a damage controller for each hand the character data enables: each gets a kinematic
    /// Rigidbody, a trigger from the configured centre, radius and height, the current mode's hand
    /// attachment, and a separate front trigger.
    /// </summary>
    private void wpnAddController()
    {
        if (DataBase.AccessData<DataBaseCharacter>((int)chaDirector.chaType).configCombatRWpn)
        {
            GameObject temWpnR_Control = new GameObject("R_Weapon_Controller");
            temWpnR_Control.tag = "Weapon";
            temWpnR_Control.layer = LayerMask.NameToLayer("Damage");

            wprControl = temWpnR_Control.AddComponent<ChaWeaponControl>();
            wprControl.chaDirector = chaDirector;
            wprControl.grabType = Weapon.grabTypes.RightHand;
            wprControl.applyDamage = true;

            Rigidbody temWpnR_Control_Rigid = temWpnR_Control.AddComponent<Rigidbody>();
            temWpnR_Control_Rigid.useGravity = false;
            temWpnR_Control_Rigid.isKinematic = true;

            wprControl.createDamageTrigger(DataBase.AccessData<DataBaseCharacter>((int)chaDirector.chaType).configCombatRWpn_TriggerCenter, DataBase.AccessData<DataBaseCharacter>((int)chaDirector.chaType).configCombatRWpn_TriggerRadius, DataBase.AccessData<DataBaseCharacter>((int)chaDirector.chaType).configCombatRWpn_TriggerHeight);

            attachWeapon(temWpnR_Control.transform, weaponAttachSides.Right);

            CreateWeaponFrontDamageController("R_Weapon_FrontController", wprControl);
        }

        if (DataBase.AccessData<DataBaseCharacter>((int)chaDirector.chaType).configCombatLWpn)
        {
            GameObject temWpnL_Control = new GameObject("L_Weapon_Controller");
            temWpnL_Control.tag = "Weapon";
            temWpnL_Control.layer = LayerMask.NameToLayer("Damage");

            wplControl = temWpnL_Control.AddComponent<ChaWeaponControl>();
            wplControl.chaDirector = chaDirector;
            wplControl.grabType = Weapon.grabTypes.LeftHand;
            wplControl.applyDamage = true;

            Rigidbody temWpnL_Control_Rigid = temWpnL_Control.AddComponent<Rigidbody>();
            temWpnL_Control_Rigid.useGravity = false;
            temWpnL_Control_Rigid.isKinematic = true;

            wplControl.createDamageTrigger(DataBase.AccessData<DataBaseCharacter>((int)chaDirector.chaType).configCombatLWpn_TriggerCenter, DataBase.AccessData<DataBaseCharacter>((int)chaDirector.chaType).configCombatLWpn_TriggerRadius, DataBase.AccessData<DataBaseCharacter>((int)chaDirector.chaType).configCombatLWpn_TriggerHeight);

            attachWeapon(temWpnL_Control.transform, weaponAttachSides.Left);

            CreateWeaponFrontDamageController("L_Weapon_FrontController", wplControl);
        }
    }

    /// <summary>
    /// The front trigger hangs from the character root rather than the hand, 0.5 up and 0.6
    /// forward, as a 0.6 by 1 by 0.6 box; its SkillChildTrigger points at the hand controller's
    /// transform.
    /// </summary>
    private void CreateWeaponFrontDamageController(string nodeName, ChaWeaponControl wpnController)
    {
        GameObject temWpnControl = new GameObject(nodeName);
        temWpnControl.tag = "Weapon";
        temWpnControl.layer = LayerMask.NameToLayer("Damage");
        temWpnControl.transform.parent = transform;
        temWpnControl.transform.localPosition = new Vector3(0, .5f, .6f);
        temWpnControl.transform.localRotation = Quaternion.identity;

        Rigidbody temRigid = temWpnControl.AddComponent<Rigidbody>();
        temRigid.useGravity = false;
        temRigid.isKinematic = true;

        BoxCollider temTrigger = temWpnControl.AddComponent<BoxCollider>();
        temTrigger.isTrigger = true;
        temTrigger.center = Vector3.zero;
        temTrigger.size = new Vector3(.6f, 1, .6f);

        SkillChildTrigger temSkill = temWpnControl.AddComponent<SkillChildTrigger>();
        temSkill.SkillBulletTran = wpnController.transform;
    }

    /// <summary>
    /// Places the carry attachment prefab under the B_Spine2 bone and looks up its W_R_Attach and
    /// W_L_Attach children; the ready nodes are the B_R_Weapon and B_L_Weapon bones. All three bone
    /// names must be in unitBonesHash, while a missing carry child only clears its flag.
    /// </summary>
    public void createAttachNode()
    {
        GameObject temAttachNode = Instantiate(ClientManager.getPathChaWeaponAttach(chaDirector.chaPerson, chaDirector.chaType), Vector3.zero, Quaternion.identity) as GameObject;
        temAttachNode.transform.parent = chaDirector.unitBones[chaDirector.unitBonesHash["B_Spine2"]];
        temAttachNode.transform.localPosition = Vector3.zero;
        temAttachNode.transform.localRotation = Quaternion.identity;
        wpnCarryAttachRNode = temAttachNode.transform.Find("W_R_Attach");
        wpnCarryAttachR = (wpnCarryAttachRNode != null);

        wpnCarryAttachLNode = temAttachNode.transform.Find("W_L_Attach");
        wpnCarryAttachL = (wpnCarryAttachLNode != null);

        wpnReadyAttachRNode = chaDirector.unitBones[chaDirector.unitBonesHash["B_R_Weapon"]];
        wpnReadyAttachR = (wpnReadyAttachRNode != null);

        wpnReadyAttachLNode = chaDirector.unitBones[chaDirector.unitBonesHash["B_L_Weapon"]];
        wpnReadyAttachL = (wpnReadyAttachLNode != null);
    }

    /// <summary>
    /// In the lobby, Play and Guest characters carry weapons on the spine nodes; every other case
    /// uses the hand bones. attachWeapon follows the same rule.
    /// </summary>
    private bool chkAttachWeapon(weaponAttachSides attachSide)
    {
        if (ClientManager.stayInLobby)
        {
            if (chaDirector.mode == ChaDirector.modes.Play || chaDirector.mode == ChaDirector.modes.Guest)
            {
                return (attachSide == weaponAttachSides.Right ? wpnCarryAttachR : wpnCarryAttachL);
            }
        }
        return (attachSide == weaponAttachSides.Right ? wpnReadyAttachR : wpnReadyAttachL);
    }

    public void attachWeapon(Transform weaponNode, weaponAttachSides attachSide)
    {
        if (ClientManager.stayInLobby)
        {
            if (chaDirector.mode == ChaDirector.modes.Play || chaDirector.mode == ChaDirector.modes.Guest)
            {
                attachWeaponToCarry(weaponNode, attachSide);
            }
            else
            {
                attachWeaponToReady(weaponNode, attachSide);
            }
        }
        else
        {
            attachWeaponToReady(weaponNode, attachSide);
        }
    }

    /// <summary>
    /// Parents the node at zero offset and rotation, or destroys it when that side has no carry
    /// node.
    /// </summary>
    public void attachWeaponToCarry(Transform weaponNode, weaponAttachSides attachSide)
    {
        if (attachSide == weaponAttachSides.Right)
        {
            if (wpnCarryAttachR)
            {
                weaponNode.parent = wpnCarryAttachRNode;
                weaponNode.localPosition = Vector3.zero;
                weaponNode.localRotation = Quaternion.identity;
            }
            else
            {
                Destroy(weaponNode.gameObject);
            }
        }
        else
        {
            if (wpnCarryAttachL)
            {
                weaponNode.parent = wpnCarryAttachLNode;
                weaponNode.localPosition = Vector3.zero;
                weaponNode.localRotation = Quaternion.identity;
            }
            else
            {
                Destroy(weaponNode.gameObject);
            }
        }
    }

    /// <summary>
    /// Same as attachWeaponToCarry, but with the hand weapon bones as targets.
    /// </summary>
    public void attachWeaponToReady(Transform weaponNode, weaponAttachSides attachSide)
    {
        if (attachSide == weaponAttachSides.Right)
        {
            if (wpnReadyAttachR)
            {
                weaponNode.parent = wpnReadyAttachRNode;
                weaponNode.localPosition = Vector3.zero;
                weaponNode.localRotation = Quaternion.identity;
            }
            else
            {
                Destroy(weaponNode.gameObject);
            }
        }
        else
        {
            if (wpnReadyAttachL)
            {
                weaponNode.parent = wpnReadyAttachLNode;
                weaponNode.localPosition = Vector3.zero;
                weaponNode.localRotation = Quaternion.identity;
            }
            else
            {
                Destroy(weaponNode.gameObject);
            }
        }
    }

    /// <summary>
    /// Moves the existing weapon containers without rebuilding them.
    /// </summary>
    public void attachWeaponSwapToCarry()
    {
        if (wprObj != null)
        {
            attachWeaponToCarry(wprObj.transform, ChaCustom.weaponAttachSides.Right);
        }
        if (wplObj != null)
        {
            attachWeaponToCarry(wplObj.transform, ChaCustom.weaponAttachSides.Left);
        }
    }

    public void attachWeaponSwapToReady()
    {
        if (wprObj != null)
        {
            attachWeaponToReady(wprObj.transform, ChaCustom.weaponAttachSides.Right);
        }
        if (wplObj != null)
        {
            attachWeaponToReady(wplObj.transform, ChaCustom.weaponAttachSides.Left);
        }
    }

    /// <summary>
    /// Clears both sides, their trails and their custom bullet data; the renderer arrays are
    /// emptied at once because Destroy only takes effect at the end of the frame.
    /// </summary>
    public void stripWeapon(int slotId)
    {
        if (wprObj != null)
        {
            chaEffect.efxWeaponTrailClear(ChaEffect.weaponTrailTypes.Right);
            wprRenderers = new Renderer[] { };
            if (wprBulletCustom)
            {
                wprBulletCustom = false;
                wprBulletCustomMesh = null;
                wprBulletCustomMaterial = null;
                wprBulletCustomTrailMaterial = null;
            }
            Destroy(wprObj);
        }
        if (wplObj != null)
        {
            chaEffect.efxWeaponTrailClear(ChaEffect.weaponTrailTypes.Left);
            wplRenderers = new Renderer[] { };
            if (wplBulletCustom)
            {
                wplBulletCustom = false;
                wplBulletCustomMesh = null;
                wplBulletCustomMaterial = null;
                wplBulletCustomTrailMaterial = null;
            }
            Destroy(wplObj);
        }
        updateWeaponDisplay();
    }

    /// <summary>
    /// In the lobby both weapons are always visible; otherwise each side follows the animation's
    /// render trigger for its hand.
    /// </summary>
    public void updateWeaponDisplay()
    {
        if (ClientManager.stayInLobby)
        {
            if (wprObj != null)
            {
                switchRenderers(wprRenderers, wprLensFlare, true);
            }
            if (wplObj != null)
            {
                switchRenderers(wplRenderers, wplLensFlare, true);
            }
        }
        else
        {
            if (wprObj != null)
            {
                switchRenderers(wprRenderers, wprLensFlare, chaAnimation.getClipRWeaponRenderTrigger());
            }
            if (wplObj != null)
            {
                switchRenderers(wplRenderers, wplLensFlare, chaAnimation.getClipLWeaponRenderTrigger());
            }
        }
    }

    public void updateWeaponDisplayInCostumeMode()
    {
        if (wprObj != null)
        {
            switchRenderers(wprRenderers, wprLensFlare, true);
        }
        if (wplObj != null)
        {
            switchRenderers(wplRenderers, wplLensFlare, true);
        }
    }

    /// <summary>
    /// Writes enabled only where it differs from the wanted state.
    /// </summary>
    public void switchRenderers(Renderer[] renders, LensFlare[] lens, bool enabled)
    {
        for (int i = 0; i < renders.Length; i++)
        {
            if (renders[i].enabled != enabled)
            {
                renders[i].enabled = enabled;
            }
        }
        for (int i = 0; i < lens.Length; i++)
        {
            if (lens[i].enabled != enabled)
            {
                lens[i].enabled = enabled;
            }
        }
    }

    /// <summary>
    /// Restyles a bullet from the hand it was fired with, when that hand's weapon has custom bullet
    /// data: mesh filters get the custom mesh, materials get its _WeaponTex and _EfxTex textures,
    /// and trails get the custom trail material. Renderers without a MeshFilter keep their look.
    /// </summary>
    public void customBullet(ChaWeaponBullet bullet)
    {
        if (bullet.bulletGrabType == Weapon.grabTypes.RightHand)
        {
            if (wprBulletCustom)
            {
                for (int i = 0; i < bullet.bulletMeshRenderers.Length; i++)
                {
                    if (bullet.bulletMeshRenderers[i].transform.GetComponent<MeshFilter>())
                    {
                        bullet.bulletMeshRenderers[i].transform.GetComponent<MeshFilter>().mesh = wprBulletCustomMesh;
                        // Reading material gives each bullet renderer its own material instance,
                        // so the textures are set on that copy only.
                        bullet.bulletMeshRenderers[i].material.SetTexture("_WeaponTex", wprBulletCustomMaterial.GetTexture("_WeaponTex") as Texture2D);
                        bullet.bulletMeshRenderers[i].material.SetTexture("_EfxTex", wprBulletCustomMaterial.GetTexture("_EfxTex") as Texture2D);
                    }
                }
                for (int i = 0; i < bullet.bulletTrailRenderers.Length; i++)
                {
                    bullet.bulletTrailRenderers[i].material = wprBulletCustomTrailMaterial;
                }
            }
        }
        else
        {
            if (wplBulletCustom)
            {
                for (int i = 0; i < bullet.bulletMeshRenderers.Length; i++)
                {
                    if (bullet.bulletMeshRenderers[i].transform.GetComponent<MeshFilter>())
                    {
                        bullet.bulletMeshRenderers[i].transform.GetComponent<MeshFilter>().mesh = wplBulletCustomMesh;
                        bullet.bulletMeshRenderers[i].material.SetTexture("_WeaponTex", wplBulletCustomMaterial.GetTexture("_WeaponTex") as Texture2D);
                        bullet.bulletMeshRenderers[i].material.SetTexture("_EfxTex", wplBulletCustomMaterial.GetTexture("_EfxTex") as Texture2D);
                    }
                }
                for (int i = 0; i < bullet.bulletTrailRenderers.Length; i++)
                {
                    bullet.bulletTrailRenderers[i].material = wplBulletCustomTrailMaterial;
                }
            }
        }
    }

    //HeadGear
    private void equipHeadgear(string[] path)
    {
        // Any previous headgear is destroyed and its cached renderers, flares and socket data
        // dropped first.
        if (headObj != null)
        {
            Destroy(headObj);
            headRenderers = new Renderer[] { };
            headLensFlare = new LensFlare[] { };
            headSocketData = null;
        }

        headObj = Instantiate(DataManager.assetLoad<GameObject>(path[0], path[1], path[2]), new Vector3(0, -1000, 0), Quaternion.identity) as GameObject;

        List<Renderer> temHeadgearRenderers = new List<Renderer>();
        // All headgear renderers start disabled; setHeadDisplay turns them on.
        foreach (Renderer z in headObj.transform.GetComponentsInChildren(typeof(Renderer)))
        {
            Renderer temHeadgearZ = z as Renderer;
            if (chaDirector.mode == ChaDirector.modes.CostumeStage)
            {
                temHeadgearZ.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
                temHeadgearZ.receiveShadows = false;
            }
            temHeadgearZ.enabled = false;
            temHeadgearRenderers.Add(temHeadgearZ);
        }
        headRenderers = temHeadgearRenderers.ToArray();

        if (chaDirector.mode == ChaDirector.modes.CostumeStage)
        {
            foreach (HeadgearRenderer z in headObj.transform.GetComponentsInChildren(typeof(HeadgearRenderer)))
            {
                HeadgearRenderer temHeadgearRendererZ = z as HeadgearRenderer;
                temHeadgearRendererZ.setUnlitMode();
            }
            foreach (Renderer z in headRenderers)
            {
                Renderer temHeadgearRendererZ = z as Renderer;
                temHeadgearRendererZ.gameObject.layer = LayerMask.NameToLayer("Unlit");
            }

            // In CostumeStage, billboard effects on the headgear are given the lobby's avpCamera
            // when both exist.
            if (UILobby.main != null && UILobby.main.avpCamera != null)
            {
                foreach (EffectBillboard z in headObj.transform.GetComponentsInChildren(typeof(EffectBillboard)))
                {
                    EffectBillboard temHeadgearRendererZ = z as EffectBillboard;
                    temHeadgearRendererZ.setCustomCamera(UILobby.main.avpCamera);
                }
                foreach (EffectBillboardLateUpdate z in headObj.transform.GetComponentsInChildren(typeof(EffectBillboardLateUpdate)))
                {
                    EffectBillboardLateUpdate temHeadgearRendererZ = z as EffectBillboardLateUpdate;
                    temHeadgearRendererZ.setCustomCamera(UILobby.main.avpCamera);
                }
            }
        }
        else if (chaDirector.mode == ChaDirector.modes.Indivisual)
        {
            foreach (Renderer z in headRenderers)
            {
                Renderer temHeadgearRendererZ = z as Renderer;
                temHeadgearRendererZ.gameObject.layer = LayerMask.NameToLayer("Unlit");
            }
        }
        else
        {
            foreach (Renderer z in headRenderers)
            {
                Renderer temHeadgearRendererZ = z as Renderer;
                temHeadgearRendererZ.gameObject.layer = LayerMask.NameToLayer("Character");
            }
        }

        List<LensFlare> temHeadgearLensFlares = new List<LensFlare>();
        foreach (LensFlare x in headObj.transform.GetComponentsInChildren(typeof(LensFlare)))
        {
            LensFlare temHeadgearLensFlare = x as LensFlare;
            temHeadgearLensFlare.enabled = false;
            temHeadgearLensFlares.Add(temHeadgearLensFlare);
        }
        headLensFlare = temHeadgearLensFlares.ToArray();

        // Default placement on B_Head; setHeadDisplay may move it to a node named by the socket
        // data.
        headObj.transform.parent = chaDirector.getUnitBone("B_Head");
        headObj.transform.localPosition = Vector3.zero;
        headObj.transform.localRotation = Quaternion.identity;
        headObj.transform.localScale = Vector3.one;

        // Socket data is loaded by the slot 2 id padded to six digits, so id 42 loads
        // dbSocket_Head000042, then narrowed to this character's person; without it the headgear
        // keeps the default placement and hair.
        dbSocket temHeadSocket = Resources.Load("LocalData/Socket/HeadGear/dbSocket_Head" + string.Format("{0:000000}", (chaDirector.equipId[2]))) as dbSocket;
        if (temHeadSocket != null)
        {
            headSocketData = temHeadSocket.find_Person(chaDirector.chaPerson);
        }
        setHeadDisplay(false);
    }

    /// <summary>
    /// After removal, setHeadDisplay updates hair and visibility from the current slot 2 id.
    /// </summary>
    private void stripHeadgear()
    {
        if (headObj != null)
        {
            Destroy(headObj);
            headRenderers = new Renderer[] { };
            headLensFlare = new LensFlare[] { };
            headSocketData = null;
        }
        setHeadDisplay(false);
    }

    /// <summary>
    /// A slot 2 id above -1 means headgear is worn: socket data can pick a replacement hair style
    /// and a bone for the headgear, an empty name meaning B_Head, and without socket data the
    /// headgear sits on B_Head with no hair change. Its renderers and flares are then shown;
    /// otherwise they are hidden and any headgear hair style is cleared.
    /// </summary>
    public void setHeadDisplay(bool hairStyleChanged)
    {
        if (chaDirector.equipId[2] > -1)
        {
            if (headSocketData != null)
            {
                setHairStyleByHeadgear(headSocketData.checkReplaceHair(chaDirector.chaPerson, chaDirector.hairStyle), hairStyleChanged);

                string temHeadGearNode = headSocketData.adjHeadGearObj(ref headObj, chaDirector.hairStyle);
                headObj.transform.parent = chaDirector.getUnitBone(temHeadGearNode == string.Empty ? "B_Head" : temHeadGearNode);
            }
            else
            {
                setHairStyleByHeadgear(-1, hairStyleChanged);

                headObj.transform.parent = chaDirector.getUnitBone("B_Head");
                headObj.transform.localPosition = Vector3.zero;
                headObj.transform.localRotation = Quaternion.identity;
                headObj.transform.localScale = Vector3.one;
            }
            if (headObj != null)
            {
                foreach (Renderer z in headRenderers)
                {
                    z.enabled = true;
                }
                foreach (LensFlare x in headLensFlare)
                {
                    x.enabled = true;
                }
            }
        }
        else
        {
            if (headObj != null)
            {
                foreach (Renderer z in headRenderers)
                {
                    z.enabled = false;
                }
                foreach (LensFlare x in headLensFlare)
                {
                    x.enabled = false;
                }
            }
            setHairStyleByHeadgear(-1, hairStyleChanged);
        }
    }

    /// <summary>
    /// -1 means no style from headgear. A new, different style rebuilds the hair and the same style
    /// only updates masking. With no style, the hair is rebuilt when a headgear style was active,
    /// no hair exists yet or hairStyleChanged is true; otherwise only masking updates.
    /// </summary>
    public void setHairStyleByHeadgear(int newHairStyleByHeadgear, bool hairStyleChanged)
    {
        if (newHairStyleByHeadgear != -1)
        {
            if (chaDirector.hairStyleByHeadgear != -1)
            {
                if (newHairStyleByHeadgear != chaDirector.hairStyleByHeadgear)
                {
                    chaDirector.hairStyleByHeadgear = newHairStyleByHeadgear;
                    setHairStyle();
                }
                else
                {
                    setHairMasking();
                }
            }
            else
            {
                chaDirector.hairStyleByHeadgear = newHairStyleByHeadgear;
                setHairStyle();
            }
        }
        else
        {
            if (chaDirector.hairStyleByHeadgear != -1)
            {
                chaDirector.hairStyleByHeadgear = -1;
                setHairStyle();
            }
            else if (hairObj == null || hairStyleChanged)
            {
                setHairStyle();
            }
            else
            {
                setHairMasking();
            }
        }
    }

    public void setHairStyle()
    {
        if (hairObj != null)
        {
            Destroy(hairObj);
        }

        // A headgear hair style other than -1 overrides the director's own hair style.
        hairObj = Instantiate(ClientManager.getChaHair(chaDirector.chaPerson, chaDirector.hairStyleByHeadgear == -1 ? chaDirector.hairStyle : chaDirector.hairStyleByHeadgear), Vector3.zero, Quaternion.identity) as GameObject;
        hairRootBone = chaDirector.unitBones[chaDirector.unitBonesHash["B_Head"]];
        hairObjRoot = hairObj.transform;
        hairObjRoot_Available = true;
        hairObj.transform.parent = hairRootBone;
        hairObj.transform.localPosition = Vector3.zero;
        hairObj.transform.localRotation = Quaternion.Euler(270, 90, 0);
        hairObj.transform.localScale = Vector3.one;
        PreSetupHair temHairSetup = hairObj.transform.GetComponent(typeof(PreSetupHair)) as PreSetupHair;
        hairRenderer = temHairSetup.hairRenderer;
        hairRenderer.material = hairMaterial;
        hairControls = temHairSetup.hairControl;

        transform.SendMessage("", "", SendMessageOptions.DontRequireReceiver);

        // The hair prefab's Animation is handed to the animation component.
        chaDirector.chaAnimation.hairAnimation = hairObj.GetComponent(typeof(Animation)) as Animation;

        // Masking and colour both need hairRenderer assigned above.
        setHairMasking();
        setHairColor();

        // Play lights and shadows the hair on the Character layer, CostumeStage draws it unlit
        // without shadows, Indivisual draws it unlit with shadows, and other modes keep the
        // prefab's settings.
        if (chaDirector.mode == ChaDirector.modes.Play)
        {
            hairRenderer.gameObject.layer = LayerMask.NameToLayer("Character");
            hairRenderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On;
            hairRenderer.receiveShadows = true;
        }
        else if (chaDirector.mode == ChaDirector.modes.CostumeStage)
        {
            hairRenderer.gameObject.layer = LayerMask.NameToLayer("Unlit");
            hairRenderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
            hairRenderer.receiveShadows = false;
        }
        else if (chaDirector.mode == ChaDirector.modes.Indivisual)
        {
            hairRenderer.gameObject.layer = LayerMask.NameToLayer("Unlit");
            hairRenderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On;
            hairRenderer.receiveShadows = true;
        }

        hairRenderer.quality = SkinQuality.Auto;
        hairRenderer.updateWhenOffscreen = false;
        // Same fixed 2-unit bounds as the body part renderers.
        hairRenderer.localBounds = new Bounds(Vector3.zero, Vector3.one * 2);
    }

    /// <summary>
    /// Both textures follow the same effective style as setHairStyle, the headgear style when it is
    /// not -1.
    /// </summary>
    public void setHairColor()
    {
        hairRenderer.material.SetTexture(GameManager.shaPropId_HairTex, ClientManager.getChaHairTexture(chaDirector.chaPerson,
            chaDirector.hairStyleByHeadgear == -1 ? chaDirector.hairStyle : chaDirector.hairStyleByHeadgear));
        hairRenderer.material.SetTexture(GameManager.shaPropId_MaskTex, ClientManager.getChaHairTextureMask(chaDirector.chaPerson,
            chaDirector.hairStyleByHeadgear == -1 ? chaDirector.hairStyle : chaDirector.hairStyleByHeadgear));
    }

    /// <summary>
    /// Each true channel of the socket's mask becomes 1, so r and b set gives (1, 0, 1, 0); without
    /// worn headgear socket data all channels are zero. The mask is looked up by the director's own
    /// hair style.
    /// </summary>
    private void setHairMasking()
    {
        if (chaDirector.equipId[2] > -1 && headSocketData != null)
        {
            dbSocketElement.rgbMask temHairMask = headSocketData.getHairMaking(chaDirector.chaPerson, chaDirector.hairStyle);
            hairRenderer.material.SetVector(GameManager.shaPropId_MskTog, new Vector4(temHairMask.r ? 1 : 0, temHairMask.g ? 1 : 0, temHairMask.b ? 1 : 0, 0));
        }
        else
        {
            hairRenderer.material.SetVector(GameManager.shaPropId_MskTog, Vector4.zero);
        }
    }

    /// <summary>
    /// Receiver for the getChaAnimation message sent in createCharacter.
    /// </summary>
    private void getChaAnimation(ChaAnimation newChaAnimation)
    {
        chaAnimation = newChaAnimation;
    }
}
