/*
 * Drives the level-select map screen. Start restores the saved scroll position, refreshes the
 * book, makes the book button shake and glow on certain unlocked levels, and schedules the story
 * dialog for one second later. FixedUpdate runs every physics tick: it counts down to an automatic
 * scroll toward the active level button, caps the level at 100, refreshes the level label, writes
 * the scroll position back into the save data, and in demo builds checks whether to load the demo
 * scene. The button handlers open dialogs, change scenes, or start the current level. Map and the
 * other screens reach this component through the static instance.
 */
using DG.Tweening;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds one line of a map conversation. Tag names the line. Char is a small integer, 1 to 4 in the
/// data below, that MapDialog reads. The optional item strings and CharAfterReceiveItem are passed
/// through untouched.
/// </summary>
public class MapDialogInfo
{
    // Metodi
    public MapDialogInfo(string _Tag, int _Char, string _FoundItemToChar = "", string _FoundItemToBook = "", string _UnlockItem = "", int _CharAfterReceiveItem = -1)
    {
        // Every field is assigned here, and this is the only constructor, so the field
        // initializers below are never seen. Optional item strings default to "" rather than null,
        // and CharAfterReceiveItem defaults to -1.
        Tag = _Tag;
        Char = _Char;
        CharAfterReceiveItem = _CharAfterReceiveItem;
        FoundItemToChar = _FoundItemToChar;
        FoundItemToBook = _FoundItemToBook;
        UnlockItem = _UnlockItem;
    }

    // Campi
    public string Tag = null;
    /// <summary>
    /// No call in this file sets a value outside 1 to 4.
    /// </summary>
    public int Char = 0;
    /// <summary>
    /// Is -1 unless a caller passes a value; no call in this file does.
    /// </summary>
    public int CharAfterReceiveItem = 0;
    public string FoundItemToChar = null;
    public string FoundItemToBook = null;
    public string UnlockItem = null;
}
/// <summary>
/// Holds state shared by Start and FixedUpdate: the focus countdown, the book-glow flag and the
/// Content scroll offset, which is mirrored into SaveData.MapOffSet on every tick.
/// </summary>
public class Map : MonoBehaviour
{
    // Metodi
    private void Awake()
    {
        // If more than one Map wakes up, the last one overwrites the static reference.
        instance = this;
    }
    public void OnDisable()
    {
        // Kills every DOTween tween in the game, not just this screen's ones. This includes the
        // endless book shake loop started in Start and any scroll tween still running.
        DOTween.KillAll();
    }
    private void Start()
    {
        // Must run before the FixedUpdate call below. FixedUpdate copies Content's y back into
        // MapOffSet, so calling it first would overwrite the saved scroll with the prefab's
        // default position.
        Content.anchoredPosition = new Vector2(0f, Main.main.player.SaveData.MapOffSet);
        Book.UpdateBook();
        // Invoke finds the method by its name string, so renaming ShowDialog silently stops the
        // story dialogs from appearing. The one-second delay lets the map settle first.
        Invoke("ShowDialog", 1f);
        Main.main.SetBlockedUITickCount(1f);

        // Only players past level 1 get the auto-scroll. Any value of 0 or less switches the
        // countdown off in FixedUpdate, so -1 disables it.
        NeedFocusButtonTickCount = ((Main.main.player.SaveData.Level > 1) ? 1.5f : -1f);
        // Runs the tick logic once right away, so the level label and saved offset are correct on
        // the first frame instead of one physics tick later.
        FixedUpdate();

        // When the unlocked level is one of these exact values, the book button starts a shake
        // that loops forever and the glow is switched on. ShowBook clears both.
        switch (Main.main.player.SaveData.UnlockedLevel)
        {
            case 4:
            case 8:
            case 13:
            case 18:
            case 24:
            case 30:
            case 37:
            case 44:
            case 51:
            case 59:
            case 67:
            case 75:
            case 84:
            case 92:
                // SetLoops(-1) repeats the tween without end. Only killing the tween, in ShowBook
                // or OnDisable, stops it.
                btBook.DOShakeRotation(1f, 5f, 4, 90f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine);
                NeedGlowBook = true;
                break;
        }

        // NeedGlowBook is false unless the switch above set it, so the glow starts hidden on every
        // other unlocked level.
        GlowBook.gameObject.SetActive(NeedGlowBook);

        Main.main.FadeOutBlack(null);
    }
    private void FixedUpdate()
    {
        // The countdown pauses while any modal dialog is open. Time spent reading the delayed
        // story dialog therefore does not count toward the auto-scroll.
        if (NeedFocusButtonTickCount > 0f &&
            Dialogs.Modals.Count == 0)
        {
            // With Unity's default fixedDeltaTime of 0.02, the 1.5 set in Start runs out after 75
            // unblocked ticks.
            NeedFocusButtonTickCount -= Time.fixedDeltaTime;
            if (NeedFocusButtonTickCount <= 0f &&
                MapLevel.ActiveMapLevelButton != null)
            {
                float y = MapLevel.ActiveMapLevelButton.GetComponent<RectTransform>().anchoredPosition.y;
                // Tweens Content over 2 seconds so the active button comes into view, clamped to
                // 0..2304. Example: a button at y=500 gives 2304-(1024+500)=780. A button at
                // y=1500 gives -220, which is clamped to 0. A button at y=-200 gives 1480.
                Content.DOAnchorPos(new Vector2(Content.anchoredPosition.x, Mathf.Clamp(2304f - (1024f + y), 0f, 2304f)), 2f).SetEase(Ease.InOutSine);
                // Setting the count to 0 ends the countdown for good. If no button was active when
                // it ran out, the count stays at or below 0 and no scroll ever happens.
                NeedFocusButtonTickCount = 0f;
            }
        }

        // Caps the stored level at 100 every tick, so the label never shows more than 100.
        // UnlockedLevel is not capped, which is why level 101 can still trigger the final dialog.
        if (Main.main.player.SaveData.Level > 100)
        {
            Main.main.player.SaveData.Level = 100;
        }

        labelLevel.text = Main.main.player.SaveData.Level.ToString();

        // Saves the live scroll position every tick, including positions partway through the focus
        // tween. Start reads this value back on the next visit.
        Main.main.player.SaveData.MapOffSet = Content.anchoredPosition.y;

        // The demo check waits until the UI block counter has dropped to -1 or lower and no modal
        // is open. ShowedDemoMessage is never set in this file, so the check repeats on every tick
        // while these conditions hold.
        if (Main.main.MainConfig.Demo &&
            Main.main.BlockedUITickCount <= -1f &&
            !ShowedDemoMessage &&
            Dialogs.Modals.Count == 0)
        {
            ShowDemoMessage();
        }
    }

