/*
 * Floating text element that rises at floatingSpeed UI units per second and disables itself
 * lifeTime seconds after each enable, so a pool can reuse it. SetProperties positions and styles
 * it before activation. OnEnable restores the outline colour saved in Awake and schedules the
 * disable.
 */
using UnityEngine.UI;
using UnityEngine;

public class DamageTextN : MonoBehaviour
{
    [SerializeField]
    private float floatingSpeed = default;
    [SerializeField]
    private float lifeTime = default;

    [SerializeField]
    private RectTransform myRectTransform = default;
    [SerializeField]
    private Text myText = default;
    [SerializeField]
    private Outline myTextOutline = default;

    private Color outlineInitialColor;

    private float transparentSpeed;

    private void Awake()
    {
        outlineInitialColor = myTextOutline.effectColor;
    }

    private void Start()
    {
        transparentSpeed = 1f / lifeTime;
    }

    private void OnEnable()
    {
        myTextOutline.effectColor = outlineInitialColor;
        // Invoke reads lifeTime at enable time, so the five-argument SetProperties must run before
        // SetActive(true) for its lifeTime to apply.
        Invoke("DestroyMe", lifeTime);
    }

    private void Update()
    {
        myRectTransform.anchoredPosition += (Vector2.up * floatingSpeed) * Time.deltaTime;
    }

    private void DestroyMe()
    {
        gameObject.SetActive(false);
    }

    public void SetProperties(Vector2 _position, Color _textColor ,string _text)
    {
        myRectTransform.anchoredPosition = _position;
        myText.color = _textColor;
        myText.text = _text;
    }

    public void SetProperties(Vector2 _position, Color _textColor, int _textSize, string _text)
    {
        myRectTransform.anchoredPosition = _position;
        myText.color = _textColor;
        myText.text = _text;
        myText.fontSize = _textSize;
    }

    public void SetProperties(Vector2 _position, float _floatSpeed, float _lifeTime , Color _textColor, string _text)
    {
        myRectTransform.anchoredPosition = _position;

        floatingSpeed = _floatSpeed;
        // Overwrites the serialized values for every later use of this pooled instance, not just
        // the current one.
        lifeTime = _lifeTime;

        myText.color = _textColor;
        myText.text = _text;
    }
}
