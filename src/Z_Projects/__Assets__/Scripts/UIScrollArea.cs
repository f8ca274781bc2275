/*
 * Drags a content rectangle inside a view rectangle by touch, lets it coast with decaying velocity
 * after release, keeps a vertical scrollbar in step, and shows or hides listed elements by whether
 * they overlap the view. A coroutine refreshes the view's world bounds every 0.2 seconds of real
 * time. Update passes those bounds to the touch tracker, then moves the content. After each move
 * it reruns the overlap check, and it updates the scrollbar every frame it runs.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class UIScrollArea : MonoBehaviour
{
    public RectTransform viewRect;
    public RectTransform contentRect;
    public bool horizontalScroll = true;
    public bool verticalScroll = true;
    public Scrollbar scrollbar;

    InputTouchTracker scrollInputTracker = new InputTouchTracker(0);
    Vector2 scrollInput_Velocity;
    Vector2 scrollInput_Damping;
    /// <summary>
    /// True while the content is coasting after a release; cleared by a new touch, a drag,
    /// disabling, or when velocity drops below 0.01 on both axes.
    /// </summary>
    bool scrollInput_Blending;

    Vector2 rectPosition = Vector2.zero;

    /// <summary>
    /// Filled in GetWorldCorners order (bottom-left, top-left, top-right, bottom-right);
    /// checkElementRect reads these as last cached, not live.
    /// </summary>
    Vector3[] viewRectWorldCorner = new Vector3[4];
    Rect viewRectWorld = new Rect(0, 0, 1, 1);
    float updateTimeFlag;

    Vector3[] elementWorldCorners = new Vector3[4];
    public RectTransform[] elementRects = new RectTransform[0];

    void OnEnable()
    {
        // Stopping first keeps re-enabling from starting a second refresh loop, since disabling
        // only the component does not end its coroutine.
        StopAllCoroutines();
        StartCoroutine(updateWorldCorner());
    }

    void OnDisable()
    {
        scrollInput_Blending = false;
    }

    /// <summary>
    /// Caches the view's world bounds and reruns the overlap check, then waits in end-of-frame
    /// steps until 0.2 real seconds pass, so timeScale does not slow the refresh.
    /// </summary>
    IEnumerator updateWorldCorner()
    {
        while (true)
        {
            viewRect.GetWorldCorners(viewRectWorldCorner);
            viewRectWorld.x = viewRectWorldCorner[0].x;
            viewRectWorld.y = viewRectWorldCorner[0].y;
            viewRectWorld.width = viewRectWorldCorner[2].x - viewRectWorldCorner[0].x;
            viewRectWorld.height = viewRectWorldCorner[1].y - viewRectWorldCorner[0].y;
            checkElementRect();
            updateTimeFlag = Time.realtimeSinceStartup + 0.2f;

            while (Time.realtimeSinceStartup < updateTimeFlag)
            {
                yield return new WaitForEndOfFrame();
            }
        }
    }

    void Update()
    {
        // Input, coasting and the scrollbar update are all skipped while UIX.groupNotice is
        // enabled.
        if (UIX.groupNotice.enabled)
            return;

        scrollInputTracker.Update(viewRectWorld);

        if (scrollInputTracker.phase == InputTouchTracker.Phase.Start)
        {
            scrollInput_Blending = false;
        }
        else if (scrollInputTracker.phase == InputTouchTracker.Phase.Move)
        {
            if (horizontalScroll)
            {
                // The screen-pixel drag is scaled to a 1280-wide reference; on a 1920-wide screen
                // a 30 px drag moves the content 20 units.
                rectPosition.x = contentRect.anchoredPosition.x + scrollInputTracker.deltaPosition.x * (1280f / Screen.width);
                // Content can move left by at most its excess width: content 2000 and view 1280
                // give a range of -720 to 0, and narrower content is held at 0.
                rectPosition.x = Mathf.Clamp(rectPosition.x, -Mathf.Clamp(contentRect.sizeDelta.x - viewRect.sizeDelta.x, 0, Mathf.Infinity), 0);
            }
            else
            {
                rectPosition.x = 0;
            }

            if (verticalScroll)
            {
                // Vertical drag uses a 720-high reference, and its range runs upward from 0 to the
                // excess height.
                rectPosition.y = contentRect.anchoredPosition.y + scrollInputTracker.deltaPosition.y * (720f / Screen.height);
                rectPosition.y = Mathf.Clamp(rectPosition.y, 0, Mathf.Clamp(contentRect.sizeDelta.y - viewRect.sizeDelta.y, 0, Mathf.Infinity));
            }
            else
            {
                rectPosition.y = 0;
            }

            contentRect.anchoredPosition = rectPosition;

            scrollInput_Blending = false;
            checkElementRect();
        }
        else if (scrollInputTracker.phase == InputTouchTracker.Phase.End)
        {
            if (horizontalScroll)
            {
                // The tracker's release velocity seeds the coasting phase below.
                scrollInput_Velocity.x = scrollInputTracker.posVelocity.x;
                scrollInput_Damping.x = scrollInput_Velocity.x;
            }
            else
            {
                scrollInput_Velocity.x = 0;
                scrollInput_Damping.x = 0;
            }

            if (verticalScroll)
            {
                scrollInput_Velocity.y = scrollInputTracker.posVelocity.y;
                scrollInput_Damping.y = scrollInput_Velocity.y;
            }
            else
            {
                scrollInput_Velocity.y = 0;
                scrollInput_Damping.y = 0;
            }

            scrollInput_Blending = true;

            checkElementRect();
        }

        if (scrollInput_Blending)
        {
            if (horizontalScroll)
            {
                rectPosition.x = contentRect.anchoredPosition.x + scrollInput_Velocity.x * Time.unscaledDeltaTime;
                rectPosition.x = Mathf.Clamp(rectPosition.x, -Mathf.Clamp(contentRect.sizeDelta.x - viewRect.sizeDelta.x, 0, Mathf.Infinity), 0);
                // Each frame multiplies velocity by (d-1)/d with d = 800 times the frame time; at
                // 60 fps d is about 13.3, so about 92.5% of the velocity is kept per frame.
                float dampingX = 800 * Time.unscaledDeltaTime;
                scrollInput_Velocity.x = scrollInput_Velocity.x * (dampingX - 1) / dampingX;
            }

            if (verticalScroll)
            {
                rectPosition.y = contentRect.anchoredPosition.y + scrollInput_Velocity.y * Time.unscaledDeltaTime;
                rectPosition.y = Mathf.Clamp(rectPosition.y, 0, Mathf.Clamp(contentRect.sizeDelta.y - viewRect.sizeDelta.y, 0, Mathf.Infinity));
                float dampingY = 800 * Time.unscaledDeltaTime;
                scrollInput_Velocity.y = scrollInput_Velocity.y * (dampingY - 1) / dampingY;
            }

            contentRect.anchoredPosition = rectPosition;

            if (Mathf.Abs(scrollInput_Velocity.x) < 0.01f && Mathf.Abs(scrollInput_Velocity.y) < 0.01f)
            {
                scrollInput_Blending = false;
            }

            checkElementRect();
        }

        updateScrollbar();
    }

    /// <summary>
    /// Shows the scrollbar only when the content is taller than the view, which also keeps the
    /// value division away from zero. Example: view 720, content 1440 and y 360 give size 0.5 and
    /// value 0.5.
    /// </summary>
    public void updateScrollbar()
    {
        if (scrollbar != null)
        {
            Vector2 contentSize = contentRect.sizeDelta;
            if (contentSize.y <= viewRect.sizeDelta.y)
            {
                if (scrollbar.gameObject.activeSelf)
                {
                    scrollbar.gameObject.SetActive(false);
                }
            }
            else
            {
                scrollbar.size = Mathf.Clamp01(viewRect.sizeDelta.y / contentRect.sizeDelta.y);
                scrollbar.value = Mathf.Clamp01(contentRect.anchoredPosition.y / (contentRect.sizeDelta.y - viewRect.sizeDelta.y));
                if (!scrollbar.gameObject.activeSelf)
                {
                    scrollbar.gameObject.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Hides an active element once it lies wholly outside the view, and shows an inactive one once
    /// it touches or overlaps the view; edges that only meet count as overlap.
    /// </summary>
    void checkElementRect()
    {
        for (var i = 0; i < elementRects.Length; i++)
        {
            elementRects[i].GetWorldCorners(elementWorldCorners);

            if (elementRects[i].gameObject.activeSelf)
            {
                if (elementWorldCorners[0].x > viewRectWorldCorner[3].x
                    || elementWorldCorners[3].x < viewRectWorldCorner[0].x
                    || elementWorldCorners[0].y > viewRectWorldCorner[1].y
                    || elementWorldCorners[1].y < viewRectWorldCorner[0].y
                    )
                {
                    elementRects[i].gameObject.SetActive(false);
                }
            }
            else
            {
                if (elementWorldCorners[0].x <= viewRectWorldCorner[3].x
                    && elementWorldCorners[3].x >= viewRectWorldCorner[0].x
                    && elementWorldCorners[0].y <= viewRectWorldCorner[1].y
                    && elementWorldCorners[1].y >= viewRectWorldCorner[0].y
                    )
                {
                    elementRects[i].gameObject.SetActive(true);
                }
            }
        }
    }
}
