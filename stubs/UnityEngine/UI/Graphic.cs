// Stand-in for Unity's uGUI graphics (Graphic, MaskableGraphic, Text, Image): they hold their values; nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        private Color _color = Color.white;

        public virtual Color color
        {
            get { return _color; }
            set { _color = value; }
        }

        private static Material s_defaultMaterial;
        private Material _material;

        // Without a material of its own a graphic uses the shared default one, never null.
        public virtual Material material
        {
            get { return _material ?? (s_defaultMaterial ?? (s_defaultMaterial = new Material(Shader.Find("UI/Default")))); }
            set { _material = value; }
        }

        public RectTransform rectTransform
        {
            get { return GetComponent<RectTransform>(); }
        }

        public virtual void SetNativeSize()
        {
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Text : MaskableGraphic
    {
        private string _text = "";

        public virtual string text
        {
            get { return _text; }
            set { _text = value ?? ""; }
        }
    }

    public class Image : MaskableGraphic
    {
        private float _fillAmount = 1f;

        public Sprite sprite { get; set; }

        public float fillAmount
        {
            get { return _fillAmount; }
            set { _fillAmount = Mathf.Clamp01(value); }
        }

        public virtual void CalculateLayoutInputVertical()
        {
        }
    }
}
