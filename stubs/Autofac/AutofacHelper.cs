// Stand-in for the lab program's Autofac helpers (beside the real Autofac package): the
// [Register] attribute, the shared container and the helper that registers an assembly's
// [Register] classes into it.
using System;
using System.Reflection;

namespace Autofac
{
    [AttributeUsage(AttributeTargets.Class)]
    public class RegisterAttribute : Attribute
    {
        public bool Singleton { get; set; }
    }

    public static class DependencyInjection
    {
        public static IContainer Container { get; } = new ContainerBuilder().Build();
    }

    public class AutofacHelper
    {
        /// <summary>
        /// Registers each [Register] class of the assembly as every interface it implements: one
        /// instance when Singleton is true, a new one per resolve otherwise.
        /// </summary>
        public void Build(IContainer container, Assembly assembly)
        {
            var builder = new ContainerBuilder();
            foreach (var type in assembly.GetTypes())
            {
                var register = type.GetCustomAttribute<RegisterAttribute>();
                if (register == null || type.IsAbstract)
                {
                    continue;
                }
                var registration = builder.RegisterType(type).AsImplementedInterfaces();
                if (register.Singleton)
                {
                    registration.SingleInstance();
                }
                else
                {
                    registration.InstancePerDependency();
                }
            }
#pragma warning disable CS0618
            builder.Update(container);
#pragma warning restore CS0618
        }
    }
}
