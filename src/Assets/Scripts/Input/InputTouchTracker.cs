/*
 * Tracks one pointer per frame inside a screen rectangle. It follows mouse button 0 in WebGL or
 * the editor, and the touch at index id on Android and iOS. Each Update sets phase and derives
 * delta and velocities from the previous call's currentPosition, so it needs one call per frame.
 * On other platforms nothing changes.
 */
using UnityEngine;

public class InputTouchTracker
{
	public enum Phase
	{
		None,
		Start,
		Move,
		End
	}

	public InputTouchTracker.Phase	phase;

	/// <summary>
	/// Index into Input.touches, not a touch fingerId. When fewer touches exist, the phase goes to
	/// None.
	/// </summary>
	public int	id;

	/// <summary>
	/// posVelocity is in pixels per second and screenVelocity is in screen widths per second. A
	/// 64-pixel move over 0.016 s on a 1280-wide screen gives posVelocity 4000 and screenVelocity
	/// 3.125.
	/// </summary>
	public Vector2 startPosition,
		currentPosition,
		deltaPosition,
		screenVelocity,
		posVelocity;

	private Rect inputRectDefault;

	public InputTouchTracker(int multiTouchID)
	{
		phase = Phase.End;
		startPosition = Vector2.zero;
		currentPosition = Vector2.zero;
		deltaPosition = Vector2.zero;
		screenVelocity = Vector2.zero;
		posVelocity = Vector2.zero;
		// Width and height are replaced by the current screen size on each parameterless Update.
		inputRectDefault = new Rect(0, 0, 1280, 720);
		id = multiTouchID;
	}
	
	public void Update()
	{
		inputRectDefault.width = Screen.width;
		inputRectDefault.height = Screen.height;
		Update(inputRectDefault);
	}
	
	public void Update(Rect rect)
	{
		if (Application.platform == RuntimePlatform.WebGLPlayer || Application.isEditor)
		{
			// Leaving the rectangle sets None without updating positions, even during a drag, so a
			// release outside it never reports End.
			if (rect.Contains(Input.mousePosition))
			{
				// Down is tested before Up, so a press and release in the same frame reports
				// Start.
				if (Input.GetMouseButtonDown(0))
				{
					phase = Phase.Start;
					currentPosition = startPosition = Input.mousePosition;
					deltaPosition = Vector2.zero;
					screenVelocity = Vector2.zero;
					posVelocity = Vector2.zero;
				}
				else if (Input.GetMouseButtonUp(0))
				{
					phase = Phase.End;
					Vector2 Position = Input.mousePosition;
					deltaPosition = Position - currentPosition;
					posVelocity = deltaPosition / Time.unscaledDeltaTime;
					screenVelocity = deltaPosition / Screen.width / Time.unscaledDeltaTime;
					currentPosition = Position;
				}
				else if (Input.GetMouseButton(0))
				{
					phase = Phase.Move;
					Vector2 Position = Input.mousePosition;
					deltaPosition = Position - currentPosition;
					posVelocity = deltaPosition / Time.unscaledDeltaTime;
					screenVelocity = deltaPosition / Screen.width / Time.unscaledDeltaTime;
					currentPosition = Position;
				}
				else
				{
					phase = Phase.None;
				}
			}
			else
			{
				phase = Phase.None;
			}
		}
		else if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
		{
			if (Input.touches.Length > id)
			{
				if (rect.Contains(Input.touches[id].position))
				{
					if (Input.touches[id].phase == TouchPhase.Began)
					{
						phase = Phase.Start;
						currentPosition = startPosition = Input.touches[id].position;
						deltaPosition = Vector2.zero;
						screenVelocity = Vector2.zero;
						posVelocity = Vector2.zero;
					}
					else if
						(
							Input.touches[id].phase == TouchPhase.Ended ||
							Input.touches[id].phase == TouchPhase.Canceled
							)
					{
						// Canceled is reported the same way as Ended.
						phase = Phase.End;
						deltaPosition = Input.touches[id].position - currentPosition;
						posVelocity = deltaPosition / Time.unscaledDeltaTime;
						screenVelocity = deltaPosition / Screen.width / Time.unscaledDeltaTime;
						currentPosition = Input.touches[id].position;
					}
					else if
						(
							Input.touches[id].phase == TouchPhase.Moved ||
							Input.touches[id].phase == TouchPhase.Stationary
							)
					{
						// Stationary touches also land here, giving zero delta and zero
						// velocities.
						phase = Phase.Move;
						deltaPosition = Input.touches[id].position - currentPosition;
						posVelocity = deltaPosition / Time.unscaledDeltaTime;
						screenVelocity = deltaPosition / Screen.width / Time.unscaledDeltaTime;
						currentPosition = Input.touches[id].position;
					}
					else
					{
						phase = Phase.None;
					}
				}
				else
				{
					phase = Phase.None;
				}
			}
			else
			{
				phase = Phase.None;
			}
		}
	}
}
