/*
 * Covers small UI widgets and a demo store: MatchFontSize and MatchSmallerFontSize copying font
 * sizes, and the Switch toggle's fades and the rules for raising its event. It also covers
 * UnparentAndFollow keeping its offset from its former parent, and DemoInventory's product
 * handling. Each test builds objects, sets private fields by Host.SetField where needed and steps
 * the host so updates run.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using VelraVel.Common.Runtime.Gui.Utils;
using Xunit;

namespace VelraVel.Common.Runtime.Tests
{
    public class WidgetTests : World
    {
        [Fact]
        public void J23_MatchFontSize_FollowsTheReferenceOverTheCanvasScale()
        {
            var canvas = Make("Canvas", null, typeof(Canvas));
            // The 1.5 scale factor does not change the copied size: the target gets 20 and then
            // 14, exactly the reference's sizes.
            canvas.GetComponent<Canvas>().scaleFactor = 1.5f;
            var reference = Make("Reference", canvas.transform, typeof(Text)).GetComponent<Text>();
            reference.fontSize = 20;
            var target = Make("Target", canvas.transform, typeof(MatchFontSize));
            Host.SetField(target.GetComponent<MatchFontSize>(), "_referenceText", reference);
            // Has no reference text and must change nothing and log nothing.
            Make("Unmatched", canvas.transform, typeof(MatchFontSize));
            canvas.SetActive(true);

            Host.Step();
            Assert.Equal(20, target.GetComponent<Text>().fontSize);
            reference.fontSize = 14;
            Host.Step();
            Assert.Equal(14, target.GetComponent<Text>().fontSize);
            // A text with no reference is left alone.
            Assert.Empty(Logs);
        }

        [Fact]
        public void J24_MatchSmallerFontSize_GivesEveryTextTheSmallestSize()
        {
            var root = Make("Texts", null, typeof(MatchSmallerFontSize));
            var texts = new TextMeshProUGUI[3];
            // The smallest size, 24, is given to all three, and auto sizing is turned off.
            var sizes = new[] { 30f, 24f, 36f };
            for (var i = 0; i < texts.Length; i++)
            {
                texts[i] = Make("Text", root.transform, typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
                texts[i].fontSize = sizes[i];
                texts[i].enableAutoSizing = true;
            }

            Host.SetField(root.GetComponent<MatchSmallerFontSize>(), "_targetTexts", texts);
            root.SetActive(true);
            Host.Step();

            foreach (var text in texts)
            {
                Assert.Equal(24f, text.fontSize);
                Assert.False(text.enableAutoSizing);
            }
        }

        [Fact]
        public void J25_Switch_FlipsFadesAndRaisesOnlyWhenAllowed()
        {
            var switchObject = Make("Switch", null, typeof(Switch));
            var toggle = switchObject.GetComponent<Switch>();
            toggle.onGraphic = Make("On", switchObject.transform, typeof(Text)).GetComponent<Text>();
            toggle.offGraphic = Make("Off", switchObject.transform, typeof(Text)).GetComponent<Text>();
            var values = new System.Collections.Generic.List<bool>();
            toggle.onValueChanged.AddListener(values.Add);
            switchObject.SetActive(true);
            Host.Step();
            // The switch starts off, with the on graphic hidden and the off graphic shown.
            Assert.Equal(0f, toggle.onGraphic.canvasRenderer.GetAlpha());
            Assert.Equal(1f, toggle.offGraphic.canvasRenderer.GetAlpha());

            // A left click turns it on, and the fade takes 0.1 s: alpha 0.5 at 0.05 s, done at 0.1
            // s.
            toggle.OnPointerClick(Pointer());
            Host.Step(0.05f);
            Assert.True(toggle.isOn);
            Assert.Equal(0.5f, toggle.onGraphic.canvasRenderer.GetAlpha(), 3);
            Host.Step(0.05f);
            Assert.Equal(1f, toggle.onGraphic.canvasRenderer.GetAlpha(), 3);
            Assert.Equal(0f, toggle.offGraphic.canvasRenderer.GetAlpha(), 3);

            // A right click is ignored and Submit turns the switch off. Once it is not
            // interactable, Submit and click do nothing, so only two values are raised.
            toggle.OnPointerClick(Pointer(button: UnityEngine.EventSystems.PointerEventData.InputButton.Right));
            toggle.OnSubmit(null);
            toggle.interactable = false;
            toggle.OnSubmit(null);
            toggle.OnPointerClick(Pointer());
            Assert.False(toggle.isOn);
            Assert.Equal(new[] { true, false }, values);
        }

        [Fact]
        public void J26_UnparentAndFollow_KeepsItsOffsetFromTheParent()
        {
            var parent = Make("Parent", null);
            parent.transform.position = new Vector3(10, 0, 0);
            parent.transform.localScale = new Vector3(2, 2, 2);
            var follower = Make("Follower", parent.transform, typeof(UnparentAndFollow));
            follower.transform.localPosition = new Vector3(5, 1, 0);
            parent.SetActive(true);
            // Local (5, 1, 0) at parent scale 2 and position (10, 0, 0) gives world (20, 2, 0).
            // The (10, 2, 0) offset is kept after unparenting.
            Host.Step();
            Assert.Null(follower.transform.parent);
            Assert.Equal(new Vector3(20, 2, 0), follower.transform.position);

            parent.transform.position = new Vector3(-30, 4, 0);
            Host.Step();
            // The parent moved to (-30, 4, 0), plus the (10, 2, 0) offset, gives (-20, 6, 0).
            Assert.Equal(new Vector3(-20, 6, 0), follower.transform.position);
        }

        [Fact]
        public void J28_DemoInventory_FulfillsOnlyTheGoldCoins()
        {
            // Built with new GameObject, so it is active at once; only the gold coins id is
            // recognised, and any other id is logged as unrecognised.
            var inventory = new GameObject("Store", typeof(DemoInventory)).GetComponent<DemoInventory>();
            inventory.Fulfill("100.gold.coins");
            inventory.Fulfill("sword");
            Assert.Equal(new[] { "Log: You Got Money!", "Log: Unrecognized productId \"sword\"" }, Logs);
        }
    }
}
