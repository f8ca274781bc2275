/*
 * Holds one mission node's ID, rect, icon images, highlight effect, button and a hidden state
 * value.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMissionNode : MonoBehaviour
{
    public int ID = -1;
    public RectTransform rect;

    public Image iconNew;
    public Image iconNode;
    public Image iconRank;
    public Image efxHilight;

    public UIButtonEvent button;

    [HideInInspector] public int nodeState = 20;
}
