/*
 * Links a foot object to its UnitDirector and declares private handlers that take land surface
 * data.
 */
using UnityEngine;

public class UnitFootControl : MonoBehaviour{
	public	UnitDirector		unitDirector				= null;
	
	private	void	addSurfaceData(LandControl.surfaceData surfaceData)
	{
	}
	
	private	void	removeSurfaceData(LandControl.surfaceData surfaceData)
	{
	}
}
