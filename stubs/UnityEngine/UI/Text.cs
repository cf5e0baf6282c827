// Stand-in for UnityEngine.UI.Text: holds its string and font size; no rendering.
namespace UnityEngine.UI
{
    public class Text : Graphic
    {
        private string m_Text = string.Empty;

        // Never null: setting null stores an empty string.
        public string text
        {
            get => m_Text;
            set => m_Text = value ?? string.Empty;
        }

        public int fontSize { get; set; } = 14;
    }
}
