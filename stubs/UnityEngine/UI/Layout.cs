// Stand-in for uGUI's ScrollRect and CanvasScaler (UnityEngine.UI): they hold what the code sets; the scroll position follows its scrollbars.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        public enum MovementType { Unrestricted, Elastic, Clamped }
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }
        public RectTransform content;
        public RectTransform viewport;
        public bool horizontal = true, vertical = true, inertia = true;
        public MovementType movementType = MovementType.Elastic;
        public float elasticity = 0.1f, decelerationRate = 0.135f;
        public float scrollSensitivity = 1f;
        public Scrollbar horizontalScrollbar, verticalScrollbar;
        public ScrollRectEvent onValueChanged = new ScrollRectEvent();
        [SerializeField] Vector2 m_NormalizedPosition;

        /// <summary>
        /// In this stub the position is read from the scrollbar when one is set, else from the
        /// stored field, and setting it never moves content; Unity's ScrollRect derives it from the
        /// content and viewport bounds and moves content to set it.
        /// </summary>
        public float horizontalNormalizedPosition
        {
            get => horizontalScrollbar != null ? horizontalScrollbar.value : m_NormalizedPosition.x;
            set => SetNormalized(value, 0);
        }
        public float verticalNormalizedPosition
        {
            get => verticalScrollbar != null ? verticalScrollbar.value : m_NormalizedPosition.y;
            set => SetNormalized(value, 1);
        }
        public Vector2 normalizedPosition
        {
            get => new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition);
            set { SetNormalized(value.x, 0); SetNormalized(value.y, 1); }
        }
        void SetNormalized(float v, int axis)
        {
            var old = normalizedPosition;
            if (axis == 0) { m_NormalizedPosition.x = v; if (horizontalScrollbar != null) horizontalScrollbar.SetValueWithoutNotify(v); }
            else { m_NormalizedPosition.y = v; if (verticalScrollbar != null) verticalScrollbar.SetValueWithoutNotify(v); }
            var now = normalizedPosition;
            if (old.x != now.x || old.y != now.y) onValueChanged.Invoke(now);
        }
    }

    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode { ConstantPixelSize, ScaleWithScreenSize, ConstantPhysicalSize }
        public enum ScreenMatchMode { MatchWidthOrHeight = 0, Expand = 1, Shrink = 2 }
        public enum Unit { Centimeters, Millimeters, Inches, Points, Picas }
        public ScaleMode uiScaleMode;
        public float scaleFactor = 1f;
        public float referencePixelsPerUnit = 100f;
        public Vector2 referenceResolution = new Vector2(800f, 600f);
        public ScreenMatchMode screenMatchMode;
        public float matchWidthOrHeight;
        public Unit physicalUnit = Unit.Points;
        public float fallbackScreenDPI = 96f, defaultSpriteDPI = 96f, dynamicPixelsPerUnit = 1f;
    }
}
