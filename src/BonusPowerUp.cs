/*
 * Flies a pooled bonus sprite from just right of its spawn point onto a target token while it
 * grows from zero scale. It then turns that token into the requested type and returns itself to
 * the "BoardItems" pool.
 */
using DarkTonic.MasterAudio;
using DG.Tweening;
using UnityEngine;

public class BonusPowerUp : MonoBehaviour
{

    public Token TokenToTurn;
    public TipoToken SpawnWhat;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void Animate(Token _token, TipoToken spawn)
    {

        MasterAudio.PlaySound("bonus_powerup");

        TokenToTurn = _token;
        SpawnWhat = spawn;


        transform.Translate(30, 0, 0);

        transform.localScale = new Vector3(0, 0, 1);
        transform.DOScale(Vector3.one, 0.4f).SetEase(Ease.OutSine);

        // Conversion, sprite refresh and unblocking all wait for the 0.5 s move to finish, and the
        // 0.4 s scale-up is done by then.
        transform.DOMove(TokenToTurn.transform.position, 0.5f).SetEase(Ease.InOutSine).OnComplete(() =>
        {

            TokenToTurn.Info.Configure(SpawnWhat);
            TokenToTurn.tokenSprite.SetSprite(TokenToTurn.Info.TokenSprite);
            TokenToTurn.Blocked = false;

            PathologicalGames.PoolManager.Pools["BoardItems"].Despawn(transform);

        });

    }
}
