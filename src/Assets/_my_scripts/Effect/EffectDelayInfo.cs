/*
 * Shows a countdown of whole seconds on this object's material, one shader vector per digit slot.
 * It refreshes every quarter second once StartInfo is called and destroys the object when the
 * count drops below zero.
 */
using UnityEngine;

public class EffectDelayInfo : MonoBehaviour
{
	private int currentNumber=-1;
	private float endTimeSync;
	private Renderer ren;

	public void  StartInfo(int endTime)
	{
		endTimeSync=endTime;
		ren=GetComponent<Renderer>();
		InvokeRepeating("updateInfoNumber",0f,0.25f);
	}

	void updateInfoNumber () 
	{
		// Rounds up, so 7.3 s left shows 8, and 0 stays shown until a full second past endTime.
		currentNumber=Mathf.CeilToInt(endTimeSync-Time.time);
	
		if (currentNumber >= 0)
		{
			var texCoord=Vector4.zero;
			var strnum=currentNumber.ToString();

			texCoord.z=1f;
			texCoord.w=0;

			// There are six slots, and slots past the number's digit count get a zero vector.
			for (int i = 0; i < 6; i++) {
				if(i<strnum.Length)
				{
					var num=MathX.numberSplit(i,currentNumber);
					texCoord.x=num*0.1f;
					texCoord.y =Effect.damagePointOffset[num];
					ren.material.SetVector(Client.shaPropId_NumFactorDamage[i], texCoord);
				}else{
					ren.material.SetVector(Client.shaPropId_NumFactorDamage[i],Vector4.zero);
				}
			}	 
		}
		else
			Destroy(gameObject);
	}


}
