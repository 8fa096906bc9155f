/*
 * Marks a field that DependencyInjector.MakeDependenciesInjected fills from registered instances.
 */
using System;

namespace DI
{
    [AttributeUsage(AttributeTargets.Field)]
    public class DependencyAttribute : Attribute
    {
    }
}
