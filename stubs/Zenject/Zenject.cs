// Stand-in for Zenject: a container with bindings by type and id, [Inject] fields, signals on a
// SignalBus, mono installers and a scene context that installs and injects before the scene's Awake.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Zenject
{
    /// <summary>
    /// Only fields can carry this attribute here, and it has no Optional flag. Zenject also injects
    /// marked properties, methods and constructors.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class InjectAttribute : Attribute
    {
        public object Id { get; set; }
    }

    public class ZenjectException : Exception
    {
        public ZenjectException(string message) : base(message) { }
    }

    public class DiContainer
    {
        readonly List<(Type type, object id, Func<object> get)> bindings = new();
        internal readonly HashSet<Type> signals = new();

        public ConcreteIdBinder<T> Bind<T>() => new(this);
        internal void Add(Type type, object id, Func<object> get) => bindings.Add((type, id, get));
        public void DeclareSignal<T>() => signals.Add(typeof(T));

        public object Resolve(Type type, object id = null)
        {
            // The first matching binding wins. Zenject throws when more than one binding matches a
            // single resolve.
            var binding = bindings.FirstOrDefault(b => b.type == type && Equals(b.id, id));
            if (binding.get == null) throw new ZenjectException($"Unable to resolve '{type.Name}'" + (id == null ? "" : $" with ID '{id}'"));
            return binding.get();
        }

        public void Inject(object target)
        {
            for (var t = target.GetType(); t != null; t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (f.GetCustomAttribute<InjectAttribute>() is { } inject)
                        f.SetValue(target, Resolve(f.FieldType, inject.Id));
        }
    }

    public class ConcreteIdBinder<T>
    {
        readonly DiContainer container;
        object id;
        internal ConcreteIdBinder(DiContainer container) => this.container = container;

        public ConcreteIdBinder<T> WithId(object id)
        {
            this.id = id;
            return this;
        }

        public ConcreteIdBinder<T> FromInstance(T instance) => From(() => instance);

        public ConcreteIdBinder<T> FromComponentInHierarchy(bool includeInactive = true) =>
            From(() => UnityEngine.Object.FindObjectsOfType(typeof(T), includeInactive).FirstOrDefault()
                ?? throw new ZenjectException($"Unable to find a '{typeof(T).Name}' in the scene"));

        // Every binding here makes its instance once and shares it.
        public void AsSingle() { }

        ConcreteIdBinder<T> From(Func<object> get)
        {
            object instance = null;
            container.Add(typeof(T), id, () => instance ??= get());
            return this;
        }
    }

    public class SignalBus
    {
        readonly DiContainer container;
        readonly Dictionary<Type, List<Delegate>> subscriptions = new();
        internal SignalBus(DiContainer container) => this.container = container;

        List<Delegate> Subscribers<T>()
        {
            if (!container.signals.Contains(typeof(T))) throw new ZenjectException($"Signal '{typeof(T).Name}' was not declared");
            return subscriptions.TryGetValue(typeof(T), out var list) ? list : subscriptions[typeof(T)] = new List<Delegate>();
        }

        public void Subscribe<T>(Action<T> callback) => Subscribers<T>().Add(callback);
        /// <summary>
        /// Removing a callback that was never subscribed does nothing here. Zenject's Unsubscribe
        /// throws in that case, and TryUnsubscribe is its quiet form.
        /// </summary>
        public void Unsubscribe<T>(Action<T> callback) => Subscribers<T>().Remove(callback);
        public void Fire<T>(T signal) { foreach (Action<T> c in Subscribers<T>().ToArray()) c(signal); }
    }

    public static class SignalBusInstaller
    {
        public static void Install(DiContainer container) => container.Bind<SignalBus>().FromInstance(new SignalBus(container)).AsSingle();
    }

    public abstract class MonoInstaller : MonoBehaviour
    {
        protected DiContainer Container { get; private set; }
        public abstract void InstallBindings();

        internal void Install(DiContainer container)
        {
            Container = container;
            InstallBindings();
        }
    }

    [DefaultExecutionOrder(-9999)]
    public class SceneContext : MonoBehaviour
    {
        public List<MonoInstaller> Installers = new();
        public DiContainer Container { get; private set; }

        void Awake()
        {
            Container = new DiContainer();
            foreach (var installer in Installers) installer.Install(Container);
            foreach (var target in FindObjectsOfType(typeof(MonoBehaviour), true)) Container.Inject(target);
        }
    }
}
