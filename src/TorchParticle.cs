/*
 * Mata blocks the target token and moves this object to it in 0.5 s, then calls the token's Mata,
 * unblocking the token if that returns false. Emission then stops, and the object returns to the
 * BoardItems pool after 2 s.
 */
using PathologicalGames;
using UnityEngine;
using DG.Tweening;

public class TorchParticle : MonoBehaviour {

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
        tokenToKill.SetBlocked("Torch");
        transform.DOMove(tokenToKill.transform.position, 0.5f).OnComplete(() =>
        {
            
            if (!tokenToKill.Mata(1, true))
            {
                tokenToKill.Blocked = false;
            }

            GetComponent<ParticleSystem>().Stop();
            PoolManager.Pools["BoardItems"].Despawn(transform, 2);
        
        });
    }
}
