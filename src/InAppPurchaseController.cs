/// <summary>
/// Connects the game to the Unity IAP store and hands out purchased content. Start makes the object
/// persistent and calls InitializePurchasing, which registers a fixed catalog of product IDs,
/// builds the receipt validator and hands itself to UnityPurchasing.Initialize; the store then
/// calls back OnInitialized, which keeps the controller and extension provider and copies localized
/// prices into the public price text fields for UI to read. The Buy methods all funnel into
/// BuyProductID, which starts a store purchase once both store references are set; the store
/// answers through ProcessPurchase, which validates the receipt and then grants content by matching
/// the product ID. RestorePurchases, on Apple players only, re-applies selected unlocks for every
/// product holding a valid receipt.
/// </summary>
public class InAppPurchaseController : UnityEngine.MonoBehaviour, UnityEngine.Purchasing.IStoreListener
{
  /// <summary>
  /// Set in Start, so it stays null until this component's Start has run; other scripts reach the
  /// purchase entry points and price strings through it.
  /// </summary>
  public static InAppPurchaseController instance;

  /// <summary>
  /// Assigned only in OnInitialized; while null, IsInitialized is false, so BuyProductID retries
  /// initialization instead of buying and RestorePurchases returns early.
  /// </summary>
  private UnityEngine.Purchasing.IStoreController m_StoreController;
  /// <summary>
  /// Assigned together with m_StoreController in OnInitialized; RestorePurchases pulls the Apple
  /// extension from it, and IsInitialized also requires it to be non-null.
  /// </summary>
  private UnityEngine.Purchasing.IExtensionProvider m_StoreExtensionProvider;
  /// <summary>
  /// Built in InitializePurchasing just before UnityPurchasing.Initialize, so it exists before any
  /// ProcessPurchase or restore callback can arrive; both ProcessPurchase and IsReceiptValid call
  /// Validate on it.
  /// </summary>
  private UnityEngine.Purchasing.Security.CrossPlatformValidator validator;

  /// <summary>
  /// Each product ID here is registered in InitializePurchasing, compared ordinally in
  /// ProcessPurchase and RestorePurchases, and used as a case label in OnInitialized, which is why
  /// they must be const; an ID must match the one set up in the store exactly, or WithID finds no
  /// product.
  /// </summary>
  private const string SKU_REMOVE_ADS = "com.miralio.galaxy.remove_ads";

  /// <summary>
  /// Consumable crystal and energy packs; ProcessPurchase adds 20, 90 or 210 crystals and 15, 40 or
  /// 100 energy for the 1, 2 and 3 variants.
  /// </summary>
  private const string SKU_CRYSTAL1 = "com.miralio.galaxy.crystal1";
  private const string SKU_CRYSTAL2 = "com.miralio.galaxy.crystal2";
  private const string SKU_CRYSTAL3 = "com.miralio.galaxy.crystal3";
  private const string SKU_ENERGY1 = "com.miralio.galaxy.energy1";
  private const string SKU_ENERGY2 = "com.miralio.galaxy.energy2";
  private const string SKU_ENERGY3 = "com.miralio.galaxy.energy3";
  /// <summary>
  /// Registered as NonConsumable; ProcessPurchase unlocks plane slot 5 for it, and OnInitialized
  /// writes its price into textThunder.
  /// </summary>
  private const string SKU_PLANE1 = "com.miralio.galaxy.plane1";

  /// <summary>
  /// Cheap packs: gold 1 to 3 add 9000, 20000 and 100000 coins, crystal 5 to 7 add 35, 120 and 300
  /// crystals, and the energy one sets energy to 100 rather than adding.
  /// </summary>
  private const string SKU_GOLD_CHEAP1 = "com.miralio.galaxy.gold1";
  private const string SKU_GOLD_CHEAP2 = "com.miralio.galaxy.gold2";
  private const string SKU_GOLD_CHEAP3 = "com.miralio.galaxy.gold3";
  private const string SKU_CRYSTAL_CHEAP1 = "com.miralio.galaxy.crystal5";
  private const string SKU_CRYSTAL_CHEAP2 = "com.miralio.galaxy.crystal6";
  private const string SKU_CRYSTAL_CHEAP3 = "com.miralio.galaxy.crystal7";
  private const string SKU_ENERGY_CHEAP = "com.miralio.galaxy.energy4";

  /// <summary>
  /// Combo packs; ProcessPurchase grants content for 1, 2 and 4, while the 3, 5 and 6 branches
  /// contain no statements.
  /// </summary>
  private const string SKU_COMBO1 = "com.miralio.galaxy.combo1";
  private const string SKU_COMBO2 = "com.miralio.galaxy.combo2";
  private const string SKU_COMBO3 = "com.miralio.galaxy.combo3";
  private const string SKU_COMBO4 = "com.miralio.galaxy.combo4";
  private const string SKU_COMBO5 = "com.miralio.galaxy.combo5";
  private const string SKU_COMBO6 = "com.miralio.galaxy.combo6";
  /// <summary>
  /// The ID text differs from the constant name; ProcessPurchase routes this product to
  /// VipController.BuyVip.
  /// </summary>
  private const string SKU_VIP = "com.miralio.galaxy.crystalcore";
  /// <summary>
  /// NonConsumable plane products that unlock plane slots 10 and 11 and advance the achievement
  /// chain in ProcessPurchase.
  /// </summary>
  private const string SKU_PLANE_PHOENIX = "com.miralio.galaxy.phoenix";
  private const string SKU_PLANE_DARKBUSTER = "com.miralio.galaxy.darkbuster";

  /// <summary>
  /// These four products are handed to DailyBonusOffer.BuySuccessDailyOffer in ProcessPurchase; the
  /// constant spellings are used as they stand, so renaming them means changing every reference.
  /// </summary>
  private const string SKU_GLOD_MINE = "com.miralio.galaxy.goldmine";
  private const string SKU_INVINIBLE = "com.miralio.galaxy.invinible";
  private const string SKU_POWER_UP = "com.miralio.galaxy.powerup";
  private const string SKU_TREASURE = "com.miralio.galaxy.treasure";

  /// <summary>
  /// All packs from here to SKU_X2GOLD are registered NonConsumable and their purchase is handed to
  /// PopupOfferController.BuySuccessLevelOffer; several of them also have their own unlock branch
  /// in RestorePurchases.
  /// </summary>
  private const string SKU_GOLD1 = "com.miralio.galaxy.packgold1";     //Bag Gold 1
  private const string SKU_GOLD2 = "com.miralio.galaxy.packgold2";    //Bag Gold 2
  private const string SKU_GOLD3 = "com.miralio.galaxy.packgold3";    //Bag Gold 3
  private const string SKU_GOLD4 = "com.miralio.galaxy.packgold4";    //Bag Gold 4
  private const string SKU_GOLD5 = "com.miralio.galaxy.packgold5";    //Bag Gold 5
  private const string SKU_GOLD6 = "com.miralio.galaxy.packgold6";    //Bag Gold 6
  private const string SKU_GOLD_X5ITEM = "com.miralio.galaxy.gold_x5item";
  private const string SKU_GEM2 = "com.miralio.galaxy.gem2";
  private const string SKU_GEM5 = "com.miralio.galaxy.gem5";
  private const string SKU_STARFALL5 = "com.miralio.galaxy.starfall5";
  private const string SKU_DEATH3 = "com.miralio.galaxy.deathwings3";
  private const string SKU_NIGHTMARE4 = "com.miralio.galaxy.nightmare4";
  private const string SKU_THUNDER8 = "com.miralio.galaxy.thunder8";
  private const string SKU_SHARPBLADE2 = "com.miralio.galaxy.sharpblade2";
  private const string SKU_PHOENIX8 = "com.miralio.galaxy.phoenix8";
  private const string SKU_DARK8 = "com.miralio.galaxy.dark8";
  private const string SKU_X2GOLD = "com.miralio.galaxy.x2gold";

  /// <summary>
  /// NonConsumable unlock packs; on restore, the unlock5 branch unlocks planes 7, 8, 4, 3 and 9 and
  /// the unlockall branch also raises each of those planes to level 8.
  /// </summary>
  private const string SKU_UNLOCK5 = "com.miralio.galaxy.unlock5";
  private const string SKU_UNLOCKALL = "com.miralio.galaxy.unlockall";

  /// <summary>
  /// NonConsumable; a purchase goes to PopupOfferController, while a restore grants gold, rockets,
  /// supports and shields directly and sets the one-time flag.
  /// </summary>
  private const string SKU_ONE_TIME_PURCHSE = "com.miralio.galaxy.onetimepurchase";
  /// <summary>
  /// The only Consumable in the final group; its purchase opens BoxController's reward panels.
  /// </summary>
  private const string SKU_BOX3 = "com.miralio.galaxy.box3";

