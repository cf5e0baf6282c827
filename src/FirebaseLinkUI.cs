/*
 * Shows, and lets the player toggle, whether the signed-in account is linked to Play Games or
 * Facebook. Start maps each active child FirebaseLinkItem by its providerId. Once the GoogleMusts
 * starter has finished, it colours and labels every item from the provider list that the Firebase
 * login reports. Each click handler links the provider when it is not linked and unlinks it
 * otherwise, and it updates only the matching item, and only when the call reports success.
 */
using System.Collections.Generic;
using UnityEngine;
using WelviLio.GoogleMusts;

public class FirebaseLinkUI : MonoBehaviour
{
    [Space(10)]
    [Header("Settings")]
    [SerializeField] Color connectedBGColor;
    [SerializeField] Color disconnectedBGColor;
    [SerializeField] string connectedTxtLabel;
    [SerializeField] string disconnectedTxtLabel;
    /// <summary>
    /// Keyed by each child's providerId, so Start's Add throws if two children share a providerId.
    /// </summary>
    Dictionary<GoogleMustsAuthProvider.ProviderId, FirebaseLinkItem> itemDict;

    void Start()
    {
        itemDict = new Dictionary<GoogleMustsAuthProvider.ProviderId, FirebaseLinkItem>();

        // Passing false skips inactive children, so hidden items get no entry.
        var items = GetComponentsInChildren<FirebaseLinkItem>(false);
        for (int i = 0, count = items.Length; i < count; i++)
        {
            itemDict.Add(items[i].providerId, items[i]);
        }

        // Called only after the dictionary is filled, because RefreshAllState iterates over its
        // keys.
        Initialize();
    }

    public void Initialize()
    {
        if (GoogleMusts.Starter.Initialized)
        {
            RefreshAllState();
        }
        else
        {
            // The refresh is deferred until the starter raises InitializationDone.
            GoogleMusts.Starter.InitializationDone += delegate
            {
                RefreshAllState();
            };
        }
    }

    public void ClickGPGS()
    {
        if (!GoogleMusts.FirebaseLogin.IsLinkedWith(GoogleMustsAuthProvider.ProviderId.PlayGames))
        {
            // The item is changed only inside the callback and only on success, so a failed link
            // leaves the button as it was.
            GoogleMusts.Login.LinkGPGS(delegate (bool success)
            {
                if (success)
                {
                    SetState(itemDict[GoogleMustsAuthProvider.ProviderId.PlayGames], true);
                }
            });
        }
        else
        {
            GoogleMusts.Login.UnlinkGPGS(delegate (bool success)
            {
                if (success)
                {
                    SetState(itemDict[GoogleMustsAuthProvider.ProviderId.PlayGames], false);
                }
            });
        }
    }

    public void ClickFacebook()
    {
        if (!GoogleMusts.FirebaseLogin.IsLinkedWith(GoogleMustsAuthProvider.ProviderId.Facebook))
        {
            GoogleMusts.Login.LinkFacebook(delegate (bool success)
            {
                if (success)
                {
                    SetState(itemDict[GoogleMustsAuthProvider.ProviderId.Facebook], true);
                }
            });
        }
        else
        {
            GoogleMusts.Login.UnlinkFacebook(delegate (bool success)
            {
                if (success)
                {
                    SetState(itemDict[GoogleMustsAuthProvider.ProviderId.Facebook], false);
                }
            });
        }
    }

    /// <summary>
    /// The connected flag picks one of the two serialized colour and label pairs for the item's
    /// button.
    /// </summary>
    private void SetState(FirebaseLinkItem item, bool connected)
    {
        if (connected)
        {
            item.imgButtonBG.color = connectedBGColor;
            item.txtButtonLabel.text = connectedTxtLabel;
        }
        else
        {
            item.imgButtonBG.color = disconnectedBGColor;
            item.txtButtonLabel.text = disconnectedTxtLabel;
        }
    }

    private void RefreshAllState()
    {
        var loginedProviders = GoogleMusts.FirebaseLogin.GetProviders();
        if (loginedProviders != null)
        {
            foreach (var id in itemDict.Keys)
            {
                // Each ProviderId is passed through PairingMap.GetValue, and the result is looked
                // up in the provider list.
                if (loginedProviders.Contains(GoogleMustsAuthProvider.PairingMap.GetValue(id)))
                {
                    SetState(itemDict[id], true);
                }
                else
                {
                    SetState(itemDict[id], false);
                }
            }
        }
        else
        {
            // When there is no provider list, every item is shown as disconnected.
            foreach (var id in itemDict.Keys)
            {
                SetState(itemDict[id], false);
            }
        }
    }
}
