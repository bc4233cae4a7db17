/*
 * Exercises gameplay UI helpers in the stepped host: a trigger zone's events and collider
 * toggling, and an in-game menu that hides on a press or touch outside its rects. It also tests a
 * canvas toggle with and without an animator, and a virtual joystick's value and handle position.
 * Each test sets private fields through Host.SetField, enables the object, then feeds input or
 * pointer events and steps frames.
 */
using System.Collections.Generic;
using UnityEngine;
using VelraVel.Common.Runtime.Gui.Utils;
using VelraVel.Common.Runtime.Utils;
using Xunit;

namespace VelraVel.Common.Runtime.Tests
{
    public class UiTests : World
    {
        /// <summary>
        /// Adds nothing to BaseInGameMenu; it gives the test a concrete type to add as a component.
        /// </summary>
        private class GameMenu : BaseInGameMenu
        {
        }

        [Fact]
        public void J15_TriggerZone()
        {
            var zone = Make("Zone", null, typeof(BoxCollider), typeof(TriggerZone)).GetComponent<TriggerZone>();
            var ball = Make("Ball", null, typeof(BoxCollider));
            // Starts 5 units away, outside the zone, so the first step raises nothing.
            ball.transform.position = new Vector3(5, 0, 0);
            var events = new List<string>();
            zone.OnTriggerEntered.AddListener((z, c) => events.Add("enter " + c.name));
            zone.OnTriggerStayed.AddListener((z, c) => events.Add("stay " + c.name));
            zone.OnTriggerExited.AddListener((z, c) => events.Add("exit " + c.name));
            zone.OnTriggerColliderStateChanged.AddListener((z, on) => events.Add(z.name + " " + on));
            zone.gameObject.SetActive(true);
            ball.SetActive(true);
            Host.Step();
            // Moving inside gives enter on the first of the two steps and stay on the second.
            ball.transform.position = new Vector3(0.5f, 0, 0);
            Host.Step(2, 0.02f);
            ball.transform.position = new Vector3(5, 0, 0);
            Host.Step();
            ball.transform.position = Vector3.zero;
            Host.Step();
            // Disabling twice raises the state event once, plus an exit for the ball still inside;
            // resetting twice restores an enabled trigger and raises True once.
            zone.DisableCollider();
            zone.DisableCollider();
            Host.Step();
            zone.ResetCollider();
            zone.ResetCollider();

            Assert.True(zone.Collider.isTrigger);
            Assert.True(zone.Collider.enabled);
            Assert.Equal(new[] { "enter Ball", "stay Ball", "exit Ball", "enter Ball", "Zone False", "exit Ball", "Zone True" }, events);
        }

        [Fact]
        public void J20_InGameMenu()
        {
            var menu = Make("Menu", null, typeof(RectTransform), typeof(GameMenu)).GetComponent<GameMenu>();
            var group = menu.GetComponent<CanvasGroup>();
            group.alpha = 0;
            group.interactable = group.blocksRaycasts = false;
            Host.SetField(menu, "_canvasGroup", group);
            Host.SetField(menu, "_hideWhenInputOutside", true);
            Host.SetField(menu, "_checkListRectTransforms", new[] { (RectTransform)menu.transform });
            // With the default 100 by 100 rect centred here, the menu spans x 250 to 350 and y 150
            // to 250.
            menu.transform.position = new Vector2(300, 200);
            menu.gameObject.SetActive(true);

            // The press that opens the menu lies outside it and is not read.
            Input.PressMouseButton(0, Vector3.zero);
            menu.Toggle();
            Host.Step();
            Assert.True(menu.IsShowing);
            // (340, 160) lies inside the rect, so the menu stays open; (360, 200) lies outside and
            // hides it.
            Input.PressMouseButton(0, new Vector2(340, 160));
            Host.Step();
            Assert.True(menu.IsShowing);
            Input.PressMouseButton(0, new Vector2(360, 200));
            Host.Step();
            Assert.False(menu.IsShowing);
            Assert.False(group.blocksRaycasts);

            menu.Toggle();
            Host.Step();
            // A touch at (300, 240) is inside, while (300, 260) is 10 past the top edge and hides
            // the menu.
            Input.SetTouches(new Vector2(300, 240));
            Host.Step();
            Assert.True(menu.IsShowing);
            Input.SetTouches(new Vector2(300, 260));
            Host.Step();
            Assert.False(menu.IsShowing);
            Assert.Equal(0, group.alpha);

            // The finger that opened the menu outside it is still held: no new press.
            menu.Toggle();
            // The held touch is not a new press, so after two steps the menu is still shown.
            Host.Step(2, 0.02f);
            Assert.True(menu.IsShowing);
        }

