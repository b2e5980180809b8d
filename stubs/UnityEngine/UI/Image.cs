// Stand-in for UnityEngine.UI.Image: sprite, type and fill state; nothing is drawn.
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public enum FillMethod { Horizontal, Vertical, Radial90, Radial180, Radial360 }

        [SerializeField] Sprite m_Sprite;
        [SerializeField] float m_FillAmount = 1f;

        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public Sprite overrideSprite { get; set; }
        public Type type { get; set; } = Type.Simple;
        public FillMethod fillMethod { get; set; } = FillMethod.Radial360;
        public int fillOrigin { get; set; }
        public bool fillClockwise { get; set; } = true;
        /// <summary>Clamped to 0..1.</summary>
        public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }
        public bool preserveAspect { get; set; }
        public override Texture mainTexture => (overrideSprite ?? sprite)?.texture;

        /// <summary>sizeDelta becomes the sprite's size.</summary>
        public override void SetNativeSize()
        {
            Sprite s = overrideSprite ?? sprite;
            if (s != null && rectTransform != null) rectTransform.sizeDelta = s.rect.size;
        }
    }
}
