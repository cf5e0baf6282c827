using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A pooled floating text, such as a damage number.
/// </summary>
public class TextPoolObject : UIPoolObject
{
    [SerializeField] private Text txtValue;

    public void SetValue(string _value, Color _color)
    {
        txtValue.text = _value;
        txtValue.color = _color;
    }
}
