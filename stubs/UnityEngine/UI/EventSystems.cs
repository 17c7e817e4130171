// Stand-in for the Unity engine's UnityEngine.EventSystems (EventSystem, pointer handler interfaces,
// PointerEventData): not the engine. Each frame an EventSystem finds the topmost object under the
// pointer (the Rewired stand-in's mouse) among those with pointer handlers, and sends them pointer
// enter/exit, down, up and click from the mouse's left button. Nothing finer (no drag, scroll or
// selection).
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IPointerEnterHandler : IEventSystemHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler : IEventSystemHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public class PointerEventData
    {
    }

    public class EventSystem : MonoBehaviour
    {
        GameObject hovered;
        GameObject pressed;
        bool wasDown;

        void Update()
        {
            Rewired.Mouse mouse = Rewired.ReInput.controllers.Mouse;
            PointerEventData data = new PointerEventData();
            GameObject target = Topmost(mouse.screenPosition);
            if (target != hovered)
            {
                if (hovered != null) Send<IPointerExitHandler>(hovered, h => h.OnPointerExit(data));
                hovered = target;
                if (target != null) Send<IPointerEnterHandler>(target, h => h.OnPointerEnter(data));
            }

            bool down = mouse.leftButton;
            if (down && !wasDown && target != null)
            {
                pressed = target;
                Send<IPointerDownHandler>(target, h => h.OnPointerDown(data));
            }
            else if (!down && wasDown && pressed != null)
            {
                // The click goes to the object pressed when the button comes up over it.
                GameObject released = pressed;
                pressed = null;
                Send<IPointerUpHandler>(released, h => h.OnPointerUp(data));
                if (released == target) Send<IPointerClickHandler>(released, h => h.OnPointerClick(data));
            }
            wasDown = down;
        }

        static void Send<T>(GameObject go, System.Action<T> call) where T : class
        {
            foreach (Component c in go.GetComponents<Component>())
                if (c is T handler && c is Behaviour b && b.isActiveAndEnabled) call(handler);
        }

        // The nearest object with a pointer handler under the point, seen through its canvas's camera
        // (or the main camera): a RectTransform whose rect on screen holds the point, or a collider
        // whose bounds the camera's ray through the point meets. At the same depth a child, drawn
        // over its parent, is on top.
        static GameObject Topmost(Vector2 point)
        {
            GameObject best = null;
            float bestDepth = float.PositiveInfinity;
            HashSet<GameObject> seen = new HashSet<GameObject>();
            foreach (MonoBehaviour b in FindAllLive<MonoBehaviour>())
            {
                if (!(b is IPointerEnterHandler || b is IPointerExitHandler || b is IPointerDownHandler || b is IPointerUpHandler || b is IPointerClickHandler)) continue;
                if (!b.isActiveAndEnabled || !seen.Add(b.gameObject)) continue;
                GameObject go = b.gameObject;
                Canvas canvas = go.GetComponentInParent<Canvas>();
                Camera camera = canvas != null && canvas.worldCamera != null ? canvas.worldCamera : Camera.main;
                if (camera == null) continue;
                float depth;
                Collider collider = go.GetComponent<Collider>();
                if (collider != null && collider.enabled) depth = RayDepth(camera, point, collider.bounds);
                else if (go.transform is RectTransform rect) depth = RectDepth(camera, point, rect);
                else continue;
                if (float.IsInfinity(depth)) continue;
                if (depth < bestDepth - 1e-4f || (depth < bestDepth + 1e-4f && best != null && go.transform.IsChildOf(best.transform)))
                {
                    best = go;
                    bestDepth = depth;
                }
            }
            return best;
        }

        // Depth in front of the camera where its ray through the point enters the box, or infinity.
        static float RayDepth(Camera camera, Vector2 point, Bounds box)
        {
            Ray ray = camera.ScreenPointToRay(new Vector3(point.x, point.y, 0f));
            float near = 0f, far = float.PositiveInfinity;
            Vector3 o = ray.origin, d = ray.direction, min = box.min, max = box.max;
            float[,] slabs = { { o.x, d.x, min.x, max.x }, { o.y, d.y, min.y, max.y }, { o.z, d.z, min.z, max.z } };
            for (int axis = 0; axis < 3; axis++)
            {
                float origin = slabs[axis, 0], direction = slabs[axis, 1], low = slabs[axis, 2], high = slabs[axis, 3];
                if (Mathf.Abs(direction) < 1e-8f)
                {
                    if (origin < low || origin > high) return float.PositiveInfinity;
                    continue;
                }
                float t1 = (low - origin) / direction, t2 = (high - origin) / direction;
                near = Mathf.Max(near, Mathf.Min(t1, t2));
                far = Mathf.Min(far, Mathf.Max(t1, t2));
                if (near > far) return float.PositiveInfinity;
            }
            return camera.WorldToViewportPoint(ray.GetPoint(near)).z;
        }

        // Depth of the rect's centre when its corners, projected to the screen, surround the point; or infinity.
        static float RectDepth(Camera camera, Vector2 point, RectTransform rect)
        {
            Rect r = rect.rect;
            float xMin = float.PositiveInfinity, yMin = float.PositiveInfinity, xMax = float.NegativeInfinity, yMax = float.NegativeInfinity;
            for (int i = 0; i < 4; i++)
            {
                Vector3 corner = rect.TransformPoint(new Vector3(r.x + (i % 2) * r.width, r.y + (i / 2) * r.height, 0f));
                Vector3 v = camera.WorldToViewportPoint(corner);
                if (v.z <= 0f) return float.PositiveInfinity;
                xMin = Mathf.Min(xMin, v.x * camera.pixelWidth);
                xMax = Mathf.Max(xMax, v.x * camera.pixelWidth);
                yMin = Mathf.Min(yMin, v.y * camera.pixelHeight);
                yMax = Mathf.Max(yMax, v.y * camera.pixelHeight);
            }
            if (point.x < xMin || point.x > xMax || point.y < yMin || point.y > yMax) return float.PositiveInfinity;
            return camera.WorldToViewportPoint(rect.TransformPoint(new Vector3(r.x + r.width / 2f, r.y + r.height / 2f, 0f))).z;
        }
    }
}
