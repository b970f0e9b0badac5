using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

// Deriving the Purchaser class from IStoreListener enables it to receive messages from Unity Purchasing.
    public class Purchaser : MonoBehaviour, IStoreListener
    {
        /// <summary>
        /// Static so the store connection outlives this component; a Purchaser created later skips
        /// InitializePurchasing once both references are set.
        /// </summary>
        private static IStoreController m_StoreController;          // The Unity Purchasing system.
        private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.
        public static string kProductIDCoin10000 = "com.coin.10000";
        public static string kProductIDCoin30000 = "com.coin.30000";
        public static string kProductIDCoin60000 = "com.coin.60000";
        public static string kProductIDCoin100000 = "com.coin.100000";
        public static string kProductIDCoin200000 = "com.coin.200000";
        public static string kProductIDCoin300000 = "com.coin.300000";
        public static string kProductIDRemoveAds = "com.remove.ads";
        public Text id10000;
        public Text id30000;
        public Text id60000;
        public Text id100000;
        public Text id200000;
        public Text id300000;
        public Text idRemoveAds;


    void Start()
        {
            // If we haven't set up the Unity Purchasing reference
            if (m_StoreController == null)
            {
                // Begin to configure our connection to Purchasing
                InitializePurchasing();
            }
            // Shows the prices cached by the last OnInitialized, or fixed fallback strings before
            // the store has ever answered.
            id10000.text = PlayerPrefs.GetString("Coin10000", "$ 1.00");
            id30000.text = PlayerPrefs.GetString("Coin30000", "$ 2.00");
            id60000.text = PlayerPrefs.GetString("Coin60000", "$ 3.00");
            id100000.text = PlayerPrefs.GetString("Coin100000", "$ 4.00");
            id200000.text = PlayerPrefs.GetString("Coin200000", "$ 5.00");
            id300000.text = PlayerPrefs.GetString("Coin300000", "$ 6.00");
            // "RemoveAdsx" holds the price text. Ownership is the separate "RemoveAds" int key
            // that the ads script reads.
            idRemoveAds.text = PlayerPrefs.GetString("RemoveAdsx", "$ 3.00");
        }


        /// <summary>
        /// Registers six coin packs as consumables and ad removal as non-consumable. The answer
        /// arrives in OnInitialized or OnInitializeFailed.
        /// </summary>
        public void InitializePurchasing()
        {
            // If we have already connected to Purchasing ...
            if (IsInitialized())
            {
                // ... we are done here.
                return;
            }

            // Create a builder, first passing in a suite of Unity provided stores.
            var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

            // Add a product to sell / restore by way of its identifier, associating the general identifier
            // with its store-specific identifiers.
            builder.AddProduct(kProductIDCoin10000, ProductType.Consumable);
            builder.AddProduct(kProductIDCoin30000, ProductType.Consumable);
            builder.AddProduct(kProductIDCoin60000, ProductType.Consumable);
            builder.AddProduct(kProductIDCoin100000, ProductType.Consumable);
            builder.AddProduct(kProductIDCoin200000, ProductType.Consumable);
            builder.AddProduct(kProductIDCoin300000, ProductType.Consumable);
            builder.AddProduct(kProductIDRemoveAds, ProductType.NonConsumable);

            // Kick off the remainder of the set-up with an asynchrounous call, passing the configuration 
            // and this class' instance. Expect a response either in OnInitialized or OnInitializeFailed.
            UnityPurchasing.Initialize(this, builder);
        }


        private bool IsInitialized()
        {
            // Only say we are initialized if both the Purchasing references are set.
            return m_StoreController != null && m_StoreExtensionProvider != null;
        }


        public void BuyConsumable10000()
        {
            // Buy the consumable product using its general identifier. Expect a response either 
            // through ProcessPurchase or OnPurchaseFailed asynchronously.
            BuyProductID(kProductIDCoin10000);
        }
        public void BuyConsumable30000()
        {
            // Buy the consumable product using its general identifier. Expect a response either 
            // through ProcessPurchase or OnPurchaseFailed asynchronously.
            BuyProductID(kProductIDCoin30000);
        }
        public void BuyConsumable60000()
        {
            // Buy the consumable product using its general identifier. Expect a response either 
            // through ProcessPurchase or OnPurchaseFailed asynchronously.
            BuyProductID(kProductIDCoin60000);
        }
        public void BuyConsumable100000()
        {
            // Buy the consumable product using its general identifier. Expect a response either 
            // through ProcessPurchase or OnPurchaseFailed asynchronously.
            BuyProductID(kProductIDCoin100000);
        }
        public void BuyConsumable200000()
        {
            // Buy the consumable product using its general identifier. Expect a response either 
            // through ProcessPurchase or OnPurchaseFailed asynchronously.
            BuyProductID(kProductIDCoin200000);
        }
        public void BuyConsumable300000()
        {
            // Buy the consumable product using its general identifier. Expect a response either 
            // through ProcessPurchase or OnPurchaseFailed asynchronously.
            BuyProductID(kProductIDCoin300000);
        }
        public void BuyRemoveAds()
        {
            // Buy the non-consumable product using its general identifier. Expect a response either 
            // through ProcessPurchase or OnPurchaseFailed asynchronously.
            BuyProductID(kProductIDRemoveAds);
        }
        void BuyProductID(string productId)
        {
        // This if guards only the print on the next line; the purchase check follows separately.
        if (IsInitialized())
            print("m_StoreController.products.WithID(kProductIDCoin10000).metadata.isoCurrencyCode....."+m_StoreController.products.WithID(kProductIDCoin10000).metadata.isoCurrencyCode);
            //If Purchasing has been initialized ...
            if (IsInitialized())
            {
                // ... look up the Product reference with the general product identifier and the Purchasing 
                // system's products collection.
                Product product = m_StoreController.products.WithID(productId);

                // If the look up found a product for this device's store and that product is ready to be sold ... 
                if (product != null && product.availableToPurchase)
                {
                    // ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed 
                    // asynchronously.
                    Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                    m_StoreController.InitiatePurchase(product);
                }
                // Otherwise ...
                else
                {
                    // ... report the product look-up failure situation  
                    Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                }
            }
            // Otherwise ...
            else
            {
                // ... report the fact Purchasing has not succeeded initializing yet. Consider waiting longer or 
                // retrying initiailization.
                Debug.Log("BuyProductID FAIL. Not initialized.");
            }
        }


        //  
        // --- IStoreListener
        //

        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            // Purchasing has succeeded initializing. Collect our Purchasing references.
            Debug.Log("OnInitialized: PASS");

            // Overall Purchasing system, configured with products for this application.
            m_StoreController = controller;
            // Store specific subsystem, for accessing device-specific store features.
            m_StoreExtensionProvider = extensions;
        // Caches each localized price so the next launch can show it before the store answers,
        // then refreshes the labels.
        PlayerPrefs.SetString("Coin10000", m_StoreController.products.WithID(kProductIDCoin10000).metadata.localizedPriceString);
        PlayerPrefs.SetString("Coin30000", m_StoreController.products.WithID(kProductIDCoin30000).metadata.localizedPriceString);
        PlayerPrefs.SetString("Coin60000", m_StoreController.products.WithID(kProductIDCoin60000).metadata.localizedPriceString);
        PlayerPrefs.SetString("Coin100000", m_StoreController.products.WithID(kProductIDCoin100000).metadata.localizedPriceString);
        PlayerPrefs.SetString("Coin200000", m_StoreController.products.WithID(kProductIDCoin200000).metadata.localizedPriceString);
        PlayerPrefs.SetString("Coin300000", m_StoreController.products.WithID(kProductIDCoin300000).metadata.localizedPriceString);
        PlayerPrefs.SetString("RemoveAdsx", m_StoreController.products.WithID(kProductIDRemoveAds).metadata.localizedPriceString);

        id10000.text = PlayerPrefs.GetString("Coin10000", "$ 1.00");
        id30000.text = PlayerPrefs.GetString("Coin30000", "$ 2.00");
        id60000.text = PlayerPrefs.GetString("Coin60000", "$ 3.00");
        id100000.text = PlayerPrefs.GetString("Coin100000", "$ 4.00");
        id200000.text = PlayerPrefs.GetString("Coin200000", "$ 5.00");
        id300000.text = PlayerPrefs.GetString("Coin300000", "$ 6.00");
        idRemoveAds.text = PlayerPrefs.GetString("RemoveAdsx", "$ 3.00");
    }


    public void OnInitializeFailed(InitializationFailureReason error)
        {
            // Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
            Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
        }

    /// <summary>
    /// The coins granted equal the number in each product ID, e.g. com.coin.30000 grants 30000;
    /// keep both in step.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // A consumable product has been purchased by this user.
        if (String.Equals(args.purchasedProduct.definition.id, kProductIDCoin10000, StringComparison.Ordinal))
        {
            Message.Instent.Show("Purchase 10000 Coin successfully");
            T_Money.instance.SetMoney(10000);
        }
        else if (String.Equals(args.purchasedProduct.definition.id, kProductIDCoin30000, StringComparison.Ordinal))
        {
            Message.Instent.Show("Purchase 30000 Coin successfully");
            T_Money.instance.SetMoney(30000);
        }
        else if (String.Equals(args.purchasedProduct.definition.id, kProductIDCoin60000, StringComparison.Ordinal))
        {
            Message.Instent.Show("Purchase 60000 Coin successfully");
            T_Money.instance.SetMoney(60000);
        }
        else if (String.Equals(args.purchasedProduct.definition.id, kProductIDCoin100000, StringComparison.Ordinal))
        {
            Message.Instent.Show("Purchase 100000 Coin successfully");
            T_Money.instance.SetMoney(100000);
        }
        else if (String.Equals(args.purchasedProduct.definition.id, kProductIDCoin200000, StringComparison.Ordinal))
        {
            Message.Instent.Show("Purchase 200000 Coin successfully");
            T_Money.instance.SetMoney(200000);
        }
        else if (String.Equals(args.purchasedProduct.definition.id, kProductIDCoin300000, StringComparison.Ordinal))
        {
            Message.Instent.Show("Purchase 300000 Coin successfully");
            T_Money.instance.SetMoney(300000);
        }
        else if (String.Equals(args.purchasedProduct.definition.id, kProductIDRemoveAds, StringComparison.Ordinal))
        {
            // Persists ad removal; ShowInterstitial, showBanner and hideBanner read this key.
            PlayerPrefs.SetInt("RemoveAds", 1);
        }
        else
        {
            // An unrecognized product still returns Complete below, so the store will not deliver
            // it again.
            Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
        }

        // Return a flag indicating whether this product has completely been received, or if the application needs 
        // to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still 
        // saving purchased products to the cloud, and when that save is delayed. 
        return PurchaseProcessingResult.Complete;
    }


        /// <summary>
        /// Logs the store-specific id, not the general id passed to BuyProductID.
        /// </summary>
        public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
        {
            // A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
            // this reason with the user to guide their troubleshooting actions.
            Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
        }
    }
