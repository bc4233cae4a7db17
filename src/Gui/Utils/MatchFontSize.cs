/*
 * Each frame, sets a target Text's font size to the size a reference Text actually used under best
 * fit, divided by the root canvas's scale factor and rounded up; 45 at scale 1.5 gives 30. With no
 * reference it does nothing, and the target defaults to this object's Text.
 */
using UnityEngine;
using UnityEngine.UI;

namespace VelraVel.Common.Runtime.Gui.Utils
{
    [RequireComponent(typeof(Text))]
    public class MatchFontSize : MonoBehaviour
    {
        [SerializeField] private Text _referenceText;
        [SerializeField] private Text _targetText;

        private void Reset()
        {
            OnValidate();
        }

        private void OnValidate()
        {
            if (_targetText == null)
            {
                _targetText = GetComponent<Text>();
            }
        }

        private void Start()
        {
            if (_referenceText == null)
            {
                return;
            }

            OnValidate();
        }

        private void Update()
        {
            if (_referenceText == null)
            {
                return;
            }

            // The root object must carry a Canvas, and it is looked up every frame.
            var rootCanvas = transform.root.GetComponent<Canvas>();
            _targetText.fontSize = Mathf.CeilToInt(_referenceText.cachedTextGenerator.fontSizeUsedForBestFit /
                                                   rootCanvas.scaleFactor);
        }
    }
}
