/*
 * Runs the account data transfer screen. It makes random transfer codes, checks a code the player
 * types, and starts a Facebook-based transfer, passing the lookups to SQLManagerN and
 * FacebookManager. Results come back through CheckTransferSuccess, which stores the outcome in
 * transferSuccessful and switches the panels. ClosePanel later reads that flag to decide whether
 * to also hide the whole transfer panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine;
using UnityEngine.UI;

public class DataTransferManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to run Awake; later instances leave it pointing at the first.
    /// </summary>
    public static DataTransferManager instance;

    [SerializeField] public InputField transferCode;
    /// <summary>
    /// The 62 letters and digits that each code character is drawn from.
    /// </summary>
    private const string characters = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
    /// <summary>
    /// Length of a generated code; at the default 10 there are 62^10 possible codes.
    /// </summary>
    public int codeAmount = 10;
    public string code;
    /// <summary>
    /// Holds the last reported result so ClosePanel can pick its branch.
    /// </summary>
    private bool transferSuccessful;

    [SerializeField] private GameObject transferDataPanel;
    [SerializeField] private GameObject transferButtonPanel;
    [SerializeField] private GameObject transferCodeInputPanel;
    [SerializeField] private GameObject transferValidatePanel;
    [SerializeField] private GameObject transferSuccessPanel;	
    [SerializeField] private GameObject transferFailedPanel;
    [SerializeField] private Text playerIDText;
    [SerializeField] private Text playerName;
    [SerializeField] private Text invalidText;

    public enum TransferType
    {
        Code,
        FB,
        Google
    }

    void Start()
    {
        
    }

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    private void OnEnable()
    {
        // Clears any earlier code each time the object is enabled.
        transferCode.text = string.Empty;
    }

    public void CreateTransferCode()
    {
        // Reset first because the loop appends with +=.
        code = string.Empty;
        using (RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider())
        {
            byte[] randomBytes = new byte[4];
            for (int i = 0; i < codeAmount; i++)
            {
                rng.GetBytes(randomBytes);
                // Four fresh random bytes are read as an unsigned int and reduced modulo 62; for
                // example 130 % 62 = 6 selects 'g'.
                code += characters[(int)(BitConverter.ToUInt32(randomBytes, 0) % (uint)characters.Length)];
            }
        }

        transferCode.text = code;
		SQLManagerN.instance.UpdateTransferCodeCorou(code);
    }

    public void CheckTransferCode()
    {
        // Sends the field text as typed, even if it is empty, with no local checks.
        SQLManagerN.instance.CheckTransferCodeCorou(transferCode.text);
    }

    /// <summary>
    /// Both outcomes hide the button and input panels, show the validate panel, and then show
    /// either the success or the failed panel.
    /// </summary>
    public void CheckTransferSuccess(bool transferSuccess, TransferType transferType)
    {        
        transferSuccessful = transferSuccess;
        if (transferSuccessful)
        {
			transferCodeInputPanel.SetActive (false);
            transferButtonPanel.SetActive(false);
            transferValidatePanel.SetActive(true);
            transferSuccessPanel.SetActive(true);
            // Reads codePlayerID and codePlayerName as they are at the moment of the call.
            playerIDText.text = ": " + SQLManagerN.instance.codePlayerID;
            playerName.text = ": " + SQLManagerN.instance.codePlayerName;

            if (transferType == TransferType.Code)
            {
                FacebookManager.instance.FacebookLogout();
            }
            else if (transferType == TransferType.FB)
            {

            }
        }

        else
        {
            transferButtonPanel.SetActive(false);
            transferCodeInputPanel.SetActive(false);
            transferValidatePanel.SetActive(true);
            transferFailedPanel.SetActive(true);

            if (transferType == TransferType.Code)
            {
                invalidText.text = "Invalid Transfer Code!\nPlease Try Again!";
            }
            else if (transferType == TransferType.FB)
            {
                invalidText.text = "Current Facebook has no data!\nPlease Try Again!";
                // An FB failure logs out of Facebook after setting its message, as a Code success
                // does.
                FacebookManager.instance.FacebookLogout();
            }
        }
    }

    public void FacebookTransferData()
    {
        FacebookManager.instance.FacebookLogin();
        StartCoroutine(Connected());
    }

    IEnumerator Connected()
    {
        // Rechecks every frame; any value other than 1 or 0 keeps the coroutine waiting.
        yield return new WaitUntil(() => FacebookManager.instance.connected == 1 || FacebookManager.instance.connected == 0);
        if (FacebookManager.instance.connected == 1)
        {
            SQLManagerN.instance.CheckPlayerFBTransferCorou();
        }
        else if(FacebookManager.instance.connected == 0)
        {
            CheckTransferSuccess(false, TransferType.FB);
        }
    }

    public void ClosePanel()
    {
        if (transferSuccessful)
        {
            transferCodeInputPanel.SetActive(false);
            transferSuccessPanel.SetActive(false);
            transferFailedPanel.SetActive(false);
            transferValidatePanel.SetActive(false);
            transferButtonPanel.SetActive(true);
            // Only after a success is the outer transfer panel hidden as well.
            transferDataPanel.SetActive(false);
        }
        else
        {
            transferCodeInputPanel.SetActive(false);
            transferSuccessPanel.SetActive(false);
            transferFailedPanel.SetActive(false);
            transferValidatePanel.SetActive(false);
            transferButtonPanel.SetActive(true);
        }
    }
}
