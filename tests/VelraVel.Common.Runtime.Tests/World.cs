using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

// The stand-in's world is global, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace VelraVel.Common.Runtime.Tests
{
    /// <summary>
    /// Each test starts from an empty world and reads what the library logged.
    /// </summary>
    public abstract class World : IDisposable
    {
        protected readonly List<string> Logs = new List<string>();

        protected World()
        {
            Host.Reset();
            Application.logMessageReceived += OnLog;
        }

        public void Dispose() => Application.logMessageReceived -= OnLog;

        private void OnLog(string condition, string stackTrace, LogType type) => Logs.Add(type + ": " + condition);

        /// <summary>
        /// A GameObject with the given components: an inactive root, or a child that follows its
        /// parent's active state.
        /// </summary>
        protected static GameObject Make(string name, Transform parent, params Type[] components)
        {
            var gameObject = new GameObject(name);
            gameObject.SetActive(parent != null);
            gameObject.transform.SetParent(parent, false);
            foreach (var component in components)
                gameObject.AddComponent(component);

            return gameObject;
        }

        protected static PointerEventData Pointer(Vector2 position = default, Vector2 delta = default,
            PointerEventData.InputButton button = PointerEventData.InputButton.Left)
        {
            return new PointerEventData(EventSystem.current) { position = position, delta = delta, button = button };
        }
    }
}
