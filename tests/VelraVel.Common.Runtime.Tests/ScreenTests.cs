/*
 * Drives screen components through show and hide transitions in a stepped host and checks their
 * active state, canvas-group settings, selection and the order of transition events. Screen<T>
 * puts each screen on a new object and hooks its four transition events to the one _events list.
 * That lets each test assert the whole sequence across screens at the end. Animated gives an
 * animator fixed Show and Hide state lengths, so the number of 0.02 s steps before a transition
 * ends can be counted.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using VelraVel.Common.Runtime.Gui;
using Xunit;

namespace VelraVel.Common.Runtime.Tests
{
    public class ScreenTests : World
    {
        /// <summary>
        /// Its BeginTransitionIn returns false; the rules test shows that Show then leaves it at
        /// alpha 0, inactive and not transitioning, and that it raises no events.
        /// </summary>
        private class LockedScreen : BaseScreen
        {
            protected override bool BeginTransitionIn() => false;
        }

        /// <summary>
        /// Shared by every screen a test builds, as entries such as "Main begin in", so the order
        /// across screens can be compared in one assertion.
        /// </summary>
        private readonly List<string> _events = new List<string>();

        private T Screen<T>(string name, Transform parent, params System.Type[] components) where T : BaseScreen
        {
            var screen = (T)Make(name, parent, components).AddComponent(typeof(T));
            screen.OnBeginTransitionIn.AddListener(s => _events.Add(s.name + " begin in"));
            screen.OnFinishTransitionIn.AddListener(s => _events.Add(s.name + " finish in"));
            screen.OnBeginTransitionOut.AddListener(s => _events.Add(s.name + " begin out"));
            screen.OnFinishTransitionOut.AddListener(s => _events.Add(s.name + " finish out"));
            return screen;
        }

        /// <summary>
        /// Show lasts 0.1 s and Hide 0.2 s. At 0.02 s per step, the panel is still showing after
        /// four steps (0.08 s) and is done after eight (0.16 s).
        /// </summary>
        private static Animator Animated(BaseScreen screen)
        {
            var animator = screen.GetComponent<Animator>();
            Host.SetStateLength(animator, "Show", 0.1f);
            Host.SetStateLength(animator, "Hide", 0.2f);
            return animator;
        }

        [Fact]
        public void J16_Screens()
        {
            // The event system must exist for the check that main.Show selects _firstSelected.
            Make("EventSystem", null, typeof(EventSystem)).SetActive(true);
            var main = Screen<SimpleScreen>("Main", null);
            var group = main.GetComponent<CanvasGroup>();
            group.alpha = 0;
            var panel = Screen<SimpleScreen>("Panel", main.transform, typeof(Animator));
            var animator = Animated(panel);
            var hud = Screen<SimpleScreen>("Hud", main.transform);
            // With _setActive set, the hud is already active once its parent is enabled, before
            // main is shown, so its two events head the list.
            Host.SetField(hud, "_setActive", true);
            var play = Make("Play", main.transform);
            // Only panel is listed as a child, so main's Show and Hide carry the panel along but
            // not the hud, which never raises out events.
            Host.SetField(main, "_childScreens", new BaseScreen[] { panel });
            Host.SetField(main, "_firstSelected", play);
            main.gameObject.SetActive(true);
            Assert.True(hud.IsActive);

            main.Show();
            // Main has no animator, so its canvas group is fully shown at once.
            Assert.True(main.IsActive && group.alpha == 1 && group.interactable && group.blocksRaycasts);
            Assert.Same(play, EventSystem.current.currentSelectedGameObject);
            Assert.True(panel.IsTransitioning);
            Host.Step(4, 0.02f);
            Assert.False(panel.IsActive);
            Host.Step(4, 0.02f);
            Assert.True(panel.IsActive);
            Assert.Equal(0.1f, animator.GetCurrentAnimatorStateInfo(0).length);

            main.Hide();
            Assert.False(main.IsActive || group.alpha > 0 || group.interactable || group.blocksRaycasts);
            // 14 steps of 0.02 s make 0.28 s, past the 0.2 s Hide state.
            Host.Step(14, 0.02f);
            Assert.False(panel.IsActive || panel.IsTransitioning);
            Assert.Equal(0.2f, animator.GetCurrentAnimatorStateInfo(0).length);
            // Main, with no animation, finishes both in and out before the animated panel does.
            Assert.Equal(new[]
            {
                "Hud begin in", "Hud finish in", "Main begin in", "Panel begin in", "Main finish in", "Panel finish in",
                "Main begin out", "Panel begin out", "Main finish out", "Panel finish out"
            }, _events);
        }

        [Fact]
        public void J16_TransitionRules()
        {
            var screen = Screen<SimpleScreen>("Screen", null, typeof(Animator));
            var animator = Animated(screen);
            var locked = Screen<LockedScreen>("Locked", null);
            locked.GetComponent<CanvasGroup>().alpha = 0;
            screen.gameObject.SetActive(true);
            locked.gameObject.SetActive(true);

            // Of the calls in this run, only those matching the six events in the final list take
            // effect; the locked screen adds none.
            locked.Show();
            screen.Hide();
            screen.Show();
            screen.Show();
            screen.Hide();
            Host.Step(8, 0.02f);
            screen.Show();
            // At time scale 0, HideWithOptions(false, false) hides the screen at once. The Show
            // that follows is still transitioning after 20 steps and finishes only once the scale
            // is back to 1.
            Time.timeScale = 0;
            screen.HideWithOptions(false, false);
            Assert.False(screen.IsActive);
            screen.Show();
            Host.Step(20, 0.02f);
            Assert.True(screen.IsTransitioning);
            Time.timeScale = 1;
            Host.Step(12, 0.02f);
            // Passing true leaves the animator disabled.
            screen.ShowWithOptions(true);
            Assert.False(animator.enabled);

            Assert.Equal(0, locked.GetComponent<CanvasGroup>().alpha);
            Assert.False(locked.IsActive || locked.IsTransitioning);
            Assert.Equal(new[]
            {
                "Screen begin in", "Screen finish in", "Screen begin out", "Screen finish out", "Screen begin in",
                "Screen finish in"
            }, _events);
        }
    }
}
