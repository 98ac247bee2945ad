/*
 * Pages through translated help texts in one dialog placed at a given position, with character 2
 * or 3 beside it. Show displays the first tag and keeps the rest, and each CloseHelp shows the
 * next. After the last one, CloseHelp stores the "show help" toggle, closes the dialog and runs
 * the callback. Disabling the form resets the hint arrow and the collected tokens to the Board
 * layer.
 */
using System;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class formHelp : MonoBehaviour
{
    public TextMeshProUGUI labelHelp;

    public Action onCompleted;
    public RectTransform Char2, Char3;
    public Toggle ShowHelp;

    private int CurrentChar;
    public List<Token> HelpTokens = new List<Token>();

    public List<string> Tags = new List<string>();


    // Use this for initialization
    private void Start()
    {
    }

    // Update is called once per frame
    private void Update()
    {
    }

    public void OnDisable()
    {
        LevelInterface.instance.HintArrow.gameObject.layer = LayerMask.NameToLayer("Board");

        foreach (var token in HelpTokens)
            token.gameObject.layer = LayerMask.NameToLayer("Board");

        HelpTokens.Clear();
    }

    public void Show(int Char, string[] _Tags, float X, float Y, Action _onCompleted)
    {
        ShowHelp.isOn = Main.main.player.SaveData.ShowHelp;
        Char2.gameObject.SetActive(Char == 2);
        Char3.gameObject.SetActive(Char == 3);
        CurrentChar = Char;
        Tags.Clear();
        Tags.AddRange(_Tags);
        transform.localPosition = new Vector3(X, Y, transform.localPosition.z);
        onCompleted = _onCompleted;
        // _Tags needs at least one entry; for example, with tags a, b, c, a shows now while b and
        // c wait.
        labelHelp.text = LocalizationManager.GetTermTranslation(Tags[0]);
        Tags.RemoveAt(0);
        Dialogs.ShowDialog(gameObject);
    }

    public void CloseHelp()
    {
        if (Tags.Count > 0)
        {
            MasterAudio.PlaySound("sfx-click");
            // ToArray copies Tags before Show clears it; the dialog is already in Dialogs.Modals,
            // so this call only changes the text, with no new animation.
            Show(CurrentChar, Tags.ToArray(), transform.localPosition.x, transform.localPosition.y, onCompleted);
        }
        else
        {
            Main.main.player.SaveData.ShowHelp = ShowHelp.isOn;
            Dialogs.CloseDialog(gameObject);
            if (onCompleted != null) onCompleted();
        }
    }
}
