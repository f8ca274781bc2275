/*
 * Sets up a spawned effect: it can tilt it on X by a random angle within plus or minus
 * beginRandomAngle, moves it under ClientManager.EffectRoot, and destroys it lifeTime seconds
 * after Start when autoDestroy is set.
 */
using UnityEngine;

[AddComponentMenu("BlastBreaker/Effect/Damage Control")]
public class EffectDamageControl : MonoBehaviour
{
	public bool autoDestroy=true;
	public float lifeTime=1f;
	public bool beginRandomRotation;
	public float beginRandomAngle;
	public string Label=string.Empty;

	void Awake () 
	{
		if(beginRandomRotation)
			transform.rotation = Quaternion.Euler(transform.eulerAngles.x+MathX.Lerp(-beginRandomAngle,beginRandomAngle,Random.value),transform.eulerAngles.y,transform.eulerAngles.z);

		transform.parent=ClientManager.EffectRoot;
	}

	void Start () 
	{
		if (autoDestroy)
			Destroy(gameObject,lifeTime);
	}
}
