/*
 * Scrolls the renderer's main texture vertically by scrollSpeed units per second of game time.
 * Renderer.material gives this object its own material copy.
 */
using UnityEngine;

public class ScrollTexture : MonoBehaviour
{
    public Renderer rend;
    // Use this for initialization
    void Start()
    {
        rend = GetComponent<Renderer>();
    }

    public float scrollSpeed = 0.5f;
    void Update()
    {
        float offset = Time.time * scrollSpeed;
        rend.material.SetTextureOffset("_MainTex", new Vector2(0, offset));
    }
}
