// Stand-in for Unity's RectTransform: a Transform with anchors, pivot and size for UI; its rect and anchored position are computed from the parent's rect, no layout group runs.
namespace UnityEngine
{
    public class RectTransform : Transform
    {
        public enum Axis
        {
            Horizontal = 0,
            Vertical = 1
        }

        private Vector2 _anchorMin = new Vector2(0.5f, 0.5f);
        private Vector2 _anchorMax = new Vector2(0.5f, 0.5f);
        private Vector2 _pivot = new Vector2(0.5f, 0.5f);
        private Vector2 _sizeDelta = new Vector2(100f, 100f);

        // Changing anchors or pivot keeps the anchored position, so the rect moves, as in the engine.
        public Vector2 anchorMin
        {
            get { return _anchorMin; }
            set { Vector2 p = anchoredPosition; _anchorMin = value; anchoredPosition = p; }
        }

        public Vector2 anchorMax
        {
            get { return _anchorMax; }
            set { Vector2 p = anchoredPosition; _anchorMax = value; anchoredPosition = p; }
        }

        public Vector2 pivot
        {
            get { return _pivot; }
            set { Vector2 p = anchoredPosition; _pivot = value; anchoredPosition = p; }
        }

        // The pivot's position relative to the anchor reference point in the parent's rect.
        public Vector2 anchoredPosition
        {
            get
            {
                Vector3 local = localPosition;
                return new Vector2(local.x, local.y) - AnchorReference();
            }
            set
            {
                Vector2 r = AnchorReference();
                localPosition = new Vector3(r.x + value.x, r.y + value.y, localPosition.z);
            }
        }

        public Rect rect
        {
            get
            {
                Vector2 size = _sizeDelta + Vector2.Scale(ParentSize(), _anchorMax - _anchorMin);
                return new Rect(0f - _pivot.x * size.x, 0f - _pivot.y * size.y, size.x, size.y);
            }
        }

        public Vector2 offsetMin
        {
            get { return anchoredPosition - Vector2.Scale(_sizeDelta, _pivot); }
            set
            {
                Vector2 d = value - offsetMin;
                _sizeDelta -= d;
                anchoredPosition += Vector2.Scale(d, Vector2.one - _pivot);
            }
        }

        public Vector2 offsetMax
        {
            get { return anchoredPosition + Vector2.Scale(_sizeDelta, Vector2.one - _pivot); }
            set
            {
                Vector2 d = value - offsetMax;
                _sizeDelta += d;
                anchoredPosition += Vector2.Scale(d, _pivot);
            }
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            int i = (int)axis;
            float parent = i == 0 ? ParentSize().x : ParentSize().y;
            float span = i == 0 ? _anchorMax.x - _anchorMin.x : _anchorMax.y - _anchorMin.y;
            if (i == 0) _sizeDelta.x = size - parent * span;
            else _sizeDelta.y = size - parent * span;
        }

        // Corners in world space, clockwise from bottom left.
        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            if (fourCornersArray == null || fourCornersArray.Length < 4) return;
            Rect r = rect;
            fourCornersArray[0] = TransformPoint(new Vector3(r.xMin, r.yMin, 0f));
            fourCornersArray[1] = TransformPoint(new Vector3(r.xMin, r.yMax, 0f));
            fourCornersArray[2] = TransformPoint(new Vector3(r.xMax, r.yMax, 0f));
            fourCornersArray[3] = TransformPoint(new Vector3(r.xMax, r.yMin, 0f));
        }

        private Vector2 ParentSize()
        {
            RectTransform p = parent as RectTransform;
            return (object)p == null ? Vector2.zero : p.rect.size;
        }

        private Vector2 AnchorReference()
        {
            RectTransform p = parent as RectTransform;
            if ((object)p == null) return Vector2.zero;
            Rect pr = p.rect;
            Vector2 anchor = new Vector2(
                _anchorMin.x + (_anchorMax.x - _anchorMin.x) * _pivot.x,
                _anchorMin.y + (_anchorMax.y - _anchorMin.y) * _pivot.y);
            return pr.position + Vector2.Scale(pr.size, anchor);
        }
    }
}
