using System;

namespace VelraVel.Common.Runtime.Attributes
{
    /// <summary>
    /// Marks a component that allows only one component of the given type beside it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class DisallowMultipleComponentOfTypeAttribute : Attribute
    {
        public DisallowMultipleComponentOfTypeAttribute(Type type)
        {
            Type = type;
        }

        public Type Type { get; }
    }
}
