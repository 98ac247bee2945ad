/*
 * Sends a trail from one token to another. Spawn places it at the origin, and Kill marks the
 * target blocked and tweens the trail along a curve to the target's cell. KillToken then spawns
 * the explosion and starts the target's own kill coroutine if the target is still active. Last, it
 * returns the trail to the pool.
 */
using UnityEngine;
using DG.Tweening;
using PathologicalGames;

public class ExplodePowerUp01Trail : MonoBehaviour
{
    public Token TokenDestino;

	void Start () {
		
	}
	

	void Update () {
		
	}

    public static void Spawn(Token Origem, Token Destino)
    {
        ExplodePowerUp01Trail trail = PoolManager.Pools["BoardItems"].Spawn("ExplodePowerUp1Trail", Origem.transform.position, Quaternion.identity).GetComponent<ExplodePowerUp01Trail>();
        trail.Kill(Destino);
    }

    private void Kill(Token destino)
    {
        TokenDestino = destino;
        // The target is blocked before the 0.4 s flight starts, so it stays reserved while the
        // trail travels.
        TokenDestino.Blocked = true;
        transform.DOPath(new Vector3[] { Utils.Translate(transform.position, -5, 20, 0), TokenDestino.AnexadoEm.transform.position }, 0.4f, PathType.CatmullRom, PathMode.Full3D, 10, null).SetEase(Ease.InSine).OnComplete(KillToken);
    }

    public void KillToken ()
    {
        PoolManager.Pools["BoardItems"].Spawn("ExplodePowerUp1", TokenDestino.transform.position, Quaternion.identity);

        // Unity can't start a coroutine on an inactive object, so an inactive target is skipped.
        if (TokenDestino.gameObject.activeSelf)
        {
            TokenDestino.StartCoroutine(TokenDestino.KillToken(0.6f, 2));
        }

        PoolManager.Pools["BoardItems"].Despawn(transform);
    }
}
