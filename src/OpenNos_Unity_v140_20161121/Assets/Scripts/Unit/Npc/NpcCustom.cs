/*
 * Builds the visible model for an NPC whose NpcDirector sits on the same object.
 * NpcDirector.recCreate sets the ids and calls CreateNpc. CreateNpc instantiates the template at
 * an off-map point and links its NpcAnimation both ways with the director. It also gives the
 * renderers private material copies, copies the talk, relax and look-at settings, and sets the
 * localized name. setReady then moves the model into place, spawns the appear effect, schedules
 * Relax and marks the director ready.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
#pragma warning disable 414

public class NpcCustom : MonoBehaviour
{
    private NpcDirector npcDirector;

    [HideInInspector]
    public GameObject npcObj;

    [HideInInspector]
    public Renderer[] npcRenderer;

    public Material[] npcMaterial;

    private void Awake()
    {
        npcDirector = transform.GetComponent(typeof(NpcDirector)) as NpcDirector;
    }

    public void CreateNpc()
    {
        // The model is spawned at (1024, -1024, 0) so it is out of view until setReady moves it.
        // Assigning the parent afterwards keeps that world position.
        npcObj = Instantiate(Client.getNPCTemplate(npcDirector.npcId), new Vector3(1024f, -1024f, 0f), Quaternion.identity) as GameObject;
        npcObj.transform.parent = transform;
        npcObj.transform.localRotation = Quaternion.identity;

        PreSetupNPC preObj = npcObj.transform.GetComponent(typeof(PreSetupNPC)) as PreSetupNPC;
        if (!preObj.noneModelNPC)
        {
            NpcAnimation npcAnimation = npcObj.transform.GetComponent(typeof(NpcAnimation)) as NpcAnimation;
            npcAnimation.npcDirector = npcDirector;
            npcDirector.npcAnimation = npcAnimation;
            // SendMessage reaches getMonAnimation on this object's components, which stores the
            // same reference again. DontRequireReceiver avoids an error if no receiver exists.
            transform.SendMessage("getMonAnimation", npcAnimation, SendMessageOptions.DontRequireReceiver);
            npcAnimation.TalkAmount = preObj.TalkAnimCount;
            npcAnimation.RelaxAmount = preObj.RelaxAnimCount;
            npcRenderer = preObj.Renderer;
            List<Material> npcMaterialTmp = new List<Material>();

            if (preObj.Material != null && preObj.Material.Length > 0)
            {
                for (int i = 0; i < preObj.Material.Length; i++)
                {
                    // Each material is copied, so changes to this NPC's materials leave the
                    // template's shared assets alone.
                    npcMaterialTmp.Add(new Material(preObj.Material[i]));
                }
                npcMaterial = npcMaterialTmp.ToArray();
            }
            else
            {
                Debug.LogWarning("no material");
            }

            // The loop stops at the shorter of the renderer and material arrays: with 3 renderers
            // and 2 materials, renderer 2 keeps its own material. The null test covers the case
            // where no materials were ever set.
            for (int j = 0; npcMaterial != null && j < preObj.Renderer.Length && j < npcMaterial.Length; j++)
            {
                npcRenderer[j].material = npcMaterial[j];
            }
            npcDirector.TalkTime = preObj.TalkTime;
            npcDirector.RelaxTime = preObj.RelaxTime;

            #region Look At Player
            npcDirector.reactLookAt_Enabled = preObj.lookAtPlayer;

            if (npcDirector.reactLookAt_Enabled)
            {
                Transform[] target = preObj.transform.GetComponentsInChildren<Transform>();

                bool flag2 = false;
                for (int k = 0; k < target.Length; k++)
                {
                    if (target[k].name == "B_Head")
                    {
                        npcDirector.reactLookAt_NodeHead = target[k];
                        flag2 = true;
                        break;
                    }
                }

                // Look-at is turned off when no "B_Head" bone exists, so NpcDirector.LateUpdate
                // never rotates a missing head.
                if (!flag2)
                {
                    npcDirector.reactLookAt_Enabled = false;
                }
            }
            #endregion

            // The name is looked up by UniqueId, not by npcId.
            npcDirector.Name = Client.getNPCLocalizeData(npcDirector.UniqueId)["name"].ToString();
            StartCoroutine(this.setReady());
        }
    }

    /// <summary>
    /// The director is marked idle before the 0.25 s wait. Only if the model is still within 2
    /// units of its spawn point is it snapped to local zero, given the appear effect and scheduled
    /// to call Relax every RelaxTime seconds, starting after RelaxTime. isReady is set either way.
    /// </summary>
    private IEnumerator setReady()
    {
        npcDirector.isIdel = true;
        npcDirector.npcAnimation.actIdle();
        yield return new WaitForSeconds(0.25f);
        if (Vector3.Distance(new Vector3(1024f, -1024f, 0f), npcObj.transform.position) <= 2f)
        {
            npcObj.transform.localPosition = Vector3.zero;
            var mMonsterAppearObj = Instantiate((Resources.Load("Efx/Appear/Prefabs/objEfxAppear_ChaField") as GameObject), transform.position, Quaternion.identity) as GameObject;
            mMonsterAppearObj.transform.parent = ClientManager.EffectRoot;

            npcDirector.InvokeRepeating("Relax", npcDirector.RelaxTime, npcDirector.RelaxTime);
        }

        npcDirector.isReady = true;
    }
}
