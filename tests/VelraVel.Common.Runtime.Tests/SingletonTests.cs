/*
 * Runs the same scenarios against SingletonMonoBehaviour and FISingletonMonoBehaviour, and checks
 * FIResourceSingleton lookups. Each scenario is a generic method, run once with the Mono nested
 * types and once with the Fi ones. It reaches Instance by reflection on the base type, so one body
 * serves both. The Singleton attribute on each type chooses how an instance is found or made: in
 * the scene, from resources or on a new object. It also sets other options that the tests observe
 * through hide flags, setting, lazy initialisation and disposal. The statics _inits and _cleanUps
 * are zeroed per test and bumped by overridden Initialise and CleanUp.
 */
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using VelraVel.Common.Runtime.Attributes;
using VelraVel.Common.Runtime.Utils;
using Xunit;
using Object = UnityEngine.Object;
using S = VelraVel.Common.Runtime.Attributes.SingletonAttribute.Type;

namespace VelraVel.Common.Runtime.Tests
{
    // Singleton statics outlive the reset, so each test has its own types, named alike in Mono and Fi.
    public class SingletonTests : World
    {
        /// <summary>
        /// xUnit builds a new class instance for every test, so the constructor below zeroes these
        /// before each one.
        /// </summary>
        private static int _inits, _cleanUps;

        public SingletonTests() => _inits = _cleanUps = 0;

        // The Instance property of either base class, as a game reads and sets it.
        private static PropertyInfo Instance<T>() => typeof(T).BaseType.GetProperty("Instance");
        /// <summary>
        /// BaseType is the generic base class that declares the static Instance. Reading it can
        /// create or load an instance, so each Get is itself part of what a test checks.
        /// </summary>
        private static Component Get<T>() => (Component)Instance<T>().GetValue(null);
        private static void Set<T>(Component value) => Instance<T>().SetValue(null, value);

        /// <summary>
        /// The new object gets the other components first and T last, is activated, and the T
        /// component is returned.
        /// </summary>
        private static Component Live<T>(string name, params Type[] others)
        {
            var gameObject = Make(name, null, [.. others, typeof(T)]);
            gameObject.SetActive(true);
            return gameObject.GetComponent(typeof(T));
        }

        private static class Mono
        {
            /// <summary>
            /// The Mono and Fi sets match type for type and name for name, so the log texts
            /// asserted in the shared methods read the same for both.
            /// </summary>
            [Singleton(S.ExistsInScene, true, HideFlags.HideInHierarchy, true, false, "", false)] public class InScene : SingletonMonoBehaviour<InScene>;
            [Singleton(S.LoadedFromResources, false, 0, false, false, "Mono/Loaded", false)] public class Loaded : SingletonMonoBehaviour<Loaded>;
            [Singleton(S.ExistsInScene | S.CreateOnNewGameObject, false, HideFlags.DontSave, true, false, "", false)] public class NewObject : SingletonMonoBehaviour<NewObject>;
            /// <summary>
            /// It has no Singleton attribute, so its first get logs a warning and still yields an
            /// object named Bare.
            /// </summary>
            public class Bare : SingletonMonoBehaviour<Bare>;
            /// <summary>
            /// No asset is registered at this path, so a get returns null and logs an error.
            /// </summary>
            [Singleton(S.LoadedFromResources, false, 0, false, false, "Mono/Lost", false)] public class Lost : SingletonMonoBehaviour<Lost>;

            /// <summary>
            /// Initialise only counts calls; the Duplicates test shows it runs on the first get,
            /// not when the object is enabled.
            /// </summary>
            [Singleton(S.ExistsInScene, false, 0, false, false, "", true)] public class Lean : SingletonMonoBehaviour<Lean> { protected override void Initialise() => _inits++; }
            [Singleton(S.ExistsInScene, false, 0, false, false, "", false)] public class Whole : SingletonMonoBehaviour<Whole>;
            public class Plain : SingletonMonoBehaviour<Plain>;

            [Singleton(S.CreateOnNewGameObject, false, 0, false, false, "", false)] public class Shut : SingletonMonoBehaviour<Shut>;

            /// <summary>
            /// Counts both Initialise and CleanUp; once its instance is destroyed, the type is
            /// disposed and later gets and sets log errors.
            /// </summary>
            [Singleton(S.CreateOnNewGameObject, false, 0, false, true, "", false)] public class Mortal : SingletonMonoBehaviour<Mortal> { protected override void Initialise() => _inits++; protected override void CleanUp() => _cleanUps++; }

            [Singleton(S.ExistsInScene | S.CreateOnNewGameObject, true, 0, false, false, "", false)] public class Local : SingletonMonoBehaviour<Local>;
            [Singleton(S.ExistsInScene, false, 0, false, false, "", false)] public class Kept : SingletonMonoBehaviour<Kept>;
        }