  /// <summary>
  /// Public price labels for the UI; each keeps this initial text until OnInitialized overwrites it
  /// with the store's localized price string, and a field whose product the store does not return
  /// keeps its initial text.
  /// </summary>
  public string textEnergy1 = "0.99 USD";
  public string textEnergy2 = "1.99 USD";
  public string textEnergy3 = "3.99 USD";
  public string textCrystal1 = "0.99 USD";
  public string textCrystal2 = "2.99 USD";
  public string textCrystal3 = "5.99 USD";

  public string textGoldCheap1 = "0.99 USD";
  public string textGoldCheap2 = "1.99 USD";
  public string textGoldCheap3 = "2.99 USD";

  public string textCrystalCheap1 = "0.99 USD";
  public string textCrystalCheap2 = "1.99 USD";
  public string textCrystalCheap3 = "2.99 USD";

  public string textEnergyCheap = "0.99 USD";

  public string textCombo1 = "0.99 USD";
  public string textCombo2 = "1.99 USD";
  public string textCombo3 = "2.99 USD";
  public string textCombo4 = "0.99 USD";
  public string textCombo5 = "9.99 USD";
  public string textCombo6 = "2.99 USD";

  public string textVip = "3.99 USD";
  public string textRemoveAds = "0.99 USD";

  /// <summary>
  /// Filled from the SKU_PLANE1 product in OnInitialized.
  /// </summary>
  public string textThunder = "2.99 USD";
  public string textPhoenixPlane = "9.99 USD";
  public string textDarkBusterPlane = "9.99 USD";

  /// <summary>
  /// Filled from SKU_ONE_TIME_PURCHSE.
  /// </summary>
  public string txtOneTimePurchase = "0.99 USD";

  /// <summary>
  /// Filled from the gold mine, invinible, power up and treasure products respectively.
  /// </summary>
  public string txtPriceGoldMine = "4.99 USD";
  public string txtPriceInvinible = "19.99 USD";
  public string txtPricePowerUp = "2.99 USD";
  public string txtPriceTreasure = "1.99 USD";

  /// <summary>
  /// OnInitialized fills txtPack_Gold1 from SKU_GOLD1, txtPack_Gold2 from SKU_GOLD2 and SKU_GOLD3,
  /// txtPack_Gold5 from SKU_GOLD4 and SKU_GOLD5, and txtPack_Gold10 from SKU_GOLD6, in catalog
  /// order, so the last of each pair seen wins.
  /// </summary>
  public string txtPack_Gold1 = "0.99 USD";
  public string txtPack_Gold2 = "1.99 USD";
  public string txtPack_Gold5 = "4.99 USD";
  public string txtPack_Gold10 = "9.99 USD";
  public string txtPack_x2Gold = "4.99 USD";
  public string txtPack_Gold_x5Item = "1.99 USD";

  public string txtPack_Gem2 = "1.99 USD";
  public string txtPack_Gem5 = "4.99 USD";

  public string txtPack_Unlock5 = "4.99 USD";

  public string txtPack_Starfall5 = "0.99 USD";
  public string txtPack_DeathWing3 = "2.99 USD";
  public string txtPack_Nightmare4 = "1.99 USD";
  public string txtPack_Thunder8 = "4.99 USD";
  public string txtPack_SharpBlade2 = "2.99 USD";

  public string txtPack_Phoenix8 = "4.99 USD";
  public string txtPack_Dark8 = "4.99 USD";

  /// <summary>
  /// Filled from SKU_UNLOCKALL.
  /// </summary>
  public string txtPack_UnlockAll8 = "4.99 USD";
  public string txtPriceBox3 = "4.99 USD";


  /// <summary>
  /// Runs once when the object starts; the steps are ordered so that the singleton and profile
  /// exist before any store callback can touch them.
  /// </summary>
  private void Start()
  {
    // Keeps this listener alive across scene loads, since the store delivers purchase callbacks to
    // this object for the rest of the session.
    DontDestroyOnLoad(gameObject);
    instance = this;
    // Initializes the profile before the store starts, since a restore callback writes
    // ProfileManager.settingProfile.
    ProfileManager.Init();
    // Skips the store setup when a controller is already held; InitializePurchasing also returns
    // early in that case.
    if (m_StoreController == null)
    {
      InitializePurchasing();
    }
  }

  /// <summary>
  /// Each Buy method passes one fixed product ID to BuyProductID; the purchase itself completes
  /// later through ProcessPurchase or OnPurchaseFailed.
  /// </summary>
  public void BuyRemoveAds()
  {
    UnityEngine.Debug.Log("Remove ads started ...");
    BuyProductID(SKU_REMOVE_ADS);
  }

  public void BuyCrystal1()
  {
    BuyProductID(SKU_CRYSTAL1);
  }

  public void BuyCrystal2()
  {
    BuyProductID(SKU_CRYSTAL2);
  }

  public void BuyCrystal3()
  {
    BuyProductID(SKU_CRYSTAL3);
  }
  public void BuyEnergy1()
  {
    BuyProductID(SKU_ENERGY1);
  }

  public void BuyEnergy2()
  {
    BuyProductID(SKU_ENERGY2);
  }

  public void BuyEnergy3()
  {
    BuyProductID(SKU_ENERGY3);
  }

  /// <summary>
  /// Buys SKU_PLANE1, which ProcessPurchase grants as the plane slot 5 unlock.
  /// </summary>
  public void BuyPlane()
  {
    BuyProductID(SKU_PLANE1);
  }

  public void BuyGoldCheap1()
  {
    BuyProductID(SKU_GOLD_CHEAP1);
  }

  public void BuyGoldCheap2()
  {
    BuyProductID(SKU_GOLD_CHEAP2);
  }

  public void BuyGoldCheap3()
  {
    BuyProductID(SKU_GOLD_CHEAP3);
  }
  public void BuyCrystalCheap1()
  {
    BuyProductID(SKU_CRYSTAL_CHEAP1);
  }

  public void BuyCrystalCheap2()
  {
    BuyProductID(SKU_CRYSTAL_CHEAP2);
  }

  public void BuyCrystalCheap3()
  {
    BuyProductID(SKU_CRYSTAL_CHEAP3);
  }
  public void BuyEnergyCheap()
  {
    BuyProductID(SKU_ENERGY_CHEAP);
  }

  public void BuyCombo1()
  {
    BuyProductID(SKU_COMBO1);
  }

  public void BuyCombo2()
  {
    BuyProductID(SKU_COMBO2);
  }

  public void BuyCombo3()
  {
    BuyProductID(SKU_COMBO3);
  }

  public void BuyCombo4()
  {
    BuyProductID(SKU_COMBO4);
  }

  public void BuyCombo5()
  {
    BuyProductID(SKU_COMBO5);
  }

  public void BuyCombo6()
  {
    BuyProductID(SKU_COMBO6);
  }

  /// <summary>
  /// Buys the product whose ID differs from its constant name; its grant goes through
  /// VipController.
  /// </summary>
  public void BuyVip()
  {
    BuyProductID(SKU_VIP);
  }

  public void BuyPhoenixPlane()
  {
    BuyProductID(SKU_PLANE_PHOENIX);
  }
  public void BuyBox3()
  {
    BuyProductID(SKU_BOX3);
  }

  public void BuyDarkBusterPlane()
  {
    BuyProductID(SKU_PLANE_DARKBUSTER);
  }

