/*
 * Runs the shop in two ways. Diamond packs and a one-time promo are bought for real money through
 * Unity IAP. In-game exchanges spend diamonds on chests or gold and spend gold on souls. Each
 * exchange button queues a private Buy method on a delegate and shows a confirmation panel.
 * Confirming runs that method, which changes the saved balances, shows reward text, refreshes
 * which buttons are affordable, saves, removes itself from the delegate and hides the panel. The
 * store connection is held in static fields, and SaveDataManager's saveData holds the balances
 * that every method reads and writes.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;

public class ShopManager : MonoBehaviour, IStoreListener 
{
    /// <summary>
    /// Each Awake overwrites this, so the most recently woken shop is the one that other code
    /// reaches.
    /// </summary>
    public static ShopManager singleton { get; private set; }

    [SerializeField] private Color sufficientColor, insufficientColor = Color.red;

    // Permanent Chest Button
    [SerializeField] private Button chest1Button;
    /// <summary>
    /// Each cost label is recoloured together with its button by CheckEnoughDiamond, so the text
    /// colour and the interactable state always match.
    /// </summary>
    [SerializeField] private Text chest1Cost;
    [SerializeField] private Button chest2Button;
    [SerializeField] private Text chest2Cost;
    [SerializeField] private Button chest3Button;
    [SerializeField] private Text chest3Cost;

    /// <summary>
    /// The three world chests all cost DIAMOND_COST30 and differ only in the index they pass to
    /// GetPremiumWorldReward.
    /// </summary>
    [SerializeField] private Button worldChest1Button;
    [SerializeField] private Text worldChest1Cost;
    [SerializeField] private Button worldChest2Button;
    [SerializeField] private Text worldChest2Cost;
    [SerializeField] private Button worldChest3Button;
    [SerializeField] private Text worldChest3Cost;

    // Gold Buy Button
    [SerializeField] private Button gold1Button;
    /// <summary>
    /// These buttons spend diamonds to get gold, so their state comes from CheckEnoughDiamond, not
    /// CheckEnoughGold.
    /// </summary>
    [SerializeField] private Text gold1Cost;
    [SerializeField] private Button gold2Button;
    [SerializeField] private Text gold2Cost;
    [SerializeField] private Button gold3Button;
    [SerializeField] private Text gold3Cost;

    // Diamond Buy Button
    [SerializeField] private Text diamond1Text;
    /// <summary>
    /// These price labels, like diamond1Text and promoText, are filled by SetupIAPtext only after
    /// the store has initialized.
    /// </summary>
    [SerializeField] private Text diamond2Text;
    [SerializeField] private Text diamond3Text;
    [SerializeField] private Text promoText;

    // Soul Buy Button
    [SerializeField] private Button soul1Button;
    /// <summary>
    /// Soul buttons spend gold and are driven by CheckEnoughGold.
    /// </summary>
    [SerializeField] private Text soul1Cost;
    [SerializeField] private Button soul2Button;
    [SerializeField] private Text soul2Cost;
    [SerializeField] private Button soul3Button;
    [SerializeField] private Text soul3Cost;

    /// <summary>
    /// confirmTransaction is the one panel shared by every in-game exchange; promoItem is the
    /// one-time store offer, hidden after it is bought.
    /// </summary>
    [SerializeField] private GameObject confirmTransaction, promoItem;

    // Button reward cost
    private const int DIAMOND_COST6 = 6, DIAMOND_COST8 = 8, DIAMOND_COST20 = 20, DIAMOND_COST30 = 30,
        DIAMOND_COST40 = 40, DIAMOND_COST50 = 50, DIAMOND_COST450 = 450;
    /// <summary>
    /// Gold prices for the three soul packs; BuyGold1 also grants GOLD_COST1 as its amount of gold.
    /// </summary>
    private const int GOLD_COST1 = 1000, GOLD_COST2 = 5000, GOLD_COST3 = 10000;

    // IAP reward
    private const int DIAMOND_AMOUNT1 = 10, DIAMOND_AMOUNT2 = 80, DIAMOND_AMOUNT3 = 500;
    /// <summary>
    /// GOLD_AMOUNT3 is the gold granted by BuyGold3.
    /// </summary>
    private const int GOLD_AMOUNT1 = 1000, GOLD_AMOUNT2 = 10000, GOLD_AMOUNT3 = 150000;
    /// <summary>
    /// Souls granted by BuySoul1, BuySoul2 and BuySoul3, in that order.
    /// </summary>
    private const int SOUL_AMOUNT1 = 10, SOUL_AMOUNT2 = 100, SOUL_AMOUNT3 = 300;


    /// <summary>
    /// Static, so a connection made by one shop instance is still there when the shop is created
    /// again, and Start then skips initialization.
    /// </summary>
    private static IStoreController m_StoreController;          // The Unity Purchasing system.
    private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.

    /// <summary>
    /// ProcessPurchase compares purchased ids with these strings using an ordinal comparison, so
    /// case and spelling must match exactly.
    /// </summary>
    public static string product_Diamond1 = "tsreborn_item1";
    public static string product_Diamond2 = "tsreborn_item2";
    public static string product_Diamond3 = "tsreborn_item3";
    public static string product_first_time = "ts_promo";

    /// <summary>
    /// Fetched by name from UIPoolManager in Start, so that manager must already exist when the
    /// shop starts.
    /// </summary>
    private UIPool goldPool, soulPool, diamondPool;

    // Purchase bool
    private bool purchaseComplete;

    // Delegate
    private delegate void ConfirmPurchase();
    /// <summary>
    /// Holds the exchange awaiting confirmation: a Btn method subscribes a Buy method, the confirm
    /// button invokes it, and the Buy method unsubscribes itself when done.
    /// </summary>
    private ConfirmPurchase onPurchaseConfirm;

    /// <summary>
    /// Monobehaviour Methods
    /// </summary>
    private void Awake()
    {
        singleton = this;
    }

    // Start is called before the first frame update
    private void Start()
    {
        // Button states are set from the saved balances in the first frame, so SaveDataManager
        // must already have its saveData loaded.
        CheckEnoughDiamond();
        CheckEnoughGold();

        // PlayerPrefs.GetInt returns 0 for a key never saved, so the promo shows until
        // ProcessPurchase stores 1.
        promoItem.gameObject.SetActive(PlayerPrefs.GetInt("FirstTime") == 0);

        // Skipped when an earlier connection has already set the static controller.
        if (m_StoreController == null) InitializePurchasing();

        goldPool = UIPoolManager.singleton.GetPool("Gold");
        soulPool = UIPoolManager.singleton.GetPool("Soul");
        diamondPool = UIPoolManager.singleton.GetPool("Diamond");
    }

    /// <summary>
    /// IAP method
    /// </summary>
    public void RestorePurchases()
    {
        if (!IsInitialized())
        {
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }
    }

    //
    // --- IStoreListener
    //
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log("OnInitialized: PASS");

        // Unity IAP calls this after a successful Initialize. Storing both references is what
        // makes IsInitialized true, and store prices can be read only from this point on.
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
        SetupIAPtext();
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // No retry is made here; a later Start runs InitializePurchasing again because the
        // controller is still null.
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }

    // Handle a purchase complete
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {

        // Identify the received product
        if (String.Equals(args.purchasedProduct.definition.id, product_Diamond1, StringComparison.Ordinal))
        {
            // Each diamond pack follows the same steps: add to the saved balance, show the reward
            // text, play sound 1, then save at once. For example, the second pack adds
            // DIAMOND_AMOUNT2, which is 80.
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

            SaveDataManager.singleton.saveData.totalDiamond += DIAMOND_AMOUNT1;

            RewardManager.singleton.SpawnRewardDiamondText(DIAMOND_AMOUNT1, true);
            RewardManager.singleton.PlayResourceGetSound(1);

            SaveDataManager.singleton.SaveFile();
        }
        else if (String.Equals(args.purchasedProduct.definition.id, product_Diamond2, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

            SaveDataManager.singleton.saveData.totalDiamond += DIAMOND_AMOUNT2;

            RewardManager.singleton.SpawnRewardDiamondText(DIAMOND_AMOUNT2, true);
            RewardManager.singleton.PlayResourceGetSound(1);

            SaveDataManager.singleton.SaveFile();
        }
        else if (String.Equals(args.purchasedProduct.definition.id, product_Diamond3, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

            SaveDataManager.singleton.saveData.totalDiamond += DIAMOND_AMOUNT3;

            RewardManager.singleton.SpawnRewardDiamondText(DIAMOND_AMOUNT3, true);
            RewardManager.singleton.PlayResourceGetSound(1);

            SaveDataManager.singleton.SaveFile();
        }
        else if (String.Equals(args.purchasedProduct.definition.id, product_first_time, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

            // The promo grants 50 diamonds, 10 souls and 5000 gold together, then plays both
            // resource sounds.
            SaveDataManager.singleton.saveData.totalDiamond += 50;
            SaveDataManager.singleton.saveData.totalSoul += 10;
            SaveDataManager.singleton.saveData.totalGold += 5000;

            RewardManager.singleton.SpawnRewardDiamondText(50, true);
            RewardManager.singleton.SpawnRewardSoulText(10, true);
            RewardManager.singleton.SpawnRewardGoldText(5000, true);

            RewardManager.singleton.PlayResourceGetSound(0);
            RewardManager.singleton.PlayResourceGetSound(1);

            SaveDataManager.singleton.SaveFile();

            // Saving FirstTime as 1 is what keeps promoItem hidden in Start on later launches.
            PlayerPrefs.SetInt("FirstTime", 1);
            PlayerPrefs.Save();

            // Also grants the same premium chest reward that BuyChest1 gives, then hides the offer
            // in the current session.
            RewardManager.singleton.GetPremiumReward1();

            promoItem.SetActive(false);
        }

        // Return a flag indicating whether this product has completely been received, or if the application needs 
        // to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still 
        // saving purchased products to the cloud, and when that save is delayed. 
        return PurchaseProcessingResult.Complete;
    }

    // Purchase fail list
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
        // this reason with the user to guide their troubleshooting actions.
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}",
            product.definition.storeSpecificId, failureReason));
    }

    //
    // Util
    //

    private void InitializePurchasing()
    {
        // If we have already connected to Purchasing ...
        if (IsInitialized())
        {
            // ... we are done here.
            return;
        }

        // Create a builder, first passing in a suite of Unity provided stores.
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        // All four products are registered as consumables, so the store allows each to be bought
        // again. The promo is offered only once because of the FirstTime flag and the hidden
        // promoItem.
        builder.AddProduct(product_Diamond1, ProductType.Consumable);
        builder.AddProduct(product_Diamond2, ProductType.Consumable);
        builder.AddProduct(product_Diamond3, ProductType.Consumable);
        builder.AddProduct(product_first_time, ProductType.Consumable);

        // The call returns at once; the result arrives later through OnInitialized or
        // OnInitializeFailed on this listener.
        UnityPurchasing.Initialize(this, builder);
    }

    // Purchasing check
    private bool IsInitialized()
    {
        // Both references are set together in OnInitialized, so either one being null means the
        // store is not connected.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    /// <summary>
    /// Public UI Methods
    /// </summary>
    public void CheckEnoughDiamond()
    {
        // Compares the saved diamond balance with each fixed price and sets each button's
        // interactable flag and its label's colour. Example: with 25 diamonds, chest1 (8), chest2
        // (20) and gold1 (6) are enabled and the rest are disabled.
        int totalDiamond = SaveDataManager.singleton.saveData.totalDiamond;

        bool canAfford = totalDiamond >= DIAMOND_COST8;
        bool canAfford2 = totalDiamond >= DIAMOND_COST20;
        bool canAfford3 = totalDiamond >= DIAMOND_COST30;
        bool canAfford4 = totalDiamond >= DIAMOND_COST40;
        bool canAfford5 = totalDiamond >= DIAMOND_COST6;
        bool canAfford6 = totalDiamond >= DIAMOND_COST50;
        bool canAfford7 = totalDiamond >= DIAMOND_COST450;

        chest1Button.interactable = canAfford;
        chest1Cost.color = canAfford ? sufficientColor : insufficientColor;

        chest2Button.interactable = canAfford2;
        chest2Cost.color = canAfford2 ? sufficientColor : insufficientColor;

        // chest3 is checked against 40, the same price that BuyChest3 spends.
        chest3Button.interactable = canAfford4;
        chest3Cost.color = canAfford4 ? sufficientColor : insufficientColor;

        // The three world chests share the 30 price, so they are always enabled or disabled
        // together.
        worldChest1Button.interactable = canAfford3;
        worldChest1Cost.color = canAfford3 ? sufficientColor : insufficientColor;

        worldChest2Button.interactable = canAfford3;
        worldChest2Cost.color = canAfford3 ? sufficientColor : insufficientColor;

        worldChest3Button.interactable = canAfford3;
        worldChest3Cost.color = canAfford3 ? sufficientColor : insufficientColor;

        // Gold packs are paid with diamonds, which is why they are refreshed in this method.
        gold1Button.interactable = canAfford5;
        gold1Cost.color = canAfford5 ? sufficientColor : insufficientColor;

        gold2Button.interactable = canAfford6;
        gold2Cost.color = canAfford6 ? sufficientColor : insufficientColor;

        gold3Button.interactable = canAfford7;
        gold3Cost.color = canAfford7 ? sufficientColor : insufficientColor;
    }

    public void CheckEnoughGold()
    {
        // Unlike the diamond check, affordable soul costs are shown in white. Example: 6000 gold
        // enables soul1 (1000) and soul2 (5000) but not soul3 (10000).
        int totalGold = SaveDataManager.singleton.saveData.totalGold;

        bool canAfford = totalGold >= GOLD_COST1;
        bool canAfford2 = totalGold >= GOLD_COST2;
        bool canAfford3 = totalGold >= GOLD_COST3;

        soul1Button.interactable = canAfford;
        soul1Cost.color = canAfford ? Color.white : insufficientColor;

        soul2Button.interactable = canAfford2;
        soul2Cost.color = canAfford2 ? Color.white : insufficientColor;

        soul3Button.interactable = canAfford3;
        soul3Cost.color = canAfford3 ? Color.white : insufficientColor;
    }

    public void BtnBuyChest1()
    {
        // Uses +=, so the action is added to anything already queued. BtnCancelTransaction clears
        // every queued action, while each Buy method removes only itself.
        onPurchaseConfirm += BuyChest1;
        confirmTransaction.SetActive(true);
    }

    public void BtnBuyChest2()
    {
        onPurchaseConfirm += BuyChest2;
        confirmTransaction.SetActive(true);
    }

    public void BtnBuyChest3()
    {
        onPurchaseConfirm += BuyChest3;
        confirmTransaction.SetActive(true);
    }

    public void BtnBuyWorldChest1()
    {
        // World chests use the same confirmation flow; the reward index from 0 to 2 is fixed
        // inside each Buy method.
        onPurchaseConfirm += BuyWorldchest1;
        confirmTransaction.SetActive(true);
    }

    public void BtnBuyWorldChest2()
    {
        onPurchaseConfirm += BuyWorldchest2;
        confirmTransaction.SetActive(true);
    }

    public void BtnBuyWorldChest3()
    {
        onPurchaseConfirm += BuyWorldchest3;
        confirmTransaction.SetActive(true);
    }

    public void BtnBuyGold1()
    {
        onPurchaseConfirm += BuyGold1;
        confirmTransaction.SetActive(true);
    }

    public void BtnBuyGold2()
    {
        onPurchaseConfirm += BuyGold2;
        confirmTransaction.SetActive(true);
    }

    public void BtnBuyGold3()
    {
        onPurchaseConfirm += BuyGold3;
        confirmTransaction.SetActive(true);
    }

    public void BtnBuySoul1()
    {
        onPurchaseConfirm += BuySoul1;
        confirmTransaction.SetActive(true);
    }

    public void BtnBuySoul2()
    {
        onPurchaseConfirm += BuySoul2;
        confirmTransaction.SetActive(true);
    }

    public void BtnBuySoul3()
    {
        onPurchaseConfirm += BuySoul3;
        confirmTransaction.SetActive(true);
    }

    private void BuyChest1()
    {
        // Subtracts from the save data directly, while BuyChest2 onward pass a negative amount to
        // HomeDisplayUI.UpdateDiamond.
        SaveDataManager.singleton.saveData.totalDiamond -= DIAMOND_COST8;

        RewardManager.singleton.SpawnSpendDiamondText(DIAMOND_COST8);

        // Buttons are refreshed after the deduction so they reflect the new balance, and the
        // result is then saved.
        CheckEnoughDiamond();
        SaveDataManager.singleton.SaveFile();

        // Once this was the only subscriber, the delegate is left null and ready for the next Btn
        // call.
        onPurchaseConfirm -= BuyChest1;
        confirmTransaction.SetActive(false);

        // The chest reward is granted only after the spend has been saved.
        RewardManager.singleton.GetPremiumReward1();
    }

    private void BuyChest2()
    {
        // Passing the negated price spends the 20 diamonds for this chest.
        HomeDisplayUI.Singleton.UpdateDiamond(-DIAMOND_COST20);

        RewardManager.singleton.SpawnSpendDiamondText(DIAMOND_COST20);

        CheckEnoughDiamond();
        SaveDataManager.singleton.SaveFile();

        onPurchaseConfirm -= BuyChest2;
        confirmTransaction.SetActive(false);

        RewardManager.singleton.GetPremiumReward2();
    }

    private void BuyChest3()
    {
        HomeDisplayUI.Singleton.UpdateDiamond(-DIAMOND_COST40);

        RewardManager.singleton.SpawnSpendDiamondText(DIAMOND_COST40);

        CheckEnoughDiamond();
        SaveDataManager.singleton.SaveFile();

        onPurchaseConfirm -= BuyChest3;
        confirmTransaction.SetActive(false);

        RewardManager.singleton.GetPremiumReward3();
    }

    private void BuyWorldchest1()
    {
        HomeDisplayUI.Singleton.UpdateDiamond(-DIAMOND_COST30);

        RewardManager.singleton.SpawnSpendDiamondText(DIAMOND_COST30);

        CheckEnoughDiamond();
        SaveDataManager.singleton.SaveFile();

        onPurchaseConfirm -= BuyWorldchest1;
        confirmTransaction.SetActive(false);

        // World reward indices 0, 1 and 2 belong to BuyWorldchest1, 2 and 3 in turn.
        RewardManager.singleton.GetPremiumWorldReward(0);
    }

    private void BuyWorldchest2()
    {
        HomeDisplayUI.Singleton.UpdateDiamond(-DIAMOND_COST30);

        RewardManager.singleton.SpawnSpendDiamondText(DIAMOND_COST30);

        CheckEnoughDiamond();
        SaveDataManager.singleton.SaveFile();

        onPurchaseConfirm -= BuyWorldchest2;
        confirmTransaction.SetActive(false);

        RewardManager.singleton.GetPremiumWorldReward(1);
    }

    private void BuyWorldchest3()
    {
        HomeDisplayUI.Singleton.UpdateDiamond(-DIAMOND_COST30);

        RewardManager.singleton.SpawnSpendDiamondText(DIAMOND_COST30);

        CheckEnoughDiamond();
        SaveDataManager.singleton.SaveFile();

        onPurchaseConfirm -= BuyWorldchest3;
        confirmTransaction.SetActive(false);

        RewardManager.singleton.GetPremiumWorldReward(2);
    }

    private void BuyGold1()
    {
        // Example: 10 diamonds and 0 gold become 4 diamonds and 1000 gold.
        SaveDataManager.singleton.saveData.totalDiamond -= DIAMOND_COST6;
        SaveDataManager.singleton.saveData.totalGold += GOLD_COST1;

        RewardManager.singleton.SpawnSpendDiamondText(DIAMOND_COST6);
        RewardManager.singleton.SpawnRewardGoldText(GOLD_COST1, true);

        // In this class sound 0 goes with gold gains, and sound 1 goes with diamond and soul
        // gains.
        RewardManager.singleton.PlayResourceGetSound(0);

        CheckEnoughDiamond();
        SaveDataManager.singleton.SaveFile();

        onPurchaseConfirm -= BuyGold1;
        confirmTransaction.SetActive(false);
    }

    private void BuyGold2()
    {
        // 50 diamonds buy 10000 gold.
        SaveDataManager.singleton.saveData.totalDiamond -= DIAMOND_COST50;
        SaveDataManager.singleton.saveData.totalGold += 10000;

        RewardManager.singleton.SpawnSpendDiamondText(DIAMOND_COST50);
        RewardManager.singleton.SpawnRewardGoldText(10000, true);

        RewardManager.singleton.PlayResourceGetSound(0);

        CheckEnoughDiamond();
        SaveDataManager.singleton.SaveFile();

        onPurchaseConfirm -= BuyGold2;
        confirmTransaction.SetActive(false);
    }

    private void BuyGold3()
    {
        // 450 diamonds buy GOLD_AMOUNT3, which is 150000 gold.
        SaveDataManager.singleton.saveData.totalDiamond -= DIAMOND_COST450;
        SaveDataManager.singleton.saveData.totalGold += GOLD_AMOUNT3;

        RewardManager.singleton.SpawnSpendDiamondText(DIAMOND_COST450);
        RewardManager.singleton.SpawnRewardGoldText(GOLD_AMOUNT3, true);

        RewardManager.singleton.PlayResourceGetSound(0);

        CheckEnoughDiamond();
        SaveDataManager.singleton.SaveFile();

        onPurchaseConfirm -= BuyGold3;
        confirmTransaction.SetActive(false);
    }

    private void BuySoul1()
    {
        // Example: with 1500 gold this leaves 500 and adds 10 souls; CheckEnoughGold then disables
        // soul1.
        SaveDataManager.singleton.saveData.totalSoul += SOUL_AMOUNT1;
        SaveDataManager.singleton.saveData.totalGold -= GOLD_COST1;

        RewardManager.singleton.SpawnSpendGoldText(GOLD_COST1);
        RewardManager.singleton.SpawnRewardSoulText(SOUL_AMOUNT1, true);

        RewardManager.singleton.PlayResourceGetSound(1);

        CheckEnoughGold();
        SaveDataManager.singleton.SaveFile();

        onPurchaseConfirm -= BuySoul1;
        confirmTransaction.SetActive(false);
    }

    private void BuySoul2()
    {
        SaveDataManager.singleton.saveData.totalSoul += SOUL_AMOUNT2;
        SaveDataManager.singleton.saveData.totalGold -= GOLD_COST2;

        RewardManager.singleton.SpawnSpendGoldText(GOLD_COST2);
        RewardManager.singleton.SpawnRewardSoulText(SOUL_AMOUNT2, true);

        RewardManager.singleton.PlayResourceGetSound(1);

        CheckEnoughGold();
        SaveDataManager.singleton.SaveFile();

        onPurchaseConfirm -= BuySoul2;
        confirmTransaction.SetActive(false);
    }

    private void BuySoul3()
    {
        SaveDataManager.singleton.saveData.totalSoul += SOUL_AMOUNT3;
        SaveDataManager.singleton.saveData.totalGold -= GOLD_COST3;

        RewardManager.singleton.SpawnSpendGoldText(GOLD_COST3);
        RewardManager.singleton.SpawnRewardSoulText(SOUL_AMOUNT3, true);

        RewardManager.singleton.PlayResourceGetSound(1);

        CheckEnoughGold();
        SaveDataManager.singleton.SaveFile();

        onPurchaseConfirm -= BuySoul3;
        confirmTransaction.SetActive(false);
    }

    private void SetupIAPtext()
    {
        // specify gemCost and goldCost for GEM and GOLD cost
        string gemCost = string.Empty;
        string goldCost = string.Empty;

        // checking for isoCurrencyCode product
        if (m_StoreController.products.WithID(product_Diamond1).metadata.isoCurrencyCode == "RM" ||
            m_StoreController.products.WithID(product_Diamond1).metadata.isoCurrencyCode == "MYR")
        {
            // A price in RM or MYR gets an "RM " prefix, and any other currency gets its ISO code
            // as a suffix. The first diamond pack decides which, and the choice is applied to all
            // four labels.
            gemCost = "RM ";
        }
        else goldCost = " " + m_StoreController.products.WithID(product_Diamond1).metadata.isoCurrencyCode;

        // The f2 format keeps two decimals, so a price of 4.9 in USD shows as 4.90 USD.
        diamond1Text.text = gemCost + m_StoreController.products.WithID(product_Diamond1).metadata.localizedPrice.ToString("f2") + goldCost;
        diamond2Text.text = gemCost + m_StoreController.products.WithID(product_Diamond2).metadata.localizedPrice.ToString("f2") + goldCost;
        diamond3Text.text = gemCost + m_StoreController.products.WithID(product_Diamond3).metadata.localizedPrice.ToString("f2") + goldCost;
        promoText.text = gemCost + m_StoreController.products.WithID(product_first_time).metadata.localizedPrice.ToString("f2") + goldCost;
    }

    /// <summary>
    /// Public IAP method
    /// </summary>
    public void BtnBuyDiamond1()
    {
        // Real-money purchases skip the confirmation panel; the reward arrives later through
        // ProcessPurchase.
        BuyProductID(product_Diamond1);
    }

    public void BtnBuyDiamond2()
    {
        BuyProductID(product_Diamond2);
    }

    public void BtnBuyDiamond3()
    {
        BuyProductID(product_Diamond3);
    }

    public void BtnBuyPromo()
    {
        BuyProductID(product_first_time);
    }

    public void BtnConfirmTransaction()
    {
        // Invokes every queued Buy method in the order it was subscribed.
        onPurchaseConfirm();
    }

    public void BtnCancelTransaction()
    {
        // Drops every queued exchange.
        onPurchaseConfirm = null;
    }

    /// <summary>
    /// Private IAP Method
    /// </summary>
    private void BuyProductID(string productId)
    {
        // Calls made before OnInitialized are only logged; nothing is bought.
        if (IsInitialized())
        {
            Product product = m_StoreController.products.WithID(productId);

            // Products that the catalog does not hold, or that the store marks unavailable, are
            // logged and skipped.
            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));

                // Runs asynchronously: success is reported to ProcessPurchase and failure to
                // OnPurchaseFailed.
                m_StoreController.InitiatePurchase(product);
            }
            else
            {
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either " + productId + " is not found or is not available for purchase");
            }
        }
        else Debug.Log("BuyProductID FAIL. Not initialized.");
    }

    /// <summary>
    /// Polls purchaseComplete each frame, then waits 0.25 seconds more before refreshing the
    /// diamond buttons.
    /// </summary>
    private IEnumerator IEnWaitAndCheckDiamond()
    {
        while (!purchaseComplete) yield return null;

        yield return new WaitForSeconds(0.25f);
        CheckEnoughDiamond();
    }
}
