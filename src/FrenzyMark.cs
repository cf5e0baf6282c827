using UnityEngine;

/// <summary>
/// Empty marker whose presence on a minion root tells frenzy auras the minion is already boosted.
/// </summary>
public class FrenzyMark : MonoBehaviour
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
