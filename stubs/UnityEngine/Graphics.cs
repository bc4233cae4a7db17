// Stand-in for Unity: graphics and texts. Nothing is drawn; alpha and sizes are kept as values.
using System.Collections;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform), typeof(CanvasRenderer))]
    public abstract class Graphic : UIBehaviour
    {
        private Coroutine _fade;

        public CanvasRenderer canvasRenderer => GetComponent<CanvasRenderer>();

        /// <summary>
        /// Moves the renderer's alpha to the target over the duration; at once for 0 or when
        /// inactive.
        /// </summary>
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            StopCoroutine(_fade);
            _fade = null;
            if (duration <= 0f || !gameObject.activeInHierarchy)
            {
                canvasRenderer.SetAlpha(alpha);
                return;
            }

            _fade = StartCoroutine(Fade(canvasRenderer.GetAlpha(), alpha, duration, ignoreTimeScale));
        }

        private IEnumerator Fade(float from, float to, float duration, bool ignoreTimeScale)
        {
            var elapsed = 0f;
            while (elapsed < duration)
            {
                yield return null;
                elapsed += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
                canvasRenderer.SetAlpha(Mathf.Lerp(from, to, elapsed / duration));
            }
        }
    }

    public class TextGenerator
    {
        private readonly Text _text;

        internal TextGenerator(Text text)
        {
            _text = text;
        }

        /// <summary>
        /// The size drawn in screen pixels: the font size times the root canvas's scale.
        /// </summary>
        public int fontSizeUsedForBestFit => Mathf.RoundToInt(_text.fontSize * Canvas.RootScaleFactor(_text));
    }

    public class Text : Graphic
    {
        [SerializeField] private string m_Text = "";
        [SerializeField] private int m_FontSize = 14;

        public string text
        {
            get => m_Text;
            // Stores null as given; Unity's Text turns null into an empty string.
            set => m_Text = value;
        }

        public int fontSize
        {
            get => m_FontSize;
            set => m_FontSize = value;
        }

        /// <summary>
        /// Builds a new generator on each read, unlike Unity, which returns one cached per Text.
        /// </summary>
        public TextGenerator cachedTextGenerator => new TextGenerator(this);
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.UI.Graphic
    {
        [UnityEngine.SerializeField] private string m_text = "";
        [UnityEngine.SerializeField] private float m_fontSize = 36f;
        [UnityEngine.SerializeField] private bool m_enableAutoSizing;

        public string text
        {
            get => m_text;
            set => m_text = value;
        }

        public float fontSize
        {
            get => m_fontSize;
            set => m_fontSize = value;
        }

        public bool enableAutoSizing
        {
            get => m_enableAutoSizing;
            set => m_enableAutoSizing = value;
        }
    }
}
