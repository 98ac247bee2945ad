/*
 * Shows one objective icon with a remaining count that moves toward its target at 20 units per
 * second. At zero it marks the objective done with a sound and a pulse, plus a 5000 score effect
 * for board objectives, and for level items it shows a localized help panel on hover. Each Set
 * overload binds the icon to a BoardObjective or a BoardLevelItem and links that source back to
 * the icon; ObjectiveType picks which source FixedUpdate reads.
 */
using DarkTonic.MasterAudio;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class LevelObjective : MonoBehaviour, IPointerExitHandler, IPointerEnterHandler {

    [Header("Config")]
    public Image ObjectiveSprite;
    public TextMeshProUGUI label;
    public GameObject Completed;
    public CanvasGroup Help;
    public TextMeshProUGUI HelpText;

    [Header("RunTime")]
    public BoardObjective Objective;
    public BoardLevelItem ObjectiveItem;
    public float Value;
    public ObjectiveType ObjectiveType;

    // Use this for initialization
    void Start () {

	}

    void FixedUpdate()
    {
        int _QtdeRestante = ObjectiveType == ObjectiveType.Objetive ? Objective.Qtde - Objective.QtdeCompleted : ObjectiveItem.Qtde - ObjectiveItem.QtdeCompleted;


        if (Value > _QtdeRestante)
        {

            // Value moves 20 per second toward the remaining count and the clamp stops it
            // overshooting. Going from 10 down to 4 with a 0.02 s step, it drops 0.4 per tick and
            // lands on 4 after 15 ticks.
            Value = Mathf.Clamp(Value - Time.fixedDeltaTime * 20, _QtdeRestante, Value);

        }
        if (Value < _QtdeRestante)
        {
            Value = Mathf.Clamp(Value + Time.fixedDeltaTime * 20, Value, _QtdeRestante);
        }

        label.SetText("{0}", (int)Value);

        // Negative targets still end at 0, so the label never shows below zero for long.
        if (Value < 0)
            Value = 0;

        if (Value <= 0)
        {
            label.gameObject.SetActive(false);
            // An inactive Completed marker means completion hasn't been shown yet, so the sound
            // and pulse play once for each drop to zero. If the count rises again, Completed is
            // hidden and they can play once more.
            if (!Completed.gameObject.activeSelf)
            {
                MasterAudio.PlaySound("sfx_task_completed");

				ObjectiveSprite.transform.DOScale(Vector3.one * 1.2f, 0.5f).SetLoops(6, LoopType.Yoyo).SetEase(Ease.OutBack);

                if (ObjectiveType == ObjectiveType.Objetive)
                    ScoreEffect.Spawn(5000, transform.position, 1 );

            }

            Completed.gameObject.SetActive(true);
        }
        else
        {
            label.gameObject.SetActive(true);
            Completed.gameObject.SetActive(false);
        }


    }

    public void Set(string spriteId, BoardObjective _objective)
    {
        // The gold tile objective takes a fixed coin sprite in place of spriteId.
        Sprite sprite = Board.board.getTokenSprite(_objective == Board.board.Objectives.GoldTile ? "golden_tile-coin" : spriteId);
        Objective = _objective;
        _objective.LevelObjective = this;
        ObjectiveSprite.sprite = sprite;
        Value = Objective.Qtde - Objective.QtdeCompleted;
        ObjectiveType = ObjectiveType.Objetive;
    }


    public void Set(Sprite sprite, BoardLevelItem boardLevelItem)
    {
        ObjectiveSprite.gameObject.SetActive(true);
        ObjectiveItem = boardLevelItem;
        boardLevelItem.LevelObjective = this;
        ObjectiveSprite.sprite = sprite;
        Value = ObjectiveItem.Qtde - ObjectiveItem.QtdeCompleted;
        ObjectiveType = ObjectiveType.LevelItem;
    }
	
    public void Glow()
    {

        // No new pulse starts while any tween targets this transform, so repeated calls don't
        // stack scaling.
        if (!DOTween.IsTweening(transform))
			transform.DOScale(new Vector3(1.1f, 1.1f, 1.1f), 0.3f).SetEase(Ease.InOutBounce).SetLoops(2,LoopType.Yoyo);

    }

	public void OnPointerEnter(PointerEventData eventData)
	{
		if (ObjectiveItem.Item != string.Empty)
		{
			// A fade still running from the last exit would hide the panel again.
			DOTween.Kill(Help);
			Help.gameObject.SetActive(true);
			Help.alpha = 0;
            HelpText.text = I2.Loc.LocalizationManager.GetTermTranslation(ObjectiveItem.Item);

			DOTween.To(() => Help.alpha, x => Help.alpha = x, 1, 0.4f).SetTarget(Help);
		}

	}

	public void OnPointerExit(PointerEventData eventData)
	{
        // Help is the fade's target so OnPointerEnter can kill it, and the panel is deactivated
        // only once alpha reaches 0.
        DOTween.To(() => Help.alpha, x => Help.alpha = x, 0, 0.1f).SetTarget(Help).OnComplete(() =>
        { 
            Help.gameObject.SetActive(false);
        });
	}



}
