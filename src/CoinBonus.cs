/*
 * Shows a floating coin reward. The static Spawn takes a "prefab_coinbonus" from the "BoardItems"
 * pool and credits the coins to the player's save data and the board statistics right away. It
 * then runs Animate, MoveToInterface and Finish in a chain: the label pops in, fades up and flies
 * to the interface coin label. Finish takes the amount off CoinsAnimating, pulses that label and
 * returns the object to the pool.
 */
using UnityEngine;
using DG.Tweening;
using PathologicalGames;
using TMPro;
using DarkTonic.MasterAudio;

public class CoinBonus : MonoBehaviour
{
    public TextMeshPro label;
    public float Coins;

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

    public static void Spawn(float _coin, Vector3 _position)
    {
        CoinBonus coin = PoolManager.Pools["BoardItems"].Spawn("prefab_coinbonus", _position, Quaternion.identity).GetComponent<CoinBonus>();
        coin.Animate(_coin);

        // The coins are credited when the effect spawns, before it animates. The cast truncates
        // the amount, so 2.9 credits 2.
        Main.main.player.SaveData.Coin += (int) _coin;
        Board.board.Statistics.Coins += (int) _coin;
        // CoinsAnimating counts coins still in flight, and Finish subtracts the stored amount when
        // the label lands.
        Board.board.Statistics.CoinsAnimating += (int) _coin;
    }

    void Animate(float coins)
    {
        // The effect starts at scale 100 and bounces to 110 before MoveToInterface begins the
        // flight.
        transform.localScale = new Vector3(100, 100, 1);

        label.color = new Color(label.color.r, label.color.g, label.color.b, 0);

        Coins = coins;
        label.text = coins + "";


        transform.DOScale(Vector3.one * 110, 0.25f).SetEase(Ease.OutBounce).OnComplete(()=>
            {
                MoveToInterface();
            });
    }

    public void MoveToInterface()
    {
        // Speed is between 1 and 1.5 and stretches the tweens below by the same factor. For
        // example, Speed 1.2 gives a rise of 80 units over 1.2 s.
        float Speed = UnityEngine.Random.Range(1, 1.5f);

        DOTween.ToAlpha(() => label.color, x => label.color = x, 1f, 0.3f);

        transform.DOLocalMoveY(20 + Speed * 50, 1 * Speed).SetRelative();
        transform.DOMove(Utils.Translate(LevelInterface.instance.labelCoin.transform.position, -50, 0, 0), 1f * Speed).SetEase(Ease.InBack);
        transform.DOScale(Vector3.one * 100 * 0.75f, 0.5f * Speed).SetDelay(0.1f * Speed).SetEase(Ease.OutBack);
        // The shrink waits Speed − 0.5 s, so its 0.5 s run ends together with the 1×Speed move.
        // With Speed 1.4 it runs from 0.9 s to 1.4 s.
        transform.DOScale(Vector3.one * 10, 0.5f).SetEase(Ease.InBack).SetDelay(((1 * Speed) - 0.5f)).OnComplete(Finish);
    }

    private void Finish ()
    {
        MasterAudio.PlaySound("sfx-coins");
        Board.board.Statistics.CoinsAnimating -= Coins;
        // Any running tween on the interface label is completed before the new pulse, so pulses
        // from overlapping coins don't stack.
        DOTween.Kill(LevelInterface.instance.labelCoin.transform, true);
        LevelInterface.instance.labelCoin.transform.DOScale(Vector3.one * 1.1f, 0.4f).SetLoops(2, LoopType.Yoyo).SetEase(Ease.OutBack);
        
        PoolManager.Pools["BoardItems"].Despawn(transform);
    }
}
