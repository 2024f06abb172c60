// Stands in for Ninject: a small kernel with constructor and method injection.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Ninject.Modules;
using Ninject.Parameters;
using Ninject.Syntax;

namespace Ninject
{
    /// <summary>
    /// Marks a method that Inject calls with resolved arguments.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class InjectAttribute : Attribute
    {
    }

    /// <summary>
    /// Resolves services from the bindings of its modules. Singletons live as long as the kernel.
    /// </summary>
    public class StandardKernel : IDisposable
    {
        readonly NinjectModule[] _Modules;
        readonly List<Binding> _Bindings = new List<Binding>();
        readonly Dictionary<Binding, object> _Singletons = new Dictionary<Binding, object>();
        readonly List<object> _Created = new List<object>();

        public StandardKernel(params NinjectModule[] modules)
        {
            _Modules = modules;
            foreach (NinjectModule module in modules)
            {
                module.Load();
                _Bindings.AddRange(module.Bindings);
            }
        }

        public T Get<T>(params IParameter[] parameters)
        {
            return (T)Get(typeof(T), parameters);
        }

        /// <summary>
        /// Arguments are matched by name to the constructor of the requested type only.
        /// </summary>
        public object Get(Type service, params IParameter[] parameters)
        {
            return Resolve(service, null, parameters);
        }

        /// <summary>
        /// Calls every public [Inject] method of the instance with resolved arguments.
        /// </summary>
        public void Inject(object instance)
        {
            foreach (MethodInfo method in instance.GetType().GetMethods().Where(m => m.IsDefined(typeof(InjectAttribute), true)))
            {
                method.Invoke(instance, method.GetParameters().Select(p => Resolve(p.ParameterType, instance.GetType(), new IParameter[0])).ToArray());
            }
        }

        /// <summary>
        /// Disposes the singletons in reverse order of creation, then the modules.
        /// </summary>
        public virtual void Dispose()
        {
            for (int i = _Created.Count - 1; i >= 0; i--)
                (_Created[i] as IDisposable)?.Dispose();
            _Created.Clear();
            _Singletons.Clear();
            foreach (NinjectModule module in _Modules)
                module.Dispose();
        }

        // Bindings for the service that apply when injecting into target (null for a root request).
        IEnumerable<Binding> Matching(Type service, Type target)
        {
            return _Bindings.Where(b => b.Service == service && (b.Into == null || b.Into == target));
        }

        // An unbound concrete class is bound to itself, as Ninject does.
        static bool IsSelfBindable(Type type)
        {
            return type.IsClass && !type.IsAbstract && type != typeof(string) && !typeof(Delegate).IsAssignableFrom(type);
        }

        bool CanResolve(Type service, Type target)
        {
            return service.IsArray || Matching(service, target).Any() || IsSelfBindable(service);
        }

        object Resolve(Type service, Type target, IParameter[] parameters)
        {
            if (service.IsArray)
            {
                Type element = service.GetElementType();
                object[] items = Matching(element, target).Select(b => Activate(b, new IParameter[0])).ToArray();
                Array array = Array.CreateInstance(element, items.Length);
                items.CopyTo(array, 0);
                return array;
            }
            List<Binding> bindings = Matching(service, target).ToList();
            if (bindings.Count > 1)
                throw new InvalidOperationException("More than one binding matches " + service);
            if (bindings.Count == 1)
                return Activate(bindings[0], parameters);
            if (IsSelfBindable(service))
                return Create(service, parameters);
            throw new InvalidOperationException("No binding for " + service + (target == null ? "" : " into " + target));
        }

        object Activate(Binding binding, IParameter[] parameters)
        {
            object instance;
            if (binding.Singleton && _Singletons.TryGetValue(binding, out instance))
                return instance;
            instance = binding.Method != null ? binding.Method(this) : Create(binding.Implementation, parameters);
            if (binding.Singleton)
            {
                _Singletons[binding] = instance;
                _Created.Add(instance);
            }
            binding.Activation?.Invoke(instance);
            return instance;
        }

        // Uses the public constructor with the most parameters that can all be resolved.
        object Create(Type type, IParameter[] parameters)
        {
            Func<ParameterInfo, ConstructorArgument> argument = p => parameters.OfType<ConstructorArgument>().FirstOrDefault(a => a.Name == p.Name);
            ConstructorInfo constructor = type.GetConstructors()
                .Where(c => c.GetParameters().All(p => argument(p) != null || CanResolve(p.ParameterType, type)))
                .OrderByDescending(c => c.GetParameters().Length)
                .FirstOrDefault();
            if (constructor == null)
                throw new InvalidOperationException("No constructor of " + type + " can be resolved");
            object instance = constructor.Invoke(constructor.GetParameters()
                .Select(p => argument(p) != null ? argument(p).Value : Resolve(p.ParameterType, type, new IParameter[0])).ToArray());
            Inject(instance);
            return instance;
        }
    }

    /// <summary>
    /// One Bind of a module: what it resolves to, in which scope and when it applies.
    /// </summary>
    class Binding
    {
        public Type Service;
        public Type Implementation;
        public Func<StandardKernel, object> Method;
        public bool Singleton;
        public Action<object> Activation;
        public Type Into;
    }
}

namespace Ninject.Modules
{
    /// <summary>
    /// A set of bindings; the kernel calls Load when the module is loaded.
    /// </summary>
    public abstract class NinjectModule : IDisposable
    {
        internal readonly List<Binding> Bindings = new List<Binding>();

        public abstract void Load();

        protected BindingSyntax<T> Bind<T>()
        {
            Binding binding = new Binding { Service = typeof(T), Implementation = typeof(T) };
            Bindings.Add(binding);
            return new BindingSyntax<T>(binding);
        }

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// The kernel calls this when it is disposed. A module holds nothing to release.
        /// </summary>
        public virtual void Dispose(bool disposing)
        {
        }
    }
}

namespace Ninject.Syntax
{
    /// <summary>
    /// Fluent settings of one binding.
    /// </summary>
    public class BindingSyntax<T>
    {
        internal readonly Binding Binding;

        internal BindingSyntax(Binding binding)
        {
            Binding = binding;
        }

        public BindingSyntax<T> To<TImplementation>() where TImplementation : T
        {
            Binding.Implementation = typeof(TImplementation);
            return this;
        }

        public BindingSyntax<T> ToSelf()
        {
            Binding.Implementation = typeof(T);
            return this;
        }

        public BindingSyntax<T> InSingletonScope()
        {
            Binding.Singleton = true;
            return this;
        }

        /// <summary>
        /// Runs the action on each instance the binding creates.
        /// </summary>
        public BindingSyntax<T> OnActivation(Action<T> action)
        {
            Binding.Activation = instance => action((T)instance);
            return this;
        }

        /// <summary>
        /// The binding applies only when the object being built is exactly TParent.
        /// </summary>
        public BindingSyntax<T> WhenInjectedExactlyInto<TParent>()
        {
            Binding.Into = typeof(TParent);
            return this;
        }
    }
}

namespace Ninject.Parameters
{
    /// <summary>
    /// A value handed to a resolve.
    /// </summary>
    public interface IParameter
    {
    }

    /// <summary>
    /// A value for the constructor parameter of the given name.
    /// </summary>
    public class ConstructorArgument : IParameter
    {
        public ConstructorArgument(string name, object value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; }
        public object Value { get; }
    }
}