        private static class Fi
        {
            [Singleton(S.ExistsInScene, true, HideFlags.HideInHierarchy, true, false, "", false)] public class InScene : FISingletonMonoBehaviour<InScene>;
            [Singleton(S.LoadedFromResources, false, 0, false, false, "Fi/Loaded", false)] public class Loaded : FISingletonMonoBehaviour<Loaded>;
            [Singleton(S.ExistsInScene | S.CreateOnNewGameObject, false, HideFlags.DontSave, true, false, "", false)] public class NewObject : FISingletonMonoBehaviour<NewObject>;
            public class Bare : FISingletonMonoBehaviour<Bare>;
            [Singleton(S.LoadedFromResources, false, 0, false, false, "Fi/Lost", false)] public class Lost : FISingletonMonoBehaviour<Lost>;

            [Singleton(S.ExistsInScene, false, 0, false, false, "", true)] public class Lean : FISingletonMonoBehaviour<Lean> { protected override void Initialise() => _inits++; }
            [Singleton(S.ExistsInScene, false, 0, false, false, "", false)] public class Whole : FISingletonMonoBehaviour<Whole>;
            public class Plain : FISingletonMonoBehaviour<Plain>;

            [Singleton(S.CreateOnNewGameObject, false, 0, false, false, "", false)] public class Shut : FISingletonMonoBehaviour<Shut>;

            [Singleton(S.CreateOnNewGameObject, false, 0, false, true, "", false)] public class Mortal : FISingletonMonoBehaviour<Mortal> { protected override void Initialise() => _inits++; protected override void CleanUp() => _cleanUps++; }

            [Singleton(S.ExistsInScene | S.CreateOnNewGameObject, true, 0, false, false, "", false)] public class Local : FISingletonMonoBehaviour<Local>;
            [Singleton(S.ExistsInScene, false, 0, false, false, "", false)] public class Kept : FISingletonMonoBehaviour<Kept>;
        }

        [Fact]
        public void J11_Singletons() => Strategies<Mono.InScene, Mono.Loaded, Mono.NewObject, Mono.Bare, Mono.Lost>("Mono");

        [Fact]
        public void J12_FISingletons() => Strategies<Fi.InScene, Fi.Loaded, Fi.NewObject, Fi.Bare, Fi.Lost>("Fi");

        /// <summary>
        /// Only the Bare and Lost gets log, in that order, so Logs holds exactly two entries.
        /// </summary>
        private void Strategies<TScene, TLoaded, TNew, TBare, TLost>(string folder)
        {
            var scene = Live<TScene>("scene");
            // The prefab is registered under the path named in TLoaded's attribute; the instance
            // returned is its clone, active in the hierarchy.
            Host.RegisterAsset(folder + "/Loaded", Make("prefab", null, typeof(TLoaded)));
            Assert.Same(scene, Get<TScene>());
            Assert.Equal(HideFlags.HideInHierarchy, scene.hideFlags);
            Assert.Equal(("prefab(Clone)", true), (Get<TLoaded>().name, Get<TLoaded>().gameObject.activeInHierarchy));
            // Two gets return the same object, so the first created it and the second reused it.
            Assert.Same(Get<TNew>(), Get<TNew>());
            Assert.Equal(("New Object", HideFlags.DontSave), (Get<TNew>().name, Get<TNew>().gameObject.hideFlags));
            Assert.Equal("Bare", Get<TBare>().name);
            Assert.Null(Get<TLost>());
            Assert.Equal("Warning: Cannot find Singleton attribute on Bare.", Logs[0]);
            Assert.StartsWith($"Error: Failed to load prefab with Lost component attached to it from folder Resources/{folder}/Lost.", Logs[1]);
            Assert.Equal(2, Logs.Count);
        }

        [Fact]
        public void Singleton_DuplicatesRemoved() => Duplicates<Mono.Lean, Mono.Whole, Mono.Plain>();

        [Fact]
        public void FISingleton_DuplicatesRemoved() => Duplicates<Fi.Lean, Fi.Whole, Fi.Plain>();

        /// <summary>
        /// A second instance of each type is made after the first. The one step that follows shows
        /// how each attribute deals with the extra.
        /// </summary>
        private void Duplicates<TLean, TWhole, TPlain>()
        {
            var lean = Live<TLean>("lean");
            var whole = Live<TWhole>("whole");
            var plain = Live<TPlain>("plain");
            var leanAlone = Live<TLean>("lean alone").gameObject;
            var leanShared = Live<TLean>("lean shared", typeof(CanvasGroup)).gameObject;
            var wholeShared = Live<TWhole>("whole shared", typeof(CanvasGroup)).gameObject;
            var plainAlone = Live<TPlain>("plain alone").gameObject;
            var plainShared = Live<TPlain>("plain shared", typeof(CanvasGroup)).gameObject;
            Host.Step();
            // The Lean and Plain objects that hold nothing else, and the Whole object that also
            // holds a CanvasGroup, are destroyed whole. Unity's overloaded == reports destroyed
            // objects as null, hence == rather than Assert.Null.
            Assert.True(leanAlone == null && wholeShared == null && plainAlone == null);
            // On the shared Lean and Plain objects only the singleton component goes, leaving
            // Transform and CanvasGroup.
            Assert.Equal((2, 2), (leanShared.GetComponents<Component>().Length, plainShared.GetComponents<Component>().Length));
            // Lean's Initialise has not run yet, though lean was created and enabled; it runs on
            // the first get and only once.
            Assert.Equal(0, _inits);
            Assert.Same(lean, Get<TLean>());
            Assert.Same(lean, Get<TLean>());
            Assert.Equal(1, _inits);
            Assert.Same(whole, Get<TWhole>());
            Assert.Same(plain, Get<TPlain>());
            Assert.Empty(Logs);
        }

