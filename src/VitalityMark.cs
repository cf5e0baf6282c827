using UnityEngine;

/// <summary>
/// Empty marker component; its presence on a minion root means a vitality boost is currently
/// applied.
/// </summary>
public class VitalityMark : MonoBehaviour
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