        [Fact]
        public void J21_CanvasToggle()
        {
            // With no animator, Toggle sets the canvas group fully on or off at once.
            var plain = Make("Plain", null, typeof(CanvasToggle)).GetComponent<CanvasToggle>();
            var group = plain.GetComponent<CanvasGroup>();
            Host.SetField(plain, "_canvasGroup", group);
            var animated = Make("Animated", null, typeof(Animator), typeof(CanvasToggle)).GetComponent<CanvasToggle>();
            var animator = animated.GetComponent<Animator>();
            animated.GetComponent<CanvasGroup>().alpha = 0;
            Host.SetField(animated, "_animator", animator);
            plain.gameObject.SetActive(true);
            animated.gameObject.SetActive(true);

            plain.Toggle();
            Assert.True(plain.IsShowing);
            Assert.True(group.alpha == 1 && group.interactable && group.blocksRaycasts);
            plain.Toggle();
            Assert.False(plain.IsShowing);
            Assert.False(group.alpha > 0 || group.interactable || group.blocksRaycasts);

            // The animator controller moves to its "Show" state, 0.1 s long.
            Host.SetStateLength(animator, "Show", 0.1f);
            animator.Play("Show");
            // With an animator, Toggle sets the Show bool, and IsShowing waits for the 0.1 s
            // state: false at 0.06 s, true at 0.16 s. The canvas group alpha stays 0.
            animated.Toggle();
            Assert.True(animator.GetBool("Show"));
            Host.Step(3, 0.02f);
            Assert.False(animated.IsShowing);
            Host.Step(5, 0.02f);
            Assert.True(animated.IsShowing);
            Assert.Equal(0, animated.GetComponent<CanvasGroup>().alpha);
        }

        [Fact]
        public void J22_Joystick()
        {
            // The handle radius is half the smaller side of the joystick rect: 50 for the default
            // 100 by 100, and 100 after the resize to 200 by 300.
            var joystick = Make("Joystick", null, typeof(Joystick)).GetComponent<Joystick>();
            var handle = Make("Handle", joystick.transform, typeof(RectTransform)).transform;
            Host.SetField(joystick, "_handleRectTransform", handle);
            Host.SetField(joystick, "_minValue", new Vector2(-1, 0));
            joystick.transform.position = new Vector2(200, 100);
            var values = new List<Vector2>();
            joystick.OnValueChanged.AddListener(values.Add);
            joystick.gameObject.SetActive(true);

            joystick.OnPointerDown(Pointer(new Vector2(275, 130)));
            Assert.Equal(new Vector2(0.86f, 0.51f), Round(joystick.CurrentValue));
            Assert.Equal(Round(joystick.CurrentValue * 50), Round(handle.localPosition));
            // The right-button press adds no value, so only the left press and the drag are
            // recorded.
            joystick.OnPointerDown(Pointer(new Vector2(100, 100), button: UnityEngine.EventSystems.PointerEventData.InputButton.Right));
            // (170, 60) is (-30, -40) from the centre, which gives x -0.6 over a radius of 50;
            // _minValue's y of 0 keeps y at 0.
            joystick.OnDrag(Pointer(new Vector2(170, 60)));
            Assert.Equal(new Vector2(-0.6f, 0), Round(joystick.CurrentValue));
            Assert.Equal(2, values.Count);
            Assert.Equal(joystick.CurrentValue, values[1]);

            // While toggled off, alpha is 0 and a drag leaves the value unchanged.
            joystick.Toggle(false);
            joystick.OnDrag(Pointer(new Vector2(200, 100)));
            Assert.Equal(0, joystick.GetComponent<CanvasGroup>().alpha);
            Assert.Equal(new Vector2(-0.6f, 0), Round(joystick.CurrentValue));

            // Resized while disabled: the radius follows once it is enabled again.
            joystick.Toggle(true);
            joystick.enabled = false;
            ((RectTransform)joystick.transform).sizeDelta = new Vector2(200, 300);
            joystick.enabled = true;
            // (250, 100) is 50 right of the centre; 0.5 means the radius is now 100, taken from
            // the new size.
            joystick.OnPointerDown(Pointer(new Vector2(250, 100)));
            Assert.Equal(new Vector2(0.5f, 0), Round(joystick.CurrentValue));
        }

        /// <summary>
        /// Rounds to two decimals, so float results can be compared exactly.
        /// </summary>
        private static Vector2 Round(Vector2 value)
        {
            return new Vector2((float)System.Math.Round(value.x, 2), (float)System.Math.Round(value.y, 2));
        }
    }
}
