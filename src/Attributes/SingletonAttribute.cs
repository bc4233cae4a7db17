using System;
using System.Linq;
using VelraVel.Common.Runtime.ExtensionMethods;
using UnityEngine;

namespace VelraVel.Common.Runtime.Attributes
{
    /// <summary>
    /// Tells a singleton how to make its instance. The types given are tried as a priority list,
    /// lowest value first.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class SingletonAttribute : Attribute
    {
        [Flags]
        public enum Type
        {
            ExistsInScene = 1,
            LoadedFromResources = 2,
            CreateOnNewGameObject = 4
        }

        public Type[] SingletonTypePriority { get; }
        public bool DestroyOnLoad { get; }
        public HideFlags HideFlags { get; }
        public bool OverrideHideFlags { get; }
        public bool AllowSetInstance { get; }
        public string ResourcesLoadPath { get; }
        public bool DestroyComponentOnly { get; }

        public SingletonAttribute(Type type, bool destroyOnLoad, HideFlags hideFlags, bool overrideHideFlags,
            bool allowSetInstance, string resourcesLoadPath, bool destroyComponentOnly)
        {
            SingletonTypePriority = type.GetIndividualFlags().Cast<Type>().ToArray();
            DestroyOnLoad = destroyOnLoad;
            HideFlags = hideFlags;
            OverrideHideFlags = overrideHideFlags;
            AllowSetInstance = allowSetInstance;
            ResourcesLoadPath = resourcesLoadPath;
            DestroyComponentOnly = destroyComponentOnly;
        }
    }
}
