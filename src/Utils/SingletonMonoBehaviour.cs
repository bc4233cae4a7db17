/*
 * Gives each MonoBehaviour subclass T one shared, lazily created instance. GetInstance returns the
 * cached instance, or reads the SingletonAttribute on T and tries each creation strategy in its
 * priority list until one succeeds: find one in the scene, instantiate a prefab from Resources, or
 * add the component to a new GameObject. Without the attribute it finds or creates one and keeps
 * it across scene loads. Awake registers the first scene-placed component and destroys later
 * duplicates, and OnDestroy clears the instance and may mark the type disposed. Static fields are
 * per closed generic type, so each T has its own instance and flags.
 */
using System;
using VelraVel.Common.Runtime.Attributes;
using VelraVel.Common.Runtime.ExtensionMethods;
using UnityEngine;

namespace VelraVel.Common.Runtime.Utils
{
    /// <summary>
    /// A MonoBehaviour class that implements the Singleton pattern.
    /// </summary>
    public abstract class SingletonMonoBehaviour<T> : MonoBehaviour where T : SingletonMonoBehaviour<T>
    {

        /// <summary>
        /// A cached singleton instance.
        /// </summary>
        private static T _instance;
        /// <summary>
        /// Once true, both the getter and setter refuse to work and return default or do nothing.
        /// Only OnDestroy of the registered instance changes this flag.
        /// </summary>
        protected static bool IsDisposed { get; private set; }
        /// <summary>
        /// False means the cached instance must still have Init run before it is handed out. Awake
        /// and the setter store an instance without calling Init, so Initialise runs on the first
        /// Instance read.
        /// </summary>
        private static bool IsInitialised { get; set; }

        /// <summary>
        /// An accessor for the singleton instance.
        /// </summary>
        public static T Instance
        {
            get => GetInstance();
            // The setter requires the attribute with AllowSetInstance; otherwise it logs an error
            // and leaves the instance unchanged. The assigned value is not checked, and assigning
            // null makes the next read generate a new instance.
            set
            {
                if (IsDisposed)
                {
                    Debug.LogErrorFormat("{0} is disposed, you cannot set the instance.", typeof(T).Name);
                    return;
                }
                
                SingletonAttribute singletonAttribute = Attribute.GetCustomAttribute(typeof(T), typeof(SingletonAttribute)) as SingletonAttribute;
                if (singletonAttribute == null)
                {
                    Debug.LogErrorFormat("Cannot find Singleton attribute on {0}.", typeof(T).Name);
                    return;
                }

                if (singletonAttribute.AllowSetInstance)
                {
                    _instance = value;
                    // Clearing the flag defers Initialise on the new instance to the first time
                    // GetInstance returns it.
                    IsInitialised = false;
                }
                else
                {
                    Debug.LogErrorFormat("{0} is not allowed to set instance. Please set the AllowSetInstance flag to true to enable this feature.", typeof(T).Name);
                }
            }
        }

