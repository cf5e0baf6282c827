// Stand-in for UnityEngine.UI.Selectable: base of Button and InputField, holding interactable and its image.
namespace UnityEngine.UI
{
    public class Selectable : Behaviour
    {
        private Image m_Image;

        public bool interactable { get; set; } = true;

        // The image set here, else the Image on the same object (Unity's usual target graphic).
        public Image image
        {
            get => m_Image != null ? m_Image : GetComponent<Image>();
            set => m_Image = value;
        }
    }
}
