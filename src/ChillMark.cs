/*
 * Empty marker whose presence on a minion root tells chill auras the minion is already slowed.
 */
using UnityEngine;

public class ChillMark : MonoBehaviour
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
