// Stand-in for UnityEngine's Canvas, CanvasGroup and CanvasRenderer (engine stand-in; no Unity here): they hold their values; nothing is drawn.
namespace UnityEngine
{
    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        public static void ForceUpdateCanvases()
        {
        }
    }

    // Unity puts every CanvasGroup on a UI object, so it brings a RectTransform here too.
    [RequireComponent(typeof(RectTransform))]
    public sealed class CanvasGroup : Behaviour
    {
        float alphaValue = 1f;

        public float alpha
        {
            get { return alphaValue; }
            set { alphaValue = Mathf.Clamp01(value); }
        }

        public bool interactable { get; set; } = true;
    }

    public sealed class CanvasRenderer : Component
    {
        float alphaValue = 1f;

        public void SetAlpha(float alpha)
        {
            alphaValue = alpha;
        }
    }
}
