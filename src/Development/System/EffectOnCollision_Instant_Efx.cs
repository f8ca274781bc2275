/*
 * Moves its object with the arrow keys and casts a short downward ray each physics step, drawing
 * the point it hits. It also tracks the objects it touches in proplist, keyed by instance ID,
 * refreshing each entry while contact lasts and removing it on exit.
 */
using UnityEngine;
using System.Collections.Generic;

public class EffectOnCollision_Instant_Efx : MonoBehaviour {
	public	GameObject						Efx;
	/// <summary>
	/// Keyed by the other object's instance ID, so each touching object has one entry holding its
	/// latest Collision.
	/// </summary>
	public	Dictionary<int, Collision>		proplist	= new Dictionary<int, Collision>();
	private	Ray								ray			= new Ray(Vector3.zero, Vector3.down);
	private	RaycastHit						hit			= new RaycastHit();

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	void FixedUpdate () {
		if( Input.GetKey(KeyCode.DownArrow))
			this.transform.position	+= Vector3.down * Time.deltaTime;
		if( Input.GetKey(KeyCode.LeftArrow))
			this.transform.position	+= Vector3.left * Time.deltaTime;
		if( Input.GetKey(KeyCode.UpArrow))
			this.transform.position	+= Vector3.up * Time.deltaTime;
		
		ray.origin	= transform.position;
		Physics.Raycast(ray, out hit, 2, LayerMaskX.solid());
		Debug.DrawRay(hit.point, Vector3.up);
	}
	
	public	void	OnCollisionEnter(Collision col)
	{
		// A duplicate enter for an object already recorded keeps the existing entry; only the log
		// line runs.
		if( !proplist.ContainsKey(col.gameObject.GetInstanceID()) )
		{
			proplist.Add(col.gameObject.GetInstanceID(), col);
		}
		Debug.Log(col);
	}
	
	public	void	OnCollisionStay(Collision col)
	{
		// Only objects recorded on enter are refreshed and drawn; a stay from an object not in the
		// dictionary is ignored.
		if( proplist.ContainsKey(col.gameObject.GetInstanceID()) )
		{
			proplist[col.gameObject.GetInstanceID()]	= col;
			foreach( ContactPoint point in col.contacts )
			{
				Debug.DrawRay(point.point, Vector3.up * 3, Color.red, 1);
			}
		}
	}
	
	public	void	OnCollisionExit(Collision col)
	{
		if( proplist.ContainsKey(col.gameObject.GetInstanceID()) )
		{
			proplist.Remove(col.gameObject.GetInstanceID());
		}
	}
}
