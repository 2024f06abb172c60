// Stands in for Ninject.Extensions.Factory: factory interfaces implemented at run time.
using System.Linq;
using Castle.DynamicProxy;
using Ninject.Parameters;
using Ninject.Syntax;

namespace Ninject.Extensions.Factory
{
    public static class FactoryExtensions
    {
        static readonly ProxyGenerator _Generator = new ProxyGenerator();

        /// <summary>
        /// Binds the interface to a generated implementation whose methods resolve their return
        /// type through the kernel, handing the call's arguments to its constructor by name.
        /// </summary>
        public static BindingSyntax<T> ToFactory<T>(this BindingSyntax<T> syntax) where T : class
        {
            syntax.Binding.Method = kernel => _Generator.CreateInterfaceProxyWithoutTarget<T>(new FactoryInterceptor(kernel));
            return syntax;
        }

        class FactoryInterceptor : IInterceptor
        {
            readonly StandardKernel _Kernel;

            public FactoryInterceptor(StandardKernel kernel)
            {
                _Kernel = kernel;
            }

            public void Intercept(IInvocation invocation)
            {
                IParameter[] arguments = invocation.Method.GetParameters()
                    .Select(p => (IParameter)new ConstructorArgument(p.Name, invocation.Arguments[p.Position])).ToArray();
                invocation.ReturnValue = _Kernel.Get(invocation.Method.ReturnType, arguments);
            }
        }
    }
}
