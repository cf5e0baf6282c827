// Stand-in for UnityEngine.UI.InputField: holds the text typed in; no keyboard.
namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        private string m_Text = string.Empty;

        // Never null: setting null stores an empty string.
        public string text
        {
            get => m_Text;
            set => m_Text = value ?? string.Empty;
        }
    }
}
