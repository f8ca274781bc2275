using UnityEngine;

/// <summary>
/// Root of an abnormal state effect (Efx/AbnormalState/Prefabs/objEfxAbn_{000}).
/// It stays under ClientManager.EffectRoot and follows the unit node given to Apply;
/// its children carry the visible parts, shown or hidden by setEfxActive.
/// </summary>
public class EffectAbnormalState : MonoBehaviour
{
	private Transform followNode;
	private bool followEnabled;

	// Follow this node of the unit (its head, center or root).
	public void Apply(Transform node)
	{
		followNode = node;
		followEnabled = node != null;
		if(followEnabled)
			transform.position = followNode.position;
	}

	public void setEfxActive(bool state)
	{
		for(int i = 0; i < transform.childCount; i++)
		{
			transform.GetChild(i).gameObject.SetActive(state);
		}
	}

	// Sent by Effect.Aura when the state ends or is replaced.
	public void Clear()
	{
		Destroy(gameObject);
	}

	void LateUpdate()
	{
		if(!followEnabled)
			return;

		if(followNode == null)
		{
			// The unit is gone.
			Destroy(gameObject);
			return;
		}
		transform.position = followNode.position;
	}
}
