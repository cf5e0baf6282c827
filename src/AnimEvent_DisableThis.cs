/*
 * Deactivates its own GameObject when its public method is called.
 */
using UnityEngine;

public class AnimEvent_DisableThis : MonoBehaviour
{
  public void AE_DisableThis()
  {
    gameObject.SetActive(false);
  }
}
