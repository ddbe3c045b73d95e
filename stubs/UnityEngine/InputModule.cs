// Stand-in for the Unity engine: PhysicsRaycaster (on a camera) and StandaloneInputModule (on the EventSystem's
// object). As in Unity, the module turns each finger's touch into pointer events on the 3D object that a
// raycaster's camera ray hits first: pointer down goes to the nearest object up the hierarchy that handles it;
// on lift, pointer up goes to that same object, then a click when the finger lifts over it.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.EventSystems
{
    public abstract class BaseRaycaster : UIBehaviour { }

    public class PhysicsRaycaster : BaseRaycaster
    {
        public int eventMask { get; set; } = -1;
        public Camera eventCamera => GetComponent<Camera>();

        /// <summary>The nearest collider the camera's ray through the screen point hits, within the camera's mask.</summary>
        internal bool Raycast(Vector2 screen, out RaycastHit hit)
        {
            hit = default;
            var cam = eventCamera;
            if (cam == null || !cam.enabled) return false;
            return Physics.Raycast(cam.ScreenPointToRay(screen), out hit, cam.farClipPlane, eventMask & cam.cullingMask);
        }
    }

    public abstract class BaseInputModule : UIBehaviour { }

    public class StandaloneInputModule : BaseInputModule
    {
        readonly Dictionary<int, PointerEventData> m_Pointers = new Dictionary<int, PointerEventData>();

        static GameObject Handler<T>(GameObject go) where T : IEventSystemHandler
        {
            for (var t = go != null ? go.transform : null; t != null; t = t.parent)
                if (t.GetComponents<T>().Any(h => h is Behaviour b ? b.isActiveAndEnabled : true)) return t.gameObject;
            return null;
        }

        GameObject HitObject(Vector2 p, out RaycastResult result)
        {
            result = default;
            RaycastHit best = default; bool any = false;
            foreach (var r in FindObjectsOfType<PhysicsRaycaster>().Where(r => r.isActiveAndEnabled))
                if (r.Raycast(p, out var h) && (!any || h.distance < best.distance)) { best = h; any = true; }
            if (!any) return null;
            result = new RaycastResult { gameObject = best.collider.gameObject, distance = best.distance, worldPosition = best.point, screenPosition = p };
            return result.gameObject;
        }

        void Update()
        {
            var es = GetComponent<EventSystem>();
            if (es == null || EventSystem.current != es) return;
            foreach (var touch in Input.touches)
            {
                if (touch.phase == TouchPhase.Began)
                {
                    var over = HitObject(touch.position, out var rr);
                    var data = new PointerEventData(es)
                    {
                        pointerId = touch.fingerId, position = touch.position, pressPosition = touch.position,
                        pointerCurrentRaycast = rr, pointerPressRaycast = rr, pointerEnter = over, rawPointerPress = over,
                        selectedObject = es.currentSelectedGameObject,
                    };
                    var press = Handler<IPointerDownHandler>(over);
                    if (press != null) foreach (var h in press.GetComponents<IPointerDownHandler>().ToList()) h.OnPointerDown(data);
                    data.pointerPress = press ?? Handler<IPointerClickHandler>(over);
                    m_Pointers[touch.fingerId] = data;
                }
                else if ((touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) && m_Pointers.TryGetValue(touch.fingerId, out var data))
                {
                    m_Pointers.Remove(touch.fingerId);
                    data.position = touch.position;
                    var over = HitObject(touch.position, out var rr);
                    data.pointerCurrentRaycast = rr;
                    var press = data.pointerPress;
                    if (press == null) continue;
                    foreach (var h in press.GetComponents<IPointerUpHandler>().ToList()) h.OnPointerUp(data);
                    if (touch.phase == TouchPhase.Ended && Handler<IPointerClickHandler>(over) == press)
                        foreach (var h in press.GetComponents<IPointerClickHandler>().ToList()) h.OnPointerClick(data);
                }
            }
        }
    }
}
