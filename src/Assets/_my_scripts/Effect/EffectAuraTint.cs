using UnityEngine;

/// <summary>
/// Carried by a damage or skill effect: tints the unit it hits toward tintColor.
/// The tint is applied by the unit's efxAuraTint(Data) (ChaEffect, MonEffect),
/// which waits delay, then blends toward tintColor at tintSpeed.
/// </summary>
public class EffectAuraTint : MonoBehaviour
{
	public Color tintColor = Color.white;
	public float tintSpeed = 2.6f;
	public float delay = 0f;

	public class Data
	{
		public Color tintColor;
		public float tintSpeed;
		public float delay;

		public Data(Color newTintColor, float newTintSpeed, float newDelay)
		{
			tintColor = newTintColor;
			tintSpeed = newTintSpeed;
			delay = newDelay;
		}
	}

	public Data getData()
	{
		return new Data(tintColor, tintSpeed, delay);
	}
}
