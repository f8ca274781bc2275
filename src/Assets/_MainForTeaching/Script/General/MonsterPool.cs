/*
 * Pre-builds inactive monsters of one baseId and recycles them. Creation is staggered through
 * coroutines on ClientManager.main, and each monster is queued only once it reports ready.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MonsterPool {
    //pool相關
    private int baseId;//==暫時==
    public int startSize = 0;
    public Queue<MonDirector> pool = new Queue<MonDirector>();
    private static readonly Vector3 tempPos = new Vector3(0f, 1000, 0f);

    public MonsterPool(int baseId, int size) {
        this.baseId = baseId;
        startSize = size;
        // The pool fills gradually, with one creation started every 0.24 seconds. For size 5, the
        // last one starts after about 1.2 seconds.
        ClientManager.main.StartCoroutine(waitCreate(size));
    }

    public IEnumerator waitCreate(int size) {
        for (int i = 0; i < size; i++) {
            yield return new WaitForSeconds(0.24f);
            ClientManager.main.StartCoroutine(createObj());
        }
    }

    public IEnumerator createObj() {
        MonDirector monD = ClientManager.createMonsterGameObject(tempPos, baseId);
        // Polls every frame until the monster is ready, then deactivates it, links it to this pool
        // and queues it.
        while (true) {
            if (monD.isReady) {
                monD.gameObject.SetActive(false);
                monD.monPool = this;
                pool.Enqueue(monD);
                yield break;
            }
            yield return null;
        }
    }
    /// <summary>
    /// 從池子裡取出怪物
    /// </summary>
    /// <param name="pos">位置</param>
    /// <param name="uniqueID">ID</param>
    public MonDirector useMonster(Vector3 pos, int uniqueID) {
        MonDirector dir;
        if (pool.Count > 0) {
            dir = pool.Dequeue();
            dir.transform.position = pos;
            dir.uniqueId = uniqueID;
            dir.gameObject.SetActive(true);
            dir.monEffect.resetAlpha();
            return dir;
        }
        // When the pool is empty, a fresh monster is created at pos and linked to this pool,
        // without waiting for isReady.
        MonDirector monD = ClientManager.createMonsterGameObject(pos, baseId);
        monD.monPool = this;
        return monD;
    }
    /// <summary>
    /// 將不需要使用的怪物放回pool中
    /// </summary>
    public void returnToPool(MonDirector dir) {
        dir.transform.position = tempPos;
        dir.gameObject.SetActive(false);
        // -1 marks the monster as unused while it waits in the queue at the far-off temporary
        // position.
        dir.uniqueId = -1;
        pool.Enqueue(dir);
    }
    /// <summary>
    /// 清理池子，重開遊戲起不會存在非關卡物件，直接從記憶體移除
    /// </summary>
    public void clearPool() {
        // Only monsters queued now are destroyed. Ones currently in use are untouched.
        int max = pool.Count;
        for (int i = 0; i < max; i++) {
            Object.Destroy(pool.Dequeue().gameObject);
        }

    }
}
