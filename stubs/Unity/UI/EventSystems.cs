// Stand-in of Unity's EventSystem and GraphicRaycaster: Raycast hits the active RectTransforms under the raycaster's
// object whose rectangle (position ± sizeDelta/2, screen = world) holds the pointer, topmost (drawn last) first.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; set; }

        private void OnEnable() { current = this; }
        private void OnDisable() { if (current == this) current = null; }
    }

    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem) { }

        public Vector2 position { get; set; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
    }
}

namespace UnityEngine.UI
{
    public class GraphicRaycaster : MonoBehaviour
    {
        public void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            foreach (GameObject go in gameObject.Tree().Where(g => g.activeInHierarchy).Reverse())
                if (go.transform is RectTransform rt && rt.WorldRect().Contains(eventData.position))
                    resultAppendList.Add(new RaycastResult { gameObject = go });
        }
    }
}
