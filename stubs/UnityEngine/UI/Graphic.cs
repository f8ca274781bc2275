// Stand-in for UnityEngine.UI's graphics (engine stand-in; no Unity here): Graphic, Image, RawImage and Text hold what is set; nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    [RequireComponent(typeof(CanvasRenderer))]
    public abstract class Graphic : UIBehaviour
    {
        static Material defaultMaterial;
        Material materialValue;

        public Color color { get; set; } = Color.white;

        public bool raycastTarget { get; set; } = true;

        // As in Unity, a graphic with no material of its own reads the shared default UI material.
        public Material material
        {
            get
            {
                if (materialValue != null)
                {
                    return materialValue;
                }
                if (defaultMaterial == null)
                {
                    defaultMaterial = new Material();
                    defaultMaterial.name = "Default UI Material";
                }
                return defaultMaterial;
            }
            set { materialValue = value; }
        }

        public RectTransform rectTransform
        {
            get
            {
                RectTransform rt = GetComponent<RectTransform>();
                return rt != null ? rt : gameObject.AddComponent<RectTransform>();
            }
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        float fillAmountValue = 1f;

        public Sprite sprite { get; set; }

        public float fillAmount
        {
            get { return fillAmountValue; }
            set { fillAmountValue = Mathf.Clamp01(value); }
        }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
    }

    public class Text : MaskableGraphic
    {
        string textValue = "";

        public string text
        {
            get { return textValue; }
            set { textValue = value ?? ""; }
        }

        public int fontSize { get; set; } = 14;

        // No font is measured here: half the font size for each character.
        public float preferredWidth
        {
            get { return textValue.Length * fontSize * 0.5f; }
        }
    }
}
