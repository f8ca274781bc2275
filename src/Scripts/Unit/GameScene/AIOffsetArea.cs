/*
 * Marks a trigger area that sends an OffsetData to a MonDirector through recOffSetArea when it
 * enters from the allowed side. Start captures the area's position, range and enter type into data
 * once. checkEnterType then writes the offset direction into that same object before sending, so
 * every message shares one instance.
 */
using UnityEngine;

public class AIOffsetArea : MonoBehaviour {
	
	public enum EnterTypes
	{
		FromLeftOnly,
		FromRightOnly,
	}

	public class OffsetData
	{
		public Vector3 OffsetPoint;
		public float OffsetRange;
		public EnterTypes EnterType;
		public int OffsetDir;

		public OffsetData(Vector3 nOffsetPoint, float nOffsetRange, EnterTypes nEnterType)
		{
			this.OffsetPoint = nOffsetPoint;
			this.OffsetRange = nOffsetRange;
			this.EnterType = nEnterType;
		}

		public void setOffsetDir(int nOffsetDir){
			this.OffsetDir = nOffsetDir;
		}
	}
	
	public float OffsetRange;
	public EnterTypes EnterType;
	
	public OffsetData data;
	
	void Start () {
		this.data = new OffsetData(this.transform.position, this.OffsetRange,this.EnterType);		
	}
	
	void OnTriggerEnter(Collider monster) {
		
		MonDirector MonData = monster.GetComponent(typeof(MonDirector)) as MonDirector;
		
		if(MonData != null && checkEnterType(MonData)) {
			monster.SendMessage("recOffSetArea", this.data, SendMessageOptions.DontRequireReceiver);
		}
	}
	
	void OnTriggerExit(Collider monster) {

	}
	
	private bool checkEnterType( MonDirector MonData ) {
		
		bool EnterPass = false;
		
		switch(EnterType) {
			
		case EnterTypes.FromLeftOnly:
			
			// A from-left entry needs a negative dot product between the monster's move direction
			// and the DirectionYtoZero result, and it sets OffsetDir to 1. FromRightOnly needs a
			// positive dot and sets -1; a dot of exactly 0 passes neither.
			if(Vector3.Dot(MonData.moveWorldDirection, this.transform.position.DirectionYtoZero(MonData.transform.position)) < 0) {
				this.data.setOffsetDir(1);
				EnterPass = true;
			}
			
			break;
			
		case EnterTypes.FromRightOnly:
			
			if(Vector3.Dot(MonData.moveWorldDirection, this.transform.position.DirectionYtoZero( MonData.transform.position)) > 0) {
				this.data.setOffsetDir(-1);
				EnterPass = true;
			}
				
			break;
		}
		
		return EnterPass;
	}

	
}
