// Stand-in for UnityEngine.RectTransform (engine stand-in; no Unity here): a Transform with a size, anchored at the parent's pivot, pivot at its centre.
namespace UnityEngine
{
    // anchoredPosition is localPosition here, and the rect's size is sizeDelta.
    public class RectTransform : Transform
    {
        public enum Axis
        {
            Horizontal = 0,
            Vertical = 1
        }

        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);

        public Vector2 anchoredPosition
        {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        public Vector3 anchoredPosition3D
        {
            get { return localPosition; }
            set { localPosition = value; }
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            Vector2 s = sizeDelta;
            s[(int)axis] = size;
            sizeDelta = s;
        }

        // Bottom-left, top-left, top-right, bottom-right, in world space.
        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            if (fourCornersArray == null || fourCornersArray.Length < 4)
            {
                Debug.LogError("Calling GetWorldCorners with an array that is null or has less than 4 elements.");
                return;
            }
            float w = sizeDelta.x * 0.5f, h = sizeDelta.y * 0.5f;
            fourCornersArray[0] = TransformPoint(new Vector3(-w, -h, 0f));
            fourCornersArray[1] = TransformPoint(new Vector3(-w, h, 0f));
            fourCornersArray[2] = TransformPoint(new Vector3(w, h, 0f));
            fourCornersArray[3] = TransformPoint(new Vector3(w, -h, 0f));
        }
    }
}
