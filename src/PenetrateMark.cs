using UnityEngine;

/// <summary>
/// Empty marker whose presence on a minion root tells penetrate auras its damage is already
/// boosted.
/// </summary>
public class PenetrateMark : MonoBehaviour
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
