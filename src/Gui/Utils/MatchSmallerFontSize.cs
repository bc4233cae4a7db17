/*
 * On start, turns off auto-sizing on every listed TextMeshPro text and sets them all to the
 * smallest current font size. Sizes 36, 28 and 32 all become 28.
 */
using TMPro;
using UnityEngine;

namespace VelraVel.Common.Runtime.Gui.Utils
{
    public class MatchSmallerFontSize : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI[] _targetTexts;

        private void Start()
        {
            var minFontSize = float.MaxValue;
            foreach (var textMesh in _targetTexts)
            {
                if (textMesh.fontSize < minFontSize)
                {
                    minFontSize = textMesh.fontSize;
                }

                textMesh.enableAutoSizing = false;
            }

            foreach (var textMesh in _targetTexts)
            {
                textMesh.fontSize = minFontSize;
            }
        }
    }
}
