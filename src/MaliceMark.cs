using UnityEngine;

/// <summary>
/// Empty marker whose presence on a minion root tells malice auras its damage is already reduced.
/// </summary>
public class MaliceMark : MonoBehaviour
{
   #region Behaviour Methods

    void Start()
    {
        
    }

    void Update()
    {
        
    }

   #endregion
}
