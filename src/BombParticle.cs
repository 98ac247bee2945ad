using UnityEngine;
using DG.Tweening;

using PathologicalGames;
using DarkTonic.MasterAudio;

/// <summary>
/// Flies to a token, explodes, and once its particles are gone finishes a burned token and returns
/// to the pool.
/// </summary>
public class BombParticle : MonoBehaviour {

    public Token Token;
    public ParticleSystem ParticleSystem;

    public bool Dead;

    // Use this for initialization
    void Start() {
       ParticleSystem = GetComponent<ParticleSystem>();
    }

    // Update is called once per frame
    void Update() {
        // Waits for every particle to die before despawning, so the effect is not cut short.
        if ( Dead && ParticleSystem.particleCount <= 0 ) {
            if ( Token != null ) {
                Token.Mata( 1f );
            }

            PoolManager.Pools["BoardItems"].Despawn( transform );
        }
    }

    internal void Play( Token _token, float Delay ) {
        Dead = false;

        Token = _token;

        transform.DOMove( Token.transform.position, 0.5f ).SetEase( Ease.InSine ).SetDelay( Delay ).OnComplete( () => {
            Explode();


        } );
    }

    void Explode() {
        Transform _explosion = PathologicalGames.PoolManager.Pools["BoardItems"].Spawn( "BombParticleExplode", transform.position, Quaternion.identity );

        Dead = true;

        MasterAudio.PlaySound( "sfx_fireburn" );


        bool burned = false;
        if ( Token ) {

            // Free plain tokens burn; others try to break what they hold and are killed only if
            // nothing broke.
            if ( Token.Info.TipoToken == TipoToken.Token && Token.PresoPattern == TabObstacle.None ) {
                Token.Burn();
                burned = true;
            } else if ( Token.AnexadoEm != null ) {
                if ( !Token.AnexadoEm.QuebraSeTiverAlgo() )
                    Token.Mata( 1f );
            }

        }

        Token.Blocked = false;
        // Only a burned token is left for Update to finish once the particles are gone.
        if ( !burned )
            Token = null;
        // The explosion effect returns to the pool after 3 s.
        PoolManager.Pools["BoardItems"].Despawn( _explosion, 3f );
    }
}