        /// <summary>
        /// This method attempts to generate an instance of the singleton based on the provided parameters.
        /// </summary>
        private static bool TryGenerateInstance(
            SingletonAttribute.Type type,
            bool destroyOnLoad,
            HideFlags hideFlags,
            bool overrideHideFlags,
            string resourcesLoadPath,
            bool warn)
        {
            // On success _instance is set and initialised. On failure it returns false and may
            // leave _instance null. Errors are logged only when warn is true.
            switch (type)
            {
                case SingletonAttribute.Type.ExistsInScene:
                {
                    _instance = FindObjectOfType<T>();
                    if (_instance == null)
                    {
                        if (warn)
                        {
                            Debug.LogErrorFormat("Cannot find an object of type {0}. Please add one to the scene.", typeof(T).Name);
                        }
                        return false;
                    }

                    if (overrideHideFlags)
                    {
                        _instance.hideFlags = hideFlags;
                    }
                    break;
                }
                case SingletonAttribute.Type.LoadedFromResources:
                {
                    if (string.IsNullOrEmpty(resourcesLoadPath))
                    {
                        if (warn)
                        {
                            Debug.LogErrorFormat("SingletonAttribute.ResourcesLoadPath is not a valid Resources location in {0}.", typeof(T).Name);
                        }
                        return false;
                    }

                    // Resources.Load returns null when nothing of type T is found at the path,
                    // which is reported below.
                    T prefab = Resources.Load<T>(resourcesLoadPath);
                    if (prefab == null)
                    {
                        if (warn)
                        {
                            Debug.LogErrorFormat(
                                "Failed to load prefab with {0} component attached to it from folder Resources/{1}. Please add a prefab with the component to that location, or update the location.", 
                            typeof(T).Name, resourcesLoadPath);
                        }
                        return false;
                    }
                    // The clone, not the loaded prefab asset, becomes the instance.
                    _instance = Instantiate(prefab);
                    if (_instance == null)
                    {
                        if (warn)
                        {
                            Debug.LogErrorFormat("Failed to create instance of prefab {0} with component {1}. Please check your memory constraints.", prefab, typeof(T).Name);
                        }
                        return false;
                    }

                    if (overrideHideFlags)
                    {
                        _instance.hideFlags = hideFlags;
                    }
                    break;
                }
                case SingletonAttribute.Type.CreateOnNewGameObject:
                {
                    GameObject newGameObject;
            
                    if (overrideHideFlags)
                    {
                        newGameObject = new GameObject(typeof(T).Name.AddSpaceBeforeCapitalLetter())
                        {
                            hideFlags = hideFlags
                        };
                    }
                    else
                    {
                        newGameObject = new GameObject(typeof(T).Name.AddSpaceBeforeCapitalLetter());
                    }

                    if (newGameObject == null)
                    {
                        if (warn)
                        {
                            Debug.LogErrorFormat("Failed to create gameobject for instance of {0}. Please check your memory constraints.", typeof(T).Name);
                        }
                        return false;
                    }
                    _instance = newGameObject.AddComponent<T>();
                    if (_instance == null)
                    {
                        if (warn)
                        {
                            Debug.LogErrorFormat("Failed to add component of {0} to new gameobject. Please check your memory constraints.", typeof(T).Name);
                        }
                        // Removing the empty object keeps a failed attempt from leaving a stray
                        // GameObject behind.
                        Destroy(newGameObject);
                        return false;
                    }

                    break;
                }
                default:
                    throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }

            // DontDestroyOnLoad works only on root objects, so the root is passed to keep the
            // whole hierarchy alive across scene loads.
            if (!destroyOnLoad)
            {
                DontDestroyOnLoad(_instance.transform.root);
            }
            // Generated instances are initialised immediately, so IsInitialised is already true on
            // later reads.
            _instance.Init();
            return true;
        }

        /// <summary>
        /// Get the current instance.
        /// </summary>
        protected static T GetInstance()
        {
            if (IsDisposed)
            {
                Debug.LogErrorFormat("{0} is disposed, you cannot get the instance.", typeof(T).Name);
                return default;
            }

            // A cached instance is returned directly, running Init first if it was stored by Awake
            // or the setter.
            if (_instance != null)
            {
                if (!IsInitialised)
                {
                    _instance.Init();
                }
                return _instance;
            }

            SingletonAttribute singletonAttribute = Attribute.GetCustomAttribute(typeof(T), typeof(SingletonAttribute)) as SingletonAttribute;
            if (singletonAttribute == null)
            {
                // If no Singleton attribute, attempt to find existing in scene.
                Debug.LogWarningFormat("Cannot find Singleton attribute on {0}.", typeof(T).Name);

                // Without the attribute, an existing scene object is reused or a new one is
                // created. Either way it is always kept across scene loads, with no destroy or
                // hide-flag settings applied.
                T existingInstance = FindObjectOfType<T>();
                if (existingInstance == default)
                {
                    existingInstance = new GameObject(typeof(T).Name.AddSpaceBeforeCapitalLetter()).AddComponent<T>();
                }

                _instance = existingInstance;
                DontDestroyOnLoad(_instance.transform.root);
                _instance.Init();
                return _instance;
            }

            // The first strategy that succeeds wins. Only the last entry gets warn set, so earlier
            // fallbacks fail silently. For example, with [ExistsInScene, CreateOnNewGameObject], a
            // missing scene object is skipped quietly and a new GameObject is created.
            SingletonAttribute.Type[] types = singletonAttribute.SingletonTypePriority;
            for (int index = 0; index < types.Length; index++)
            {
                if (TryGenerateInstance(
                    types[index],
                    singletonAttribute.DestroyOnLoad,
                    singletonAttribute.HideFlags,
                    singletonAttribute.OverrideHideFlags,
                    singletonAttribute.ResourcesLoadPath,
                    index == types.Length - 1))
                {
                    break;
                }
            }

            // This is null if every strategy failed or the priority list is empty.
            return _instance;
        }

