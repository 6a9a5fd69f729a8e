// Stand-in for Unity's uGUI layout and container components (ScrollRect, LayoutElement, layout groups, ContentSizeFitter, CanvasGroup): they hold their values; no layout is computed.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2>
        {
        }

        public RectTransform content;

        public ScrollRectEvent onValueChanged = new ScrollRectEvent();
    }

    public class LayoutElement : UIBehaviour
    {
        // -1 means unset, as in the engine.
        public float minHeight = -1f;
        public float preferredWidth = -1f;
        public float preferredHeight = -1f;
    }

    public abstract class LayoutGroup : UIBehaviour
    {
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }

    public class ContentSizeFitter : UIBehaviour
    {
    }
}