    /*
     *  Mostra il dialogo di fine demo
     */
    private bool ShowDemoMessage()
    {
        // Loads the demo scene and returns true once the stored level reaches 17. Below 17 it does
        // nothing and returns false.
        if (Main.main.player.SaveData.Level >= 17)
        {
            Loading.instance.LoadLevel("demo", true);

            return true;
        }

        return false;
    }

    /*
     *  Giocar il livello corrente
     */
    public void Play()
    {
        // In demo builds, reaching level 17 sends the player to the demo scene instead of starting
        // a level.
        if (Main.main.MainConfig.Demo == true)
        {
            if ( ShowDemoMessage() == true ) 
                return;
        }

        // Temporaneo
        if ( Main.main.SaveData.UnlockedGame == false &&
             Main.main.player.SaveData.Level >= 15 )
        {
            // Players who have not unlocked the full game are sent to the paywall scene from level
            // 15 on. Nothing is saved before they leave.
            Loading.instance.LoadLevel("paywall", true);
            return;
        }

        // Saves before the fade starts, so the MapOffSet and level clamp written in FixedUpdate
        // are stored before the level scene begins loading.
        Main.main.Save();
        Main.main.FadeInBlack( () => { Loading.instance.PreFadeIn("level");} );
    }

    /*
     *  Mostra il dialogo per il menu principale
     */
    public void Menu()
    {
        // The 0f passed here is the same second argument that ShowBook sets to 1f while the help
        // overlay is closing.
        Dialogs.ShowDialog(formMenu, 0f, ShowDialogEffect.Fade);
    }

    /*
     *  Ritorna al menu principale
     */
    public void MainMenu()
    {
        // Saves first, so the current scroll offset and capped level survive the scene change.
        Main.main.Save();
        Loading.instance.LoadLevel("mainmenu", true);

    }

    /*
     *  Mostra il dialogo delle impostazioni
     */
    public void Options()
    {
        Dialogs.ShowDialog(Main.main.formOptions, 0f, ShowDialogEffect.Fade);
    }

    /*
     *  Mostra il dialogo per lasciare il gioco
     */
    public void QuitGame()
    {
        Dialogs.ShowDialog(Main.main.formQuitGame, 0f, ShowDialogEffect.Fade);
    }

