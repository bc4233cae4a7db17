using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace VelraVel.Common.Runtime.Gui
{
    /// <summary>
    /// One text over the UI Text or the TextMeshProUGUI on the same GameObject.
    /// </summary>
    public class TextField : MonoBehaviour
    {
        public string text
        {
            get
            {
                var uiText = GetComponent<Text>();
                if (uiText != null)
                    return uiText.text;

                var textMesh = GetComponent<TextMeshProUGUI>();
                return textMesh != null ? textMesh.text : null;
            }
            set
            {
                var uiText = GetComponent<Text>();
                if (uiText != null)
                    uiText.text = value;

                var textMesh = GetComponent<TextMeshProUGUI>();
                if (textMesh != null)
                    textMesh.text = value;
            }
        }

        /// <summary>
        /// Returns the TextField on the object, adding one when it has none.
        /// </summary>
        public static TextField GetTextFieldComponent(GameObject gameObject)
        {
            var textField = gameObject.GetComponent<TextField>();
            return textField != null ? textField : gameObject.AddComponent<TextField>();
        }
    }
}
