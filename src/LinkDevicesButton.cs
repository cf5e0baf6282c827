/*
 * Shows and toggles the Facebook link state on a button from the int flag
 * FacebookManager.instance.connected, drawing 1 as connected and any other value as disconnected.
 * A press sets the flag to -1 and starts a login or logout, then a coroutine waits for 1 or 0
 * before repainting and, on 1, calls SQLManagerN.instance.CheckPlayerFBCorou.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class LinkDevicesButton : MonoBehaviour
{

    public Text connectText;
    public Image buttonImage;
    public Image logoImage;
    public Color[] disconnectedColor;
    public Color connectedColor;
    /// <summary>
    /// Last settled state; FacebookLogin reads it to pick logout over login.
    /// </summary>
    public bool connected;

    void Start()
    {
    }

    private void OnEnable()
    {
        if (FacebookManager.instance.connected == 1)
        {
            connectText.text = "Connected";
            connectText.color = connectedColor;
            buttonImage.color = Color.white;
            logoImage.color = Color.white;
            connected = true;
        }
        else
        {
            connectText.text = "Disconnected";
            // Only element 0 of disconnectedColor is read, so the array needs at least one entry.
            connectText.color = disconnectedColor[0];
            buttonImage.color = disconnectedColor[0];
            logoImage.color = disconnectedColor[0];
            connected = false;
        }
    }

    public void FacebookLogin()
    {
        // Resetting to -1 first keeps CheckConnect from reading the old 0 or 1 at once.
        FacebookManager.instance.connected = -1;
        if (connected)
        {
            FacebookManager.instance.FacebookLogout();
            StartCoroutine(CheckConnect());
        }
        else
        {
            FacebookManager.instance.FacebookLogin();
            StartCoroutine(CheckConnect());
        }
    }

    IEnumerator CheckConnect()
    {
        yield return new WaitUntil(() => FacebookManager.instance.connected == 1 || FacebookManager.instance.connected == 0);
        if (FacebookManager.instance.connected == 1)
        {
            connectText.text = "Connected";
            connectText.color = connectedColor;
            buttonImage.color = Color.white;
            logoImage.color = Color.white;
            connected = true;
            SQLManagerN.instance.CheckPlayerFBCorou();
        }
        else if (FacebookManager.instance.connected == 0)
        {
            connectText.text = "Disconnected";
            connectText.color = disconnectedColor[0];
            buttonImage.color = disconnectedColor[0];
            logoImage.color = disconnectedColor[0];
            connected = false;
        }
    }

}
