// Stand-in for the Unity engine (UnityEngine): camera, canvas, light, renderers, text mesh and art assets. Nothing is drawn; the components keep their state.
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        float mFieldOfView = 60f;
        float mOrthographicSize = 5f;
        Color mBackgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);

        // The first enabled camera on an active object tagged "MainCamera", or null.
        public static Camera main
        {
            get
            {
                Object[] cameras = FindObjectsOfType(typeof(Camera));
                for (int i = 0; i < cameras.Length; i++)
                {
                    Camera cam = (Camera)cameras[i];
                    if (cam.enabled && cam.gameObject.tag == "MainCamera")
                        return cam;
                }
                return null;
            }
        }

        public float fieldOfView { get { return mFieldOfView; } set { mFieldOfView = value; } }
        public float orthographicSize { get { return mOrthographicSize; } set { mOrthographicSize = value; } }
        public Color backgroundColor { get { return mBackgroundColor; } set { mBackgroundColor = value; } }

        float Aspect { get { return Screen.height > 0 ? (float)Screen.width / Screen.height : 1f; } }
        float TanHalfFov { get { return (float)Math.Tan(mFieldOfView * Mathf.Deg2Rad * 0.5f); } }

        // Perspective projection from the camera's position and rotation; z is the distance in front of the camera.
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float t = TanHalfFov;
            Vector3 local = new Vector3((position.x * 2f - 1f) * t * Aspect * position.z, (position.y * 2f - 1f) * t * position.z, position.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float t = TanHalfFov;
            float z = local.z;
            return new Vector3((local.x / (z * t * Aspect) + 1f) * 0.5f, (local.y / (z * t) + 1f) * 0.5f, z);
        }

        // A ray from the camera's position through the screen point (pixels, bottom-left origin).
        public Ray ScreenPointToRay(Vector3 position)
        {
            float t = TanHalfFov;
            float vx = position.x / Screen.width;
            float vy = position.y / Screen.height;
            Vector3 local = new Vector3((vx * 2f - 1f) * t * Aspect, (vy * 2f - 1f) * t, 1f);
            return new Ray(transform.position, transform.rotation * local);
        }
    }

    public class Canvas : Behaviour
    {
        public Camera worldCamera { get; set; }
    }

    public class CanvasGroup : Behaviour
    {
        float mAlpha = 1f;
        bool mBlocksRaycasts = true;

        public float alpha { get { return mAlpha; } set { mAlpha = value; } }
        public bool blocksRaycasts { get { return mBlocksRaycasts; } set { mBlocksRaycasts = value; } }
    }

    public class Light : Behaviour
    {
        Color mColor = Color.white;

        public Color color { get { return mColor; } set { mColor = value; } }
    }

    public static class RenderSettings
    {
        public static Color fogColor { get; set; }
    }

    public class Renderer : Component
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public class LineRenderer : Renderer
    {
        Vector3[] mPositions = new Vector3[0];

        public int positionCount
        {
            get { return mPositions.Length; }
            set { Array.Resize(ref mPositions, value); }
        }

        // Copies as many points as fit in positionCount.
        public void SetPositions(Vector3[] positions)
        {
            Array.Copy(positions, mPositions, Math.Min(positions.Length, mPositions.Length));
        }
    }

    public class TrailRenderer : Renderer
    {
        // No trail is drawn, so there is nothing to clear.
        public void Clear()
        {
        }
    }

    public class SpriteRenderer : Renderer
    {
    }

    public class TextMesh : Component
    {
        string mText = "";

        public string text { get { return mText; } set { mText = value; } }
    }

    public class Material : Object
    {
    }

    public class Texture : Object
    {
        public Texture()
        {
        }

        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Sprite : Object
    {
        public Sprite()
        {
        }
    }

    public class Event
    {
    }

    public static class RectTransformUtility
    {
        // For a screen-space canvas (world units are screen pixels): the point in the rectangle's local space.
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = rect.InverseTransformPoint(screenPoint);
            return true;
        }
    }
}
