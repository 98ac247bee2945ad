/*
 * Shows a paywall: a looping slideshow of ribbons and screens runs behind buttons to buy, restore
 * or skip. Awake starts the slideshow, fades in from black and subscribes to the IAP manager's
 * success and failure events, which OnDisable removes again. Buy and AlreadyPurchased open one
 * shared please-wait panel, and that panel's fade-in callback sends the store request. The result
 * handlers rewrite the panel's label and pulse it, then either hide the panel or load the main
 * menu. Each path to the menu sets Exiting first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Purchasing;
using I2.Loc;
public class PayWall : MonoBehaviour
{
    public  GameObject Ribbon1;
    public SpriteRenderer Screen1;
    public GameObject Ribbon2;



    public SpriteRenderer Screen2;
    public SpriteRenderer Screen3;


    public GameObject Ribbon3;

    public SpriteRenderer Screen4;
    public SpriteRenderer Screen5;



    public GameObject Ribbon4;
    public SpriteRenderer Screen6;
    public SpriteRenderer Screen7;



        
    public GameObject Ribbon5;
    public SpriteRenderer Screen8;
    public SpriteRenderer Screen9;

    public Image PleaseWaitBlack;
    public TextMeshPro PleaseWaitBlackLabel;
    public SpriteRenderer Black;
    public GameObject btAlready;
    /// <summary>
    /// Set just before leaving for the main menu; OnPurchaseSucceededEvent and
    /// OnPurchaseFailedRestoredEvent check it to ignore results that arrive afterwards.
    /// </summary>
    public bool Exiting;
    private void Awake()
    {
        // The restore button is shown only for the two publisher values tested here, since
        // AlreadyPurchased goes through the Apple store extension.
        btAlready.gameObject.SetActive(Main.main.MainConfig.Publisher == Publisher.IOS || Main.main.MainConfig.Publisher == Publisher.MacGameStore);

        StartCoroutine(Anima());

        Main.main.MyIAPManager.OnPurchaseSucceededEvent += OnPurchaseSucceededEvent;
        Main.main.MyIAPManager.OnPurchaseFailedEvent += OnPurchaseFailedEvent;
        // Black starts fully opaque and fades to transparent over 2 seconds, covering the
        // slideshow's first frames.
        Black.color = new Color(0, 0, 0, 1f);
        DOTween.ToAlpha(delegate () { return Black.color; }, delegate (Color x) { Black.color = x; }, 0, 2f);
    }

    void Start()
    {
        Main.main.FadeOutBlack();

    }


    public void Buy()
    {

        // Demo builds open the full-version page in a browser instead of calling the store.
        if (Main.main.MainConfig.Demo)
        {
            Application.OpenURL("http://game.example/full-version");
            return;
        }
        else
        {
            PleaseWaitBlackLabel.text = LocalizationManager.GetTermTranslation("purchasing");
            PleaseWaitBlack.transform.parent.gameObject.SetActive(true);
            // The panel pops in from zero scale over 0.5 s, then the dimming alpha runs from 0 to
            // 0.8 over 0.2 s, so the purchase request fires about 0.7 s after the tap, once the
            // panel is fully shown.
            PleaseWaitBlack.transform.parent.localScale = new Vector3(0, 0, 1);
            PleaseWaitBlack.transform.parent.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack);
            PleaseWaitBlack.color = new Color(0, 0, 0, 0);
            DOTween.ToAlpha(delegate () { return PleaseWaitBlack.color; }, delegate (Color x) { PleaseWaitBlack.color = x; }, 0.8f, 0.2f).SetDelay(0.5f).OnComplete(delegate ()
            {
                Main.main.MyIAPManager.controller.InitiatePurchase("somtbos_unlockalllevels");

            });

            Main.main.SetBlockedUITickCount(0.5f);
        }

    }

    public void AlreadyPurchased()
    {
        PleaseWaitBlackLabel.text = LocalizationManager.GetTermTranslation("checkingpurchases");
        PleaseWaitBlack.transform.parent.gameObject.SetActive(true);
        PleaseWaitBlack.transform.parent.localScale = new Vector3(0, 0, 1);
        PleaseWaitBlack.transform.parent.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack);
        PleaseWaitBlack.color = new Color(0, 0, 0, 0);
        DOTween.ToAlpha(delegate () { return PleaseWaitBlack.color; }, delegate (Color x) { PleaseWaitBlack.color = x; }, 0.8f, 0.2f).SetDelay(0.5f).OnComplete(delegate ()
        {
            // A false result from the restore request switches the panel to the not-found message.
            Main.main.MyIAPManager.extensions.GetExtension<IAppleExtensions>().RestoreTransactions((bool result) => {

                if (result)
                {

                }
                else
                {
                    OnPurchaseFailedRestoredEvent();
                }

            });
        });

        Main.main.SetBlockedUITickCount(0.5f);
    }
    public void OnDisable()
    {
        // KillAll stops every running tween without completing it, including the slideshow tweens
        // and any pending OnComplete callbacks; the handler removals pair with Awake's
        // subscriptions.
        DOTween.KillAll(false);
        Main.main.MyIAPManager.OnPurchaseSucceededEvent -= OnPurchaseSucceededEvent;
        Main.main.MyIAPManager.OnPurchaseFailedEvent -= OnPurchaseFailedEvent;
    }

    void OnPurchaseFailedEvent(Product i, PurchaseFailureReason p)
    {
        PleaseWaitBlackLabel.text = LocalizationManager.GetTermTranslation("purchasefailed");
        // Four yoyo loops of 0.4 s take the label up to 1.1 and back to its original scale in 1.6
        // s. The overlay then waits 4 s before fading and shrinking, so it is gone about 6.1 s
        // after the failure.
        PleaseWaitBlackLabel.transform.DOScale(new Vector3(1.1f,1.1f,1.1f), 0.4f).SetLoops(4, LoopType.Yoyo).OnComplete(delegate ()
        {
            DOTween.ToAlpha(delegate () { return PleaseWaitBlack.color; }, delegate (Color x) { PleaseWaitBlack.color = x; }, 0, 0.2f).SetDelay(4f);
            PleaseWaitBlack.transform.DOScale(new Vector3(0, 0, 1), 0.5f).SetEase(Ease.InBack).SetDelay(4f);
        });
    }
    void OnPurchaseSucceededEvent(PurchaseEventArgs args)
    {
        if (Exiting)
            return;
        PleaseWaitBlackLabel.text = LocalizationManager.GetTermTranslation("gameunlocked");
        PleaseWaitBlackLabel.transform.DOScale(new Vector3(1.1f, 1.1f, 1.1f), 0.4f).SetLoops(4, LoopType.Yoyo).OnComplete(delegate ()
        {
            Exiting = true;
            Loading.instance.LoadLevel("mainmenu", true);

        });
    }

    void OnPurchaseFailedRestoredEvent()
    {
        if (Exiting)
            return;
        PleaseWaitBlackLabel.text = LocalizationManager.GetTermTranslation("nopreviouspurchasefound");
        PleaseWaitBlackLabel.transform.DOScale(new Vector3(1.1f, 1.1f, 1.1f), 0.4f).SetLoops(4, LoopType.Yoyo).OnComplete(delegate ()
        {
            DOTween.ToAlpha(delegate () { return PleaseWaitBlack.color; }, delegate (Color x) { PleaseWaitBlack.color = x; }, 0, 0.2f).SetDelay(4f);
            // Unlike the purchase-failure path, this sequence ends by deactivating the overlay
            // image once it has shrunk.
            PleaseWaitBlack.transform.DOScale(new Vector3(0, 0, 1), 0.5f).SetEase(Ease.InBack).SetDelay(4f).OnComplete(delegate ()
            {
                PleaseWaitBlack.gameObject.SetActive(false);
            });
        });
    }

    void OnPurchaseRestoredSucceededEvent(string obj)
    {
        // The unlock is saved before any animation, so it persists even if the scene is left
        // during the 1.6 s pulse.
        Main.main.SaveData.UnlockedGame = true;
        Main.main.Save();
        PleaseWaitBlackLabel.text = LocalizationManager.GetTermTranslation("gameunlocked");
        PleaseWaitBlackLabel.transform.DOScale(new Vector3(1.1f, 1.1f, 1.1f), 0.4f).SetLoops(4, LoopType.Yoyo).OnComplete(delegate ()
        {
            Exiting = true;
            Loading.instance.LoadLevel("mainmenu", true);
        });
    }

    void Update()
    {

    }

    public IEnumerator Anima()
    {


        // Ribbons are lifted 1000 units once, outside the loop; every cycle drops each one by 1000
        // and raises it again, so each cycle ends at this parked position.
        Ribbon1.transform.Translate(0, 1000, 0);
        Ribbon2.transform.Translate(0, 1000, 0);
        Ribbon3.transform.Translate(0, 1000, 0);
        Ribbon4.transform.Translate(0, 1000, 0);
        Ribbon5.transform.Translate(0, 1000, 0);
        while (true)
        {

            // Each cycle hides Screen1 and shifts each screen pair 2000 units to opposite sides,
            // which the 2 s slides undo; Translate uses local axes and DOMoveX world X, so the two
            // cancel only while those agree.
            Screen1.color = new Color(1, 1, 1, 0);
            Screen2.transform.Translate(2000, 0, 0);
            Screen3.transform.Translate(-2000, 0, 0);

            Screen4.transform.Translate(2000, 0, 0);
            Screen5.transform.Translate(-2000, 0, 0);

            Screen6.transform.Translate(2000, 0, 0);
            Screen7.transform.Translate(-2000, 0, 0);

            Screen8.transform.Translate(2000, 0, 0);
            Screen9.transform.Translate(-2000, 0, 0);



            // The timeline, in seconds from the cycle start: Ribbon1 drops at 1, Screen1 fades in
            // at 1.5 and Ribbon1 leaves at 5. Ribbon2 then shows from 5.5 to 12, Ribbon3 from 12.5
            // to 24, Ribbon4 from 24.5 to 35 and Ribbon5 from 35.5 to 45. Each of these ribbons
            // has its screen pair slide in half a second after it drops.
            Ribbon1.transform.DOMoveY(-1000, 0.5f).SetEase(Ease.OutSine).SetDelay(1f).SetRelative(true);
            DOTween.ToAlpha(delegate () { return Screen1.color; }, delegate (Color x) { Screen1.color = x; }, 1, 0.5f).SetDelay(1.5f);
            Ribbon1.transform.DOMoveY(1000, 0.5f).SetEase(Ease.InSine).SetRelative().SetDelay(5);
            
            Ribbon2.transform.DOMoveY(-1000, 0.5f).SetEase(Ease.OutSine).SetRelative().SetDelay(5.5f);
            Screen2.transform.DOMoveX(-2000, 2f).SetEase(Ease.OutSine).SetRelative(true).SetDelay(6f);
            Screen3.transform.DOMoveX(+2000, 2f).SetEase(Ease.OutSine).SetRelative(true).SetDelay(6f);


            Ribbon2.transform.DOMoveY(+1000, 0.5f).SetEase(Ease.InSine).SetRelative().SetDelay(12f);

            Ribbon3.transform.DOMoveY(-1000, 0.5f).SetEase(Ease.OutSine).SetRelative().SetDelay(12.5f);
            Screen4.transform.DOMoveX(-2000, 2f).SetEase(Ease.OutSine).SetRelative(true).SetDelay(13f);
            Screen5.transform.DOMoveX(+2000, 2f).SetEase(Ease.OutSine).SetRelative(true).SetDelay(13f);
            Ribbon3.transform.DOMoveY(+1000, 0.5f).SetEase(Ease.InSine).SetRelative().SetDelay(24f);

            Ribbon4.transform.DOMoveY(-1000, 0.5f).SetEase(Ease.OutSine).SetRelative().SetDelay(24.5f);
            Screen6.transform.DOMoveX(-2000, 2f).SetEase(Ease.OutSine).SetRelative(true).SetDelay(25f);
            Screen7.transform.DOMoveX(+2000, 2f).SetEase(Ease.OutSine).SetRelative(true).SetDelay(25f);
            Ribbon4.transform.DOMoveY(+1000, 0.5f).SetEase(Ease.InSine).SetRelative().SetDelay(35f);


            Ribbon5.transform.DOMoveY(-1000, 0.5f).SetEase(Ease.OutSine).SetRelative().SetDelay(35.5f);
            Screen8.transform.DOMoveX(-2000, 2f).SetEase(Ease.OutSine).SetRelative(true).SetDelay(36f);
            Screen9.transform.DOMoveX(+2000, 2f).SetEase(Ease.OutSine).SetRelative(true).SetDelay(36f);
            Ribbon5.transform.DOMoveY(+1000, 0.5f).SetEase(Ease.InSine).SetRelative().SetDelay(45);

            // The last ribbon finishes rising at 45.5 s, so a 46 s wait lets the whole timeline
            // end before the next cycle resets positions.
            yield return new WaitForSeconds(46);
        }
    }

    public void NotNow()
    {
        Exiting = true;
        Loading.instance.LoadLevel("mainmenu", true);

    }
}
