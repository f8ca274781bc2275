/*
 * Shows a one-line text inside a mask and scrolls it when it is too wide. setText pads and
 * measures the text; if it is wider than the mask it triples the text and starts it at x = 140.
 * Update then moves it left until it passes minus the text width, then jumps back to 0.
 */
using UnityEngine;
using UnityEngine.UI;
public class UIAnimateTextSlide : MonoBehaviour {
	public Text targetText;
	public RectTransform textRect;
	public RectTransform maskRect;
	public float speed = 1f;
	Vector2 anchoredPositionTargetX= Vector2.zero, anchoredPositionApply= Vector2.zero;
	bool slideEnabled=false;
	public void setText(string newText)
	{
		
		anchoredPositionApply.y = textRect.anchoredPosition.y;
		// The eight trailing spaces separate the repeated copies while they scroll.
		newText = newText + "        ";
		targetText.text = newText;
		Canvas.ForceUpdateCanvases();
		textRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal,targetText.preferredWidth);
		// Sliding needs the text to exceed the mask width by more than 56 units; shorter text is
		// left still at x = 0.
		if(textRect.sizeDelta.x-56f > maskRect.sizeDelta.x)
		{	 
			targetText.text = newText + newText + newText;
			anchoredPositionTargetX.x = 140;
			// Stored as the lower limit; this width is measured before the text is tripled, so the
			// jump comes after one copy has scrolled past.
			anchoredPositionTargetX.y = -textRect.sizeDelta.x;
			anchoredPositionApply.x = anchoredPositionTargetX.x;
			textRect.anchoredPosition = anchoredPositionApply;
			slideEnabled = true;
		}
		else
		{
			
			anchoredPositionApply.x = 0;
			textRect.anchoredPosition = anchoredPositionApply;
			slideEnabled = false;
		}
		
	}
	
	public void Clear()
	{
		targetText.text = string.Empty;
	}
	void Update () {
		if(targetText.text != string.Empty && slideEnabled)
		{
			// Resets to 0, not to the starting 140, so later loops start with the text flush left.
			if(anchoredPositionApply.x < anchoredPositionTargetX.y)
			{
				anchoredPositionApply.x = 0;
			}
			else
				anchoredPositionApply.x -= Time.deltaTime*speed;
			textRect.anchoredPosition = anchoredPositionApply;
		}
			
	}
}
