/*
 * Keeps one weather effect following the player. Start registers this instance as main and can
 * apply autoWeatherType. setWeather replaces the effect object only when the type changes, and
 * LateUpdate then places it 8 units above ChaDirector.main each frame while an object exists.
 */
using UnityEngine;

public class OnScreenWeather : MonoBehaviour
{
	public enum Types
	{
		None,
		Rain,
		Snow
	}

	public static OnScreenWeather main;

	/// <summary>
	/// Starts at None, so setWeather(None) on a fresh component changes nothing.
	/// </summary>
	private OnScreenWeather.Types weatherType;

	private GameObject weatherObj;

	private bool weatherAvaialble;

	private Vector3 weatherPos = Vector3.zero;

	public bool autoCreate;

	public OnScreenWeather.Types autoWeatherType;

	private void Start()
	{
		OnScreenWeather.main = this;
		if (this.autoCreate)
		{
			this.setWeather(this.autoWeatherType);
		}
	}

	public void setWeather(OnScreenWeather.Types newWeatherType)
	{
		// Asking for the current type again is ignored, so the effect object is not recreated.
		if (newWeatherType != this.weatherType)
		{
			if (this.weatherObj != null)
			{
				UnityEngine.Object.Destroy(this.weatherObj);
			}
			this.weatherAvaialble = false;
			if (newWeatherType != OnScreenWeather.Types.None)
			{
				OnScreenWeather.Types selectedType = newWeatherType;
				if (selectedType != OnScreenWeather.Types.Rain)
				{
					if (selectedType == OnScreenWeather.Types.Snow)
					{
						// The prefab is loaded from Resources and spawned at this component's
						// position; LateUpdate moves it afterwards.
						GameObject original = Resources.Load("Environment/Weather/objEnvWea_Snow") as GameObject;
						this.weatherObj = (UnityEngine.Object.Instantiate(original, base.transform.position, Quaternion.identity) as GameObject);
					}
				}
				this.weatherType = newWeatherType;
				this.weatherAvaialble = true;
			}
			else
			{
				this.weatherType = OnScreenWeather.Types.None;
				this.weatherAvaialble = false;
			}
		}
	}

	private void LateUpdate()
	{
		// The weatherObj check also covers objects that have been destroyed, since Unity's !=
		// treats a destroyed object as null.
		if (this.weatherAvaialble && this.weatherObj != null && ChaDirector.main != null)
		{
			this.weatherPos = ChaDirector.main.thisTransform.position;
			this.weatherPos.y = this.weatherPos.y + 8f;
			this.weatherObj.transform.position = this.weatherPos;
		}
	}
}
