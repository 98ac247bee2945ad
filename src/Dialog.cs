/*
 * Opens and closes modal dialogs with DOTween animations, a sound and dimming overlays. ShowDialog
 * records the dialog in Modals, activates it, plays a scale pop or a slide up, fades Black and
 * Black2 in and blocks UI ticks meanwhile. It stores the effect on the Dialog so CloseDialog plays
 * the matching reverse and deactivates the object when done.
 */
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public static class Dialogs
{
    /// <summary>
    /// Dialogs currently open; ShowDialog returns early, with no animation, sound or UI block, for
    /// a dialog already listed.
    /// </summary>
    public static List<Dialog> Modals = new List<Dialog>();

    public static void ShowDialog(GameObject _dialog)
    {
        ShowDialog(_dialog.GetComponent<Dialog>());
    }

    public static void ShowDialog(RectTransform _dialog)
    {
        ShowDialog(_dialog.GetComponent<Dialog>());
    }

    public static void ShowDialog(Dialog _dialog, float Delay = 0f, ShowDialogEffect Effect = ShowDialogEffect.Fade)
    {
        if (Modals.Contains(_dialog)) return;
        Modals.Add(_dialog);


        _dialog.gameObject.SetActive(true);
        MasterAudio.PlaySound("sfx-frame-show", 1f, null, Delay);

        switch (Effect)
        {
            case ShowDialogEffect.Fade:
                //Fica no meio da tela
                _dialog.transform.localScale = new Vector3(0, 0, 1);
                _dialog.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack).SetDelay(Delay);
                _dialog.ShowEffect = ShowDialogEffect.Fade;
                break;

            case ShowDialogEffect.Move:
                _dialog.ShowEffect = ShowDialogEffect.Move;
                // The dialog starts 1000 units down and tweens back up by the same amount, without
                // waiting for Delay.
                _dialog.transform.Translate(0, -1000, 0);
                _dialog.transform.DOMoveY(1000, 0.5f).SetRelative().SetEase(Ease.OutBack);
                break;
        }

        if (_dialog.Black)
        {
            // The fade reads its start alpha only after its 0.5 + Delay wait, so the zero alpha
            // set below is where it starts: 0 to 0.7 over 0.2 s, once the pop ends.
            DOTween.ToAlpha(() => _dialog.Black.color, x => _dialog.Black.color = x, 0.7f, 0.2f)
                .SetDelay(0.5f + Delay);
            _dialog.Black.color = new Color(_dialog.Black.color.r, _dialog.Black.color.g, _dialog.Black.color.b, 0);
        }

        if (_dialog.Black2)
        {
            DOTween.ToAlpha(() => _dialog.Black2.color, x => _dialog.Black2.color = x, 0.7f, 0.2f)
                .SetDelay(0.5f + Delay);
            _dialog.Black2.color = new Color(_dialog.Black2.color.r, _dialog.Black2.color.g, _dialog.Black2.color.b, 0);
        }

        // 0.7 s covers the 0.5 s scale plus the 0.2 s fade; for example, Delay 0.3 blocks UI ticks
        // for 1.0 s.
        Main.main.SetBlockedUITickCount(0.7f + Delay);
    }

    public static void CloseDialog(GameObject _dialog)
    {
        CloseDialog(_dialog.GetComponent<Dialog>());
    }


    public static void CloseDialog(Dialog _dialog)
    {
        if (Modals.Contains(_dialog))
            Modals.Remove(_dialog);
        if (_dialog.Black)
            DOTween.ToAlpha(() => _dialog.Black.color, x => _dialog.Black.color = x, 0f, 0.2f);

        switch (_dialog.ShowEffect)
        {
            case ShowDialogEffect.Fade:
                //Fica no meio da tela
                MasterAudio.PlaySound("sfx-frame-show");
                // The overlay fades out in 0.2 s first; the shrink waits those 0.2 s and lasts 0.5
                // s, which matches the 0.7 s UI block below.
                _dialog.transform.DOScale(new Vector3(0, 0, 1), 0.5f).SetEase(Ease.InBack).SetDelay(0.2f) .OnComplete(
                    () => { _dialog.gameObject.SetActive(false);});
                break;

            default:
                MasterAudio.PlaySound("sfx-frame-show");
                _dialog.transform.DOMoveY(-1000, 0.5f).SetRelative().SetEase(Ease.InBack).SetDelay(0.2f).OnComplete(
                    () =>
                    {
                        // Moves the hidden dialog back up 1000 so the next Move show, which shifts
                        // it down again, starts from its resting place.
                        _dialog.transform.Translate(0, 1000, 0);
                        _dialog.gameObject.SetActive(false);
                    });
                break;
        }

        Main.main.SetBlockedUITickCount(0.7f);
    }
}

public class Dialog : MonoBehaviour
{
    [Header("Editor")]
    public Image Black;

    public Image Black2;
    public Button EscapeButton;
    public Button OkButton;

    [Header("Runtime")]
    public ShowDialogEffect ShowEffect;

    // Use this for initialization
    private void Start()
    {
    }

    // Update is called once per frame
    private void Update()
    {
    }

    public void CloseDialog()
    {
        Dialogs.CloseDialog(this);
    }
}
