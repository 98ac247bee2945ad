/*
 * Runs the main menu scene. On wake and start it animates the logo and buttons, shows or hides
 * buttons by build options, and makes sure an active player exists, asking for a new one when the
 * player list is empty. The public methods are button handlers that either open shared dialogs
 * from Main or save and load another scene. FixedUpdate keeps the welcome line showing the current
 * player's name.
 */
using DarkTonic.MasterAudio;
using DG.Tweening;
using I2.Loc;
using TMPro;
using UnityEngine;

public class MainMenu : MonoBehaviour {
    public static MainMenu instance;
    public TextMeshProUGUI edWelcome;

    public Dialog formCreatePlayer;
    public formError formError;
    public RectTransform formPlayers;
    public RectTransform framePlay;
    public RectTransform frameOptions;
    public RectTransform frameQuit;

    public Animator MenuAnimator;

    public GameObject GameLogo;
    public RectTransform btExtras;
    public GameObject btLevelEditor;
    public RectTransform btBuy;
    public RectTransform btUnlockNow;
    public RectTransform btQuit;
    public RectTransform btMoreGames;
    

    public Animator Animator;

    void Awake() {
        instance = this;
        MenuAnimator.SetBool("Play", true);

        if (Main.main.MainConfig.Demo) {
            btBuy.gameObject.SetActive(true);
            btBuy.GetComponent<CanvasGroup>().alpha = 0f;
            // In demo builds, the buy button fades in over one second after a two-second delay.
            btBuy.GetComponent<CanvasGroup>().DOFade(1f, 1f).SetDelay(2f);
            
        }
        else {
            btBuy.gameObject.SetActive(false);
        }

        Main.main.FadeOutBlack();
    }

    void Start() {
        Loading.LasttLevelLoaded = "mainmenu";

        // Starts the logo loop at a random point, so it does not always begin on the same frame.
        Animator.Play("logoanimation", -1, Random.Range(0f, 1f));

        // Clears the editor's placeholder name, so the check below treats that player as unnamed.
        if (Main.main.player != null && Main.main.player.SaveData.Name == "Player(Editor)") {
            Main.main.player.SaveData.Name = string.Empty;
        }

        // With no usable player, the first saved player is selected. If no players exist, the
        // create-player dialog opens instead.
        if (Main.main.player == null || Main.main.SaveData.ActivePlayerIndex == -1 ||
            Main.main.player.SaveData.Name == string.Empty) {
            if (Main.main.SaveData.playerList.Count == 0) {
                Dialogs.ShowDialog(formCreatePlayer, 2f);
            }
            else {
                Main.main.SaveData.ActivePlayerIndex = 0;
            }
        }

        MasterAudio.PlaySound("sfx-stone-move", 1f, null, 0.1f);

        btExtras.GetComponent<CanvasGroup>().alpha = 0f;
        // Fades the extras button in over one second after 1.5 s, the same delay used for the
        // welcome text pop below.
        DOTween.To(() => btExtras.GetComponent<CanvasGroup>().alpha, x => btExtras.GetComponent<CanvasGroup>().alpha = x, 1f,
                1f)
            .SetDelay(1.5f)
            .SetEase(Ease.OutSine);

        edWelcome.transform.localScale = new Vector3(0f, 0f, 1f);
        edWelcome.transform.DOScale(Vector3.one, 0.2f)
            .SetEase(Ease.OutBack)
            .SetDelay(1.5f);
        MasterAudio.PlaySound("sfx_menu_in", 1f, null, 1.5f);

        Main.main.SetBlockedUITickCount(2);

        if (!Main.main.MainConfig.LevelEditor) {
            btLevelEditor.SetActive(false);
        }

        btUnlockNow.gameObject.SetActive(false);
        btQuit.gameObject.SetActive(true);
        btMoreGames.gameObject.SetActive(false);
    }

    public void ChangePlayer() {
        Dialogs.ShowDialog(formPlayers);
    }

    public void Quit() {
        Dialogs.ShowDialog(Main.main.formQuitGame);
    }

    public void Options() {
        Dialogs.ShowDialog(Main.main.formOptions);
    }

    public void Play() {
        // Saves before leaving the menu. NeedShowIntro is cleared after this save, so that change
        // reaches disk only on a later save.
        Main.main.Save();

        if (Main.main.player.SaveData.NeedShowIntro) {
            Loading.instance.LoadLevel("intro");
            Main.main.player.SaveData.NeedShowIntro = false;
        }
        else {
            Loading.instance.LoadLevel("map");
        }
    }

    public void LevelEditor() {
        Main.main.Save();
        Loading.instance.LoadLevel("editor");
    }

    public void Extras() {
        Dialogs.ShowDialog(Main.main.formExtras);
    }

    /// <summary>
    /// Rebuilds the welcome text every physics step so name and language changes appear. The
    /// welcome term is a format string whose {0} takes the player's name, or the translated word
    /// for player when no player is active.
    /// </summary>
    void FixedUpdate() {
        if (Main.main.player != null) {
            edWelcome.text = string.Format(LocalizationManager.GetTermTranslation("welcome"),
                Main.main.player.SaveData.Name);
        }
        else {
            edWelcome.text = string.Format(LocalizationManager.GetTermTranslation("welcome"),
                LocalizationManager.GetTermTranslation("player"));
        }
    }


    public void BuyNow() {
        Loading.instance.LoadLevel("demo");
    }

    public void UnlockNow() {
        Loading.instance.LoadLevel("paywall");
    }

    public void MoreGames() {
        Application.OpenURL("http://www.garritix.com");
    }
}
