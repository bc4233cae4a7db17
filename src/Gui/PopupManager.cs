/*
 * Gives out popup instances loaded from Resources and pools them by resource path in a static
 * dictionary, so a hidden instance is reused before a new one is made. GetPopupInstance gets or
 * creates an instance, parents it under a root canvas, fills its text and rebinds its buttons. The
 * root canvas comes from the sender, from the scene, or is newly built. The pool is cleared when a
 * scene loads non-additively. The popup comes back unshown, so the caller has to show it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace VelraVel.Common.Runtime.Gui
{
    public static class PopupManager
    {
        /// <summary>
        /// Keyed by resource path; each list holds every instance made from that path, whether it
        /// is showing or not.
        /// </summary>
        private static readonly Dictionary<string, List<PopupVisuals>> _popupInstances;

        /// <summary>
        /// The static constructor registers the scene hook once, the first time PopupManager is
        /// used.
        /// </summary>
        static PopupManager()
        {
            _popupInstances = new Dictionary<string, List<PopupVisuals>>();
            SceneManager.sceneLoaded += HandleOnSceneLoaded;
        }

        /// <summary>
        /// Returns null when no PopupVisuals prefab exists at resourcePath. A null title or message
        /// keeps the prefab's text.
        /// </summary>
        public static PopupVisuals GetPopupInstance(Component sender, string resourcePath,
            string title = null, string message = null, Action acceptCallback = null, Action rejectCallback = null)
        {
            PopupVisuals popupVisuals = GetPopupVisuals(sender, resourcePath);

            SetPopupVisualsValues(popupVisuals, title, message, acceptCallback, rejectCallback);

            return popupVisuals;
        }

        private static PopupVisuals InstanciatePopupVisuals(string resourcePath)
        {
            PopupVisuals popupPrefab = Resources.Load<PopupVisuals>(resourcePath);
            if (popupPrefab == null)
                return null;

            string prefabName = popupPrefab.name;

            PopupVisuals popupVisuals = UnityEngine.Object.Instantiate(popupPrefab);
            // Resets the name so the instance keeps the prefab's name without Unity's "(Clone)"
            // suffix.
            popupVisuals.name = prefabName;

            return popupVisuals;
        }

        private static PopupVisuals GetPopupVisuals(Component sender, string resourcePath)
        {
            PopupVisuals popupVisuals = null;

            // 1. add popup instance to dictionary instance
            if (_popupInstances.ContainsKey(resourcePath))
            {
                // get the first popup instance not showing
                for (int i = 0; i < _popupInstances[resourcePath].Count; i++)
                {
                    // Reuse depends on IsShowing. Hide clears it at once, so an instance can be
                    // reused while its hide animation still plays. A destroyed instance is skipped.
                    if (_popupInstances[resourcePath][i] == null || _popupInstances[resourcePath][i].IsShowing)
                        continue;

                    popupVisuals = _popupInstances[resourcePath][i];
                    break;
                }

                if (popupVisuals == null)
                {
                    // no hidden popup instance, instanciate another one
                    popupVisuals = InstanciatePopupVisuals(resourcePath);
                    if (popupVisuals == null)
                        return null;

                    _popupInstances[resourcePath].Add(popupVisuals);
                }
            }
            else
            {
                // first time this popup instanciated
                popupVisuals = InstanciatePopupVisuals(resourcePath);
                if (popupVisuals == null)
                    return null;

                // The list is created only after a successful load, so a missing prefab leaves no
                // empty entry.
                _popupInstances.Add(resourcePath, new List<PopupVisuals> { popupVisuals });
            }

            // 2. Parent popup on the appropriate canvas
            Canvas[] senderCanvas = null;
            if (sender != null)
                senderCanvas = sender.GetComponentsInParent<Canvas>();

            Canvas rootCanvas = null;
            // GetComponentsInParent lists the nearest canvas first, so the last entry is the
            // outermost ancestor canvas.
            if (senderCanvas != null && senderCanvas.Length > 0)
            {
                // assign root canvas to the last canvas in hierarchy
                rootCanvas = senderCanvas[senderCanvas.Length - 1];
            }
            else
            {
                // find canvas in scene with render mode = screen space overlay
                Canvas[] sceneCanvases = UnityEngine.Object.FindObjectsOfType<Canvas>();
                // Among overlay canvases, the one with the highest renderOrder wins. On a tie the
                // later one found replaces the earlier, e.g. orders 0, 2, 2 pick the second canvas
                // with order 2.
                foreach (var sceneCanvas in sceneCanvases)
                {
                    if (sceneCanvas.renderMode != RenderMode.ScreenSpaceOverlay)
                        continue;

                    if (rootCanvas == null)
                        rootCanvas = sceneCanvas;

                    if (rootCanvas.renderOrder > sceneCanvas.renderOrder)
                        continue;

                    rootCanvas = sceneCanvas;
                }
            }

            if (rootCanvas == null)
            {
                // Built only when the sender has no canvas above it and the scene has no overlay
                // canvas. Once built, later calls find it as an overlay canvas.
                var popupCanvasObject = new GameObject("Popup Canvas", typeof(Canvas), typeof(CanvasScaler), typeof(GraphicRaycaster));

                // setup canvas
                var canvas = popupCanvasObject.GetComponent<Canvas>();
                canvas.renderMode = RenderMode.ScreenSpaceOverlay;
                canvas.targetDisplay = 0;

                // setup canvas scaler
                var canvasScaler = popupCanvasObject.GetComponent<CanvasScaler>();
                canvasScaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
                canvasScaler.screenMatchMode = CanvasScaler.ScreenMatchMode.MatchWidthOrHeight;
                // Scales the popup from a 1920×1080 reference, weighing width and height equally.
                canvasScaler.referenceResolution = new Vector2(1920, 1080);
                canvasScaler.matchWidthOrHeight = 0.5f;
                canvasScaler.referencePixelsPerUnit = 100;

                // setup graphic raycaster
                var graphicRaycaster = popupCanvasObject.GetComponent<GraphicRaycaster>();
                graphicRaycaster.ignoreReversedGraphics = true;
                graphicRaycaster.blockingObjects = GraphicRaycaster.BlockingObjects.None;

                rootCanvas = canvas;
            }

            // parent popup under root canvas
            var popupRectTransform = popupVisuals.GetComponent<RectTransform>();
            // SetParent keeps the world position by default, so scale and offsets are reset
            // afterwards to make the popup fill its anchor area.
            popupRectTransform.SetParent(rootCanvas.transform);
            popupRectTransform.localScale = Vector3.one;
            popupRectTransform.offsetMin = popupRectTransform.offsetMax = Vector2.zero;

            // place popup at end of hierarchy (end of sibling index)
            popupVisuals.transform.SetAsLastSibling();

            return popupVisuals;
        }

        private static void SetPopupVisualsValues(PopupVisuals popupVisuals, string title, string message, Action acceptCallback, Action rejectCallback = null)
        {
            if (popupVisuals == null)
                return;

            if (title != null)
                popupVisuals.TitleText.text = title;

            if (message != null)
                popupVisuals.MessageText.text = message;

            if (popupVisuals.AcceptButton != null)
            {
                // Old listeners are removed first, so a reused instance never calls an earlier
                // caller's callbacks. This also drops listeners added through PopupVisuals' own
                // setters.
                popupVisuals.AcceptButton.onClick.RemoveAllListeners();
                popupVisuals.AcceptButton.onClick.AddListener(() =>
                {
                    // The popup hides before the callback runs, so a callback that asks for the
                    // same popup path can already reuse this instance.
                    popupVisuals.Hide();
                    if (acceptCallback != null)
                        acceptCallback();
                });
            }

            if (popupVisuals.RejectButton != null)
            {
                popupVisuals.RejectButton.onClick.RemoveAllListeners();
                popupVisuals.RejectButton.onClick.AddListener(() =>
                {
                    popupVisuals.Hide();
                    if (rejectCallback != null)
                        rejectCallback();
                });
            }

            if (popupVisuals.BackgroundButton != null)
            {
                popupVisuals.BackgroundButton.onClick.RemoveAllListeners();
                // A click on the background counts as a rejection.
                popupVisuals.BackgroundButton.onClick.AddListener(() =>
                {
                    popupVisuals.Hide();
                    if (rejectCallback != null)
                        rejectCallback();
                });
            }
        }

        private static void HandleOnSceneLoaded(Scene scene, LoadSceneMode loadSceneMode)
        {
            // An additive load keeps the old scene and its popups, so the pool stays. A single
            // load replaces them, so the pool is emptied.
            if (loadSceneMode == LoadSceneMode.Additive)
                return;

            _popupInstances.Clear();
        }
    }
}
