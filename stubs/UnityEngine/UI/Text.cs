// Stand-in for UnityEngine.UI.Text: keeps the string; nothing is drawn.
namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        [SerializeField] string m_Text = "";

        /// <summary>null is stored as "".</summary>
        public virtual string text { get => m_Text; set => m_Text = value ?? ""; }

        public override string ToString() => base.ToString() + " \"" + m_Text + "\"";
    }
}
