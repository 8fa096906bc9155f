/*
 * A registry of single instances. Register keeps one instance per exact type, and Resolve returns
 * the first registered instance assignable to the requested type. MakeDependenciesInjected fills
 * the [Dependency] fields of an object and of its base classes.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace DI
{
    public static class DependencyInjector
    {
        private static readonly List<object> s_instances = new List<object>();

        public static void Register(object instance)
        {
            // An object of the same exact type replaces the earlier one, while a subclass instance
            // counts as a different type and both stay.
            s_instances.RemoveAll(item => item.GetType() == instance.GetType());
            s_instances.Add(instance);
        }

        public static T Resolve<T>()
        {
            return Find(typeof(T)) is T result ? result : default;
        }

        public static void MakeDependenciesInjected(object target)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(flags))
                {
                    if (field.IsDefined(typeof(DependencyAttribute), false))
                    {
                        // A field with no matching instance is set to null.
                        field.SetValue(target, Find(field.FieldType));
                    }
                }
            }
        }

        private static object Find(Type type)
        {
            return s_instances.Find(type.IsInstanceOfType);
        }
    }
}
