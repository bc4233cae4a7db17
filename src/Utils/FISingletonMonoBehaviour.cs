using System;
using VelraVel.Common.Runtime.Attributes;
using VelraVel.Common.Runtime.ExtensionMethods;
using UnityEngine;

namespace VelraVel.Common.Runtime.Utils
{
    /// <inheritdoc />
    /// <summary>
    ///     Class to derive from when creating a singleton MonoBehaviour. Has an instance property to retrieve the
    ///     singleton instance in derived classes.
    /// </summary>
    /// <typeparam name="T">The type of the current class.</typeparam>
    public abstract class FISingletonMonoBehaviour<T> : MonoBehaviour where T : FISingletonMonoBehaviour<T>
    {
        /// <summary>
        /// Static per closed generic type, so each derived T keeps its own instance and flags.
        /// </summary>
        private static T _instance;

        /// <summary>
        ///     The singleton instance of this MonoBehaviour type.
        /// </summary>
        public static T Instance
        {
            get { return GetInstance(); }
            set
            {
                // After disposal the instance can no longer be replaced.
                if (IsDisposed)
                {
                    Debug.LogErrorFormat("{0} is disposed, you cannot set the instance.", typeof(T).Name);
                    return;
                }

                // Replacing the instance needs SingletonAttribute with AllowSetInstance; otherwise
                // the old instance is kept.
                if (!(Attribute.GetCustomAttribute(typeof(T), typeof(SingletonAttribute)) is SingletonAttribute attribute))
                {
                    Debug.LogErrorFormat("Cannot find Singleton attribute on {0}.", typeof(T).Name);
                    return;
                }

                if (attribute.AllowSetInstance)
                {
                    _instance = value;
                    IsInitialised = false;
                }
                else
                    Debug.LogErrorFormat(
                        "{0} is not allowed to set instance. Please set the AllowSetInstance flag to true to enable this feature.",
                        typeof(T)
                            .Name);
            }
        }

        // Used to know if we should actually destroy it or not
        protected static bool IsDisposed { private set; get; }
        // For making sure data has been loaded and ready for use
        private static bool IsInitialised { set; get; }

        /// <summary>
        ///     Attempts to generate the instance of this object based on the given type.
        /// </summary>
        /// <param name="type">The type of singleton to generate.</param>
        /// <param name="destroyOnLoad">Whether the instance is destroyed when a new scene is loaded.</param>
        /// <param name="hideFlags">The HideFlags to use for the singleton.</param>
        /// <param name="overrideHideFlags">Whether to override the present in-scene's hideFlags</param>
        /// <param name="warn">Whether it should display an error message when the instance is not found</param>
        /// <param name="resourcesLoadPath">The Resources path to load the prefab from.</param>
        /// <returns>True if the instance was successfully created, false otherwise.</returns>
        /// <exception cref="T:System.ArgumentOutOfRangeException">
        ///     Thrown when the given type is not part of the
        ///     SingletonAttribute.Type enum.
        /// </exception>
        private static bool TryGenerateInstance(SingletonAttribute.Type type, bool destroyOnLoad, HideFlags hideFlags, bool overrideHideFlags,
            string resourcesLoadPath, bool warn)
        {
            // Each failure returns false, logging only when warn is set; only a success reaches
            // the persistence and Init steps below.
            switch (type)
            {
                case SingletonAttribute.Type.ExistsInScene:
                    // FindObjectOfType skips inactive objects, so an inactive scene copy is not
                    // found.
                    _instance = FindObjectOfType<T>();

                    if (_instance == null)
                    {
                        if (warn)
                            Debug.LogErrorFormat("Cannot find an object of type {0}. Please add one to the scene.", typeof(T).Name);

                        return false;
                    }

                    if (overrideHideFlags)
                        _instance.hideFlags = hideFlags;

                    break;
                case SingletonAttribute.Type.LoadedFromResources:
                    if (string.IsNullOrEmpty(resourcesLoadPath))
                    {
                        if (warn)
                            Debug.LogErrorFormat("SingletonAttribute.ResourcesLoadPath is not a valid Resources location in {0}.", typeof(T).Name);

                        return false;
                    }

                    var loadedObject = Resources.Load<T>(resourcesLoadPath);
                    if (loadedObject == null)
                    {
                        if (warn)
                            Debug.LogErrorFormat(
                                "Failed to load prefab with {0} component attached to it from folder Resources/{1}. Please add a prefab with the component to that location, or update the location.",
                                typeof(T).Name, resourcesLoadPath);

                        return false;
                    }

                    // A copy of the prefab becomes the instance; the loaded asset itself is not
                    // used.
                    _instance = Instantiate(loadedObject);

                    if (_instance == null)
                    {
                        if (warn)
                            Debug.LogErrorFormat("Failed to create instance of prefab {0} with component {1}. Please check your memory constraints.",
                                loadedObject,
                                typeof(T).Name);

                        return false;
                    }

                    if (overrideHideFlags)
                        _instance.hideFlags = hideFlags;

                    break;
                case SingletonAttribute.Type.CreateOnNewGameObject:
                    GameObject newGameObject;
                    if (overrideHideFlags)
                    {
                        // The object is named from the type name with spaces before capitals.
                        newGameObject = new GameObject(typeof(T).Name.AddSpaceBeforeCapitalLetter(true))
                        {
                            hideFlags = hideFlags
                        };
                    }
                    else
                    {
                        newGameObject = new GameObject(typeof(T).Name.AddSpaceBeforeCapitalLetter(true));
                    }

                    if (newGameObject == null)
                    {
                        if (warn)
                            Debug.LogErrorFormat("Failed to create gameobject for instance of {0}. Please check your memory constraints.",
                                typeof(T).Name);

                        return false;
                    }

                    _instance = newGameObject.AddComponent<T>();

                    if (_instance == null)
                    {
                        if (warn)
                            Debug.LogErrorFormat("Failed to add component of {0} to new gameobject. Please check your memory constraints.",
                                typeof(T).Name);

                        // Removes the empty object so a failed attempt leaves nothing behind.
                        Destroy(newGameObject);
                        return false;
                    }
                    break;

                default:
                    // An unknown type throws rather than returning false, which also ends the
                    // priority loop.
                    throw new ArgumentOutOfRangeException("type", type, null);
            }

            if (!destroyOnLoad)
            {
                // DontDestroyOnLoad applies to root objects, so the whole hierarchy around the
                // instance persists.
                DontDestroyOnLoad(_instance.transform.root);
            }

            _instance.Init();

            return true;
        }

