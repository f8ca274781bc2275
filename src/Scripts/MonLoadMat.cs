/*
 * Keeps a renderer and a monster ID that inspector context menus can fill in, and loads a
 * monster's main material by ID.
 */
using UnityEngine;

public class MonLoadMat : MonoBehaviour {
    [ContextMenuItem("get Renderer", "GetRenderer")]
    public Renderer ArmorRenderer;
    [ContextMenuItem("get ID", "GetMonID")]
    public int MonID;
	
	void Start () {
    }

    public void GetRenderer() {
        ArmorRenderer = GetComponent<Renderer>();
    }

    public void GetMonID() {
        // Reads the six characters after the objMon prefix, so objMon000123 gives 000123. A
        // shorter name, or a conversion that throws, leaves MonID unchanged.
        if (gameObject.name.StartsWith("objMon")) {
            try {
                MonID = ExMethode.ToInt32_(gameObject.name.Substring(6, 6));
            }
            catch { 
            }
        }
    }
    public void GetMonID(int ID) {
        MonID = ID;
    }

    public static Material getMonMaterial(int monsterID) {
        // The ID is zero-padded to six digits, so 42 gives matMon000042_Main.
        return DataBaseMonster.assetLoad<Material>(monsterID, string.Format("matMon{0:000000}_Main", monsterID), ".mat");
    }
}
