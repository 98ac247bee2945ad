/*
 * Runs the level-completed results panel. OnEnable records the static instance, fills the title
 * with the level number, zeroes the counters and starts DoTheMagic. DoTheMagic settles the star
 * count, then counts up the score while popping stars and raising the level's saved star count. It
 * then counts up play time, moves and, in challenge mode, moves left, and finally fills the
 * objective slots through the two CheckObjective overloads. Turbo is shared by every step: waits
 * are divided by it and most count-ups advance by it, and Update raises it to 5 while any key is
 * held.
 */
using DarkTonic.MasterAudio;
using DG.Tweening;
using I2.Loc;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class formLevelCompleted : MonoBehaviour
{
    public static formLevelCompleted instance;

    [Header("Config")]
    public GameObject btContinue;
    public RectTransform Star1;
    public RectTransform Star2;
    public RectTransform Star3;
    public TMPro.TextMeshProUGUI labelScore;
    public TMPro.TextMeshProUGUI labelTitle;
    public TMPro.TextMeshProUGUI lbMoviments;
    public TMPro.TextMeshProUGUI lbRemainingMovements;
    public TMPro.TextMeshProUGUI lbTime;
    [Header("Runtime")]
    public ObjectiveCompleted[] Objectives;
    public float ScoreAnim;
    /// <summary>
    /// Speed factor for the results sequence: a wait of 2 / Turbo lasts about 1.43 s at 1.4 and 0.4
    /// s at 5.
    /// </summary>
    public float Turbo = 1.4f;
    void Start()
    {
        // Start runs once per component, so a Turbo raised to 5 is not reset here when the panel
        // is enabled again.
        Turbo = 1.4f;
    }

    void OnEnable()
    {
        StartCoroutine("DoTheMagic", 0.5f);
        instance = this;
        
        labelTitle.SetText(LocalizationManager.GetTermTranslation("levelcompleted"), Main.main.player.SaveData.Level);
        lbRemainingMovements.text = "0";
        lbMoviments.text = "0";
        lbTime.text = "0:00";
    }

    public IEnumerator DoTheMagic()
    {
        MasterAudio.PlaySound("sfx-frame-show");
        // Configura a quantidade de estrelas
        if (Board.board.Statistics.Score >= Board.board.Info.Star1Score) Board.board.Statistics.Stars=1;
        if (Board.board.Statistics.Score >= Board.board.Info.Star2Score) Board.board.Statistics.Stars=2;
        if (Board.board.Statistics.Score >= Board.board.Info.Star3Score) Board.board.Statistics.Stars=3;

        // Oculta os itens para as animações
        Star1.gameObject.SetActive(false);
        Star2.gameObject.SetActive(false);
        Star3.gameObject.SetActive(false);
        lbRemainingMovements.transform.parent.gameObject.SetActive(Main.main.player.SaveData.GameMode == GameMode.gmChallenge);        

        yield return new WaitForSeconds(2 / Turbo);
        // Calcula a rotina de pontos
        float ScoreAnim = 0;
        while (ScoreAnim < 1)
        {
            ScoreAnim = Mathf.Clamp(ScoreAnim + Time.deltaTime, 0, 1);

            // The shown score is the final score scaled by progress: 1234 at progress 0.5 shows
            // 617, and the clamp makes the last frame show exactly 1234.
            labelScore.text = Mathf.RoundToInt(Board.board.Statistics.Score * ScoreAnim).ToString();
            MasterAudio.PlaySound("sfx-results-number-increase");
            // Each star shows once, the first frame the displayed score reaches its threshold. The
            // saved star count for the level is only raised to that value and never lowered.
            if (!Star1.gameObject.activeSelf && Mathf.RoundToInt(Board.board.Statistics.Score * ScoreAnim) >= Board.board.Info.Star1Score)
            {
                ShowStar(Star1);
                MasterAudio.PlaySound("1Star");
                if (Main.main.player.SaveData.LevelInfo(Main.main.player.SaveData.Level).Stars <= 1) Main.main.player.SaveData.LevelInfo(Main.main.player.SaveData.Level).Stars = 1;
            }
            if (!Star2.gameObject.activeSelf && Mathf.RoundToInt(Board.board.Statistics.Score * ScoreAnim) >= Board.board.Info.Star2Score)
            {
                ShowStar(Star2);
                MasterAudio.PlaySound("2Star");
                if (Main.main.player.SaveData.LevelInfo(Main.main.player.SaveData.Level).Stars <= 2) Main.main.player.SaveData.LevelInfo(Main.main.player.SaveData.Level).Stars = 2;
            }
            if (!Star3.gameObject.activeSelf && Mathf.RoundToInt(Board.board.Statistics.Score * ScoreAnim) >= Board.board.Info.Star3Score)
            {
                ShowStar(Star3);
                MasterAudio.PlaySound("3Star");
                if (Main.main.player.SaveData.LevelInfo(Main.main.player.SaveData.Level).Stars <= 3) Main.main.player.SaveData.LevelInfo(Main.main.player.SaveData.Level).Stars = 3;
            }

            yield return null;
        }
        yield return new WaitForSeconds(0.3f / Turbo);

        // Calcula a rotina de tempo
        float LevelTime = 0;
        while (LevelTime < 1)
        {
            // Scaled by Turbo, this loop lasts 1 / Turbo seconds, about 0.71 s at 1.4.
            LevelTime = Mathf.Clamp(LevelTime + Time.deltaTime * Turbo, 0, 1); 
            TimeSpan t = TimeSpan.FromSeconds(Board.board.Statistics.TimePlaying * LevelTime);
            // Minutes and two-digit seconds of the scaled time, for example 125.4 s shown as 2:05.
            lbTime.text = string.Format("{0}:{1:D2}", t.Minutes, t.Seconds);
            MasterAudio.PlaySound("sfx-results-number-increase");
            yield return null;
        }
        yield return new WaitForSeconds(0.3f / Turbo);

        // Calcula a rotina de moves
        float Movements = 0;
        while (Movements < 1)
        {
            Movements = Mathf.Clamp(Movements + Time.deltaTime * Turbo, 0, 1);
            if (Movements < 1) lbMoviments.text = Mathf.RoundToInt(Board.board.Statistics.MovementsOnLevelCompleted * Movements).ToString();
            else lbMoviments.text = Board.board.Statistics.MovementsOnLevelCompleted.ToString();
            MasterAudio.PlaySound("sfx-results-number-increase");
            yield return null;
        }

        // Se for o modo de desafio, calcula a rotina de mais moves
        if (Main.main.player.SaveData.GameMode == GameMode.gmChallenge)
        {
            Movements = 0;
            while (Movements < 1)
            {
                Movements = Mathf.Clamp(Movements + Time.deltaTime * Turbo, 0, 1);
                if (Movements < 1) lbRemainingMovements.text = Mathf.RoundToInt(Board.board.Statistics.MovementsLeftOnLevelCompleted * Movements).ToString();
                else lbRemainingMovements.text = Board.board.Statistics.MovementsLeftOnLevelCompleted.ToString();
                MasterAudio.PlaySound("sfx-results-number-increase");
                yield return null;
            }
        }

        // Apresenta os objetivos obtidos
        float Delay = 0.5F / Turbo;
        int ObjectiveIndex = 0;

        CheckObjective(ref ObjectiveIndex, ref Delay, Board.board.Objectives.Token1);
        CheckObjective(ref ObjectiveIndex, ref Delay, Board.board.Objectives.Token2);
        CheckObjective(ref ObjectiveIndex, ref Delay, Board.board.Objectives.Token3);
        CheckObjective(ref ObjectiveIndex, ref Delay, Board.board.Objectives.Token4);
        CheckObjective(ref ObjectiveIndex, ref Delay, Board.board.Objectives.Token5);
        CheckObjective(ref ObjectiveIndex, ref Delay, Board.board.Objectives.GoldTile);
        CheckObjective(ref ObjectiveIndex, ref Delay, Board.board.Objectives.Metal);
        CheckObjective(ref ObjectiveIndex, ref Delay, Board.board.Objectives.Rock);
        CheckObjective(ref ObjectiveIndex, ref Delay, Board.board.Objectives.Web);
        CheckObjective(ref ObjectiveIndex, ref Delay, Board.board.Objectives.Imp);
        CheckObjective(ref ObjectiveIndex, ref Delay, Board.board.Objectives.Gate);
        foreach (BoardLevelItem _levelItem in Board.board.LevelItems.Items)
        {
            CheckObjective(ref ObjectiveIndex, ref Delay, _levelItem);            
        }

        while (ObjectiveIndex < 4)
        {
            Objectives[ObjectiveIndex].Hide();
            ObjectiveIndex++;
        }

        MasterAudio.PlaySound("sfx-levelcompleted-goals");

        yield return new WaitForSeconds(Delay + 1.5f / Turbo);
    }

    /// <summary>
    /// Pops a star from zero scale with a bounce over 0.5 s; once it lands, its parent starts two
    /// endless yoyo tweens, a squash to 90% height and a 3-unit bob, that keep running.
    /// </summary>
    private void ShowStar(RectTransform star)
    {
        star.gameObject.SetActive(true);
        star.transform.localScale = new Vector3(0,0,1);
        star.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBounce).OnComplete(() =>
        {
            star.transform.parent.DOScale(new Vector3(1,0.9f,1), 0.5f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InBack);
            star.transform.parent.DOLocalMoveY(3, 0.5f).SetLoops(-1, LoopType.Yoyo).SetRelative().SetEase(Ease.InOutSine);
        });
    }

    /// <summary>
    /// Fills the next slot only when the item has a positive quantity, passing a fixed 100 and the
    /// item's own Item value; a zero quantity leaves both counters untouched.
    /// </summary>
    private void CheckObjective(ref int ObjectiveIndex, ref float Delay, BoardLevelItem boardLevelItem)
    {
        if (boardLevelItem.Qtde > 0)
        {
            Objectives[ObjectiveIndex].Show(boardLevelItem.LevelObjective.ObjectiveSprite.sprite, Delay, boardLevelItem.Qtde, 100, boardLevelItem.Item);
            Delay += 0.3f / Turbo;
            ObjectiveIndex++;
        }
    }

    /// <summary>
    /// Same slot rule as the level-item overload, but the value comes from the objective's Gold()
    /// and no item text is passed.
    /// </summary>
    private void CheckObjective(ref int ObjectiveIndex, ref float Delay, BoardObjective _objective)
    {
        if (_objective.Qtde > 0)
        {
            Objectives[ObjectiveIndex].Show(_objective.LevelObjective.ObjectiveSprite.sprite, Delay, _objective.Qtde, _objective.Gold(), string.Empty);
            Delay += 0.3f / Turbo;
            ObjectiveIndex++;
        }
    }

    /// <summary>
    /// While any key is held Turbo jumps to 5; waits already started keep their old length, and
    /// only later waits and count-up steps speed up.
    /// </summary>
    void Update()
    {
        // Aumenta a velocidade de exibição da animação caso o usuário pressione
        if (Input.anyKey) Turbo = 5;
    }

}
