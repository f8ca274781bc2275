/*
 * Shows one shared notice with a title, a message and up to three buttons, each tied to a named
 * callback. The static Open builds the notice from a prefab on first use and reuses it after that.
 * It fills in the texts and callbacks, moves the notice to the front and starts a coroutine that
 * shows the group after a short real-time delay. Update then drives the fade through
 * UIX.groupNotice and slides the panel into place. The first button press sends its callback and
 * hides the group.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class UINotice : MonoBehaviour
{
    public static UINotice main;
    public CanvasGroup group;

    public RectTransform panelTransform;

    public AnimationCurve groupFadeCurve;

    public Text textTitle;
    public Text textContent;

    bool selected;

    [HideInInspector]
    public Component callbackComponent;
    [HideInInspector]
    public string[] callbackMethods;
    [HideInInspector]
    public object[] callbackObjects;

    public Button[] button;
    public Text[] buttonText;

    /// <summary>
    /// nButtonFlags and nButtonLabels need at least three entries; the callback arrays need one
    /// entry for each button that can be pressed.
    /// </summary>
    public static void Open(Canvas canvas, string title, string content, Component nCallbackComponent, bool[] nButtonFlags, string[] nButtonLabels, string[] nCallbackMethods, object[] nCallbackObjects)
    {
        if (main == null)
        {
            GameObject go = Instantiate(Resources.Load<GameObject>("GUI/Prefabs/objUIGroup_Notice"));
            go.name = "Group - Notice";
            go.transform.SetParent(canvas.transform);
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;

            main = go.GetComponent<UINotice>();
        }

        UIX.groupNotice.initial(main.group, false);

        main.textTitle.text = title;
        main.textContent.text = content;
        // Reset so the reused notice accepts one new button press.
        main.selected = false;

        main.callbackComponent = nCallbackComponent;
        main.callbackMethods = nCallbackMethods;
        main.callbackObjects = nCallbackObjects;

        main.button[0].gameObject.SetActive(nButtonFlags[0]);
        main.button[1].gameObject.SetActive(nButtonFlags[1]);
        main.button[2].gameObject.SetActive(nButtonFlags[2]);

        main.buttonText[0].text = nButtonLabels[0];
        main.buttonText[1].text = nButtonLabels[1];
        main.buttonText[2].text = nButtonLabels[2];

        main.transform.SetAsLastSibling();
        
        main.StartCoroutine(main.Open());
    }

    float startTime;
    float TimeLastFrame = 0.0f;

    IEnumerator Open()
    {
        startTime = Time.realtimeSinceStartup;

        while (true)
        {
            yield return new WaitForEndOfFrame();

            if (Time.realtimeSinceStartup - startTime > 0.125f)
            {
                UIX.groupNotice.toggle(true);
                break;
            }
        }
    }

    void OnEnabled()
    {
        TimeLastFrame = 0.0f;
    }

    void Update()
    {
        // Skipped on the first frame, when no earlier timestamp exists, so the first delta is not
        // measured from zero.
        if (TimeLastFrame > 0.0f)
        {
            UIX.groupNotice.update(groupFadeCurve, 3.2f, Time.realtimeSinceStartup - TimeLastFrame);

            // Slides from half the panel's height below centre up to zero; with a height of 400
            // and a curve value of 0.5 it sits at -100.
            panelTransform.anchoredPosition = new Vector2(0.0f, Mathf.Lerp(-(panelTransform.sizeDelta.y * 0.5f), 0.0f, groupFadeCurve.Evaluate(UIX.groupNotice.fade.x)));
        }

        TimeLastFrame = Time.realtimeSinceStartup;
    }

    public void buttonEvent(int index)
    {
        if (!selected)
        {
            selected = true;

            // DontRequireReceiver means a missing method causes no error.
            callbackComponent.SendMessage(callbackMethods[index], callbackObjects[index], SendMessageOptions.DontRequireReceiver);

            UIX.groupNotice.toggle(false);
        }
    }
}
