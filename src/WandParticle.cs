/*
 * Mata blocks the target token and moves this object to it in 0.5 s. On arrival it shrinks the
 * token to zero in 0.4 s, then calls the token's Mata and unblocks it if that returns false.
 */
using PathologicalGames;
using UnityEngine;
using DG.Tweening;

public class WandParticle : MonoBehaviour {

    public Token tokenToKill;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void Mata(Token _tokenToKill)
    {
        tokenToKill = _tokenToKill;
        tokenToKill.SetBlocked("Wand");
        transform.DOMove(tokenToKill.transform.position, 0.5f).OnComplete(() =>
        {

            tokenToKill.transform.DOScale(new Vector3(0, 0, 1), 0.4f).SetEase(Ease.InBack).OnComplete(() =>
            {

                if (!tokenToKill.Mata(1, true))
                {
                    tokenToKill.Blocked = false;
                }

            });

            // These run on arrival without waiting for the shrink, so the 2 s despawn countdown
            // starts while the token is still scaling.
            GetComponent<ParticleSystem>().Stop();
            PoolManager.Pools["BoardItems"].Despawn(transform, 2);
        
        });
    }
}