    /*
     *  Mostra il dialogo principale di Zina
     */
    public void ShowBook()
    {
        // Clears the glow flag, hides the glow, and kills the book button's shake tween, since
        // opening the book counts as acknowledging it.
        NeedGlowBook = false;
        GlowBook.gameObject.SetActive(false);
        DOTween.Kill(btBook.transform);

        // Se l'help Ź in esecuzione lo terminia
        if (formHelpMap.gameObject.activeSelf == true)
        {
            // When the help overlay is showing, the book opens with 1f as the second argument
            // instead of 0f, and the help is closed after the call.
            Dialogs.ShowDialog(formBook, 1f, ShowDialogEffect.Fade);
            formHelpMap.CloseHelp();
        }
        else
        {
            Dialogs.ShowDialog(formBook, 0f, ShowDialogEffect.Fade);
        }
    }
    /// <summary>
    /// Mostra i dialoghi di Zina
    /// </summary>
    public void ShowDialog()
    {
        // Primo dialogo
        if (NeedShowDialog(1) == true)
        {
            // Only the first-level sequence has a completion callback. After the last line it
            // waits one second, then points the help overlay at the book button and its arrow.
            MapDialog.Show("dialog1", new MapDialogInfo[]
            {
                    new MapDialogInfo( "dialog1", 2),
                    new MapDialogInfo( "dialog2", 1),
                    new MapDialogInfo( "dialog3", 2),
                    new MapDialogInfo( "dialog4", 2),
                    new MapDialogInfo( "dialog5", 1),
                    new MapDialogInfo( "dialog6", 2),
                    new MapDialogInfo( "dialog7", 1),
                    new MapDialogInfo( "dialog8", 2),
                    new MapDialogInfo( "dialog9", 2)
            }, () =>
                {
                    DOVirtual.DelayedCall(1f, () =>
                    {
                        formHelpMap.Show(2, "help_book", btBook, ArrowBook); // Target book
                    });
                });
        }

        // Dialogo libro
        if (NeedShowDialog(3) == true)
        {
            // The other blocks follow the same pattern. The first argument, "dialog" plus the
            // level number, is the key NeedShowDialog looks up. The array lists the lines in the
            // order they are shown, each with its Char value.
            MapDialog.Show("dialog3", new MapDialogInfo[]
            {
                    new MapDialogInfo( "dialog10", 2),
                    new MapDialogInfo( "dialog11", 1),
                    new MapDialogInfo( "dialog12", 2),
            });
        }

        // Dialogo 4
        if (NeedShowDialog(4) == true)
        {
            MapDialog.Show("dialog4", new MapDialogInfo[]
            {
                    new MapDialogInfo( "dialog13", 2),
                    new MapDialogInfo( "dialog14", 1),
            });
        }

        // Dialogo 7
        if (NeedShowDialog(7) == true)
        {
            MapDialog.Show("dialog7", new MapDialogInfo[]
            {
                    new MapDialogInfo( "dialog15", 2),
                    new MapDialogInfo( "dialog16", 3),
                    new MapDialogInfo( "dialog17", 1),
            });
        }

        // Dialogo 8
        if (NeedShowDialog(8) == true)
        {
            MapDialog.Show("dialog8", new MapDialogInfo[]
            {
                    new MapDialogInfo( "dialog18", 3),
                    new MapDialogInfo( "dialog19", 3),
            });
        }

        // Dialogo 9
        if (NeedShowDialog(9) == true)
        {
            MapDialog.Show("dialog9", new MapDialogInfo[]
            {
                    new MapDialogInfo( "dialog20", 1),
                    new MapDialogInfo( "dialog21", 3),
                    new MapDialogInfo( "dialog22", 1),
                    new MapDialogInfo( "dialog23", 3),
                    new MapDialogInfo( "dialog24", 3),
            });
        }

        // Dialogo 10
        if (NeedShowDialog(10) == true)
        {
            MapDialog.Show("dialog10", new MapDialogInfo[]
            {
                    new MapDialogInfo( "dialog25", 1),
                    new MapDialogInfo( "dialog26", 3),
                    new MapDialogInfo( "dialog27", 3),
            });
        }

        // Dialogo 12
        if (NeedShowDialog(12) == true)
        {
            MapDialog.Show("dialog12", new MapDialogInfo[]
            {
                    new MapDialogInfo( "dialog28", 3),
            });
        }

        // Dialogo 13
        if (NeedShowDialog(13) == true)
        {
            MapDialog.Show("dialog13", new MapDialogInfo[]
            {
                    new MapDialogInfo( "dialog29", 2),
                    new MapDialogInfo( "dialog30", 1),
                    new MapDialogInfo( "dialog31", 2),
                    new MapDialogInfo( "dialog32", 1),
                    new MapDialogInfo( "dialog33", 2),
            });
        }

        // Dialogo 17
        if (NeedShowDialog(17) == true)
        {
            MapDialog.Show("dialog17", new MapDialogInfo[]
            {
                    new MapDialogInfo( "dialog34", 2),
            });
        }

        // Dialogo 18
        if (NeedShowDialog(18) == true)
        {
            MapDialog.Show("dialog18", new MapDialogInfo[]
            {
                    new MapDialogInfo( "dialog35", 3),
                    new MapDialogInfo( "dialog36", 3),
                    new MapDialogInfo( "dialog37", 1),
                    new MapDialogInfo( "dialog38", 3),
                    new MapDialogInfo( "dialog39", 3),
                    new MapDialogInfo( "dialog40", 1),
                    new MapDialogInfo( "dialog41", 3),
            });
        }

        // Dialogo 23
        if (NeedShowDialog(23) == true)
        {
            MapDialog.Show("dialog23", new MapDialogInfo[]
            {
                    new MapDialogInfo( "dialog42", 3),
            });
        }

        // Dialogo 24
        if (NeedShowDialog(24) == true)
        {
            MapDialog.Show("dialog24", new MapDialogInfo[]
            {
                    new MapDialogInfo( "dialog43", 2),
            });
        }

        // Dialogo 25
        if (NeedShowDialog(25) == true)
        {
            MapDialog.Show("dialog25", new MapDialogInfo[]
            {
                    new MapDialogInfo( "dialog44", 1),
                    new MapDialogInfo( "dialog45", 2),
                    new MapDialogInfo( "dialog46", 2),
                    new MapDialogInfo( "dialog47", 1),
            });
        }

        // Dialogo 29
        if (NeedShowDialog(29) == true)
        {
            MapDialog.Show("dialog29", new MapDialogInfo[]
            {
                    new MapDialogInfo( "dialog48", 2),
            });
        }

        // Dialogo 30
        if (NeedShowDialog(30) == true)
        {
            MapDialog.Show("dialog30", new MapDialogInfo[]
            {
                    new MapDialogInfo( "dialog49", 1),
                    new MapDialogInfo( "dialog50", 3),
                    new MapDialogInfo( "dialog51", 1),
                    new MapDialogInfo( "dialog52", 3),
                    new MapDialogInfo( "dialog53", 3),
            });
        }

        // Dialogo 32
        if (NeedShowDialog(32) == true)
        {
            MapDialog.Show("dialog32", new MapDialogInfo[]
            {
                    new MapDialogInfo( "dialog54", 1),
                    new MapDialogInfo( "dialog55", 3),
                    new MapDialogInfo( "dialog56", 3),
                    new MapDialogInfo( "dialog57", 1),
                    new MapDialogInfo( "dialog58", 3),
            });
        }

        // Dialogo 36
        if (NeedShowDialog(36) == true)
        {
            MapDialog.Show("dialog36", new MapDialogInfo[]
            {
                    new MapDialogInfo( "dialog59", 3),
            });
        }

        // Dialogo 37
        if (NeedShowDialog(37) == true)
        {
            MapDialog.Show("dialog37", new MapDialogInfo[]
            {
                    new MapDialogInfo( "dialog60", 2),
                    new MapDialogInfo( "dialog61", 1),
                    new MapDialogInfo( "dialog62", 2),
            });
        }

        // Dialogo 39
        if (NeedShowDialog(39) == true)
        {
            MapDialog.Show("dialog39", new MapDialogInfo[]
            {
                    new MapDialogInfo( "dialog63", 1),
                    new MapDialogInfo( "dialog64", 2),
                    new MapDialogInfo( "dialog65", 2),
                    new MapDialogInfo( "dialog66", 1),
                    new MapDialogInfo( "dialog67", 2),
            });
        }

        // Dialogo 43
        if (NeedShowDialog(43) == true)
        {
            MapDialog.Show("dialog43", new MapDialogInfo[]
            {
                    new MapDialogInfo( "dialog68", 2),
            });
        }

        // Dialogo 44
        if (NeedShowDialog(44) == true)
        {
            MapDialog.Show("dialog44", new MapDialogInfo[]
            {
                    new MapDialogInfo( "dialog69", 3),
            });
        }

        // Dialogo 45
        if (NeedShowDialog(45) == true)
        {
            MapDialog.Show("dialog45", new MapDialogInfo[]
            {
                    new MapDialogInfo( "dialog70", 1),
                    new MapDialogInfo( "dialog71", 3),
                    new MapDialogInfo( "dialog72", 3),
                    new MapDialogInfo( "dialog73", 1),
                    new MapDialogInfo( "dialog74", 3),
            });
        }

        // Dialogo 50
        if (NeedShowDialog(50) == true)
        {
            MapDialog.Show("dialog50", new MapDialogInfo[]
            {
                    new MapDialogInfo( "dialog75", 3),
            });
        }

        // Dialogo 51
        if (NeedShowDialog(51) == true)
        {
            MapDialog.Show("dialog51", new MapDialogInfo[]
            {
                    new MapDialogInfo( "dialog76", 2),
                    new MapDialogInfo( "dialog77", 1),
                    new MapDialogInfo( "dialog78", 2),
                    new MapDialogInfo( "dialog79", 2),
            });
        }

        // Dialogo 53
        if (NeedShowDialog(53) == true)
        {
            MapDialog.Show("dialog53", new MapDialogInfo[]
            {
                    new MapDialogInfo( "dialog80", 1),
                    new MapDialogInfo( "dialog81", 2),
                    new MapDialogInfo( "dialog82", 2),
                    new MapDialogInfo( "dialog83", 1),
                    new MapDialogInfo( "dialog84", 2),
            });
        }

        // Dialogo 58
        if (NeedShowDialog(58) == true)
        {
            MapDialog.Show("dialog58", new MapDialogInfo[]
            {
                    new MapDialogInfo( "dialog85", 2),
            });
        }

        // Dialogo 59
        if (NeedShowDialog(59) == true)
        {
            MapDialog.Show("dialog59", new MapDialogInfo[]
            {
                    new MapDialogInfo( "dialog86", 3),
            });
        }

        // Dialogo 61
        if (NeedShowDialog(61) == true)
        {
            MapDialog.Show("dialog61", new MapDialogInfo[]
            {
                    new MapDialogInfo( "dialog87", 1),
                    new MapDialogInfo( "dialog88", 3),
                    new MapDialogInfo( "dialog89", 3),
                    new MapDialogInfo( "dialog90", 1),
                    new MapDialogInfo( "dialog91", 3),
                    new MapDialogInfo( "dialog92", 3),
            });
        }

        // Dialogo 66
        if (NeedShowDialog(66) == true)
        {
            MapDialog.Show("dialog66", new MapDialogInfo[]
            {
                    new MapDialogInfo( "dialog93", 3),
            });
        }

        // Dialogo 67
        if (NeedShowDialog(67) == true)
        {
            MapDialog.Show("dialog67", new MapDialogInfo[]
            {
                    new MapDialogInfo( "dialog94", 2),
                    new MapDialogInfo( "dialog95", 2),
                    new MapDialogInfo( "dialog96", 1),
                    new MapDialogInfo( "dialog97", 2),
                    new MapDialogInfo( "dialog98", 1),
                    new MapDialogInfo( "dialog99", 2),
                    new MapDialogInfo( "dialog100", 2),
                    new MapDialogInfo( "dialog101", 1),
                    new MapDialogInfo( "dialog102", 2),
            });
        }

        // Dialogo 74
        if (NeedShowDialog(74) == true)
        {
            MapDialog.Show("dialog74", new MapDialogInfo[]
            {
                    new MapDialogInfo( "dialog103", 2),
            });
        }

        // Dialogo 75
        if (NeedShowDialog(75) == true)
        {
            MapDialog.Show("dialog75", new MapDialogInfo[]
            {
                    new MapDialogInfo( "dialog104", 3),
                    new MapDialogInfo( "dialog105", 3),
            });
        }

        // Dialogo 76
        if (NeedShowDialog(76) == true)
        {
            MapDialog.Show("dialog76", new MapDialogInfo[]
            {
                    new MapDialogInfo( "dialog106", 1),
                    new MapDialogInfo( "dialog107", 3),
                    new MapDialogInfo( "dialog108", 3),
                    new MapDialogInfo( "dialog109", 1),
                    new MapDialogInfo( "dialog110", 3),
                    new MapDialogInfo( "dialog111", 3),
                    new MapDialogInfo( "dialog112", 1),
                    new MapDialogInfo( "dialog113", 3),
            });
        }

        // Dialogo 83
        if (NeedShowDialog(83) == true)
        {
            MapDialog.Show("dialog83", new MapDialogInfo[]
            {
                    new MapDialogInfo( "dialog114", 3),
            });
        }

        // Dialogo 84
        if (NeedShowDialog(84) == true)
        {
            MapDialog.Show("dialog84", new MapDialogInfo[]
            {
                    new MapDialogInfo( "dialog115", 2),
                    new MapDialogInfo( "dialog116", 1),
                    new MapDialogInfo( "dialog117", 2),
                    new MapDialogInfo( "dialog118", 1),
                    new MapDialogInfo( "dialog119", 2),
                    new MapDialogInfo( "dialog120", 2),
            });
        }

        // Dialogo 86
        if (NeedShowDialog(86) == true)
        {
            MapDialog.Show("dialog86", new MapDialogInfo[]
            {
                    new MapDialogInfo( "dialog121", 1),
                    new MapDialogInfo( "dialog122", 2),
                    new MapDialogInfo( "dialog123", 2),
            });
        }

        // Dialogo 92
        if (NeedShowDialog(92) == true)
        {
            MapDialog.Show("dialog92", new MapDialogInfo[]
            {
                    new MapDialogInfo( "dialog124", 2),
            });
        }

        // Dialogo 93
        if (NeedShowDialog(93) == true)
        {
            MapDialog.Show("dialog93", new MapDialogInfo[]
            {
                    new MapDialogInfo( "dialog125", 3),
                    new MapDialogInfo( "dialog126", 1),
                    new MapDialogInfo( "dialog127", 3),
                    new MapDialogInfo( "dialog128", 1),
                    new MapDialogInfo( "dialog129", 3),
            });
        }

        // Dialogo 101
        if (NeedShowDialog(101) == true)
        {
            // The last block fires on unlocked level 101. Its final line uses the tag "ending"
            // instead of a numbered dialog tag.
            MapDialog.Show("dialog101", new MapDialogInfo[]
            {
                    new MapDialogInfo( "dialog130", 4),
                    new MapDialogInfo( "dialog131", 3),
                    new MapDialogInfo( "dialog132", 1),
                    new MapDialogInfo( "dialog133", 4),
                    new MapDialogInfo( "dialog134", 3),
                    new MapDialogInfo( "dialog135", 4),
                    new MapDialogInfo( "dialog136", 3),
                    new MapDialogInfo( "dialog137", 1),
                    new MapDialogInfo( "ending", 1),
            });
        }
    }

