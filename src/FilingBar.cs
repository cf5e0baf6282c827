using UnityEngine;

/// <summary>
/// Both Unity callbacks are empty, so the bar does nothing at runtime yet.
/// </summary>
public class FilingBar : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