        private void Awake()
        {
            // The registered instance, for example one found by ExistsInScene, passes through
            // untouched.
            if (_instance == this)
            {
                return;
            }

            SingletonAttribute singletonAttribute = Attribute.GetCustomAttribute(typeof(T), typeof(SingletonAttribute)) as SingletonAttribute;
            if (_instance == null && !IsDisposed)
            {
                // With DestroyOnLoad set, a scene-placed component does not register itself. It is
                // left for GetInstance to pick up through its strategies.
                if (singletonAttribute != null && singletonAttribute.DestroyOnLoad)
                {
                    return;
                }
                // There is no other instance present, make this the instance.
                _instance = GetComponent<T>();

                DontDestroyOnLoad(transform.root);
            }
            else
            {
                // The count includes the Transform, so 2 means this component is the only other
                // one on the object. The else branch also runs after disposal when no instance is
                // set, so new components are removed then too.
                int componentCount = GetComponents<Component>().Length;
                if (singletonAttribute == null)
                {
                    // There are an instance(s) of this type present, destroy this one by default.
                    if (componentCount == 2)
                    {
                        // Because nothing else lives on the object, the whole GameObject is
                        // destroyed rather than leaving an empty object.
                        Destroy(gameObject);
                    }
                    else
                    {
                        Destroy(this);
                    }
                }
                else
                {
                    // The component alone is removed only when DestroyComponentOnly is set and
                    // other components share the object. Otherwise the whole GameObject goes, even
                    // with other components on it.
                    if (singletonAttribute.DestroyComponentOnly && componentCount > 2)
                    {
                        Destroy(this);
                    }
                    else
                    {
                        Destroy(gameObject);
                    }
                }
            }
        }

        private void OnDestroy()
        {
            // Duplicates destroyed by Awake return here, so they never clear the real instance.
            // When no instance is set, the method continues and CleanUp still runs.
            if (_instance != null && _instance != this)
            {
                return;
            }
            CleanUp();
            _instance = null;
            SingletonAttribute singletonAttribute = Attribute.GetCustomAttribute(typeof(T), typeof(SingletonAttribute)) as SingletonAttribute;
            // DestroyOnLoad types can be created again later. For any other type, destroying the
            // instance disposes it for good, and Instance then returns default.
            if (singletonAttribute != null && singletonAttribute.DestroyOnLoad)
            {
                IsDisposed = false;
            }
            else
            {
                IsDisposed = true;
            }
        }

        /// <summary>
        /// Called to initialise the instance when it is created, and when the instance is lazily initialised.
        /// </summary>
        protected virtual void Initialise() { }
        /// <summary>
        /// Called from OnDestroy before _instance is cleared, so the instance is still reachable
        /// during cleanup.
        /// </summary>
        protected virtual void CleanUp() { }

        /// <summary>
        /// The single path that runs the Initialise hook and marks the instance ready. It is used
        /// by generation, the no-attribute fallback and the lazy check in GetInstance.
        /// </summary>
        private void Init()
        {
            Initialise();
            IsInitialised = true;
        }
    }
}
