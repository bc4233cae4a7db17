/*
 * Pins the behaviour of the runtime extension methods: enum description and flag lookups, list
 * swapping, splitting names into words, per-axis Transform setters and MonoBehaviour delayed
 * calls. The delayed-call test drives time by stepping frames through Host. It then checks the
 * call counts and that nothing was logged.
 */
using System;
using System.ComponentModel;
using System.Linq;
using UnityEngine;
using VelraVel.Common.Runtime.ExtensionMethods;
using Xunit;

namespace VelraVel.Common.Runtime.Tests
{
    public class ExtensionTests : World
    {
        [Flags]
        private enum Parts
        {
            None = 0,
            /// <summary>
            /// Only A carries a Description, so B and C test the fallback to the member name in
            /// both directions.
            /// </summary>
            [Description("Left part")] A = 1,
            B = 2,
            AB = 3,
            C = 4
        }

        [Fact]
        public void J1_EnumDescriptions()
        {
            Assert.Equal("Left part", Parts.A.GetDescription());
            Assert.Equal("B", Parts.B.GetDescription());
            Assert.Equal(Parts.A, EnumExtension.GetValueFromDescription<Parts>("Left part"));
            Assert.Equal(Parts.C, EnumExtension.GetValueFromDescription<Parts>("C"));
            // A description that matches no member throws ArgumentException; a type argument that
            // is not an enum throws InvalidOperationException.
            Assert.Throws<ArgumentException>(() => EnumExtension.GetValueFromDescription<Parts>("Right part"));
            Assert.Throws<InvalidOperationException>(() => EnumExtension.GetValueFromDescription<int>("1"));
        }

        [Fact]
        public void J2_EnumFlags()
        {
            // For 7 (AB | C), GetFlags expects the composite AB plus C rather than A and B apart,
            // while GetIndividualFlags gives the single-bit members.
            Assert.Equal(new Enum[] { Parts.AB, Parts.C }, (Parts.AB | Parts.C).GetFlags());
            Assert.Equal(new Enum[] { Parts.A, Parts.B, Parts.C }, (Parts.AB | Parts.C).GetIndividualFlags());
        }

        [Fact]
        public void EnumFlags_ZeroMemberAndLeftoverBits()
        {
            // Zero yields the None member only through GetFlags. The value 9 includes bit 8, which
            // no member covers, and it gives no flags at all rather than a partial A.
            Assert.Equal(new Enum[] { Parts.None }, Parts.None.GetFlags());
            Assert.Empty(Parts.None.GetIndividualFlags());
            Assert.Empty(((Parts)9).GetFlags());
        }

        [Fact]
        public void J3_ListSwap()
        {
            var list = new[] { 1, 2, 3 };
            list.Swap(0, 2);
            Assert.Equal(new[] { 3, 2, 1 }, list);
            // Swapping an index with itself, or passing an index past either end, leaves the array
            // unchanged and does not throw.
            list.Swap(1, 1);
            list.Swap(3, 0);
            list.Swap(0, -1);
            Assert.Equal(new[] { 3, 2, 1 }, list);
        }

        [Fact]
        public void J4_WordsFromNames()
        {
            // By default a run of capitals such as HUD stays one word and is split before the
            // capital that starts the next word. With false, HUDText is kept whole. Spaces that
            // are already there are not doubled, and null gives an empty string.
            Assert.Equal("Player HUD Text", "PlayerHUDText".AddSpaceBeforeCapitalLetter());
            Assert.Equal("Player HUDText", "PlayerHUDText".AddSpaceBeforeCapitalLetter(false));
            Assert.Equal("Main Menu", "Main Menu".AddSpaceBeforeCapitalLetter());
            Assert.Equal("", ((string)null).AddSpaceBeforeCapitalLetter());
        }

        [Fact]
        public void J6_TransformSetters()
        {
            var parent = Make("parent", null).transform;
            var child = Make("child", parent).transform;
            parent.position = new Vector3(10, 0, 0);
            parent.localScale = new Vector3(2, 2, 2);
            // The parent is at x 10 with scale 2, so world (12, 4, 6) becomes local ((12 - 10) /
            // 2, 4 / 2, 6 / 2) = (1, 2, 3).
            child.SetPosition(new Vector3(12, 4, 6));
            Assert.Equal(new Vector3(1, 2, 3), child.localPosition);
            child.SetXPosition(20);
            child.SetYPosition(0);
            child.SetZPosition(-2);
            Assert.Equal(new Vector3(20, 0, -2), child.position);
            child.SetPosition(new Vector2(14, 8));
            Assert.Equal(new Vector3(14, 8, -2), child.position);
            // ResetPosition puts the world position at zero, so local x must be -5, since 10 + 2 ×
            // -5 = 0.
            child.ResetPosition();
            Assert.Equal(new Vector3(-5, 0, 0), child.localPosition);
            child.SetScale(3);
            child.SetXScale(1);
            child.SetYScale(0.5f);
            // The scale setters change localScale: (1, 0.5, 3) times the parent's 2 gives lossy
            // (2, 1, 6).
            Assert.Equal(new Vector3(2, 1, 6), child.lossyScale);
            child.Set2DScale(4);
            child.SetZScale(2);
            Assert.Equal(new Vector3(4, 4, 2), child.localScale);
        }

        private class Alarm : MonoBehaviour
        {
            public int Rings, Ticks;
            public void Ring() => Rings++;
            public void Tick() => Ticks++;
        }

        [Fact]
        public void J8_DelayedCalls()
        {
            var alarm = Make("alarm", null, typeof(Alarm)).GetComponent<Alarm>();
            alarm.gameObject.SetActive(true);
            alarm.Invoke(alarm.Ring, 0.5f);
            alarm.InvokeRepeating(alarm.Tick, 0.5f, 0.25f);
            // Ring is due at 0.5 s, and Tick at 0.5 s and then every 0.25 s. After one 0.25 s step
            // neither has fired. Three more steps reach 1.0 s, giving one ring and ticks at 0.5,
            // 0.75 and 1.0.
            Host.Step(1, 0.25f);
            Assert.Equal((0, 0), (alarm.Rings, alarm.Ticks));
            Host.Step(3, 0.25f);
            Assert.Equal((1, 3), (alarm.Rings, alarm.Ticks));
            alarm.CancelInvoke(alarm.Tick);
            Host.Step(4, 0.25f);
            Assert.Equal((1, 3), (alarm.Rings, alarm.Ticks));
            Assert.Empty(Logs);
        }
    }
}