        /// <summary>
        ///     Creates an instance based on the SingletonAttribute and returns it.
        /// </summary>
        protected static T GetInstance()
        {
            // Once disposed, callers get null instead of a new instance being built.
            if (IsDisposed)
            {
                Debug.LogErrorFormat("{0} is disposed, you cannot get the instance.", typeof(T).Name);
                return null;
            }

            // If we do have an instance, return it
            if (_instance != null)
            {
                // An instance adopted in Awake or through the setter has not run Initialise yet;
                // the first get runs it.
                if (!IsInitialised)
                    _instance.Init();

                return _instance;
            }

            var attribute = Attribute.GetCustomAttribute(typeof(T), typeof(SingletonAttribute)) as SingletonAttribute;

            // Failed to fetch attributes, we create a normal object instead of throwing an error
            if (attribute == null)
            {
                // Without the attribute, a scene object is reused or a new one made, and either is
                // always kept across scene loads.
                Debug.LogWarningFormat("Cannot find Singleton attribute on {0}.", typeof(T).Name);

                T singleton = FindObjectOfType<T>();
                if (singleton == null)
                    singleton = new GameObject(typeof(T).Name.AddSpaceBeforeCapitalLetter(true)).AddComponent<T>();

                _instance = singleton;

                // Called here instead within the method as we are not using attributes anyway.
                DontDestroyOnLoad(_instance.transform.root);

                _instance.Init();

                return _instance;
            }

            // Strategies are tried in priority order and only the last one logs, so earlier misses
            // are silent fallbacks; e.g. ExistsInScene then CreateOnNewGameObject quietly creates
            // one. If all fail, or the list is empty, this returns null.
            for (var index = 0; index < attribute.SingletonTypePriority.Length; index++)
            {
                if (TryGenerateInstance(attribute.SingletonTypePriority[index], attribute.DestroyOnLoad, attribute.HideFlags,
                    attribute.OverrideHideFlags, attribute.ResourcesLoadPath,
                    index == attribute.SingletonTypePriority.Length - 1))
                    break;
            }

            return _instance;
        }

        /// <summary>
        ///     Called when object has been created.
        /// </summary>
        private void Awake()
        {
            // We are already using the same instance
            if (_instance == this)
                return;

            var attribute = Attribute.GetCustomAttribute(typeof(T), typeof(SingletonAttribute)) as SingletonAttribute;

            // The first object to wake claims the slot, except under DestroyOnLoad, where the slot
            // is left empty for GetInstance to fill.
            if (_instance == null && !IsDisposed)
            {
                if (attribute != null && attribute.DestroyOnLoad)
                {
                    return;
                }

                // Init is deferred to the first GetInstance.
                _instance = GetComponent<T>();

                // call here instead of GenerateSingleton as we are not using attributes at all!
                DontDestroyOnLoad(transform.root);
            }
            else
            {
                // The count includes the Transform, so 2 means this component is the only other
                // one and the whole object goes; otherwise only this component is removed.
                var totalComponents = GetComponents<Component>().Length;
                if (attribute == null)
                {
                    if (totalComponents == 2)
                    {
                        Destroy(gameObject);
                    }
                    else
                    {
                        Destroy(this);
                    }
                }
                else
                {
                    // DestroyComponentOnly spares the object when it carries other components.
                    if (attribute.DestroyComponentOnly)
                    {
                        if (totalComponents > 2)
                        {
                            Destroy(this);
                        }
                        else
                        {
                            Destroy(gameObject);
                        }
                    }
                    else
                    {
                        Destroy(gameObject);
                    }
                }
            }
        }

        /// <summary>
        ///     Called when the game object this script is attached to is destroyed.
        /// </summary>
        private void OnDestroy()
        {
            // If we are not even using the instance
            if (_instance != null && _instance != this)
            {
                // A duplicate being destroyed must not clear the live instance.
                return;
            }

            CleanUp();

            _instance = null;

            var attribute = Attribute.GetCustomAttribute(typeof(T), typeof(SingletonAttribute)) as SingletonAttribute;

            // Scene-bound singletons may be rebuilt after unloading; persistent ones are marked
            // disposed, so later gets return null.
            if (attribute != null && attribute.DestroyOnLoad)
            {
                IsDisposed = false;
            }
            else
            {
                IsDisposed = true;
            }
        }

        /// <summary>
        ///     Initialise the instance. Called on first instantiate.
        /// </summary>
        protected virtual void Initialise()
        {
        }

        /// <summary>
        ///     Clean up method. Called when singleton is destroyed.
        /// </summary>
        protected virtual void CleanUp()
        {
        }

        /// <summary>
        /// Initialise runs before the flag is set, so a get made from inside Initialise sees it as
        /// not yet initialised.
        /// </summary>
        private void Init()
        {
            Initialise();
            IsInitialised = true;
        }
    }
}