  /// <summary>
  /// Re-applies unlocks from store receipts; it works only after OnInitialized and only on Apple
  /// players, and every grant happens later inside the restore callback.
  /// </summary>
  public void RestorePurchases()
  {
    // Both store references are needed: the provider for the Apple extension and the controller
    // for the product list.
    if (!IsInitialized())
    {
      UnityEngine.Debug.Log("RestorePurchases FAIL. Not initialized.");
      return;
    }

    // Restore is attempted only on iOS and macOS players; any other platform goes to the else
    // branch, which just logs.
    if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.IPhonePlayer ||
        UnityEngine.Application.platform == UnityEngine.RuntimePlatform.OSXPlayer)
    {
      UnityEngine.Debug.Log("RestorePurchases started ...");

      // The Apple extension exposes RestoreTransactions, which asks the store to send back past
      // transactions.
      var apple = m_StoreExtensionProvider.GetExtension<UnityEngine.Purchasing.IAppleExtensions>();
      // The lambda runs asynchronously once the store finishes; result is true when the restore
      // request succeeded, and only then are products examined.
      apple.RestoreTransactions((result) =>
      {
        if (result)
        {
          // Marks the profile as restored and shows the success popup before any product is
          // checked, so both happen even when no product has a receipt.
          ProfileManager.settingProfile.IsPurchaseRestored.Set(1);
          ShowPopupSuccess("Restore purchase successfully !");
          // Walks every product the controller knows, not just the ones returned by this restore,
          // so any product with a stored receipt that passes validation gets its branch applied.
          for (int i = 0; i < m_StoreController.products.all.Length; i++)
          {
            // hasReceipt is tested first, so IsReceiptValid only runs on products that carry a
            // receipt; a receipt that fails validation is skipped.
            if (m_StoreController.products.all[i].hasReceipt && IsReceiptValid(m_StoreController.products.all[i]))
            {
              UnityEngine.Debug.Log("Receipt " + m_StoreController.products.all[i].receipt);

              // The else-if chain applies at most one branch per product, and most branches check
              // a stored flag first so that an already granted unlock is not written again.
              if (string.Equals(m_StoreController.products.all[i].definition.id, InAppPurchaseController.SKU_DARK8, System.StringComparison.Ordinal)
                  && Constants.GetBuyComboDW() == 0)
              {
                // Plane slot 11 is unlocked and set to level 8, then the menu refreshes its active
                // state; MenuEventListener.instance must exist here.
                Constants.SetLockPlane(11, 1);
                Constants.SetLevelPlane(11, 8);
                MenuEventListener.instance.CheckActive();
              }
              else if (string.Equals(m_StoreController.products.all[i].definition.id, InAppPurchaseController.SKU_PHOENIX8, System.StringComparison.Ordinal)
                       && Constants.GetBuyComboAll() == 0)
              {
                // Phoenix8 gives plane slot 10 at level 8, guarded by GetBuyComboAll being 0.
                Constants.SetLockPlane(10, 1);
                Constants.SetLevelPlane(10, 8);
                MenuEventListener.instance.CheckActive();
              }
              else if (string.Equals(m_StoreController.products.all[i].definition.id, InAppPurchaseController.SKU_SHARPBLADE2, System.StringComparison.Ordinal)
                       && Constants.GetBuyComboAll() == 0)
              {
                // Sharpblade2 gives plane slot 2 at level 2.
                Constants.SetLockPlane(2, 1);
                Constants.SetLevelPlane(2, 2);
                MenuEventListener.instance.CheckActive();
              }
              else if (string.Equals(m_StoreController.products.all[i].definition.id, InAppPurchaseController.SKU_THUNDER8, System.StringComparison.Ordinal)
                       && Constants.GetBuyComboAll() == 0)
              {
                // Thunder8 gives plane slot 5 at level 7.
                Constants.SetLockPlane(5, 1);
                Constants.SetLevelPlane(5, 7);
                MenuEventListener.instance.CheckActive();
              }
              else if (string.Equals(m_StoreController.products.all[i].definition.id, InAppPurchaseController.SKU_NIGHTMARE4, System.StringComparison.Ordinal)
                       && Constants.GetBuyComboAll() == 0)
              {
                // Nightmare4 gives plane slot 4 at level 5.
                Constants.SetLockPlane(4, 1);
                Constants.SetLevelPlane(4, 5);
                MenuEventListener.instance.CheckActive();
              }
              else if (string.Equals(m_StoreController.products.all[i].definition.id, InAppPurchaseController.SKU_DEATH3, System.StringComparison.Ordinal) && Constants.GetBuyComboAll() == 0)
              {
                // Deathwings3 gives plane slot 9 at level 3.
                Constants.SetLockPlane(9, 1);
                Constants.SetLevelPlane(9, 3);
                MenuEventListener.instance.CheckActive();
              }
              else if (string.Equals(m_StoreController.products.all[i].definition.id, InAppPurchaseController.SKU_STARFALL5, System.StringComparison.Ordinal) && Constants.GetBuyComboAll() == 0)
              {
                // Starfall5 gives plane slot 7 at level 5.
                Constants.SetLockPlane(7, 1);
                Constants.SetLevelPlane(7, 5);
                MenuEventListener.instance.CheckActive();
              }
              else if (string.Equals(m_StoreController.products.all[i].definition.id, InAppPurchaseController.SKU_UNLOCKALL, System.StringComparison.Ordinal)
                       && Constants.GetBuyComboAll() == 0)
              {
                // Unlockall unlocks planes 7, 8, 4, 3 and 9, then sets each of them to level 8.
                Constants.SetLockPlane(7, 1);
                Constants.SetLockPlane(8, 1);
                Constants.SetLockPlane(4, 1);
                Constants.SetLockPlane(3, 1);
                Constants.SetLockPlane(9, 1);

                Constants.SetLevelPlane(7, 8);
                Constants.SetLevelPlane(8, 8);
                Constants.SetLevelPlane(4, 8);
                Constants.SetLevelPlane(3, 8);
                Constants.SetLevelPlane(9, 8);

                MenuEventListener.instance.CheckActive();
              }
              else if (string.Equals(m_StoreController.products.all[i].definition.id, InAppPurchaseController.SKU_UNLOCK5, System.StringComparison.Ordinal)
                       && Constants.GetBuyComboSharp() == 0)
              {
                // Unlock5 unlocks the same five planes but leaves their levels as they are, and it
                // is guarded by GetBuyComboSharp rather than GetBuyComboAll.
                Constants.SetLockPlane(7, 1);
                Constants.SetLockPlane(8, 1);
                Constants.SetLockPlane(4, 1);
                Constants.SetLockPlane(3, 1);
                Constants.SetLockPlane(9, 1);
                MenuEventListener.instance.CheckActive();
              }
              else if (string.Equals(m_StoreController.products.all[i].definition.id, InAppPurchaseController.SKU_REMOVE_ADS, System.StringComparison.Ordinal)
                       && DataSocial.instance.GetIsRemoveAds() == 0)
              {
                // Remove ads is applied only while DataSocial reports 0; it writes the PlayerPrefs
                // key, flags AdmobController, updates DataSocial and the UI, and hides the banner,
                // so AdmobController, DataSocial and UIItemControl instances must all exist.
                UnityEngine.PlayerPrefs.SetInt("RemoveAds", 1);
                AdmobController.instance.isAdsPurchased = true;
                DataSocial.instance.SetIsRemoveAds(1);
                UIItemControl.instance.CheckRemoveAds();
                AdmobController.instance.HideBanner();
              }
              else if (string.Equals(m_StoreController.products.all[i].definition.id, InAppPurchaseController.SKU_PLANE_PHOENIX, System.StringComparison.Ordinal)
                       && Constants.GetLockPlane(10) == 0)
              {
                // The plane products only unlock a slot that is still locked, then refresh the
                // lock view for the current plane.
                Constants.SetLockPlane(10, 1);
                MenuEventListener.instance.CheckLockPlane(Constants.currentPlane);
              }
              else if (string.Equals(m_StoreController.products.all[i].definition.id, InAppPurchaseController.SKU_PLANE_DARKBUSTER, System.StringComparison.Ordinal)
                       && Constants.GetLockPlane(11) == 0)
              {
                Constants.SetLockPlane(11, 1);
                MenuEventListener.instance.CheckLockPlane(Constants.currentPlane);
              }
              else if (string.Equals(m_StoreController.products.all[i].definition.id, InAppPurchaseController.SKU_ONE_TIME_PURCHSE, System.StringComparison.Ordinal))
              {
                // This branch has no guard, so each restore that finds a valid receipt adds the
                // reward again; for example, gold 1000 becomes 16000 and lastCoin.Value is set to
                // 16000, while rockets 2 become 7, with supports and shields treated the same way.
                int cointValue = Constants.GetGold();
                cointValue += 15000;
                Constants.SetGold(cointValue);
                Constants.lastCoin.Value = cointValue;
                int rocket = Constants.GetRocket();
                rocket += 5;
                Constants.SetRocket(rocket);
                Constants.totalRocketClick.Value = rocket;
                int support = Constants.GetSupport();
                support += 5;
                Constants.SetSupport(support);
                Constants.totalSupportClick.Value = support;
                int shield = Constants.GetShield();
                shield += 5;
                Constants.SetShield(shield);
                Constants.totalShieldClick.Value = shield;

                // The UI objects are null-checked here, unlike the plane branches above, so this
                // grant also works when the menu or item screen is not loaded.
                if (MenuEventListener.instance != null)
                {
                  MenuEventListener.instance.UpdateText();
                }

                if (UIItemControl.instance != null)
                {
                  UIItemControl.instance.popUpOneTimePurchase.SetActive(false);
                }

                // Records that the one-time offer was taken; it is written after the reward, so a
                // throw earlier in the branch would leave the flag unset.
                Constants.SetOneTimePurchase(1);

                // Reports the payment to SDKManager only when that singleton exists.
                if (com.miralio.sdkminigame.SDKManager.instance != null)
                {
                  com.miralio.sdkminigame.SDKManager.instance.LogPayMent(1, "ONE TIME PURCHASE SUCCESSFUL");
                }
              }
              else if (string.Equals(m_StoreController.products.all[i].definition.id, InAppPurchaseController.SKU_INVINIBLE, System.StringComparison.Ordinal))
              {
                // j runs from 1 through 11, so eleven plane slots are unlocked and slot 0 is left
                // as it is.
                for (int j = 1; j < 12; j++)
                {
                  Constants.SetLockPlane(j, 1);
                }

                // This PlayerPrefs key, spaces included, is the same one ProcessPurchase writes
                // for this product; both must change together.
                UnityEngine.PlayerPrefs.SetInt("Check purchase unlock all", 1);
              }
            }
          }
        }
        // Logged whether result was true or false, after any grants.
        UnityEngine.Debug.Log("RestorePurchases continuing: " + result +
                              ". If no further messages, no purchases available to restore.");
      });
    }
    else
    {
      // Non-Apple platforms only log; no state changes.
      UnityEngine.Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " +
                            UnityEngine.Application.platform);
    }
  }


  /// <summary>
  /// Buys the one-time offer; the purchase grant goes to PopupOfferController.
  /// </summary>
  public void BuyPackOneTimePurchase()
  {
    BuyProductID(SKU_ONE_TIME_PURCHSE);
  }

  /// <summary>
  /// Accepts any ID string; it must be one registered in InitializePurchasing, or WithID returns
  /// null and nothing happens beyond the log lines.
  /// </summary>
  public void BuyPackage(string sku)
  {
    BuyProductID(sku);
  }

  /// <summary>
  /// Starts a store purchase for the ID once both store references are set; otherwise it only kicks
  /// off initialization, and the purchase is not queued, so the caller must ask again later.
  /// </summary>
  private void BuyProductID(string productId)
  {
    if (IsInitialized())
    {
      UnityEngine.Debug.Log("CHAY 1");
      // WithID looks the ID up among the products registered in InitializePurchasing.
      UnityEngine.Purchasing.Product product = m_StoreController.products.WithID(productId);

      // A product that is unknown or not available for purchase is silently skipped, and no
      // failure callback or popup is raised.
      if (product != null && product.availableToPurchase)
      {
        UnityEngine.Debug.Log("CHAY 2");
        UnityEngine.Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));

        // Asynchronous; the outcome comes back through ProcessPurchase or OnPurchaseFailed.
        m_StoreController.InitiatePurchase(product);

      }
    }
    else
    {
      UnityEngine.Debug.Log("CHAY 3");
      // Initialization is asynchronous, so this call returns before the store is ready.
      InitializePurchasing();
    }
  }

  /// <summary>
  /// Registers the catalog and starts asynchronous store setup, which ends in OnInitialized or
  /// OnInitializedFailed; it returns early once both store references are set.
  /// </summary>
  private void InitializePurchasing()
  {
    if (IsInitialized())
    {
      return;
    }
    // The builder collects product IDs and types for the standard purchasing module.
    var builder = UnityEngine.Purchasing.ConfigurationBuilder.Instance(UnityEngine.Purchasing.StandardPurchasingModule.Instance());
    // NonConsumable products stay owned and keep their receipts, which is what lets
    // RestorePurchases find them; Consumable ones can be bought again.
    builder.AddProduct(SKU_REMOVE_ADS, UnityEngine.Purchasing.ProductType.NonConsumable);

    // Consumable: each purchase triggers a fresh ProcessPurchase grant.
    builder.AddProduct(SKU_CRYSTAL1, UnityEngine.Purchasing.ProductType.Consumable);
    builder.AddProduct(SKU_CRYSTAL2, UnityEngine.Purchasing.ProductType.Consumable);
    builder.AddProduct(SKU_CRYSTAL3, UnityEngine.Purchasing.ProductType.Consumable);
    builder.AddProduct(SKU_ENERGY1, UnityEngine.Purchasing.ProductType.Consumable);
    builder.AddProduct(SKU_ENERGY2, UnityEngine.Purchasing.ProductType.Consumable);
    builder.AddProduct(SKU_ENERGY3, UnityEngine.Purchasing.ProductType.Consumable);
    builder.AddProduct(SKU_PLANE1, UnityEngine.Purchasing.ProductType.NonConsumable);

    builder.AddProduct(SKU_GOLD_CHEAP1, UnityEngine.Purchasing.ProductType.Consumable);
    builder.AddProduct(SKU_GOLD_CHEAP2, UnityEngine.Purchasing.ProductType.Consumable);
    builder.AddProduct(SKU_GOLD_CHEAP3, UnityEngine.Purchasing.ProductType.Consumable);
    builder.AddProduct(SKU_CRYSTAL_CHEAP1, UnityEngine.Purchasing.ProductType.Consumable);
    builder.AddProduct(SKU_CRYSTAL_CHEAP2, UnityEngine.Purchasing.ProductType.Consumable);
    builder.AddProduct(SKU_CRYSTAL_CHEAP3, UnityEngine.Purchasing.ProductType.Consumable);

    builder.AddProduct(SKU_COMBO1, UnityEngine.Purchasing.ProductType.Consumable);
    builder.AddProduct(SKU_COMBO2, UnityEngine.Purchasing.ProductType.Consumable);
    // Combo 3, 5 and 6 are registered NonConsumable, while combo 1, 2 and 4 are Consumable.
    builder.AddProduct(SKU_COMBO3, UnityEngine.Purchasing.ProductType.NonConsumable);
    builder.AddProduct(SKU_COMBO4, UnityEngine.Purchasing.ProductType.Consumable);
    builder.AddProduct(SKU_COMBO5, UnityEngine.Purchasing.ProductType.NonConsumable);
    builder.AddProduct(SKU_COMBO6, UnityEngine.Purchasing.ProductType.NonConsumable);

    // Registered Consumable, so the VIP product can be bought repeatedly.
    builder.AddProduct(SKU_VIP, UnityEngine.Purchasing.ProductType.Consumable);
    builder.AddProduct(SKU_PLANE_PHOENIX, UnityEngine.Purchasing.ProductType.NonConsumable);
    builder.AddProduct(SKU_PLANE_DARKBUSTER, UnityEngine.Purchasing.ProductType.NonConsumable);

    builder.AddProduct(InAppPurchaseController.SKU_TREASURE, UnityEngine.Purchasing.ProductType.Consumable);
    builder.AddProduct(SKU_INVINIBLE, UnityEngine.Purchasing.ProductType.NonConsumable);
    builder.AddProduct(SKU_POWER_UP, UnityEngine.Purchasing.ProductType.Consumable);
    builder.AddProduct(SKU_GLOD_MINE, UnityEngine.Purchasing.ProductType.Consumable);
    // NonConsumable, which keeps its receipt available to the restore branch that grants it.
    builder.AddProduct(SKU_ONE_TIME_PURCHSE, UnityEngine.Purchasing.ProductType.NonConsumable);

    builder.AddProduct(SKU_X2GOLD, UnityEngine.Purchasing.ProductType.NonConsumable);
    builder.AddProduct(SKU_UNLOCK5, UnityEngine.Purchasing.ProductType.NonConsumable);
    builder.AddProduct(SKU_UNLOCKALL, UnityEngine.Purchasing.ProductType.NonConsumable);

    builder.AddProduct(SKU_GOLD1, UnityEngine.Purchasing.ProductType.NonConsumable);
    builder.AddProduct(SKU_GOLD2, UnityEngine.Purchasing.ProductType.NonConsumable);
    builder.AddProduct(SKU_GOLD3, UnityEngine.Purchasing.ProductType.NonConsumable);
    builder.AddProduct(SKU_GOLD4, UnityEngine.Purchasing.ProductType.NonConsumable);
    builder.AddProduct(SKU_GOLD5, UnityEngine.Purchasing.ProductType.NonConsumable);
    builder.AddProduct(SKU_GOLD6, UnityEngine.Purchasing.ProductType.NonConsumable);
    builder.AddProduct(SKU_GOLD_X5ITEM, UnityEngine.Purchasing.ProductType.NonConsumable);

    builder.AddProduct(SKU_GEM2, UnityEngine.Purchasing.ProductType.NonConsumable);
    builder.AddProduct(SKU_GEM5, UnityEngine.Purchasing.ProductType.NonConsumable);

    builder.AddProduct(SKU_STARFALL5, UnityEngine.Purchasing.ProductType.NonConsumable);
    builder.AddProduct(SKU_DEATH3, UnityEngine.Purchasing.ProductType.NonConsumable);
    builder.AddProduct(SKU_NIGHTMARE4, UnityEngine.Purchasing.ProductType.NonConsumable);
    builder.AddProduct(SKU_THUNDER8, UnityEngine.Purchasing.ProductType.NonConsumable);
    builder.AddProduct(SKU_SHARPBLADE2, UnityEngine.Purchasing.ProductType.NonConsumable);
    builder.AddProduct(SKU_PHOENIX8, UnityEngine.Purchasing.ProductType.NonConsumable);
    builder.AddProduct(SKU_DARK8, UnityEngine.Purchasing.ProductType.NonConsumable);

    // The box product is Consumable so it can be bought repeatedly.
    builder.AddProduct(SKU_BOX3, UnityEngine.Purchasing.ProductType.Consumable);

    // Created on every initialization attempt, including retries from OnInitializeFailed; it
    // checks receipts against the Google Play and Apple tangle data and this app's identifier.
    validator = new UnityEngine.Purchasing.Security.CrossPlatformValidator(UnityEngine.Purchasing.Security.GooglePlayTangle.Data(), UnityEngine.Purchasing.Security.AppleTangle.Data(), UnityEngine.Application.identifier);
    // Hands this object to the store as its listener; nothing is ready until OnInitialized runs.
    UnityEngine.Purchasing.UnityPurchasing.Initialize(this, builder);
  }

  /// <summary>
  /// Both references are set together in OnInitialized, so either one being null means the store is
  /// not ready.
  /// </summary>
  private bool IsInitialized()
  {
    return m_StoreController != null && m_StoreExtensionProvider != null;
  }

  /// <summary>
  /// Returns true when Validate completes and false when it throws IAPSecurityException; any other
  /// exception type is not caught and passes to the caller.
  /// </summary>
  private bool IsReceiptValid(UnityEngine.Purchasing.Product product)
  {
    try
    {
      validator.Validate(product.receipt);
      return true;
    }
    catch (UnityEngine.Purchasing.Security.IAPSecurityException)
    {
      UnityEngine.Debug.Log("Invalid receipt, not unlocking content");
      return false;
    }
  }

  /// <summary>
  /// Retries immediately, whatever the error reason, with no delay or limit, so a lasting failure
  /// leads to repeated attempts.
  /// </summary>
  public void OnInitializeFailed(UnityEngine.Purchasing.InitializationFailureReason error)
  {
    InitializePurchasing();
  }

  /// <summary>
  /// Store callback on success; it keeps both references, which makes IsInitialized true, then
  /// refreshes the price labels.
  /// </summary>
  public void OnInitialized(UnityEngine.Purchasing.IStoreController controller, UnityEngine.Purchasing.IExtensionProvider extensions)
  {
    m_StoreController = controller;
    m_StoreExtensionProvider = extensions;

    // Each product's ID is switched over against the const IDs; an ID with no case leaves every
    // label unchanged.
    for (int i = 0; i < m_StoreController.products.all.Length; i++)
    {
      switch (m_StoreController.products.all[i].definition.id)
      {
        case SKU_CRYSTAL1:
          textCrystal1 = m_StoreController.products.all[i].metadata.localizedPriceString;
          break;
        case SKU_CRYSTAL2:
          textCrystal2 = m_StoreController.products.all[i].metadata.localizedPriceString;
          break;
        case SKU_CRYSTAL3:
          textCrystal3 = m_StoreController.products.all[i].metadata.localizedPriceString;
          break;
        case SKU_ENERGY1:
          textEnergy1 = m_StoreController.products.all[i].metadata.localizedPriceString;
          break;
        case SKU_ENERGY2:
          textEnergy2 = m_StoreController.products.all[i].metadata.localizedPriceString;
          break;
        case SKU_ENERGY3:
          textEnergy3 = m_StoreController.products.all[i].metadata.localizedPriceString;
          break;
        case SKU_REMOVE_ADS:
          textRemoveAds = m_StoreController.products.all[i].metadata.localizedPriceString;
          break;

        case SKU_GOLD_CHEAP1:
          textGoldCheap1 = m_StoreController.products.all[i].metadata.localizedPriceString;
          break;
        case SKU_GOLD_CHEAP2:
          textGoldCheap2 = m_StoreController.products.all[i].metadata.localizedPriceString;
          break;
        case SKU_GOLD_CHEAP3:
          textGoldCheap3 = m_StoreController.products.all[i].metadata.localizedPriceString;
          break;
        case SKU_VIP:
          textVip = m_StoreController.products.all[i].metadata.localizedPriceString;
          break;
        case SKU_ENERGY_CHEAP:
          textEnergyCheap = m_StoreController.products.all[i].metadata.localizedPriceString;
          break;
        case SKU_CRYSTAL_CHEAP1:
          textCrystalCheap1 = m_StoreController.products.all[i].metadata.localizedPriceString;
          break;
        case SKU_CRYSTAL_CHEAP2:
          textCrystalCheap2 = m_StoreController.products.all[i].metadata.localizedPriceString;
          break;
        case SKU_CRYSTAL_CHEAP3:
          textCrystalCheap3 = m_StoreController.products.all[i].metadata.localizedPriceString;
          break;
        case SKU_COMBO1:
          textCombo1 = m_StoreController.products.all[i].metadata.localizedPriceString;
          break;
        case SKU_COMBO2:
          textCombo2 = m_StoreController.products.all[i].metadata.localizedPriceString;
          break;
        case SKU_COMBO3:
          textCombo3 = m_StoreController.products.all[i].metadata.localizedPriceString;
          break;
        case SKU_COMBO4:
          textCombo4 = m_StoreController.products.all[i].metadata.localizedPriceString;
          break;
        case SKU_COMBO5:
          textCombo5 = m_StoreController.products.all[i].metadata.localizedPriceString;
          break;
        case SKU_COMBO6:
          textCombo6 = m_StoreController.products.all[i].metadata.localizedPriceString;
          break;
        // SKU_PLANE1's price is written into textThunder, not a field named after the plane.
        case SKU_PLANE1:
          textThunder = m_StoreController.products.all[i].metadata.localizedPriceString;
          break;
        case SKU_PLANE_PHOENIX:
          textPhoenixPlane = m_StoreController.products.all[i].metadata.localizedPriceString;
          break;
        case SKU_PLANE_DARKBUSTER:
          textDarkBusterPlane = m_StoreController.products.all[i].metadata.localizedPriceString;
          break;
        case SKU_ONE_TIME_PURCHSE:
          txtOneTimePurchase = m_StoreController.products.all[i].metadata.localizedPriceString;
          break;
        case SKU_GLOD_MINE:
          txtPriceGoldMine = m_StoreController.products.all[i].metadata.localizedPriceString;
          break;
        case SKU_INVINIBLE:
          txtPriceInvinible = m_StoreController.products.all[i].metadata.localizedPriceString;
          break;
        case SKU_POWER_UP:
          txtPricePowerUp = m_StoreController.products.all[i].metadata.localizedPriceString;
          break;
        case SKU_TREASURE:
          txtPriceTreasure = m_StoreController.products.all[i].metadata.localizedPriceString;
          break;

        case SKU_X2GOLD:
          txtPack_x2Gold = m_StoreController.products.all[i].metadata.localizedPriceString;
          break;
        case SKU_UNLOCK5:
          txtPack_Unlock5 = m_StoreController.products.all[i].metadata.localizedPriceString;
          break;
        // SKU_UNLOCKALL fills txtPack_UnlockAll8.
        case SKU_UNLOCKALL:
          txtPack_UnlockAll8 = m_StoreController.products.all[i].metadata.localizedPriceString;
          break;
        //-------------Gold
        case SKU_GOLD1:
          // In this group both GOLD2 and GOLD3 write txtPack_Gold2, and both GOLD4 and GOLD5 write
          // txtPack_Gold5, so whichever of each pair comes later in the product list sets the
          // shown text.
          txtPack_Gold1 = m_StoreController.products.all[i].metadata.localizedPriceString;
          break;
        case SKU_GOLD2:
          txtPack_Gold2 = m_StoreController.products.all[i].metadata.localizedPriceString;
          break;
        case SKU_GOLD3:
          txtPack_Gold2 = m_StoreController.products.all[i].metadata.localizedPriceString;
          break;
        case SKU_GOLD4:
          txtPack_Gold5 = m_StoreController.products.all[i].metadata.localizedPriceString;
          break;
        case SKU_GOLD5:
          txtPack_Gold5 = m_StoreController.products.all[i].metadata.localizedPriceString;
          break;
        case SKU_GOLD6:
          txtPack_Gold10 = m_StoreController.products.all[i].metadata.localizedPriceString;
          break;
        case SKU_GOLD_X5ITEM:
          txtPack_Gold_x5Item = m_StoreController.products.all[i].metadata.localizedPriceString;
          break;
        //--------------Gem
        case SKU_GEM2:
          txtPack_Gem2 = m_StoreController.products.all[i].metadata.localizedPriceString;
          break;
        case SKU_GEM5:
          txtPack_Gem5 = m_StoreController.products.all[i].metadata.localizedPriceString;
          break;

        //-------------Level
        case SKU_STARFALL5:
          txtPack_Starfall5 = m_StoreController.products.all[i].metadata.localizedPriceString;
          break;
        case SKU_DEATH3:
          txtPack_DeathWing3 = m_StoreController.products.all[i].metadata.localizedPriceString;
          break;
        case SKU_NIGHTMARE4:
          txtPack_Nightmare4 = m_StoreController.products.all[i].metadata.localizedPriceString;
          break;
        case SKU_THUNDER8:
          txtPack_Thunder8 = m_StoreController.products.all[i].metadata.localizedPriceString;
          break;
        case SKU_SHARPBLADE2:
          txtPack_SharpBlade2 = m_StoreController.products.all[i].metadata.localizedPriceString;
          break;
        case SKU_PHOENIX8:
          txtPack_Phoenix8 = m_StoreController.products.all[i].metadata.localizedPriceString;
          break;
        case SKU_DARK8:
          txtPack_Dark8 = m_StoreController.products.all[i].metadata.localizedPriceString;
          break;

        case SKU_BOX3:
          txtPriceBox3 = m_StoreController.products.all[i].metadata.localizedPriceString;
          break;
      }
    }
  }



  /// <summary>
  /// Only logs the store-specific ID and reason; no UI is shown and no state changes.
  /// </summary>
  public void OnPurchaseFailed(UnityEngine.Purchasing.Product i, UnityEngine.Purchasing.PurchaseFailureReason p)
  {
    UnityEngine.Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", i.definition.storeSpecificId, p));
  }

  /// <summary>
  /// Store callback for each completed transaction, including ones delivered again at startup; it
  /// validates the receipt, grants content for the matching ID, and returns Complete whether or not
  /// validation passed, unless a grant branch throws first.
  /// </summary>
  public UnityEngine.Purchasing.PurchaseProcessingResult ProcessPurchase(UnityEngine.Purchasing.PurchaseEventArgs args)
  {
    // Stays true unless Validate throws IAPSecurityException.
    bool validPurchase = true; // Presume valid for platforms with no R.V.

    try
    {
      // Validate returns the parsed receipts, each logged below; a receipt that fails the check
      // throws instead, which skips the loop.
      var result = validator.Validate(args.purchasedProduct.receipt);

      foreach (UnityEngine.Purchasing.Security.IPurchaseReceipt productReceipt in result)
      {
        UnityEngine.Debug.Log("Product ID: " + productReceipt.productID);
        UnityEngine.Debug.Log("Purchase date: " + productReceipt.purchaseDate);
        UnityEngine.Debug.Log("Receipt: " + productReceipt);
      }
    }
    catch (UnityEngine.Purchasing.Security.IAPSecurityException)
    {
      UnityEngine.Debug.Log("Invalid receipt, not unlocking content");
      validPurchase = false;
    }

    // Content is granted only for a receipt that validated; an invalid one falls through to the
    // Complete return without any grant.
    if (validPurchase)
    {
      // Unlock the appropriate content here.
      if (string.Equals(args.purchasedProduct.definition.id, InAppPurchaseController.SKU_REMOVE_ADS, System.StringComparison.Ordinal))
      {
        // Each singleton is checked before use, but the PlayerPrefs key is written regardless, so
        // the flag persists even when no UI is loaded.
        if (AdmobController.instance != null)
        {
          AdmobController.instance.isAdsPurchased = true;

        }
        UnityEngine.PlayerPrefs.SetInt("RemoveAds", 1);

        if (DataSocial.instance != null)
        {
          DataSocial.instance.SetIsRemoveAds(1);
        }

        if (UIItemControl.instance != null)
        {
          UIItemControl.instance.CheckRemoveAds();
          // The success popup is shown only when UIItemControl exists.
          ShowPopupSuccess("Remove ads successful !");
        }

        if (AdmobController.instance)
        {
          AdmobController.instance.HideBanner();
        }
      }
      else if (string.Equals(args.purchasedProduct.definition.id, InAppPurchaseController.SKU_CRYSTAL1, System.StringComparison.Ordinal))
      {
        // This branch dereferences SDKManager, MenuEventListener and UIListItem without null
        // checks, so those singletons must be alive, or the NullReferenceException leaves
        // ProcessPurchase before it returns Complete.
        com.miralio.sdkminigame.SDKManager.instance.LogScreenGoogleAnalytics("Buy 20 Crystals pack");

        // Adds to the crystal total and saves it before the UI refresh, so the saved value holds
        // even if a later UI call fails.
        Constants.AddCrystal(20);
        Constants.SaveCrystal();
        MenuEventListener.instance.UpdateText();
        UIListItem.instance.popupSuccess.SetActive(true);
        ShowPopupSuccess("20 Crystals successfully received !");
      }
      else if (string.Equals(args.purchasedProduct.definition.id, InAppPurchaseController.SKU_CRYSTAL2, System.StringComparison.Ordinal))
      {
        com.miralio.sdkminigame.SDKManager.instance.LogScreenGoogleAnalytics("Buy 90 Crystals pack");

        Constants.AddCrystal(90);
        Constants.SaveCrystal();
        MenuEventListener.instance.UpdateText();
        UIListItem.instance.popupSuccess.SetActive(true);
        ShowPopupSuccess("90 Crystals successfully received !");
      }
      else if (string.Equals(args.purchasedProduct.definition.id, InAppPurchaseController.SKU_CRYSTAL3, System.StringComparison.Ordinal))
      {
        com.miralio.sdkminigame.SDKManager.instance.LogScreenGoogleAnalytics("Buy 200 Crystals pack");

        // Grants 210 crystals, matching the popup text.
        Constants.AddCrystal(210);
        Constants.SaveCrystal();
        MenuEventListener.instance.UpdateText();
        UIListItem.instance.popupSuccess.SetActive(true);
        ShowPopupSuccess("210 Crystals successfully received !");
      }
      else if (string.Equals(args.purchasedProduct.definition.id, InAppPurchaseController.SKU_ENERGY1, System.StringComparison.Ordinal))
      {
        com.miralio.sdkminigame.SDKManager.instance.LogScreenGoogleAnalytics("Buy 15 Energies pack");

        // Energy packs add to the current energy and save, the same pattern as the crystal packs.
        Constants.AddEnergy(15);
        Constants.SaveEnergy();
        MenuEventListener.instance.UpdateText();
        UIListItem.instance.popupSuccess.SetActive(true);
        ShowPopupSuccess("15 Energies successfully received !");
      }
      else if (string.Equals(args.purchasedProduct.definition.id, InAppPurchaseController.SKU_ENERGY2, System.StringComparison.Ordinal))
      {
        com.miralio.sdkminigame.SDKManager.instance.LogScreenGoogleAnalytics("Buy 40 Energies pack");

        Constants.AddEnergy(40);
        Constants.SaveEnergy();
        MenuEventListener.instance.UpdateText();
        UIListItem.instance.popupSuccess.SetActive(true);
        ShowPopupSuccess("40 Energies successfully received !");
      }
      else if (string.Equals(args.purchasedProduct.definition.id, InAppPurchaseController.SKU_ENERGY3, System.StringComparison.Ordinal))
      {
        com.miralio.sdkminigame.SDKManager.instance.LogScreenGoogleAnalytics("Buy 100 Energies pack");

        Constants.AddEnergy(100);
        Constants.SaveEnergy();
        MenuEventListener.instance.UpdateText();
        UIListItem.instance.popupSuccess.SetActive(true);
        ShowPopupSuccess("100 Energies successfully received !");
      }
      else if (string.Equals(args.purchasedProduct.definition.id, InAppPurchaseController.SKU_PLANE1, System.StringComparison.Ordinal))
      {
        // This branch null-checks SDKManager and MenuEventListener, so it works outside the menu
        // scene too.
        if (com.miralio.sdkminigame.SDKManager.instance != null)
        {
          com.miralio.sdkminigame.SDKManager.instance.LogScreenGoogleAnalytics("Buy ThunderStorm pack");
        }


        // Plane slot 5 is unlocked before any UI work, so the unlock is kept even when the menu is
        // not loaded.
        Constants.SetLockPlane(5, 1);

        if (MenuEventListener.instance != null)
        {
          MenuEventListener.instance.popupNotiLock.SetActive(true);
          MenuEventListener.instance.txtNotiLock.text = "Unlock successful !";
          MenuEventListener.instance.txtNotiLock.color = new UnityEngine.Color(247f, 255f, 0f, 1f);
          MenuEventListener.instance.CheckActive();
        }

      }
      else if (string.Equals(args.purchasedProduct.definition.id, InAppPurchaseController.SKU_GOLD_CHEAP1, System.StringComparison.Ordinal))
      {
        com.miralio.sdkminigame.SDKManager.instance.LogScreenGoogleAnalytics("Buy 9000 gold cheap pack");

        // The coin packs add and save coins, then refresh the menu text; MenuEventListener and
        // SDKManager must exist.
        Constants.AddCoin(9000);
        Constants.SaveCoin();
        MenuEventListener.instance.UpdateText();
        ShowPopupSuccess("9000 gold successfully received !");

      }
      else if (string.Equals(args.purchasedProduct.definition.id, InAppPurchaseController.SKU_GOLD_CHEAP2, System.StringComparison.Ordinal))
      {
        com.miralio.sdkminigame.SDKManager.instance.LogScreenGoogleAnalytics("Buy 20000 gold cheap pack");

        Constants.AddCoin(20000);
        Constants.SaveCoin();
        MenuEventListener.instance.UpdateText();
        ShowPopupSuccess("20000 gold successfully received !");
      }
      else if (string.Equals(args.purchasedProduct.definition.id, InAppPurchaseController.SKU_GOLD_CHEAP3, System.StringComparison.Ordinal))
      {
        com.miralio.sdkminigame.SDKManager.instance.LogScreenGoogleAnalytics("Buy 100000 gold cheap pack");

        Constants.AddCoin(100000);
        Constants.SaveCoin();
        MenuEventListener.instance.UpdateText();
        ShowPopupSuccess("100000 gold successfully received !");
      }

      else if (string.Equals(args.purchasedProduct.definition.id, InAppPurchaseController.SKU_CRYSTAL_CHEAP1, System.StringComparison.Ordinal))
      {
        com.miralio.sdkminigame.SDKManager.instance.LogScreenGoogleAnalytics("Buy 35 crystals cheap pack");

        Constants.AddCrystal(35);
        Constants.SaveCrystal();
        MenuEventListener.instance.UpdateText();
        ShowPopupSuccess("35 crystals successfully received !");
      }
      else if (string.Equals(args.purchasedProduct.definition.id, InAppPurchaseController.SKU_CRYSTAL_CHEAP2, System.StringComparison.Ordinal))
      {
        com.miralio.sdkminigame.SDKManager.instance.LogScreenGoogleAnalytics("Buy 120 crystals cheap pack");

        Constants.AddCrystal(120);
        Constants.SaveCrystal();
        MenuEventListener.instance.UpdateText();
        ShowPopupSuccess("120 crystals successfully received !");
      }
      else if (string.Equals(args.purchasedProduct.definition.id, InAppPurchaseController.SKU_CRYSTAL_CHEAP3, System.StringComparison.Ordinal))
      {
        com.miralio.sdkminigame.SDKManager.instance.LogScreenGoogleAnalytics("Buy 300  crystals cheap pack");

        Constants.AddCrystal(300);
        Constants.SaveCrystal();
        MenuEventListener.instance.UpdateText();
        ShowPopupSuccess("300 crystals successfully received !");
      }
      else if (string.Equals(args.purchasedProduct.definition.id, InAppPurchaseController.SKU_ENERGY_CHEAP, System.StringComparison.Ordinal))
      {
        com.miralio.sdkminigame.SDKManager.instance.LogScreenGoogleAnalytics("Buy full 100 Energies pack");

        // Sets energy to 100 instead of adding, so 37 becomes 100 and a value above 100 is lowered
        // to 100.
        Constants.energyToPlay.Value = 100;
        Constants.SaveEnergy();
        MenuEventListener.instance.UpdateText();
        ShowPopupSuccess("Fill max your energy successfully !");
      }

      else if (string.Equals(args.purchasedProduct.definition.id, InAppPurchaseController.SKU_COMBO1, System.StringComparison.Ordinal))
      {
        com.miralio.sdkminigame.SDKManager.instance.LogScreenGoogleAnalytics("Buy Combo 1 pack");

        // Raises each counter's Value by 20 and then stores that counter; for example, 3 rockets
        // become 23.
        Constants.totalRocketClick.Value += 20;
        Constants.SetRocket(Constants.totalRocketClick);

        Constants.totalShieldClick.Value += 20;
        Constants.SetShield(Constants.totalShieldClick);

        Constants.totalSupportClick.Value += 20;
        Constants.SetSupport(Constants.totalSupportClick);

        UIListItem.instance.CheckEnableButton();
        ShowPopupSuccess("Starter pack successfully received !");
      }
      else if (string.Equals(args.purchasedProduct.definition.id, InAppPurchaseController.SKU_COMBO2, System.StringComparison.Ordinal))
      {
        com.miralio.sdkminigame.SDKManager.instance.LogScreenGoogleAnalytics("Buy Combo 2 pack");

        // Combo 2 grants 15000 coins and 150 crystals, saving each currency after adding it.
        Constants.AddCoin(15000);
        Constants.SaveCoin();
        Constants.AddCrystal(150);
        Constants.SaveCrystal();

        MenuEventListener.instance.UpdateText();
        ShowPopupSuccess("Treasure pack successfully received !");
      }
      else if (string.Equals(args.purchasedProduct.definition.id, InAppPurchaseController.SKU_COMBO3, System.StringComparison.Ordinal))
      {
      }
      else if (string.Equals(args.purchasedProduct.definition.id, InAppPurchaseController.SKU_COMBO4, System.StringComparison.Ordinal))
      {
        com.miralio.sdkminigame.SDKManager.instance.LogScreenGoogleAnalytics("Buy Combo 4 pack");

        // Combo 4 grants 5000 coins and 50 crystals.
        Constants.AddCoin(5000);
        Constants.SaveCoin();
        Constants.AddCrystal(50);
        Constants.SaveCrystal();
        MenuEventListener.instance.UpdateText();
        ShowPopupSuccess("Lucky box successfully received !");
      }
      else if (string.Equals(args.purchasedProduct.definition.id, InAppPurchaseController.SKU_COMBO5, System.StringComparison.Ordinal))
      {
      }
      else if (string.Equals(args.purchasedProduct.definition.id, InAppPurchaseController.SKU_COMBO6, System.StringComparison.Ordinal))
      {
      }
      else if (string.Equals(args.purchasedProduct.definition.id, InAppPurchaseController.SKU_VIP, System.StringComparison.Ordinal))
      {
        if (com.miralio.sdkminigame.SDKManager.instance != null)
        {
          com.miralio.sdkminigame.SDKManager.instance.LogScreenGoogleAnalytics("Buy Vip Galaxy");
        }

        // The VIP grant itself lives in VipController.BuyVip, and nothing is granted if that
        // instance is null.
        if (VipController.instance != null)
        {
          VipController.instance.BuyVip();
        }

        if (UIItemControl.instance != null)
        {
          // The popup is shown only when UIItemControl exists, after the VIP state has been
          // updated.
          UIItemControl.instance.CheckBuyVip();
          ShowPopupSuccess("Receive 100 crystals each day for 7 days!");
        }

      }
      else if (string.Equals(args.purchasedProduct.definition.id, InAppPurchaseController.SKU_PLANE_PHOENIX, System.StringComparison.Ordinal))
      {
        if (com.miralio.sdkminigame.SDKManager.instance != null)
        {
          com.miralio.sdkminigame.SDKManager.instance.LogScreenGoogleAnalytics("Buy Phoenix Plane");
        }


        // Unlocks plane slot 10; DialogSocial.instance is used only inside the MenuEventListener
        // check and must exist there.
        Constants.SetLockPlane(10, 1);
        if (MenuEventListener.instance != null)
        {
          MenuEventListener.instance.CheckLockPlane(Constants.currentPlane);
          DialogSocial.instance.ShowDialog("UNLOCK SPACESHIP SUCCESSFUL !");
        }
        // Advances at most one achievement step per purchase: progress 7 at 0 saves 8; 7 at 1 with
        // 8 at 0 saves 9; 8 at 1 with 9 at 0 saves 10. For example, with 7 at 1 and 8 at 0,
        // SaveAchievement(9) runs.
        if (Constants.GetAchievementProcess(7) == 0)
        {
          Constants.SaveAchievement(8);
        }
        else if (Constants.GetAchievementProcess(7) == 1 && Constants.GetAchievementProcess(8) == 0)
        {
          Constants.SaveAchievement(9);
        }
        else if (Constants.GetAchievementProcess(8) == 1 && Constants.GetAchievementProcess(9) == 0)
        {
          Constants.SaveAchievement(10);
        }

      }
      else if (string.Equals(args.purchasedProduct.definition.id, InAppPurchaseController.SKU_PLANE_DARKBUSTER, System.StringComparison.Ordinal))
      {
        if (com.miralio.sdkminigame.SDKManager.instance != null)
        {
          com.miralio.sdkminigame.SDKManager.instance.LogScreenGoogleAnalytics("Buy Dark Buster Plane");
        }

        // Unlocks plane slot 11 and then runs the same achievement chain as the Phoenix branch.
        Constants.SetLockPlane(11, 1);
        if (MenuEventListener.instance != null)
        {
          MenuEventListener.instance.CheckLockPlane(Constants.currentPlane);
          DialogSocial.instance.ShowDialog("UNLOCK SPACESHIP SUCCESSFUL !");
        }
        if (Constants.GetAchievementProcess(7) == 0)
        {
          Constants.SaveAchievement(8);
        }
        else if (Constants.GetAchievementProcess(7) == 1 && Constants.GetAchievementProcess(8) == 0)
        {
          Constants.SaveAchievement(9);
        }
        else if (Constants.GetAchievementProcess(8) == 1 && Constants.GetAchievementProcess(9) == 0)
        {
          Constants.SaveAchievement(10);
        }
      }

      else if (string.Equals(args.purchasedProduct.definition.id, InAppPurchaseController.SKU_ONE_TIME_PURCHSE, System.StringComparison.Ordinal))
      {
        // The one-time reward is granted by PopupOfferController, not here; if it is null, nothing
        // is granted, yet the purchase is still completed.
        if (PopupOfferController.instance != null)
        {
          PopupOfferController.instance.BuySuccessLevelOffer();
        }

      }
      else if (string.Equals(args.purchasedProduct.definition.id, InAppPurchaseController.SKU_TREASURE, System.StringComparison.Ordinal))
      {
        // Treasure, power up and gold mine hand their grant to DailyBonusOffer and log the payment
        // to SDKManager when each exists.
        if (DailyBonusOffer.instance != null)
        {
          DailyBonusOffer.instance.BuySuccessDailyOffer();
        }

        if (com.miralio.sdkminigame.SDKManager.instance != null)
        {
          com.miralio.sdkminigame.SDKManager.instance.LogPayMent(1, "TREASURE PURCHASE SUCCESSFUL");

        }

      }

      else if (string.Equals(args.purchasedProduct.definition.id, InAppPurchaseController.SKU_POWER_UP, System.StringComparison.Ordinal))
      {
        if (DailyBonusOffer.instance != null)
        {
          DailyBonusOffer.instance.BuySuccessDailyOffer();
        }

        if (com.miralio.sdkminigame.SDKManager.instance != null)
        {
          com.miralio.sdkminigame.SDKManager.instance.LogPayMent(1, "POWER UP PURCHASE SUCCESSFUL");
        }
      }

      else if (string.Equals(args.purchasedProduct.definition.id, InAppPurchaseController.SKU_INVINIBLE, System.StringComparison.Ordinal))
      {
        // When DailyBonusOffer exists it takes over the grant; otherwise planes 1 through 11 are
        // unlocked directly and the same PlayerPrefs key as the restore path is set.
        if (DailyBonusOffer.instance != null)
        {
          DailyBonusOffer.instance.BuySuccessDailyOffer();
        }
        else
        {
          for (int j = 1; j < 12; j++)
          {
            Constants.SetLockPlane(j, 1);
          }
          UnityEngine.PlayerPrefs.SetInt("Check purchase unlock all", 1);
        }

        if (com.miralio.sdkminigame.SDKManager.instance != null)
        {
          com.miralio.sdkminigame.SDKManager.instance.LogPayMent(1, "INVINIBLE PURCHASE SUCCESSFUL");
        }


      }

      else if (string.Equals(args.purchasedProduct.definition.id, InAppPurchaseController.SKU_GLOD_MINE, System.StringComparison.Ordinal))
      {
        if (DailyBonusOffer.instance != null)
        {
          DailyBonusOffer.instance.BuySuccessDailyOffer();
        }

        if (com.miralio.sdkminigame.SDKManager.instance != null)
        {
          com.miralio.sdkminigame.SDKManager.instance.LogPayMent(1, "GLOD MINE PURCHASE SUCCESSFUL");
        }
      }
      //------------------------GOLD
      else if (string.Equals(args.purchasedProduct.definition.id, InAppPurchaseController.SKU_GOLD1, System.StringComparison.Ordinal))
      {
        // Every pack from here through SKU_UNLOCKALL delegates to
        // PopupOfferController.BuySuccessLevelOffer; when that instance is null, nothing is
        // granted but the transaction is still completed.
        if (PopupOfferController.instance != null)
        {
          PopupOfferController.instance.BuySuccessLevelOffer();
        }
      }
      else if (string.Equals(args.purchasedProduct.definition.id, InAppPurchaseController.SKU_GOLD2, System.StringComparison.Ordinal))
      {
        if (PopupOfferController.instance != null)
        {
          PopupOfferController.instance.BuySuccessLevelOffer();
        }
      }
      else if (string.Equals(args.purchasedProduct.definition.id, InAppPurchaseController.SKU_GOLD3, System.StringComparison.Ordinal))
      {
        if (PopupOfferController.instance != null)
        {
          PopupOfferController.instance.BuySuccessLevelOffer();
        }
      }
      else if (string.Equals(args.purchasedProduct.definition.id, InAppPurchaseController.SKU_GOLD4, System.StringComparison.Ordinal))
      {
        if (PopupOfferController.instance != null)
        {
          PopupOfferController.instance.BuySuccessLevelOffer();
        }
      }
      else if (string.Equals(args.purchasedProduct.definition.id, InAppPurchaseController.SKU_GOLD5, System.StringComparison.Ordinal))
      {
        if (PopupOfferController.instance != null)
        {
          PopupOfferController.instance.BuySuccessLevelOffer();
        }
      }
      else if (string.Equals(args.purchasedProduct.definition.id, InAppPurchaseController.SKU_GOLD6, System.StringComparison.Ordinal))
      {
        if (PopupOfferController.instance != null)
        {
          PopupOfferController.instance.BuySuccessLevelOffer();
        }
      }
      else if (string.Equals(args.purchasedProduct.definition.id, InAppPurchaseController.SKU_GOLD_X5ITEM, System.StringComparison.Ordinal))
      {
        if (PopupOfferController.instance != null)
        {
          PopupOfferController.instance.BuySuccessLevelOffer();
        }
      }
      //---------------------GEM
      else if (string.Equals(args.purchasedProduct.definition.id, InAppPurchaseController.SKU_GEM2, System.StringComparison.Ordinal))
      {
        if (PopupOfferController.instance != null)
        {
          PopupOfferController.instance.BuySuccessLevelOffer();
        }
      }
      else if (string.Equals(args.purchasedProduct.definition.id, InAppPurchaseController.SKU_GEM5, System.StringComparison.Ordinal))
      {
        if (PopupOfferController.instance != null)
        {
          PopupOfferController.instance.BuySuccessLevelOffer();
        }
      }
      //------------------------LEVEL
      else if (string.Equals(args.purchasedProduct.definition.id, InAppPurchaseController.SKU_STARFALL5, System.StringComparison.Ordinal))
      {
        if (PopupOfferController.instance != null)
        {
          PopupOfferController.instance.BuySuccessLevelOffer();
        }
      }
      else if (string.Equals(args.purchasedProduct.definition.id, InAppPurchaseController.SKU_DEATH3, System.StringComparison.Ordinal))
      {
        if (PopupOfferController.instance != null)
        {
          PopupOfferController.instance.BuySuccessLevelOffer();
        }
      }
      else if (string.Equals(args.purchasedProduct.definition.id, InAppPurchaseController.SKU_NIGHTMARE4, System.StringComparison.Ordinal))
      {
        if (PopupOfferController.instance != null)
        {
          PopupOfferController.instance.BuySuccessLevelOffer();
        }
      }
      else if (string.Equals(args.purchasedProduct.definition.id, InAppPurchaseController.SKU_THUNDER8, System.StringComparison.Ordinal))
      {
        if (PopupOfferController.instance != null)
        {
          PopupOfferController.instance.BuySuccessLevelOffer();
        }
      }
      else if (string.Equals(args.purchasedProduct.definition.id, InAppPurchaseController.SKU_SHARPBLADE2, System.StringComparison.Ordinal))
      {
        if (PopupOfferController.instance != null)
        {
          PopupOfferController.instance.BuySuccessLevelOffer();
        }
      }
      else if (string.Equals(args.purchasedProduct.definition.id, InAppPurchaseController.SKU_PHOENIX8, System.StringComparison.Ordinal))
      {
        if (PopupOfferController.instance != null)
        {
          PopupOfferController.instance.BuySuccessLevelOffer();
        }
      }
      else if (string.Equals(args.purchasedProduct.definition.id, InAppPurchaseController.SKU_DARK8, System.StringComparison.Ordinal))
      {
        if (PopupOfferController.instance != null)
        {
          PopupOfferController.instance.BuySuccessLevelOffer();
        }
      }
      else if (string.Equals(args.purchasedProduct.definition.id, InAppPurchaseController.SKU_X2GOLD, System.StringComparison.Ordinal))
      {
        if (PopupOfferController.instance != null)
        {
          PopupOfferController.instance.BuySuccessLevelOffer();
        }
      }
      //------------------------------UNLOCK
      else if (string.Equals(args.purchasedProduct.definition.id, InAppPurchaseController.SKU_UNLOCK5, System.StringComparison.Ordinal))
      {
        if (PopupOfferController.instance != null)
        {
          PopupOfferController.instance.BuySuccessLevelOffer();
        }
      }
      else if (string.Equals(args.purchasedProduct.definition.id, InAppPurchaseController.SKU_UNLOCKALL, System.StringComparison.Ordinal))
      {
        if (PopupOfferController.instance != null)
        {
          PopupOfferController.instance.BuySuccessLevelOffer();
        }
      }

      else if (string.Equals(args.purchasedProduct.definition.id, InAppPurchaseController.SKU_BOX3, System.StringComparison.Ordinal))
      {
        // Opens the box reward panels without a null check, so BoxController.instance must exist
        // when this product is bought.
        BoxController.instance.panelReward.SetActive(true);
        BoxController.instance.panelRewardList.SetActive(true);
      }

      else
      {
        // An ID that matches no branch is only logged and still completed.
        UnityEngine.Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
      }
    }

    // Indicate we have handled this purchase, we will not be informed of it again.
    return UnityEngine.Purchasing.PurchaseProcessingResult.Complete;
  }

  /// <summary>
  /// Turns on the shared success popup and then sets its text; UIListItem.instance must exist, or
  /// the NullReferenceException goes back to the caller.
  /// </summary>
  private void ShowPopupSuccess(string content)
  {
    UIListItem.instance.popupSuccess.SetActive(true);
    UIListItem.instance.txtSuccessContent.text = content;
  }
}
