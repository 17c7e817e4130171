// Stand-in for the Unity engine's camera (UnityEngine.Camera, CullingGroup ...): not the engine; draws nothing, but its projection maths is real.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

    [Flags]
    public enum DepthTextureMode { None = 0, Depth = 1, DepthNormals = 2, MotionVectors = 4 }

    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public int cullingMask { get; set; } = -1;
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
        public DepthTextureMode depthTextureMode { get; set; }
        public RenderTexture targetTexture { get; set; }

        // The first enabled camera tagged MainCamera, as the engine finds it.
        public static Camera main
        {
            get
            {
                foreach (Camera camera in FindAllLive<Camera>())
                    if (camera.enabled && camera.CompareTag("MainCamera")) return camera;
                return null;
            }
        }

        /// <summary>
        /// Unity's pixel size comes from the camera's viewport rect within its target. This stub
        /// has no rect, so the size is always the whole render texture or screen, for example 1920
        /// by 1080 on such a screen.
        /// </summary>
        public int pixelWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
        public int pixelHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }
        /// <summary>
        /// Unlike Unity's aspect, this one cannot be set. It always follows the pixel size
        /// (1920/1080 gives about 1.78) and falls back to 1 when the height is 0.
        /// </summary>
        public float aspect { get { return pixelHeight == 0 ? 1f : (float)pixelWidth / pixelHeight; } }

        public void CopyFrom(Camera other)
        {
            fieldOfView = other.fieldOfView;
            orthographic = other.orthographic;
            orthographicSize = other.orthographicSize;
            nearClipPlane = other.nearClipPlane;
            farClipPlane = other.farClipPlane;
            cullingMask = other.cullingMask;
            clearFlags = other.clearFlags;
            backgroundColor = other.backgroundColor;
            depthTextureMode = other.depthTextureMode;
            targetTexture = other.targetTexture;
            transform.position = other.transform.position;
            transform.rotation = other.transform.rotation;
            gameObject.layer = other.gameObject.layer;
        }

        public void Render() { }
        public void RenderWithShader(Shader shader, string replacementTag) { }

        // Half the height of the view at the given distance in front of the camera.
        float HalfHeightAt(float distance)
        {
            if (orthographic) return orthographicSize;
            return distance * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
        }

        // Viewport: (0,0) bottom left, (1,1) top right; z is the distance along the camera's forward axis.
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float halfHeight = HalfHeightAt(local.z);
            return new Vector3(
                0.5f + local.x / (2f * halfHeight * aspect),
                0.5f + local.y / (2f * halfHeight),
                local.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float halfHeight = HalfHeightAt(position.z);
            Vector3 local = new Vector3(
                (position.x - 0.5f) * 2f * halfHeight * aspect,
                (position.y - 0.5f) * 2f * halfHeight,
                position.z);
            return transform.position + transform.rotation * local;
        }

        // The ray starts on the near plane and runs away from the camera through the screen point.
        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 viewport = new Vector3(position.x / pixelWidth, position.y / pixelHeight, nearClipPlane);
            Vector3 origin = ViewportToWorldPoint(viewport);
            Vector3 direction = orthographic ? transform.rotation * Vector3.forward : origin - transform.position;
            return new Ray(origin, direction);
        }

        // Whether a sphere lies (at least partly) inside the view, checked by its centre widened by its radius.
        internal bool Sees(Vector3 position, float radius)
        {
            Vector3 v = WorldToViewportPoint(position);
            if (v.z < nearClipPlane - radius || v.z > farClipPlane + radius) return false;
            float halfHeight = HalfHeightAt(Mathf.Max(v.z, nearClipPlane));
            float marginY = halfHeight > 0f ? radius / (2f * halfHeight) : 0f;
            float marginX = marginY / aspect;
            return v.x >= -marginX && v.x <= 1f + marginX && v.y >= -marginY && v.y <= 1f + marginY;
        }

        internal static bool AnyCameraSees(Vector3 position, float radius)
        {
            foreach (Camera camera in FindAllLive<Camera>())
                if (camera.enabled && camera.Sees(position, radius)) return true;
            return false;
        }
    }

    public struct BoundingSphere
    {
        public Vector3 position;
        public float radius;

        public BoundingSphere(Vector3 pos, float rad)
        {
            position = pos;
            radius = rad;
        }
    }

    /// <summary>
    /// Unity's event also has wasVisible, hasBecomeInvisible and previousDistance. This stub's
    /// event carries only these four, so code reading the others will not compile against it.
    /// </summary>
    public struct CullingGroupEvent
    {
        public int index { get; internal set; }
        public bool isVisible { get; internal set; }
        public bool hasBecomeVisible { get; internal set; }
        public int currentDistance { get; internal set; }
    }

    // Keeps its spheres and distance bands; answers queries from their current positions, and once a
    // frame (after LateUpdate, when the cameras would render) tells onStateChanged of each sphere
    // whose visibility or distance band changed since the last frame. A sphere starts hidden in band 0.
    public class CullingGroup : IDisposable
    {
        public delegate void StateChanged(CullingGroupEvent sphere);

        static readonly List<CullingGroup> live = new List<CullingGroup>();
        bool[] wasVisible = new bool[0];
        int[] wasDistance = new int[0];

        public CullingGroup() { live.Add(this); }

        public Camera targetCamera { get; set; }
        public StateChanged onStateChanged { get; set; }

        BoundingSphere[] spheres = new BoundingSphere[0];
        int sphereCount;
        float[] distances = new float[0];
        Vector3 referencePoint;

        public void SetBoundingSpheres(BoundingSphere[] array) { spheres = array; }
        public void SetBoundingSphereCount(int count) { sphereCount = count; }
        public void SetBoundingDistances(float[] distances) { this.distances = distances; }
        public void SetDistanceReferencePoint(Vector3 point) { referencePoint = point; }

        int DistanceBand(BoundingSphere sphere)
        {
            float distance = Vector3.Distance(referencePoint, sphere.position) - sphere.radius;
            for (int i = 0; i < distances.Length; i++)
                if (distance <= distances[i]) return i;
            return distances.Length;
        }

        bool Visible(BoundingSphere sphere) => targetCamera != null && targetCamera.Sees(sphere.position, sphere.radius);

        public int QueryIndices(bool visible, int distanceIndex, int[] result, int firstIndex)
        {
            int found = 0;
            for (int i = firstIndex; i < sphereCount && i < spheres.Length && found < result.Length; i++)
            {
                BoundingSphere sphere = spheres[i];
                if (Visible(sphere) == visible && DistanceBand(sphere) == distanceIndex) result[found++] = i;
            }
            return found;
        }

        /// <summary>
        /// In Unity, changes are reported as the target camera culls. Here they arrive only when
        /// this is called, so none come between its calls.
        /// </summary>
        internal static void SendStateChanges()
        {
            foreach (CullingGroup group in live.ToArray()) group.SendChanges();
        }

        void SendChanges()
        {
            int count = Math.Min(sphereCount, spheres.Length);
            Array.Resize(ref wasVisible, count);
            Array.Resize(ref wasDistance, count);
            for (int i = 0; i < count; i++)
            {
                bool visible = Visible(spheres[i]);
                int distance = DistanceBand(spheres[i]);
                if (visible == wasVisible[i] && distance == wasDistance[i]) continue;
                CullingGroupEvent evt = new CullingGroupEvent { index = i, isVisible = visible, hasBecomeVisible = visible && !wasVisible[i], currentDistance = distance };
                wasVisible[i] = visible;
                wasDistance[i] = distance;
                onStateChanged?.Invoke(evt);
            }
        }

        public void Dispose()
        {
            live.Remove(this);
            spheres = new BoundingSphere[0];
            sphereCount = 0;
            targetCamera = null;
            onStateChanged = null;
        }
    }
}
