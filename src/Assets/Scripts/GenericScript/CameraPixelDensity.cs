/*
 * At start, sizes the attached camera so its view is targetWidth/pixelsToUnits world units wide at
 * any screen aspect.
 */
using UnityEngine;


public class CameraPixelDensity : MonoBehaviour {
	public int targetWidth = 1280;
	public float pixelsToUnits = 100f;

	void	Start () {
		int targetHeight = Mathf.RoundToInt(((float)targetWidth / (float)Screen.width) * Screen.height);
		GetComponent<Camera>().orthographicSize = targetHeight / pixelsToUnits / 2;
	}
}
