// Stand-in for UnityEngine.CanvasGroup: holds alpha and interactable for its child UI; no rendering.
using System;

namespace UnityEngine
{
    public class CanvasGroup : Behaviour
    {
        private float m_Alpha = 1f;

        // Kept between 0 and 1.
        public float alpha
        {
            get => m_Alpha;
            set => m_Alpha = Math.Clamp(value, 0f, 1f);
        }

        public bool interactable { get; set; } = true;
    }
}
