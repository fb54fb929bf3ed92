// Stand-in for UnityEngine.UI (Graphic, Image), UnityEngine.Events (UnityEvent), UnityEngine.EventSystems
// (the pointer handler interfaces; the host calls them as the EventSystem would) and UnityEngine.AI
// (a NavMeshAgent that walks in a straight line toward its destination).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public RectTransform rectTransform => transform as RectTransform;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public abstract class UnityEventBase
    {
        internal readonly List<Delegate> calls = new();
        public void RemoveAllListeners() => calls.Clear();
        protected IEnumerable<T> Calls<T>() => calls.ToArray().Cast<T>();
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => calls.Add(call);
        public void RemoveListener(UnityAction call) => calls.Remove(call);
        public void Invoke() { foreach (var c in Calls<UnityAction>()) c(); }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => calls.Add(call);
        public void RemoveListener(UnityAction<T0> call) => calls.Remove(call);
        public void Invoke(T0 arg0) { foreach (var c in Calls<UnityAction<T0>>()) c(arg0); }
    }

    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) => calls.Add(call);
        public void RemoveListener(UnityAction<T0, T1> call) => calls.Remove(call);
        public void Invoke(T0 arg0, T1 arg1) { foreach (var c in Calls<UnityAction<T0, T1>>()) c(arg0, arg1); }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 delta;
    }

    public interface IPointerEnterHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }
}

namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        /// <summary>
        /// Tick never reads updateRotation, updateUpAxis or baseOffset, which in Unity change how
        /// the agent turns and where it sits above the mesh.
        /// </summary>
        public bool updateRotation = true, updateUpAxis = true, isStopped;
        public float baseOffset, speed = 3.5f, stoppingDistance;
        public Vector3 velocity { get; private set; }
        /// <summary>
        /// Always false here because SetDestination sets the path at once. Unity may take later
        /// frames to compute a path.
        /// </summary>
        public bool pathPending => false;
        public Vector3 destination { get; private set; }
        bool hasPath;
        public float remainingDistance => hasPath ? Vector3.Distance(transform.position, destination) : 0;

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            hasPath = true;
            return true;
        }

        internal override void Tick()
        {
            var toGo = destination - transform.position;
            var distance = toGo.magnitude;
            // Velocity is either full speed or zero, without the acceleration and braking that
            // Unity's agent applies.
            velocity = hasPath && !isStopped && distance > stoppingDistance ? toGo / distance * speed : Vector3.zero;
            var step = speed * Time.deltaTime;
            if (velocity == Vector3.zero) return;
            transform.position = step >= distance ? destination : transform.position + velocity * Time.deltaTime;
        }
    }
}
