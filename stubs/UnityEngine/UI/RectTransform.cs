// Stand-in for the Unity engine's UnityEngine.RectTransform: not the engine; keeps its layout values,
// lays out nothing. Its anchored position is its local position measured from its anchors' reference
// point in the parent's rect.
namespace UnityEngine
{
    public class RectTransform : Transform
    {
        private Vector2 _anchorMin = new Vector2(0.5f, 0.5f);
        private Vector2 _anchorMax = new Vector2(0.5f, 0.5f);
        private Vector2 _sizeDelta = new Vector2(100f, 100f);
        private Vector2 _pivot = new Vector2(0.5f, 0.5f);

        public Vector2 anchoredPosition
        {
            get { Vector2 r = AnchorReference(); return new Vector2(localPosition.x - r.x, localPosition.y - r.y); }
            set { Vector2 r = AnchorReference(); localPosition = new Vector3(r.x + value.x, r.y + value.y, localPosition.z); }
        }

        // The point in the parent's rect that the pivot is anchored to: the anchors blended by the pivot.
        Vector2 AnchorReference()
        {
            RectTransform parentRect = parent as RectTransform;
            if (parentRect == null) return Vector2.zero;
            Rect p = parentRect.rect;
            return new Vector2(p.x + p.width * Mathf.Lerp(_anchorMin.x, _anchorMax.x, _pivot.x),
                p.y + p.height * Mathf.Lerp(_anchorMin.y, _anchorMax.y, _pivot.y));
        }

        public Vector2 anchorMin
        {
            get { return _anchorMin; }
            set { _anchorMin = value; }
        }

        public Vector2 anchorMax
        {
            get { return _anchorMax; }
            set { _anchorMax = value; }
        }

        public Vector2 sizeDelta
        {
            get { return _sizeDelta; }
            set { _sizeDelta = value; }
        }

        public Vector2 pivot
        {
            get { return _pivot; }
            set { _pivot = value; }
        }

        // Size is sizeDelta plus the anchors' share of the parent rect (when the parent is a
        // RectTransform); the rect is placed around the pivot.
        public Rect rect
        {
            get
            {
                Vector2 size = _sizeDelta;
                RectTransform parentRect = parent as RectTransform;
                if (parentRect != null)
                {
                    Rect p = parentRect.rect;
                    size.x += p.width * (_anchorMax.x - _anchorMin.x);
                    size.y += p.height * (_anchorMax.y - _anchorMin.y);
                }
                return new Rect(-_pivot.x * size.x, -_pivot.y * size.y, size.x, size.y);
            }
        }
    }
}
