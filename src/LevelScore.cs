/*
 * Drives the score UI. Each frame, Update sets the fill of three stars and a progress bar from the
 * animated score and the board's three star thresholds, and shows the points left to each star.
 * FixedUpdate notices when each threshold is first reached; it then hides that star's counter,
 * starts a looping bob and plays a sound. The Star*Ready flags make each star fire once. Pointer
 * enter and exit fade a help panel in and out, and the help copies mirror the stars and the bar.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using DarkTonic.MasterAudio;
using UnityEngine.EventSystems;

public class LevelScore : MonoBehaviour, IPointerExitHandler, IPointerEnterHandler
{
    /// <summary>
    /// These are the star marks on the progress bar: threshold 1 sits at 59%, threshold 2 at 78%
    /// and threshold 3 at the end.
    /// </summary>
    private const float Star1Fill = 0.59f;
    private const float Star2Fill = 0.78f;
    private const float Star3Fill = 1f;

    public Image Star1;
    public Image Star2;
    public Image Star3;

    public Image Star1Help;
    public Image Star2Help;
    public Image Star3Help;

    public AnimatedValue CurrentScore;

    public Image ProgressBar;
    public Image ProgressBarHelp;

    [Header("RunTime")]
    public bool Star1Ready;
    public bool Star2Ready;
    public bool Star3Ready;

    public bool HelpVisible;

    public CanvasGroup ScoreHelp;

    public TMPro.TextMeshProUGUI labelScore1;
    public TMPro.TextMeshProUGUI labelScore2;
    public TMPro.TextMeshProUGUI labelScore3;

    void Start ()
    {
        Star1.gameObject.SetActive(true);
        Star2.gameObject.SetActive(true);
        Star3.gameObject.SetActive(true);

        Star1.fillAmount = 0;
        Star2.fillAmount = 0;
        Star3.fillAmount = 0;

        ScoreHelp.alpha = 0;
    }
	
	void Update ()
    {
        // A star's fill runs from 0.15 at zero score to 0.67 at its threshold (0.15 + 0.52). Half
        // of Star1Score gives 0.41.
        Star1.fillAmount = 0.15f + (CurrentScore.CurrentValue / Board.board.Info.Star1Score * 0.52f);
        Star2.fillAmount = 0.15f + (CurrentScore.CurrentValue / Board.board.Info.Star2Score * 0.52f);
        Star3.fillAmount = 0.15f + (CurrentScore.CurrentValue / Board.board.Info.Star3Score * 0.52f);

        // Past 0.67 the threshold has been reached, so the star snaps to full.
        if (Star1.fillAmount > 0.67) Star1.fillAmount = 1;
        if (Star2.fillAmount > 0.67f) Star2.fillAmount = 1;
        if (Star3.fillAmount > 0.67f) Star3.fillAmount = 1;

        Star1Help.fillAmount = Star1.fillAmount;
        Star2Help.fillAmount = Star2.fillAmount;
        Star3Help.fillAmount = Star3.fillAmount;

        // The points left are clamped between 0 and the threshold. With a threshold of 1000 and a
        // score of 1200, the label shows 0.
        labelScore1.text = ((int) Mathf.Clamp(Board.board.Info.Star1Score - CurrentScore.CurrentValue, 0, Board.board.Info.Star1Score)).ToString();
        labelScore2.text = ((int) Mathf.Clamp(Board.board.Info.Star2Score - CurrentScore.CurrentValue, 0, Board.board.Info.Star2Score)).ToString();
        labelScore3.text = ((int) Mathf.Clamp(Board.board.Info.Star3Score - CurrentScore.CurrentValue, 0, Board.board.Info.Star3Score)).ToString();

        // The bar is built from three segments, each mapping the score linearly between two
        // thresholds. With thresholds 1000/2000/3000 and a score of 1500, the fill is 0.59 +
        // 0.5×0.19 = 0.685.
        if (CurrentScore.CurrentValue <= Board.board.Info.Star1Score)
        {
            ProgressBar.fillAmount = (CurrentScore.CurrentValue / Board.board.Info.Star1Score) * Star1Fill;
        }
        else
        {
            if (CurrentScore.CurrentValue <= Board.board.Info.Star2Score)
            {
                // The 0.19 here is Star2Fill − Star1Fill.
                ProgressBar.fillAmount = Star1Fill + ((CurrentScore.CurrentValue - Board.board.Info.Star1Score) / (Board.board.Info.Star2Score - Board.board.Info.Star1Score) * 0.19f);
            }
            else
            {
                ProgressBar.fillAmount = Star2Fill + ((CurrentScore.CurrentValue - Board.board.Info.Star2Score) / (Board.board.Info.Star3Score - Board.board.Info.Star2Score) * (Star3Fill - Star2Fill));
            }
        }

        ProgressBarHelp.fillAmount = ProgressBar.fillAmount;
    }

    void FixedUpdate ()
    {
        // The flag is set together with the effects, so the sound and animation start only once
        // per star.
        if (!Star1Ready)
        {
            if (CurrentScore.CurrentValue >= Board.board.Info.Star1Score)
            {
                Star1Ready = true;
                labelScore1.gameObject.SetActive(false);
                ShowStar(Star1, Star1Help);
                MasterAudio.PlaySound("1Star");
            }
        }

        if (!Star2Ready)
        {
            if (CurrentScore.CurrentValue >= Board.board.Info.Star2Score)
            {
                Star2Ready = true;
                labelScore2.gameObject.SetActive(false);
                ShowStar(Star2, Star2Help);
                MasterAudio.PlaySound("2Star");
            }
        }

        if (!Star3Ready)
        {
            if (CurrentScore.CurrentValue >= Board.board.Info.Star3Score)
            {
                Star3Ready = true;
                labelScore3.gameObject.SetActive(false);
                ShowStar(Star3, Star3Help);
                MasterAudio.PlaySound("3Star");
            }
        }
    }

    void ShowStar (Image star, Image helpStar)
    {
        // These are endless yoyo loops on the star's parent: a squash to 0.9 height and a 3-unit
        // bob. The help copy gets the same loops, so both move together.
        star.transform.parent.DOScale(new Vector3(1, 0.9f, 1), 0.5f).SetEase(Ease.InBack).SetLoops(-1, LoopType.Yoyo);
        star.transform.parent.DOLocalMoveY(3, 0.5f).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo).SetRelative();

        helpStar.transform.parent.DOScale(new Vector3(1, 0.9f, 1), 0.5f).SetEase(Ease.InBack).SetLoops(-1, LoopType.Yoyo);
        helpStar.transform.parent.DOLocalMoveY(3, 0.5f).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo).SetRelative();
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // The HelpVisible guard stops repeated enter events from restarting the fade.
        if (!HelpVisible)
        {
            HelpVisible = true;
            DOTween.To(() => ScoreHelp.alpha, x => ScoreHelp.alpha = x, 1f, 0.5f);
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (HelpVisible)
        {
            HelpVisible = false;
            DOTween.To(() => ScoreHelp.alpha, x => ScoreHelp.alpha = x, 0f, 0.5f);
        }
    }
}
