/*
 * Checks static helpers and small utility types: wrapping numbers and indices into ranges, and
 * coroutine waits that run callbacks under a zero time scale. It also covers JSON round trips
 * through DataSerializer, and device orientation polling in UnitySystemEvent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using VelraVel.Common.Runtime.Utils;
using Xunit;
using static VelraVel.Common.Runtime.Utils.Utils;

namespace VelraVel.Common.Runtime.Tests
{
    public class UtilsTests : World
    {
        [Fact]
        public void J5_WrappingNumbers()
        {
            // The range is inclusive: [0, 3] holds 4 values, so 5 wraps to 1 and -1 to 3; [5, 9]
            // holds 5, so -7 plus 15 gives 8.
            Assert.Equal(1, WrapValueInRange(5, 0, 3));
            Assert.Equal(3, WrapValueInRange(-1, 0, 3));
            Assert.Equal(8, WrapValueInRange(-7, 5, 9));
            // When min is above max, the value comes back as is and a log is written; when min
            // equals max, the result is that bound.
            Assert.Equal(4, WrapValueInRange(4, 3, 1));
            Assert.Equal(2, WrapValueInRange(4, 2, 2));
            // Indices wrap modulo the count, with negatives made positive: -9 gives 3 for a count
            // of 4. A count of 1 or 0 gives 0.
            Assert.Equal(2, WrapIndex(6, 4));
            Assert.Equal(3, WrapIndex(-9, 4));
            Assert.Equal(1, WrapIndex(1, 4));
            Assert.Equal(0, WrapIndex(5, 1));
            Assert.Equal(0, WrapIndex(5, 0));
            Assert.StartsWith("Log: Min is greater than max.", Logs[0]);
        }

        /// <summary>
        /// Only exists to run the coroutine.
        /// </summary>
        private class Runner : MonoBehaviour { }

        [Fact]
        public void J9_WaitsWithCallbacks()
        {
            var calls = new List<string>();
            var open = false;
            IEnumerator Waits()
            {
                yield return new WaitForSecondsUnscaledTimeWithCallback(0.5f, () => calls.Add("time"));
                yield return new WaitWhileWithCallback(() => !open, () => calls.Add("while"));
            }

            var runner = Make("runner", null, typeof(Runner)).GetComponent<Runner>();
            runner.gameObject.SetActive(true);
            // At time scale 0, the first wait still ends, so it runs on unscaled time: not at 0.25
            // s, but by 1 s. The second wait ends once open is true.
            Time.timeScale = 0f;
            runner.StartCoroutine(Waits());
            Host.Step(1, 0.25f);
            Assert.Empty(calls);
            Host.Step(3, 0.25f);
            Assert.Equal(new[] { "time" }, calls);
            open = true;
            Host.Step(3, 0.25f);
            Assert.Equal(new[] { "time", "while" }, calls);
        }

        public class Save
        {
            public string Name;
            public int Level;
            public List<string> Unlocked = new List<string> { "Tutorial" };
        }

        [Fact]
        public void J10_JsonData()
        {
            // The initialiser adds Caves to the default Tutorial list, and both survive the round
            // trip.
            var json = DataSerializer.Serialize(new Save { Name = "Ann", Level = 3, Unlocked = { "Caves" } });
            var copy = DataSerializer.Deserialize<Save>(json);
            Assert.Equal(("Ann", 3), (copy.Name, copy.Level));
            Assert.Equal(new[] { "Tutorial", "Caves" }, copy.Unlocked);
            // A list in the JSON replaces the default rather than adding to it.
            Assert.Equal(new[] { "Arena" }, DataSerializer.Deserialize<Save>("{\"Unlocked\":[\"Arena\"]}").Unlocked);
            var held = new Save { Name = "Bob" };
            // The ref overload fills only the fields present in the JSON, so Name is kept.
            DataSerializer.Deserialize("{\"Level\":7}", ref held);
            Assert.Equal(("Bob", 7), (held.Name, held.Level));
            // Both truncated JSON and a mistyped value throw.
            Assert.ThrowsAny<Exception>(() => DataSerializer.Deserialize<Save>("{\"Level\":"));
            Assert.ThrowsAny<Exception>(() => DataSerializer.Deserialize<Save>("{\"Level\":\"high\"}"));
        }

        // The only test that touches UnitySystemEvent: it is disposed for good at the next reset.
        [Fact]
        public void J14_OrientationEvents()
        {
            var changes = new List<DeviceOrientation>();
            Input.deviceOrientation = DeviceOrientation.Portrait;
            Time.timeScale = 0f;
            var events = UnitySystemEvent.Instance;
            events.OnDeviceOrientationChanged.AddListener(changes.Add);
            Input.deviceOrientation = DeviceOrientation.LandscapeLeft;
            // Even at time scale 0, the change is reported only on the fourth 0.125 s step, after
            // 0.5 s.
            Host.Step(3, 0.125f);
            Assert.Empty(changes);
            Host.Step(1, 0.125f);
            Assert.Equal(new[] { DeviceOrientation.LandscapeLeft }, changes);
            // The new rate counts only after the wait in progress: Portrait is still unreported
            // after three steps. After that, FaceUp is reported one step after it is set.
            events.PollingRate = 0f;
            Input.deviceOrientation = DeviceOrientation.Portrait;
            Host.Step(3, 0.125f);
            Assert.Single(changes);
            Host.Step(1, 0.125f);
            Input.deviceOrientation = DeviceOrientation.FaceUp;
            Host.Step(1, 0.125f);
            Assert.Equal(new[] { DeviceOrientation.LandscapeLeft, DeviceOrientation.Portrait, DeviceOrientation.FaceUp }, changes);
        }
    }
}
