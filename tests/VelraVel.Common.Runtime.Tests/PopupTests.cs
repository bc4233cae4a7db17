/*
 * Exercises the popup manager and popup visuals against a registered prefab. It covers where a
 * popup is parented, its texts and size, hiding through its buttons and after a timed show, reuse
 * of pooled instances across scene loads and destroyed canvases, and which canvas is chosen.
 * RegisterPrefab builds a named hierarchy that starts hidden through its CanvasGroup and registers
 * it under one path. MakeCanvas sets a private render order used to rank canvases.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using VelraVel.Common.Runtime.Gui;
using Xunit;

namespace VelraVel.Common.Runtime.Tests
{
    public class PopupTests : World
    {
        private const string Path = "Popups/Confirm";

        private static void RegisterPrefab(bool animated = false)
        {
            // Stretched anchors let the popup fill whatever canvas it is placed under, 1920 × 1080
            // in the first test.
            var root = Make("Confirm", null, typeof(RectTransform));
            var rect = (RectTransform)root.transform;
            rect.anchorMin = Vector2.zero;
            rect.anchorMax = Vector2.one;
            var container = Make("Container", root.transform, typeof(RectTransform)).transform;
            // The names matter: the first test reads the title back through the path
            // Container/Header/Title.
            Make("Title", Make("Header", container, typeof(RectTransform)).transform, typeof(Text));
            Make("Message", Make("Body", container, typeof(RectTransform)).transform, typeof(Text));
            Make("Accept Button", container, typeof(Button));
            Make("Reject Button", container, typeof(Button));
            Make("Background Reject Button", root.transform, typeof(Button));
            if (animated)
                root.AddComponent<Animator>();

            var popup = root.AddComponent<PopupVisuals>();
            // The pooling test reads this Animator bool on the animated prefab after Show and
            // after Hide.
            Host.SetField(popup, "_showAnimatorBool", "Open");
            var group = root.GetComponent<CanvasGroup>();
            group.alpha = 0;
            group.interactable = group.blocksRaycasts = false;
            Host.RegisterAsset(Path, root);
        }

        private static Canvas MakeCanvas(string name, int renderOrder, RenderMode mode = RenderMode.ScreenSpaceOverlay)
        {
            var canvas = Make(name, null, typeof(Canvas)).GetComponent<Canvas>();
            canvas.renderMode = mode;
            Host.SetField(canvas, "m_RenderOrder", renderOrder);
            canvas.gameObject.SetActive(true);
            return canvas;
        }

        [Fact]
        public void J17_Popups()
        {
            RegisterPrefab();
            var canvas = MakeCanvas("Canvas", 0);
            ((RectTransform)canvas.transform).sizeDelta = new Vector2(1920, 1080);
            var sender = Make("Sender", canvas.transform, typeof(RectTransform)).transform;
            int accepted = 0, rejected = 0;

            // The sender sits under the 1920 × 1080 canvas, so the popup is parented there and
            // stretched to its size.
            var popup = PopupManager.GetPopupInstance(sender, Path, "Quit?", "Leave the game?", () => accepted++, () => rejected++);
            Assert.Equal("Confirm", popup.name);
            Assert.Same(canvas.transform, popup.transform.parent);
            Assert.Equal(new Vector2(1920, 1080), ((RectTransform)popup.transform).rect.size);
            Assert.Equal("Quit?", popup.transform.FindChild("Container/Header/Title").GetComponent<Text>().text);
            Assert.Equal("Leave the game?", popup.MessageText.text);

            var group = popup.GetComponent<CanvasGroup>();
            popup.Show();
            Assert.True(popup.IsShowing && group.alpha == 1 && group.interactable && group.blocksRaycasts);
            popup.AcceptButton.OnPointerClick(Pointer());
            // Accept hides the popup and clears all three CanvasGroup flags. Reject and the
            // background button also hide it, and both count as rejections, giving (1, 2).
            Assert.False(popup.IsShowing || group.alpha > 0 || group.interactable || group.blocksRaycasts);
            popup.Show();
            popup.RejectButton.OnPointerClick(Pointer());
            Assert.False(popup.IsShowing);
            popup.Show();
            popup.BackgroundButton.OnPointerClick(Pointer());
            Assert.False(popup.IsShowing);
            Assert.Equal((1, 2), (accepted, rejected));

            // A show of 0.3 s ends on its own: after 10 steps of 0.02 s (0.2 s) the popup still
            // shows, and after 20 steps (0.4 s) it has closed.
            popup.Show(0.3f);
            Host.Step(10, 0.02f);
            Assert.True(popup.IsShowing);
            Host.Step(10, 0.02f);
            Assert.False(popup.IsShowing);
        }

        [Fact]
        public void J17_PoolAndSceneLoads()
        {
            RegisterPrefab(animated: true);
            var first = PopupManager.GetPopupInstance(null, Path, "One");
            first.Show();
            Assert.True(first.GetComponent<Animator>().GetBool("Open"));
            // While the first popup shows, a request yields a new instance. Once the first is
            // hidden it is handed out again and keeps the title One, since no title is passed.
            var second = PopupManager.GetPopupInstance(null, Path);
            Assert.NotSame(first, second);
            second.Show();
            first.Hide();
            Assert.False(first.GetComponent<Animator>().GetBool("Open"));
            Assert.Same(first, PopupManager.GetPopupInstance(null, Path));
            Assert.Equal("One", first.TitleText.text);

            // An additive load keeps the pooled popup. A single load destroys it, and the next
            // request builds a fresh one.
            SceneManager.LoadScene("Level", LoadSceneMode.Additive);
            Assert.Same(first, PopupManager.GetPopupInstance(null, Path));
            SceneManager.LoadScene("Level", LoadSceneMode.Single);
            var fresh = PopupManager.GetPopupInstance(null, Path);
            // The == check is used because a destroyed object compares equal to null even though
            // the reference is still held.
            Assert.True(first == null);
            Assert.True(fresh != null);

            // A pooled popup destroyed with its canvas is passed over, and the pool reuses again.
            Object.Destroy(fresh.transform.parent.gameObject);
            // Destroy takes effect on the next step, so the step must come before the pool is
            // asked again.
            Host.Step();
            var live = PopupManager.GetPopupInstance(null, Path);
            Assert.True(live != null);
            Assert.Same(live, PopupManager.GetPopupInstance(null, Path));
            // A path with no popup prefab gives null, every time.
            Assert.Null(PopupManager.GetPopupInstance(null, "Popups/Missing"));
            Assert.Null(PopupManager.GetPopupInstance(null, "Popups/Missing"));
        }

        [Fact]
        public void J17_CanvasChoice()
        {
            RegisterPrefab();
            var popup = PopupManager.GetPopupInstance(null, Path);
            // With no canvas in the scene, the manager creates its own overlay canvas with a 1920
            // × 1080 reference scaler.
            var fallback = popup.transform.parent.GetComponent<Canvas>();
            Assert.Equal("Popup Canvas", fallback.name);
            Assert.Equal(RenderMode.ScreenSpaceOverlay, fallback.renderMode);
            Assert.Equal(new Vector2(1920, 1080), fallback.GetComponent<CanvasScaler>().referenceResolution);

            var top = MakeCanvas("Top", 5);
            MakeCanvas("World", 9, RenderMode.WorldSpace);
            MakeCanvas("Low", 2);
            // The overlay canvas with the highest render order wins: Top at 5 beats Low at 2, and
            // the world-space canvas at 9 is passed over.
            Assert.Same(top.transform, PopupManager.GetPopupInstance(null, Path).transform.parent);

            var outer = MakeCanvas("Outer", 0);
            var inner = Make("Inner", outer.transform, typeof(Canvas));
            var sender = Make("Sender", inner.transform, typeof(RectTransform)).transform;
            // A sender under a nested canvas still gets the popup on the outer canvas above it.
            Assert.Same(outer.transform, PopupManager.GetPopupInstance(sender, Path).transform.parent);
        }
    }
}
