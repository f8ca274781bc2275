/*
 * Deactivates this object at Start unless the current level's type matches levelType.
 */
using UnityEngine;

public class ShowByLevelType : MonoBehaviour
{
	public Level.types levelType = Level.types.Town;
	
	void Start (){
		if(levelType != Client.level.getType()) gameObject.SetActive(false);
	}
}
