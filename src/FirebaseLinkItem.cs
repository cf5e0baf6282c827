using UnityEngine;
using UnityEngine.UI;
using WelviLio.GoogleMusts;

/// <summary>
/// One provider's button on the FirebaseLinkUI panel; the panel colours and labels it.
/// </summary>
public class FirebaseLinkItem : MonoBehaviour
{
    public GoogleMustsAuthProvider.ProviderId providerId;
    public Image imgButtonBG;
    public Text txtButtonLabel;
}
