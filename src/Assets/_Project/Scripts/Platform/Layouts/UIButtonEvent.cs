/*
 * Turns pointer presses on a UI Image into persistent and runtime events, with optional real-time
 * delays and a press animation. OnPointerDown fires down events, either at once or through a delay
 * coroutine, sets pressing, shifts the image down and may play a sound. While pressing, Update
 * raises hold events each frame. OnPointerUp cancels a pending down delay, fires up events when
 * the release qualifies, and starts a coroutine that eases the image back up and fades its color.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UIButtonEvent : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
	public bool animatePressButton = true;
	public bool worldSpace;
	public bool animateImageColor;
	public Color animateColorStart = Color.white;
	public Color animateColorEnd = Color.white;
	public float animateSpeed = 14.0f;
	/// <summary>
	/// Only x is read by the animation: 1 means fully pressed and 0 means at rest.
	/// </summary>
	Vector2 animatePressFade = Vector2.zero;	// x, y
	bool pressing;

	// pointer down
	public UnityEvent pointerDownEvent = new UnityEvent();
	public float pointerDownEventDelay = 0.0f;
	float pointerDownEventDelayEndTime = 0.0f;

	// pointer hold
	public UnityEvent pointerHoldEvent = new UnityEvent();

	// pointer up
	public UnityEvent pointerUpEvent = new UnityEvent();
	public float pointerUpEventDelay = 0.0f;
	float pointerUpEventDelayEndTime = 0.0f;
	public bool pointerUpRequireStationary;

	public class RuntimeEvent : UnityEvent<object> {};
	public UISound.Clips sound;

	RectTransform rect;
	float rectY;
	float pressMagnitudeY = 10.0f;
	Vector2 rectPos = Vector2.zero;
	Image image;
	Vector2 startPos = Vector2.zero;
	float LastFrameTime;

	bool checkHoldEvent;

	void Start ()
	{
		// Hold events fire only when listeners were set up in the inspector, so listeners added
		// solely to _pointerHoldEvent at runtime are never reached.
		checkHoldEvent = pointerHoldEvent.GetPersistentEventCount() > 0;

		rect = GetComponent<Image>().rectTransform;
		rectPos = rect.anchoredPosition;
		rectY = rect.anchoredPosition.y;

		if(animateImageColor)
		{
			image = GetComponent<Image>();
		}

		// The press offset is 0.1 for world-space canvases and 10 for screen-space ones, because
		// world-space units are much larger.
		pressMagnitudeY = (worldSpace) ? 0.1f : 10.0f;
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		startPos = eventData.position;

		if(pointerDownEventDelay == 0.0f)
		{
			pointerDownEvent.Invoke();
			_pointerDownEvent.Invoke(value);
			pressing = true;
		}
		else
		{
			pointerDownEventDelayEndTime = Time.realtimeSinceStartup + pointerDownEventDelay;
			// The coroutine is started by name so that OnPointerUp can stop it by name if the
			// pointer is released before the delay ends.
			StartCoroutine("OnPointerDownDelay", eventData);
		}

		if(animatePressButton)
		{
			rectPos.y = rectY - pressMagnitudeY;
			rect.anchoredPosition = rectPos;
		}

		if(animatePressButton)
		{
			animatePressFade = Vector2.zero;
		}

		// When a stationary release is required, the sound is played on pointer up instead.
		if(sound != UISound.Clips.None && !pointerUpRequireStationary)
		{
			UISound.Play(sound);
		}
	}

	IEnumerator OnPointerDownDelay(PointerEventData eventData)
	{
		while(Time.realtimeSinceStartup < pointerDownEventDelayEndTime)
		{
			yield return new WaitForEndOfFrame();
		}

		pointerDownEvent.Invoke();
		_pointerDownEvent.Invoke(value);
		pressing = true;
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		StopCoroutine("OnPointerDownDelay");

		// When stationary is required, a release counts only if the pointer moved at most
		// pixelDragThreshold from where it went down. For example, with a threshold of 10 and a
		// move of 12 px, the else branch runs and no up event fires.
		if(!pointerUpRequireStationary ||
			  (pointerUpRequireStationary &&
				  Vector2.Distance(startPos, eventData.position) <=
				  EventSystem.current.pixelDragThreshold))
		{
			if(pointerUpEventDelay == 0.0f)
			{
				pointerUpEvent.Invoke();
				_pointerUpEvent.Invoke(value);
				pressing = false;
			}
			else
			{
				pointerUpEventDelayEndTime = Time.realtimeSinceStartup + pointerUpEventDelay;
				StartCoroutine(OnPointerUpDelay(eventData));
			}

			if(sound != UISound.Clips.None && pointerUpRequireStationary)
			{
				UISound.Play(sound);
			}

			if(animatePressButton || animateImageColor)
			{
				StopCoroutine("animatePressButtonProcess");
				StartCoroutine(animatePressButtonProcess());
			}
		}
		else
		{
			// A drag-release clears pressing without firing any up events.
			pressing = false;

			if(animatePressButton)
			{
				StopCoroutine("animatePressButtonProcess");
				StartCoroutine(animatePressButtonProcess());
			}
		}
	}

	IEnumerator OnPointerUpDelay(PointerEventData eventData)
	{
		while(Time.realtimeSinceStartup < pointerUpEventDelayEndTime)
		{
			yield return new WaitForEndOfFrame();
		}

		pointerUpEvent.Invoke();
		_pointerUpEvent.Invoke(value);
		pressing = false;
	}

	IEnumerator animatePressButtonProcess()
	{
		animatePressFade.x = 1.0f;
		animatePressFade.y = 0.0f;

		if(animatePressButton)
		{
			rectPos.y = rectY - pressMagnitudeY;
			rect.anchoredPosition = rectPos;
		}

		if(animateImageColor)
		{
			image.color = animateColorStart;
		}

		LastFrameTime = 0.0f;

		while(true)
		{
			// On the first pass this only records a timestamp, so the first time step is measured
			// between two frames rather than from zero.
			if(LastFrameTime > 0.0f)
			{
				animatePressFade = MathX.Fade01(animatePressFade, animateSpeed, Time.realtimeSinceStartup - LastFrameTime);

				if(animatePressButton)
				{
					// For example, with rectY 0, pressMagnitudeY 10 and x 0.5, the image sits at y
					// -5.
					rectPos.y = MathX.Lerp(rectY, rectY - pressMagnitudeY, animatePressFade.x);
					rect.anchoredPosition = rectPos;
				}

				if(animateImageColor)
				{
					image.color = ColorX.Lerp(animateColorEnd, animateColorStart, animatePressFade.x);
				}

				// The loop exits once the fade reaches zero, leaving the image at its rest
				// position.
				if(animatePressFade.x <= 0.0f) { break; }
			}

			LastFrameTime = Time.realtimeSinceStartup;
			yield return new WaitForEndOfFrame();
		}
	}

	void Update()
	{
		if(checkHoldEvent && pressing)
		{
			pointerHoldEvent.Invoke();
			_pointerHoldEvent.Invoke(value);
		}
	}

	/// <summary>
	/// This object is passed to every runtime event.
	/// </summary>
	public object value = 0;
	public RuntimeEvent _pointerDownEvent = new RuntimeEvent();
	public RuntimeEvent _pointerHoldEvent = new RuntimeEvent();
	public RuntimeEvent _pointerUpEvent   = new RuntimeEvent();
}
