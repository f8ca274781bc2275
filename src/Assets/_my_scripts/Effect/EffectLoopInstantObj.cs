/*
 * Spawns copies of obj at this transform, first after StartDelay and then every LoopDelay seconds,
 * up to LoopCount times. Each copy can be detached into world space.
 */
using UnityEngine;

public class EffectLoopInstantObj : MonoBehaviour 
{
	public GameObject obj;
	public float StartDelay;
	public float LoopDelay;
	public int LoopCount=1;
	public bool worldSpace=true;
	private float StartTime;
	private int count;
	private GameObject tempObj;
    public UnitDirector unitDir;
	public LandControl.surfaceTypes surface;

    public void GetUnitDer(UnitDirector u)
    {
        unitDir = u;
    }
	// Use this for initialization
	void Start () 
	{
		StartTime=Time.time+StartDelay;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(Time.time>StartTime && count<LoopCount)
		{
		  // A name ending in # replaces obj with the object that EffectSurfaceLoader gives for
		  // unitDir.surface; on this path a copy is made only when unitDir is set.
		  if(obj.name.EndsWith("#"))
				{
			  if(unitDir !=null)
				{
					obj=obj.GetComponent<EffectSurfaceLoader>().getObject(unitDir.surface);
					tempObj=(GameObject)Instantiate(obj);
				}
				}else
			tempObj=(GameObject)Instantiate(obj);

		  if(tempObj!=null)
		  {
			// Parenting first puts the copy at this transform's position and rotation; unparenting
			// afterwards keeps that world pose.
			tempObj.transform.parent=transform;
			tempObj.transform.localRotation=Quaternion.identity;
			tempObj.transform.localPosition=Vector3.zero;

			   if(worldSpace)
				tempObj.transform.parent=null;
			
			count++;
			StartTime=Time.time+LoopDelay;
		  }
		}
	}
}
