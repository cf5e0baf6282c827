// Stand-in for UnityEngine.UI.Image: holds its sprite and fill amount; no rendering.
using System;

namespace UnityEngine.UI
{
    public class Image : Graphic
    {
        private float m_FillAmount = 1f;

        public Sprite sprite { get; set; }

        // Kept between 0 and 1, as Unity does.
        public float fillAmount
        {
            get => m_FillAmount;
            set => m_FillAmount = Math.Clamp(value, 0f, 1f);
        }
    }
}
