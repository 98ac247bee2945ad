/*
 * Plays a queued conversation over the map, one line per advance. Show resets portraits and slot
 * tracking, copies the lines into MapDialogs, and then does one of two things: it runs the
 * ingredient animation for the first ready spell, marking that spell completed, or it goes
 * straight to the first line. ShowDialog removes each line from the queue before ShowChar places
 * the box and ShowCharIfNeeded fades portraits in, so NextDialog always takes the new head. When
 * the queue is empty, SkipDialog records DialogTag in the save data, closes the dialog and calls
 * OnClose.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;
using DarkTonic.MasterAudio;

public class MapDialog : MonoBehaviour
{
    [Header("Editor")]
    public List<MapDialogInfo> MapDialogs = new List<MapDialogInfo>();
    /// <summary>
    /// Indexed by character number minus one, so character numbers start at 1; index 3 is also read
    /// directly, so at least four entries are needed.
    /// </summary>
    public List<Image> Personagens;
    public RectTransform Char1Hat;
    public GameObject Char1HatParticle;
    public RectTransform BoxDialog;
    public RectTransform BoxDialogEnding;
    public TextMeshProUGUI BoxDialogTitleLeftLabel;
    public TextMeshProUGUI BoxDialogTitleRightLabel;
    public TextMeshProUGUI labelDialog;
    public RectTransform DialogNext;
    private MapDialogInfo ActiveDialog;
    public RectTransform btBook;
    public ParticleSystem GreenParticle, GreenParticleExplode;

    public List<Image> IngredImages = new List<Image>();
    public Image BonusImage;
    public List<Sprite> BonusSprites = new List<Sprite>();

    [Header("RunTime")]
    public string DialogTag;
    public Image ActiveLeftChar;
    public Image ActiveRightChar;
    /// <summary>
    /// -1 means no line has been shown since Show; ShowDialog adds its 0.5 second wait only in that
    /// state.
    /// </summary>
    public int ActiveChar = -1;

    public System.Action OnClose;

    /// <summary>
    /// Start offset for the next ingredient tween; Show resets it and ShowIngredientsAnimation
    /// grows it by 0.5 per icon.
    /// </summary>
    float DialogDelay = 0;

    void Start ()
    {
        // The hat stays hidden up to level 3 and can be revealed later by the "dialog11" line.
        Char1Hat.gameObject.SetActive (Main.main.player.SaveData.Level > 3);
    }

    void Update ()
    {
    }

#region Functions

    /// <summary>
    /// _Dialogs needs at least one entry, since MapDialogs[0] is read here or after the ingredient
    /// animation. The lines are copied so ShowDialog can remove them as they play.
    /// </summary>
    public void Show (string _DialogTag, MapDialogInfo[] _Dialogs, System.Action _OnClose = null)
    {
        DialogTag = _DialogTag;

        MapDialogs.Clear ();
        MapDialogs.AddRange (_Dialogs);

        OnClose = _OnClose;

        ActiveChar = -1;
        ActiveLeftChar = null;
        ActiveRightChar = null;

        BoxDialog.gameObject.SetActive (true);
        // The box is active but transparent until ShowChar sets its alpha.
        BoxDialog.GetComponent<CanvasGroup> ().alpha = 0;

        foreach (Image img in Personagens)
            img.gameObject.SetActive (false);

        DialogDelay = 0;

        bool foundReadySpell = false;

        // Only the first ready spell is handled per call, and it is marked completed before its
        // animation starts.
        foreach (Spell spell in Main.main.player.SaveData.SpellList)
        {
            if (spell.isReady ())
            {
                spell.Completed = true;
                foundReadySpell = true;
                Main.main.StartCoroutine (ShowIngredientsAnimation (spell));
                break;
            }
        }

        if (!foundReadySpell)
            Main.main.StartCoroutine (ShowDialog (MapDialogs[0]));

        Dialogs.ShowDialog (GetComponent<Dialog> (), 0, ShowDialogEffect.Move);
    }

    /// <summary>
    /// After 1 second the book button moves under this dialog and fades in. Each ingredient icon
    /// then pops in, flies to the world point (0,0,-100) and shrinks, with the icons staggered by
    /// 0.5 seconds. After the last icon the button fades out and returns to the map scroll view,
    /// the ready effects play, and the first line follows.
    /// </summary>
    IEnumerator ShowIngredientsAnimation (Spell spell)
    {
        yield return new WaitForSeconds (1f);

        btBook.transform.SetParent (transform);

        btBook.GetComponent<CanvasGroup> ().alpha = 0;
        btBook.GetComponent<CanvasGroup> ().interactable = false;
        btBook.GetComponent<CanvasGroup> ().blocksRaycasts = false;

        DOTween.To (() => btBook.GetComponent<CanvasGroup> ().alpha, x => btBook.GetComponent<CanvasGroup> ().alpha = x, 1, 1f);

        DialogDelay = 1f;
        Main.main.SetBlockedUITickCount (1f);

        int ingredImageNumber = 1;
        Image IngredImage = null;

        Debug.Log (spell.Ingredients.Count + " Ingredients");

        for (int i = 0; i < spell.Ingredients.Count; i++)
        {
            SpellIngredient ingredient = spell.Ingredients[i];
            // From unlocked level 13 each ingredient is shown twice, so IngredImages needs
            // Ingredients.Count times Repete entries, used in order through the one-based
            // ingredImageNumber.
            int Repete = Main.main.player.SaveData.UnlockedLevel >= 13 ? 2 : 1;
            while (Repete > 0)
            {
                IngredImage = IngredImages[ingredImageNumber - 1];
                IngredImage.gameObject.SetActive (true);

                IngredImage.GetComponent<Image> ().sprite = Map.instance.BookPage.GetSprite (ingredient.Name);

                IngredImage.transform.localScale = new Vector3 (0, 0, 1);
                // SetDelay takes DialogDelay's value at this moment, so the increment below shifts
                // only the following icons.
                IngredImage.transform.DOMove (new Vector3 (0, 0, -100f), 1.5f).SetEase (Ease.InOutSine).SetDelay (DialogDelay).OnStart (() =>
                {
                    MasterAudio.PlaySound ("sfx-ingredient-go");
                });
                IngredImage.transform.DOScale (Vector3.one, 0.3f).SetDelay (DialogDelay).SetEase (Ease.OutBack);
                IngredImage.transform.DOScale (new Vector3 (0, 0, 1), 0.5f).SetDelay (DialogDelay + 1f).SetEase (Ease.InBack).OnComplete (() =>
                {
                    MasterAudio.PlaySound ("sfx_drop_ingredient");
                });
                DialogDelay += 0.5f;
                ingredImageNumber++;
                Repete--;
            }
        }

        // After the loop DialogDelay is the last icon's start plus 0.5, so adding 1 reaches the
        // end of its shrink. Example: two ingredients shown twice start at 1, 1.5, 2 and 2.5,
        // leaving DialogDelay at 3 and a 4 second wait.
        Main.main.SetBlockedUITickCount (DialogDelay + 1f);

        yield return new WaitForSeconds (DialogDelay + 1f);

        btBook.GetComponent<CanvasGroup> ().interactable = false;
        btBook.GetComponent<CanvasGroup> ().blocksRaycasts = false;

        // Once faded out, the button is reparented and its alpha and input restored.
        DOTween.To (() => btBook.GetComponent<CanvasGroup> ().alpha, x => btBook.GetComponent<CanvasGroup> ().alpha = x, 0, 1f).OnComplete (() =>
        {
            btBook.transform.SetParent (Map.instance.ScrollView);

            btBook.GetComponent<CanvasGroup> ().alpha = 1;
            btBook.GetComponent<CanvasGroup> ().interactable = true;
            btBook.GetComponent<CanvasGroup> ().blocksRaycasts = true;
        });

        yield return new WaitForSeconds (0.5f);

        MasterAudio.PlaySound ("sfx-magic-ready");

        GreenParticleExplode.gameObject.SetActive (true);

        // Only these six saved levels show a bonus image, so BonusSprites needs at least six
        // sprites.
        switch (Main.main.player.SaveData.Level)
        {
            case 3:
                BonusImage.sprite = BonusSprites[0];
                ShowBonusImage ();
                break;
            case 7:
                BonusImage.sprite = BonusSprites[1];
                ShowBonusImage ();
                break;
            case 12:
                BonusImage.sprite = BonusSprites[2];
                ShowBonusImage ();
                break;
            case 17:
                BonusImage.sprite = BonusSprites[3];
                ShowBonusImage ();
                break;
            case 23:
                BonusImage.sprite = BonusSprites[4];
                ShowBonusImage ();
                break;
            case 29:
                BonusImage.sprite = BonusSprites[5];
                ShowBonusImage ();
                break;
        }

        Main.main.SetBlockedUITickCount (1.5f);

        yield return new WaitForSeconds (0.5f);

        Main.main.StartCoroutine (ShowDialog (MapDialogs[0]));

        yield return null;
    }

    /// <summary>
    /// Fades the image in over 1 second and pulses its scale between 1 and 1.1 without end. After
    /// 1.5 seconds it moves over 2 seconds along a curve from its current local position through
    /// two fixed points.
    /// </summary>
    void ShowBonusImage ()
    {
        BonusImage.gameObject.SetActive (true);
        BonusImage.color = new Color (1, 1, 1, 0);

        DOTween.ToAlpha (() => BonusImage.color, x => BonusImage.color = x, 1f, 1f);
        BonusImage.transform.DOScale ((Vector3.one * 1.1f), .5f).SetEase (Ease.InOutSine).SetLoops (-1, LoopType.Yoyo);
        BonusImage.transform.DOLocalPath (new Vector3[ ]
        {
                    BonusImage.transform.localPosition,
                    new Vector3(176,133,0),
                    new Vector3(210,-10,0)
        }, 2, PathType.CatmullRom).SetEase (Ease.InOutSine).SetDelay (1.5f);

        MasterAudio.PlaySound ("sfx-magic-ready");
    }

    /// <summary>
    /// Removing the line first leaves the next one at MapDialogs[0]; List.Remove drops only the
    /// first equal entry. The coroutine ends after the portrait fade time returned by ShowChar.
    /// </summary>
    public IEnumerator ShowDialog (MapDialogInfo mapDialogInfo)
    {
        ActiveDialog = mapDialogInfo;
        MapDialogs.Remove (mapDialogInfo);

        if (ActiveChar == -1)
            yield return new WaitForSeconds (0.5f);

        ActiveChar = ActiveDialog.Char;

        // Reveals the hat hidden in Start with a 1 second fade, its particle and a sound.
        if (ActiveDialog.Tag == "dialog11")
        {
            Char1Hat.gameObject.SetActive (true);
            Char1Hat.GetComponent<Image> ().color = new Color (1, 1, 1, 0);
            DOTween.ToAlpha (() => Char1Hat.GetComponent<Image> ().color, x => Char1Hat.GetComponent<Image> ().color = x, 1f, 1f);
            Char1HatParticle.gameObject.SetActive (true);
            MasterAudio.PlaySound ("sfx-magic-ready");
        }

        yield return new WaitForSeconds (ShowChar (ActiveDialog.Char, ActiveDialog.Tag));

        yield return null;
    }

    /// <summary>
    /// Characters 2 and 3 use the left box position and left title. Character 1 uses the right
    /// position and right title. Numbers above 3 use the right position, but with the left title
    /// showing the "char2" term. Character 1's portrait is always checked before the speaker's, so
    /// the returned fade time is 0, 0.3 or 0.6 seconds.
    /// </summary>
    float ShowChar (int _Char, string _Tag)
    {
        float Delay = 0;

        if (_Char < 4 && _Char != 1)
        {

            BoxDialog.anchoredPosition = new Vector2 (-140, -214);
            BoxDialogTitleLeftLabel.transform.parent.gameObject.SetActive (true);
            BoxDialogTitleRightLabel.transform.parent.gameObject.SetActive (false);
            BoxDialogTitleLeftLabel.text = I2.Loc.LocalizationManager.GetTermTranslation ("char" + _Char);
        }
        else
        {
            BoxDialog.anchoredPosition = new Vector2 (150, -214);

            // Here _Char is 1 or above 3, so this test picks out character 1.
            if (_Char <= 3)
            {
                BoxDialogTitleLeftLabel.transform.parent.gameObject.SetActive (false);
                BoxDialogTitleRightLabel.transform.parent.gameObject.SetActive (true);
                BoxDialogTitleRightLabel.text = I2.Loc.LocalizationManager.GetTermTranslation ("char" + _Char);
            }
            else
            {
                BoxDialogTitleLeftLabel.transform.parent.gameObject.SetActive (true);
                BoxDialogTitleRightLabel.transform.parent.gameObject.SetActive (false);
                BoxDialogTitleLeftLabel.text = I2.Loc.LocalizationManager.GetTermTranslation ("char2");
            }
        }

        ShowCharIfNeeded (1, ref Delay);
        // For character 1 this second call finds the portrait already active and adds nothing.
        ShowCharIfNeeded (_Char, ref Delay);

        // The "ending" line keeps the main box transparent and shows the ending box, which
        // NextDialog checks before loading the credits.
        if (_Tag == "ending")
        {
            BoxDialog.GetComponent<CanvasGroup> ().alpha = 0;
            this.BoxDialogEnding.gameObject.SetActive (true);
        }
        else
            BoxDialog.GetComponent<CanvasGroup> ().alpha = 1;

        labelDialog.text = I2.Loc.LocalizationManager.GetTermTranslation (_Tag);

        return Delay;
    }

    /// <summary>
    /// Does nothing for an already active portrait. Any character but 1 takes the left slot, and
    /// hides the previous left portrait unless Personagens[3] is active. Character 1 takes the
    /// right slot. Each fade-in adds 0.3 seconds to _Delay.
    /// </summary>
    void ShowCharIfNeeded (int _Char, ref float _Delay)
    {
        // Runs before the active check, so it applies even when the portrait is already shown.
        if (_Char > 3)
        {
            GreenParticle.gameObject.SetActive (false);
        }

        if (!Personagens[_Char - 1].gameObject.activeSelf)
        {
            bool ShouldShowChar = false;

            if (_Char != 1 && ActiveLeftChar != Personagens[_Char - 1])
            {
                if (!Personagens[3].gameObject.activeSelf && ActiveLeftChar)
                    ActiveLeftChar.gameObject.SetActive (false);

                ActiveLeftChar = Personagens[_Char - 1];
                ShouldShowChar = true;
            }

            if (_Char == 1 && ActiveRightChar != Personagens[_Char - 1])
            {
                ShouldShowChar = true;
                ActiveRightChar = Personagens[_Char - 1];
            }

            if (ShouldShowChar)
            {
                Personagens[_Char - 1].gameObject.SetActive (true);
                Personagens[_Char - 1].color = new Color (1, 1, 1, 0);
                DOTween.ToAlpha (() => Personagens[_Char - 1].color, x => Personagens[_Char - 1].color = x, 1f, 0.3f);
                _Delay += 0.3f;
            }
        }
    }

    /// <summary>
    /// With the queue empty, an active ending box is hidden and LoadLevel is called with "credits";
    /// the dialog is closed in either case.
    /// </summary>
    public void NextDialog ()
    {
        if (MapDialogs.Count > 0)
            StartCoroutine (ShowDialog (MapDialogs[0]));
        else
        {
            if (this.BoxDialogEnding.gameObject.activeSelf)
            {
                this.BoxDialogEnding.gameObject.SetActive (false);
                Loading.instance.LoadLevel ("credits");
            }

            SkipDialog ();
        }
    }

    /// <summary>
    /// Ends the conversation at once, dropping any queued lines; each call adds DialogTag to the
    /// saved list, and OnClose runs after closing.
    /// </summary>
    public void SkipDialog ()
    {
        Main.main.player.SaveData.PlayerDialog.Dialogs.Add (DialogTag);

        BoxDialog.gameObject.SetActive (false);
        Dialogs.CloseDialog (this.gameObject);
        if (OnClose != null)
            OnClose ();
    }

#endregion
}
