/*
 * Keeps a queue of inactive copies of one prefab, loaded either from a Resources path or passed in
 * directly. Each copy carries an ObjectPoolMember that points back to this pool. UseObj dequeues a
 * copy, places it and hands it to that member. After its active time, the member calls ReturnObj,
 * which either re-queues the copy or destroys it. When the queue is empty, UseObj either
 * instantiates one more copy or returns null, depending on the auto-expand flag.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjectPool
{
    /// <summary>
    /// 物件池
    /// </summary>
    private string objPath = string.Empty;                                      //物件池路徑
    private bool objAutoExpand;                                                 //是否自行增加物件池容量
    /// <summary>
    /// When false, ReturnObj destroys each returned object instead of re-queuing it, so the pool
    /// shrinks with every use.
    /// </summary>
    public bool objReuse;                                                      //是否能回收資源池
    private bool objHideFlag;                                                   //是否隱藏在此物件池區域

    private Transform objParent;                                                //設置父多東
    private GameObject objSource;                                               //物件

    /// <summary>
    /// Holds only idle objects. Objects handed out by UseObj are not tracked here until they come
    /// back through ReturnObj.
    /// </summary>
    public Queue<GameObject> objs = new Queue<GameObject>();                    //使用一個contains紀錄物件池內現有資源

    public ObjectPool(string path, int capacity, bool autoExpand, bool reuseObj, bool hideFlag, Transform parent)
    {
        objPath = path;
        objAutoExpand = autoExpand;
        objReuse = reuseObj;
        objHideFlag = hideFlag;
        objParent = parent;

        objs = new Queue<GameObject>();

        objSource = Resources.Load(objPath) as GameObject;

        //在物件池類別，先Load Source
        for (int i = 0; i < capacity; i++)
        {
            loadObj();
        }
    }

    public ObjectPool(GameObject objSource, int capacity, bool autoExpand, bool reuseObj, bool hideFlag, Transform parent)
    {
        objAutoExpand = autoExpand;
        objReuse = reuseObj;
        objHideFlag = hideFlag;
        objParent = parent;

        objs = new Queue<GameObject>();

        this.objSource = objSource;

        for (int i = 0; i < capacity; i++)
        {
            loadObj();
        }
    }

    /// <summary>
    /// 增加物件池大小，並自動Load資料
    /// </summary>
    /// <param name="amount"></param>
    public void expandCapacity(int amount)
    {
        for (int i = 0; i < amount; i++)
        {
            loadObj();
        }
    }

    /// <summary>
    /// 取得物件池內單個物件至indicatiopnPoint
    /// </summary>
    private static readonly Vector3 positionOnInactive = new Vector3(0f, -10000f, 0f);
    /// <summary>
    /// Instantiates one copy at the far-off park position, links it to this pool, then parents,
    /// optionally hides, deactivates and enqueues it. If the prefab already has an
    /// ObjectPoolMember, its serialized component lists are kept. Only a newly added member runs
    /// setup to collect them.
    /// </summary>
    private void loadObj()
    {
        GameObject obj_new = Object.Instantiate(objSource, positionOnInactive, Quaternion.identity) as GameObject;

        if (obj_new.GetComponent<ObjectPoolMember>())
        {
            ObjectPoolMember objMember = obj_new.GetComponent<ObjectPoolMember>();
            objMember.myPool = this;
        }
        else
        {
            ObjectPoolMember objMemberNew = obj_new.AddComponent<ObjectPoolMember>();
            objMemberNew.myPool = this;
            objMemberNew.setup();
        }

        if (objParent)
        {
            obj_new.transform.parent = objParent;
        }

        if (objHideFlag)
        {
            obj_new.hideFlags = HideFlags.HideInHierarchy;
        }

        // Deactivation comes after the member is set up, so setup still sees every child while
        // they are active.
        obj_new.SetActive(false);
        objs.Enqueue(obj_new);

    }


    /// <summary>
    /// 提供物件池內資料存取功能
    /// </summary>
    public GameObject UseObj(Vector3 position, Quaternion rotation, float activeTime)
    {
        // Plays sound effects by default.
        return UseObj(position, rotation, activeTime, true);
    }

    public GameObject UseObj(Vector3 position, Quaternion rotation, float activeTime, bool playSFX)
    {
        GameObject obj_use;

        if (objs.Count > 0)
        {
            obj_use = objs.Dequeue();
        }
        else
        {
            // With auto-expand, exactly one copy is created and immediately dequeued from the
            // otherwise empty queue. With it off, an empty pool yields null, which callers must
            // handle.
            if (objAutoExpand)
            {
                loadObj();
                obj_use = objs.Dequeue();
            }
            else
            {
                return null;
            }
        }

        obj_use.transform.position = position;
        obj_use.transform.rotation = rotation;

        // Stop followed by Play restarts the clip from its beginning, so a reused copy does not
        // resume mid-animation.
        if (obj_use.transform.GetComponent<Animation>())
        {
            obj_use.transform.GetComponent<Animation>().Stop();
            obj_use.transform.GetComponent<Animation>().Play(PlayMode.StopAll);
        }

        // Activates the object and schedules its own return after activeTime seconds. GetComponent
        // succeeds here because loadObj always attaches a member.
        obj_use.GetComponent<ObjectPoolMember>().setActiveMember(activeTime, playSFX);

        return obj_use;
    }

    public void ReturnObj(GameObject returnObj)
    {
        if (objReuse)
        {
            // Resets parent, position and rotation but does not deactivate.
            // ObjectPoolMember.setInactive has already done that before it calls here.
            returnObj.transform.parent = objParent;
            returnObj.transform.position = positionOnInactive;
            returnObj.transform.rotation = Quaternion.identity;
            objs.Enqueue(returnObj);
        }
        else
        {
            Object.Destroy(returnObj);
        }
    }

    /// <summary>
    /// 清除物件池中所有資料
    /// </summary>
    public void ClearPool()
    {
        // The count is captured first, so only objects queued at this moment are destroyed. Copies
        // currently in use are untouched.
        int len = objs.Count;

        for (int i = 0; i < len; i++)
        {
            var result = objs.Dequeue();
            Object.Destroy(result);
        }
    }
}
