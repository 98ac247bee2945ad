/*
 * Floating score popup. Spawn takes a pooled "prefab_score", starts its animation and puts both
 * labels at sorting order 10. It also credits the truncated score × multiplier to the save data
 * and the board statistics. The "x N" label shows only when the multiplier is above 1. Animate
 * scales the label in, fades both labels after 0.7 s and rises 50 units over 2 s, after which
 * Finish despawns it.
 */
using UnityEngine;
using DG.Tweening;
using PathologicalGames;
using TMPro;

public class ScoreEffect : MonoBehaviour
{
    public TextMeshPro label;

    public TextMeshPro labelMultiplier;

    void Start ()
    {
    }

    void Update ()
    {

    }

    public void OnSpawned ()
    {
        label.color = new Color(label.color.r, label.color.g, label.color.b, 1);
    }

    public static void Spawn(float _score, Vector3 _position, float Multiplier = 1)
    {
        ScoreEffect score = PoolManager.Pools["BoardItems"].Spawn("prefab_score", _position, Quaternion.identity).GetComponent<ScoreEffect>();
        score.Animate(_score, Multiplier);
        // Order 10 draws the label above renderers with a lower order in the same sorting layer.
        score.label.gameObject.GetComponent<Renderer>().sortingOrder = 10;

        // The product is truncated, so 15 × 1.5 = 22.5 credits 22.
        Main.main.player.SaveData.Score += (int) (_score * Multiplier);
        Board.board.Statistics.Score += (int) (_score * Multiplier);

        score.labelMultiplier.text = "x " + Multiplier.ToString();
        score.labelMultiplier.gameObject.GetComponent<Renderer>().sortingOrder = 10;

        // With the default multiplier of 1, the "x N" label stays hidden.
        score.labelMultiplier.gameObject.SetActive(Multiplier > 1);
    }

    void Animate(float score, float BonusMultiplier)
    {
        // Truncated after the multiplying, as Spawn credits it, so the text shows the amount added.
        label.text = "+" + (int) (score * BonusMultiplier);
        label.transform.localScale =  new Vector3(0, 0, 1);
        label.color = new Color(label.color.r, label.color.g, label.color.b, 1);

        if (BonusMultiplier > 1)
        {
            labelMultiplier.color = new Color(labelMultiplier.color.r, labelMultiplier.color.g, labelMultiplier.color.b, 1);
            DOTween.ToAlpha(()=> labelMultiplier.color, x => labelMultiplier.color = x, 0, 0.8f).SetDelay(0.7f);
        }

        // The 2 s rise sets the effect's lifetime. The fades end at 1.5 s, so the label is already
        // invisible when it despawns.
        transform.DOLocalMoveY(50, 2).SetRelative().OnComplete(()=>
        {
            Finish();
        });
        label.transform.DOScale(Vector3.one, 0.5f).SetDelay(0.1f).SetEase(Ease.OutBack);
        DOTween.ToAlpha(() => label.color, x => label.color = x, 0, 0.8f).SetDelay(0.7f);
    }

    private void Finish()
    {
        PoolManager.Pools["BoardItems"].Despawn(transform);
    }
}