        [Fact]
        public void Singleton_SetInstanceAndDisposal() => SetInstanceAndDisposal<Mono.Mortal, Mono.Shut>();

        [Fact]
        public void FISingleton_SetInstanceAndDisposal() => SetInstanceAndDisposal<Fi.Mortal, Fi.Shut>();

        private void SetInstanceAndDisposal<TMortal, TShut>()
        {
            // The first get creates a Mortal, which counts one Initialise; Instance is then set to
            // an inactive replacement, which is kept once activated.
            Get<TMortal>();
            var replacement = Make("replacement", null, typeof(TMortal));
            Set<TMortal>(replacement.GetComponent(typeof(TMortal)));
            replacement.SetActive(true);
            Assert.Same(replacement, Get<TMortal>().gameObject);
            var shut = Get<TShut>();
            // Shut refuses the set: Instance stays the same and an error is logged.
            Set<TShut>(Make("other", null, typeof(TShut)).GetComponent(typeof(TShut)));
            Assert.Same(shut, Get<TShut>());
            // Destroying the current Mortal runs CleanUp once and disposes the type, so get
            // returns null with an error. A later set is refused and its object is destroyed.
            Object.Destroy(replacement);
            Host.Step();
            Assert.Equal(1, _cleanUps);
            Assert.Null(Get<TMortal>());
            var late = Live<TMortal>("late");
            Set<TMortal>(late);
            Host.Step();
            Assert.True(late == null);
            Assert.Equal(new[]
            {
                "Error: Shut is not allowed to set instance. Please set the AllowSetInstance flag to true to enable this feature.",
                "Error: Mortal is disposed, you cannot get the instance.",
                "Error: Mortal is disposed, you cannot set the instance."
            }, Logs);
            Assert.Equal(2, _inits); // the replacement too was initialised on its first get
        }

        [Fact]
        public void Singleton_DestroyOnLoad() => DestroyOnLoad<Mono.Local, Mono.Kept>();

        [Fact]
        public void FISingleton_DestroyOnLoad() => DestroyOnLoad<Fi.Local, Fi.Kept>();

        /// <summary>
        /// After each scene load, Local's instance is gone and the next get makes a new one on an
        /// object named after the type. Kept lies under a root that survives both loads and stays
        /// the same instance.
        /// </summary>
        private void DestroyOnLoad<TLocal, TKept>()
        {
            var local = Live<TLocal>("local");
            var root = Make("root", null);
            var kept = Make("kept", root.transform, typeof(TKept)).GetComponent(typeof(TKept));
            root.SetActive(true);
            Assert.Same(local, Get<TLocal>());
            SceneManager.LoadScene("Next");
            Assert.True(local == null);
            var rebuilt = Get<TLocal>();
            Assert.Equal("Local", rebuilt.name);
            Assert.True(root != null);
            Assert.Same(kept, Get<TKept>());
            SceneManager.LoadScene("Again");
            Assert.True(rebuilt == null);
            Assert.Same(kept, Get<TKept>());
            Assert.Empty(Logs);
        }

        /// <summary>
        /// Settings has no ResourceSingleton attribute and is found at the resource root. Sounds is
        /// found under Game, the part of its SavePath below Assets/Resources. Missing has no
        /// registered asset, and its Instance throws.
        /// </summary>
        private class Settings : FIResourceSingleton<Settings>;
        [ResourceSingleton(SavePath = "Assets/Resources/Game")] private class Sounds : FIResourceSingleton<Sounds>;
        [ResourceSingleton(SavePath = "Assets/Resources/Game")] private class Missing : FIResourceSingleton<Missing>;

        [Fact]
        public void J13_ResourceSingletons()
        {
            var settings = ScriptableObject.CreateInstance<Settings>();
            var sounds = ScriptableObject.CreateInstance<Sounds>();
            Host.RegisterAsset("Settings", settings);
            Host.RegisterAsset("Game/Sounds", sounds);
            Assert.Same(settings, Settings.Instance);
            Assert.Same(sounds, Sounds.Instance);
            Assert.Throws<ArgumentNullException>(() => Missing.Instance);
        }
    }
}