    /// <summary>
    /// Every block in ShowDialog passes a different level and compares it with the same
    /// UnlockedLevel value. So at most one dialog sequence can start per call.
    /// </summary>
    private bool NeedShowDialog(int _Level)
    {
        // Returns true only when the tag "dialog"+_Level is missing from the player's list of seen
        // dialogs and _Level is exactly the unlocked level. Example: with UnlockedLevel 7 and
        // "dialog7" not yet recorded, only the level-7 block runs. The sequence comes back on
        // every map visit for as long as that tag stays out of the list.
        return (Main.main.player.SaveData.PlayerDialog.Dialogs.Contains("dialog" + _Level) == false) && (Main.main.player.SaveData.UnlockedLevel == _Level);
    }

    // Campi
    [Header("Editor")]
    public TextMeshProUGUI labelLevel;
    /// <summary>
    /// The scrolled map content. Its anchored y is the offset restored in Start, written back each
    /// tick, and animated by the focus tween.
    /// </summary>
    public RectTransform Content;
    public Dialog formMenu;
    public Dialog formBook;
    public formHelpMap formHelpMap;

    public MapDialog MapDialog;

    public Book Book;
    public RectTransform btBook;
    public RectTransform btPlay;
    public RectTransform ArrowBook;

    public BookPage BookPage;

    /// <summary>
    /// Set in Awake and never cleared here, so it keeps pointing at this component after the scene
    /// unloads.
    /// </summary>
    public static Map instance = null;

    public RectTransform ScrollView;

    /// <summary>
    /// The inspector value is always replaced in Start with 1.5 or -1, depending on the stored
    /// level.
    /// </summary>
    public float NeedFocusButtonTickCount = 1.5f;

    /// <summary>
    /// Starts false and is never set to true in this file.
    /// </summary>
    private bool ShowedDemoMessage = false;

    /// <summary>
    /// Set only by the unlocked-level switch in Start, and cleared in ShowBook.
    /// </summary>
    private bool NeedGlowBook = false;
    public RectTransform GlowBook;
}
