/*
 * Runs the credits screen: the logo fades in over two seconds, then the Scroll panel moves
 * linearly to y MaxY over CreditsTime seconds. A left click while no level is loading, or the
 * delayed call, runs Completed. Completed loads the scene named in Loading.instance.NeedBackTo and
 * clears that field, or loads the main menu when the field is empty.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using TMPro;

public class Credits : MonoBehaviour {

    [Header("Editor")]
    public int CreditsTime;

    public RectTransform Scroll;
    public TextMeshPro LabelVersion;

    public CanvasGroup LogoGroup;

    public int MaxY;


	// Use this for initialization
	void Start () {
        Main.main.FadeOutBlack();

        LabelVersion.text = string.Format(I2.Loc.LocalizationManager.GetTermTranslation("version"), Main.Version);

        LogoGroup.alpha = 0;
        DOTween.To(() => LogoGroup.alpha, x => LogoGroup.alpha = x, 1, 2);

        Scroll.DOAnchorPos(new Vector3(0, MaxY, 0), CreditsTime).SetDelay(2).SetEase(Ease.Linear);
        // This goes back automatically at CreditsTime + 2 s, when the scroll ends, unless a click
        // skipped the credits before.
        DOVirtual.DelayedCall(CreditsTime+2, Completed).SetTarget(this);
	}

    void Update()
    {
        if (Input.GetMouseButtonUp(0) && Loading.instance.LoadingNow == false)
        {
            // Only the delayed call has this component as its target, so killing it keeps
            // Completed from running a second time after the click.
            DOTween.Kill(this);
            Completed();
        }
    }

    void OnDisable() { DOTween.KillAll(); }

    private static void Completed()
    {
        
        if (Loading.instance.NeedBackTo != string.Empty)
        {
            Loading.instance.LoadLevel(Loading.instance.NeedBackTo, true);
            Loading.instance.NeedBackTo = string.Empty;
        }
        else
        {
            Loading.instance.LoadLevel("mainmenu", true);
        }
    }
	
    
}
