// Stand-in for Zenject, not the library itself: the [Inject] attribute and a container that fills
// [Inject] fields, base classes' included, with the instance bound to the field's type.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Zenject
{
    [AttributeUsage(AttributeTargets.Field)]
    public class InjectAttribute : Attribute
    {
    }

    public class DiContainer
    {
        private readonly Dictionary<Type, object> _instances = new Dictionary<Type, object>();

        public void BindInstance<TContract>(TContract instance)
        {
            _instances[typeof(TContract)] = instance;
        }

        public void Inject(object injectable)
        {
            for (Type type = injectable.GetType(); type != null; type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsDefined(typeof(InjectAttribute)))
                    {
                        field.SetValue(injectable, _instances[field.FieldType]);
                    }
                }
            }
        }
    }
}
