/*
 * Unity IAP store listener that registers one non-consumable product at construction and starts
 * initialization; OnInitialized keeps the controller and extensions for later purchases. A
 * processed purchase sets UnlockedGame in the save data and raises OnPurchaseSucceededEvent, while
 * failures go to OnPurchaseFailedEvent.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using System;

public class MyIAPManager : IStoreListener
{
    public IStoreController controller;
    public IExtensionProvider extensions;

    public Action<PurchaseEventArgs> OnPurchaseSucceededEvent;
    public Action<Product, PurchaseFailureReason> OnPurchaseFailedEvent;

    public MyIAPManager ()
    {
        ConfigurationBuilder builder = ConfigurationBuilder.Instance (StandardPurchasingModule.Instance ());


        builder.AddProduct ("somtbos_unlockalllevels", ProductType.NonConsumable);

        // Initialization is asynchronous and reports to OnInitialized or OnInitializeFailed on
        // this instance; controller stays null until success.
        UnityPurchasing.Initialize (this, builder);
    }


    public void OnInitialized (IStoreController controller, IExtensionProvider extensions)
    {
        this.controller = controller;
        this.extensions = extensions;

        foreach (Product item in controller.products.all)
        {
            Debug.Log (item.metadata.localizedTitle);
            Debug.Log (item.metadata.localizedDescription);
            Debug.Log (item.metadata.localizedPriceString);
        }

    }

    public void OnInitializeFailed (InitializationFailureReason error)
    {

    }

    public PurchaseProcessingResult ProcessPurchase (PurchaseEventArgs e)
    {

        // Save runs only when the flag changes, so a repeated or restored purchase does not save
        // again.
        if (!Main.main.SaveData.UnlockedGame)
        {
            Main.main.SaveData.UnlockedGame = true;
            Main.main.Save ();
        }

        Debug.Log ("Purchase Completed - Game Unlocked");

        if (OnPurchaseSucceededEvent != null)
        {
            OnPurchaseSucceededEvent (e);
        }
        // Complete tells Unity IAP that this purchase needs no further processing.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed (Product i, PurchaseFailureReason p)
    {
        if (OnPurchaseFailedEvent != null)
        {
            OnPurchaseFailedEvent (i, p);
        }
    }
}
