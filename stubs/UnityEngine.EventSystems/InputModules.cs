// Stand-in for Unity's input modules and BaseInput: the pointer data and the overridable input source; Process reads no real device.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class BaseInput : UIBehaviour
    {
        /// <summary>
        /// Always empty here, while Unity returns the input method's composition string.
        /// </summary>
        public virtual string compositionString => "";
        public virtual bool GetMouseButtonDown(int button) => Input.GetMouseButtonDown(button);
        public virtual bool GetMouseButtonUp(int button) => Input.GetMouseButtonUp(button);
        public virtual bool GetMouseButton(int button) => Input.GetMouseButton(button);
        public virtual Vector2 mousePosition => Input.mousePosition;
        public virtual Vector2 mouseScrollDelta => Input.mouseScrollDelta;
        public virtual float GetAxisRaw(string axisName) => Input.GetAxisRaw(axisName);
        public virtual bool GetButtonDown(string buttonName) => Input.GetButtonDown(buttonName);
    }

    public abstract class BaseInputModule : UIBehaviour
    {
        protected List<RaycastResult> m_RaycastResultCache = new List<RaycastResult>();
        protected BaseInput m_InputOverride;
        BaseInput m_DefaultInput;

        public BaseInput inputOverride { get => m_InputOverride; set => m_InputOverride = value; }
        public BaseInput input => m_InputOverride != null ? m_InputOverride : m_DefaultInput != null ? m_DefaultInput : (m_DefaultInput = GetComponent<BaseInput>() ?? gameObject.AddComponent<BaseInput>());
        protected EventSystem eventSystem => GetComponent<EventSystem>();

        public abstract void Process();
        public virtual bool IsModuleSupported() => true;
        public virtual bool ShouldActivateModule() => enabled && gameObject.activeInHierarchy;
        public virtual void DeactivateModule() { }
        public virtual void ActivateModule() { }
        public virtual void UpdateModule() { }
        public virtual bool IsPointerOverGameObject(int pointerId) => false;
        protected static RaycastResult FindFirstRaycast(List<RaycastResult> candidates)
        {
            foreach (var c in candidates) if (c.gameObject != null) return c;
            return new RaycastResult();
        }
    }

    public abstract class PointerInputModule : BaseInputModule
    {
        public const int kMouseLeftId = -1;
        public const int kMouseRightId = -2;
        public const int kMouseMiddleId = -3;
        public const int kFakeTouchesId = -4;

        protected Dictionary<int, PointerEventData> m_PointerData = new Dictionary<int, PointerEventData>();

        protected bool GetPointerData(int id, out PointerEventData data, bool create)
        {
            if (!m_PointerData.TryGetValue(id, out data) && create)
            {
                data = new PointerEventData(eventSystem) { pointerId = id };
                m_PointerData.Add(id, data);
                return true;
            }
            return false;
        }
        protected void RemovePointerData(PointerEventData data) => m_PointerData.Remove(data.pointerId);
        protected PointerEventData GetLastPointerEventData(int id) { GetPointerData(id, out var data, false); return data; }
        public override bool IsPointerOverGameObject(int pointerId)
        {
            // Non-negative ids are looked up as the left mouse pointer here, while Unity looks up
            // the given id itself.
            var data = GetLastPointerEventData(pointerId < 0 ? pointerId : kMouseLeftId);
            return data != null && data.pointerEnter != null;
        }
    }

    public class StandaloneInputModule : PointerInputModule
    {
        public string horizontalAxis { get; set; } = "Horizontal";
        public string verticalAxis { get; set; } = "Vertical";
        public string submitButton { get; set; } = "Submit";
        public string cancelButton { get; set; } = "Cancel";
        public float inputActionsPerSecond { get; set; } = 10f;
        public float repeatDelay { get; set; } = 0.5f;
        public bool forceModuleActive { get; set; }

        /// <summary>
        /// Only the left-mouse pointer's position, delta and scroll are updated. Unlike Unity,
        /// there are no raycasts and no enter, exit, press, click, drag or navigation events.
        /// </summary>
        public override void Process()
        {
            GetPointerData(kMouseLeftId, out var data, true);
            var pos = input.mousePosition;
            data.delta = pos - data.position;
            data.position = pos;
            data.scrollDelta = input.mouseScrollDelta;
        }
    }
}
