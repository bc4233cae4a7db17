// Stand-in for Unity: a GameObject, its components and its active state.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal bool _activeSelf = true;
        internal bool _wasActive;
        internal bool _isAsset;
        internal bool _dontDestroyOnLoad;

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Engine.Attach(this, new Transform());
            Engine.Roots.Add(this);
            _wasActive = true;
            foreach (var type in components)
                AddComponent(type);
        }

        /// <summary>
        /// For copies made by Instantiate: no transform yet and no place in the scene.
        /// </summary>
        internal GameObject(bool bare)
        {
        }

        public Transform transform => (Transform)_components[0];

        public bool activeSelf => _activeSelf;

        public bool activeInHierarchy
        {
            get
            {
                if (!_activeSelf || _destroyed)
                    return false;

                var parent = transform.parent;
                return parent == null ? !_isAsset : parent.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (_activeSelf == value)
                return;

            _activeSelf = value;
            Engine.SyncActive(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        /// <summary>
        /// Adds each missing [RequireComponent] type first, fills serialized fields left null,
        /// calls Reset, then Awake and OnEnable when the GameObject is active.
        /// </summary>
        public Component AddComponent(Type componentType) => Engine.AddComponent(this, componentType);

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type) => _components.FirstOrDefault(type.IsInstanceOfType);

        public T[] GetComponents<T>() => _components.OfType<T>().ToArray();

        /// <summary>
        /// Nearest first, from active GameObjects.
        /// </summary>
        public T[] GetComponentsInParent<T>()
        {
            var found = new List<T>();
            for (var current = transform; current != null; current = current.parent)
            {
                if (current.gameObject.activeInHierarchy)
                    found.AddRange(current.gameObject.GetComponents<T>());
            }

            return found.ToArray();
        }

        /// <summary>
        /// Self first, depth first, from active GameObjects.
        /// </summary>
        public T[] GetComponentsInChildren<T>()
        {
            var found = new List<T>();
            foreach (var gameObject in Engine.Hierarchy(this))
            {
                if (gameObject.activeInHierarchy)
                    found.AddRange(gameObject.GetComponents<T>());
            }

            return found.ToArray();
        }
    }
}
