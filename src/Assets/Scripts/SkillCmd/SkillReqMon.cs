/*
 * Records the world position flattened to z = 0 and works out the owner's unique id for the boss.
 * It then starts timed coroutines, one of which spawns the efx prefab at the recorded point. The
 * req flag lets this run only once per component.
 */
using UnityEngine;
using System.Collections;

public class SkillReqMon : MonoBehaviour {
    public int BossUnique;
    public int monBaseID;
    public string monsterTag;
    public float delay = 0;
    public SkillControl skilCtrl;
    public SkillObject skilObj;
    public GameObject efx;
    public float efxDelay = 0;
    public bool reqOnEnable = false;
    [HideInInspector] public bool req = false;
    Vector3 SnapPoint = Vector3.zero;

    public void reqMon()
    {
        if (!req)
        {
            // The snapshot is taken here, so the effect appears where the object was at request
            // time, even if it moves during the delay.
            SnapPoint = new Vector3(transform.position.x, transform.position.y, 0);

            if (skilCtrl != null) BossUnique = skilCtrl.tempInfo.OwnerDirector.uniqueId;

            Transform parrent = gameObject.transform.parent;
            // Searches only when neither reference is set. It checks the parent and up to four
            // more ancestors, five levels in all, for a SkillObject.
            int itr = 5;
            while (skilCtrl == null && skilObj == null && parrent != null && itr > 0)
            {
                skilObj = parrent.GetComponent<SkillObject>();
                parrent = parrent.parent;
                itr--;
            }
            // This assignment comes after the skilCtrl one, so when skilObj is set its owner id
            // wins.
            if (skilObj != null) BossUnique = skilObj.skillRoot.skillData.info.OwnerDirector.uniqueId;
            StartCoroutine(startSpawnMinion());
            StartCoroutine(startEfx());
            req = true;
        }
    }

    public IEnumerator startSpawnMinion()
    {
        yield return new WaitForSeconds(delay);
    }

    public IEnumerator startEfx()
    {
        // The spawn waits on delay, not on efxDelay.
        yield return new WaitForSeconds(delay);
        GameObject.Instantiate(efx, SnapPoint, Quaternion.identity);
    }

    void OnEnable()
    {
        if (reqOnEnable) reqMon();
    }
}
