/*
 * Creates each model type once, on its first Get, with the parameterless constructor, and returns
 * that same object for the rest of the run.
 */
using System;
using System.Collections.Generic;

namespace DynamicModels
{
    public static class DynamicModelManager
    {
        private static readonly Dictionary<Type, object> s_models = new Dictionary<Type, object>();

        public static T Get<T>() where T : new()
        {
            object model;
            if (!s_models.TryGetValue(typeof(T), out model))
            {
                model = new T();
                s_models[typeof(T)] = model;
            }
            return (T)model;
        }
    }
}
