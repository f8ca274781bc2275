/*
 * Recycles a row of ground segments so the floor follows the character along x. Each frame,
 * checkPosition compares ChaDirector.main's x with the first node. If the character is far ahead,
 * the first node moves to the end of the row. If the character is only slightly ahead, the last
 * node moves to the front. In between, nothing changes. CreateGroundColliderSet builds a ready
 * three-segment set.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlatformController : MonoBehaviour
{
    [SerializeField] private List<Transform> platformNodes = new List<Transform>();

    public float platformSize = 1f;
    public float platformMaximumOffset = 1f;

    // Use this for initialization
    void Start ()
    {
    }
	
	// Update is called once per frame
	void Update ()
    {
        checkPosition();
	}

    /// <summary>
    /// 檢查目前位置，依情況抓出前一個Node或最前方補上
    /// </summary>
    void checkPosition()
    {
        // Example with the built set (size 20, offset 35) and nodes at -30, -10, 10. With the
        // character at 5, it is 35 past node 0, so -30 moves to 30. At distances from 15 up to 35
        // nothing moves. Below 15, the last node moves in front of the first. Nothing happens
        // while the character is left of node 0. At most one node moves per frame, and the list
        // must not be empty.
        if (ChaDirector.main != null && platformNodes[0].position.x < ChaDirector.main.thisTransform.position.x)
        {
            if (ChaDirector.main.thisTransform.position.x - platformNodes[0].position.x >= platformMaximumOffset)
            {
                alignPlatformForward();
            }
            else if (ChaDirector.main.thisTransform.position.x < platformNodes[0].position.x - platformSize + platformMaximumOffset)
            {
                alignPlatformBackward();
            }
        }
    }

    /// <summary>
    /// 往前排列PlatformNode
    /// </summary>
    void alignPlatformForward()
    {
        // Places node 0 platformSize past the current last node, keeping its y and z.
        var controlTransform = platformNodes[0];
        platformNodes.RemoveAt(0);

        controlTransform.transform.position = new Vector3(
            platformNodes[platformNodes.Count - 1].transform.position.x + platformSize,
            controlTransform.transform.position.y, 
            controlTransform.transform.position.z
        );

        platformNodes.Add(controlTransform);
    }

    /// <summary>
    /// 往回排列PlatformNode
    /// </summary>
    void alignPlatformBackward()
    {
        // Mirrors alignPlatformForward: the last node goes platformSize before the current first
        // node.
        var controlTransform = platformNodes[platformNodes.Count - 1];
        platformNodes.RemoveAt(platformNodes.Count - 1);

        controlTransform.transform.position = new Vector3(
            platformNodes[0].transform.position.x - platformSize,
            controlTransform.transform.position.y,
            controlTransform.transform.position.z
        );

        platformNodes.Insert(0, controlTransform);
    }

    /// <summary>
    /// 產生平面碰撞器
    /// </summary>
    public static void CreateGroundColliderSet()
    {
        GameObject GroundManager = new GameObject("GroundCollider_Control");
        PlatformController controller = GroundManager.AddComponent<PlatformController>();

        // A box centre at +10 with width 20 makes each box span from its node x to x+20. Nodes at
        // -30, -10 and 10 therefore tile -30 to 30 without gaps, with the top face at y = 0.
        for(int i = 0; i < 3; i++)
        {
            GameObject collider = new GameObject("GroundCollider_" + (i + 1).ToString());
            collider.transform.position = new Vector3(-30f + i * 20, 0f, 0f);
            // Requires a "Land" layer and tag to exist in the project settings.
            collider.layer = LayerMask.NameToLayer("Land");
            collider.tag = "Land";

            BoxCollider ColliderArg = collider.AddComponent<BoxCollider>();
            ColliderArg.size = new Vector3(20f, 4f, 6f);
            ColliderArg.center = new Vector3(10f, -2f, 0f);

            controller.platformNodes.Add(collider.transform);
        }

        controller.platformSize = 20f;
        controller.platformMaximumOffset = 35f;
    }
}
