/*
 * Shows a "-N" label when coins are spent. Spawn takes a pooled "prefab_coinuse", and Animate
 * raises, scales and then shrinks it, with timings stretched by a random Speed. The chain ends in
 * Finish, which returns the object to the pool. No balance is changed here.
 */
using UnityEngine;
using DG.Tweening;
using PathologicalGames;
using TMPro;

public class CoinUse : MonoBehaviour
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
        CoinUse coin = PoolManager.Pools["BoardItems"].Spawn("prefab_coinuse", _position, Quaternion.identity).GetComponent<CoinUse>();
        coin.Animate(_coin);
    }

    void Animate(float coins)
    {
        float Speed = UnityEngine.Random.Range(1, 1.5f);
        Coins = coins;
        label.text = "-" + coins;

        transform.DOLocalMoveY(20 + Speed * 50, 1 * Speed).SetRelative();
        transform.DOScale(Vector3.one * 0.75f, 0.5f * Speed).SetDelay(0.1f * Speed).SetEase(Ease.OutBack);
        // The shrink starts at 1×Speed s and lasts 0.2×Speed s, so with Speed 1.25 it ends at 1.5
        // s.
        transform.DOScale(new Vector3(0, 0, 1), 0.2f * Speed).SetEase(Ease.InBack).SetDelay(1 * Speed).OnComplete(Finish);
    }

    private void Finish ()
    {
        // Any tween on the interface coin label is completed before the despawn.
        DOTween.Kill(LevelInterface.instance.labelCoin.transform, true);
        PoolManager.Pools["BoardItems"].Despawn(transform);
    }
}
