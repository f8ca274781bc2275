// Stand-in for UnityEngine.Camera (engine stand-in; no Unity here): settings held as set, nothing rendered; the world/viewport/screen conversions are real perspective maths from the transform.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum CameraClearFlags
    {
        Skybox = 1,
        SolidColor = 2,
        Depth = 3,
        Nothing = 4
    }

    public sealed class Camera : Behaviour
    {
        static readonly List<Camera> all = new List<Camera>();

        public Camera()
        {
            lock (all)
            {
                all.Add(this);
            }
        }

        // The first enabled camera on an active object tagged "MainCamera".
        public static Camera main
        {
            get
            {
                lock (all)
                {
                    all.RemoveAll(c => c.destroyed);
                    foreach (Camera c in all)
                    {
                        GameObject go = c.gameObjectValue;
                        if (c.enabled && go != null && !go.isAsset && go.CompareTag("MainCamera") && go.activeInHierarchy)
                        {
                            return c;
                        }
                    }
                }
                return null;
            }
        }

        public float depth { get; set; }
        public float fieldOfView { get; set; } = 60f;
        public float orthographicSize { get; set; } = 5f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public int cullingMask { get; set; } = -1;
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Color backgroundColor { get; set; } = new Color(0.19215687f, 0.3019608f, 0.4745098f, 0f);
        public bool useOcclusionCulling { get; set; } = true;
        public RenderTexture targetTexture { get; set; }
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

        // Nothing is drawn here.
        public void Render()
        {
        }

        public bool RenderToCubemap(RenderTexture cubemap, int faceMask)
        {
            return true;
        }

        // x, y across the camera's view (0..1), z the distance in front of the camera.
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float halfHeight = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * local.z;
            float halfWidth = halfHeight * Aspect();
            return new Vector3(0.5f + 0.5f * local.x / halfWidth, 0.5f + 0.5f * local.y / halfHeight, local.z);
        }

        // Screen pixels (x, y) and a distance z in front of the camera, to a world point.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector2 target = TargetSize();
            Rect r = rect;
            float vx = (position.x / target.x - r.x) / r.width;
            float vy = (position.y / target.y - r.y) / r.height;
            float halfHeight = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * position.z;
            float halfWidth = halfHeight * Aspect();
            Vector3 local = new Vector3((vx - 0.5f) * 2f * halfWidth, (vy - 0.5f) * 2f * halfHeight, position.z);
            return transform.position + transform.rotation * local;
        }

        float Aspect()
        {
            Vector2 target = TargetSize();
            Rect r = rect;
            float h = target.y * r.height;
            return h > 0f ? target.x * r.width / h : 1f;
        }

        // The render target's size: the target texture, else the screen.
        Vector2 TargetSize()
        {
            if (targetTexture != null && targetTexture.width > 0 && targetTexture.height > 0)
            {
                return new Vector2(targetTexture.width, targetTexture.height);
            }
            return new Vector2(Screen.width, Screen.height);
        }
    }
}
