// Stand-in for Unity's EventSystem: the current system, the selected object (with select/deselect events) and RaycastAll over the enabled raycasters.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> systems = new List<EventSystem>();
        public static EventSystem current
        {
            get => systems.Count > 0 ? systems[0] : null;
            set { int i = systems.IndexOf(value); if (i > 0) { systems.RemoveAt(i); systems.Insert(0, value); } }
        }

        [SerializeField] GameObject m_FirstSelected;
        GameObject m_CurrentSelected;
        bool selecting;

        public bool sendNavigationEvents { get; set; } = true;
        public int pixelDragThreshold { get; set; } = 10;
        public BaseInputModule currentInputModule { get; private set; }
        public GameObject firstSelectedGameObject { get => m_FirstSelected; set => m_FirstSelected = value; }
        public GameObject currentSelectedGameObject => m_CurrentSelected;
        public GameObject lastSelectedGameObject { get; private set; }
        public bool alreadySelecting => selecting;
        /// <summary>
        /// Always true here, while Unity reports whether the application has focus.
        /// </summary>
        public bool isFocused => true;

        protected override void OnEnable() { base.OnEnable(); systems.Add(this); }
        protected override void OnDisable() { systems.Remove(this); base.OnDisable(); }

        protected override void Start()
        {
            base.Start();
            if (m_FirstSelected != null && m_CurrentSelected == null) SetSelectedGameObject(m_FirstSelected);
        }

        public void SetSelectedGameObject(GameObject selected) => SetSelectedGameObject(selected, new BaseEventData(this));
        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (selecting) { Debug.LogError("Attempting to select " + selected + " while already selecting an object."); return; }
            if (selected == m_CurrentSelected) return;
            selecting = true;
            ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.deselectHandler);
            lastSelectedGameObject = m_CurrentSelected;
            m_CurrentSelected = selected;
            ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.selectHandler);
            selecting = false;
        }

        public void UpdateModules() => currentInputModule = GetComponents<BaseInputModule>().FirstOrDefault(m => m.isActiveAndEnabled);

        /// <summary>
        /// This stub only picks the first active module and calls Process. Unlike Unity, it never
        /// calls UpdateModule, ActivateModule or DeactivateModule.
        /// </summary>
        protected virtual void Update()
        {
            if (current != this) return;
            UpdateModules();
            if (currentInputModule != null && currentInputModule.ShouldActivateModule()) currentInputModule.Process();
        }

        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            foreach (var r in Object.FindObjectsOfType<BaseRaycaster>().Where(r => r.IsActive()).OrderByDescending(r => r.sortOrderPriority))
                r.Raycast(eventData, raycastResults);
            // Results are sorted by depth alone, not by Unity's full ordering on raycaster
            // priority, sorting layer, order, depth and distance.
            raycastResults.Sort((a, b) => b.depth.CompareTo(a.depth));
        }

        public bool IsPointerOverGameObject() => IsPointerOverGameObject(-1);
        public bool IsPointerOverGameObject(int pointerId) => currentInputModule != null && currentInputModule.IsPointerOverGameObject(pointerId);

        public override string ToString() => "EventSystem: selected " + m_CurrentSelected;
    }
}
