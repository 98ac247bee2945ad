/*
 * Rocket power-up. Spawn places a pooled "Rocket" on a board cell, and Fly rotates it toward the
 * given direction. Fly then tweens it to ±1000 on one axis in 2 s and despawns it 2 s after that.
 * During the flight, trigger hits destroy tokens. UltimoMatou remembers the last cell hit, so
 * consecutive triggers from the same cell are ignored.
 */
using UnityEngine;
using DG.Tweening;
using PathologicalGames;

public class PowerUp3 : MonoBehaviour
{
    public BoardTab UltimoMatou;

	void Start () {
		
	}

	void Update () {
		
	}

    void OnTriggerEnter (Collider other)
    {
        Token Token = other.GetComponent<Token>();

        // A token is skipped if it is dying, a level item, blocked, or on the cell hit last.
        if (!Token.Morrendo && Token.Info.TipoToken != TipoToken.LevelItem && Token.AnexadoEm != UltimoMatou && !Token.Blocked)
        {
            UltimoMatou = Token.AnexadoEm;

            // A plain token with no obstacle is blocked, faded out over 1 s and then Extermina is
            // called. For any other token, Mata(1, true) runs only when the cell's
            // QuebraSeTiverAlgo(0) returns false.
            if (Token.Info.TipoToken == TipoToken.Token && Token.PresoPattern == TabObstacle.None)
            {
                Token.SetBlocked("PowerUp3");
                DOTween.To(() => Token.Alpha, x => Token.Alpha = x, 0, 1).OnComplete(()=>
                {
                    Token.Extermina(true);
                });
            }
            else
            {
                if (!Token.AnexadoEm.QuebraSeTiverAlgo(0))
                {
                    Token.Mata(1, true);
                }
            }

            // The explosion and sound play for every accepted hit, whichever branch ran.
            PoolManager.Pools["BoardItems"].Spawn("ExplodePowerUp4", Token.transform.position, Quaternion.identity);
            DarkTonic.MasterAudio.MasterAudio.PlaySound("sfx_rocket_explode");
        }
    }

    public void Fly(RockectDirection _direction)
    {
        // Clearing UltimoMatou lets a reused rocket hit any cell, including the one it was last
        // stopped on.
        UltimoMatou = null;

        switch (_direction)
        {
            case RockectDirection.Left:
                // Each direction sets a rotation: left 0, right 180, up 270, down 90.
                transform.localEulerAngles = Vector3.zero;
                // The move goes to absolute x −1000, and the delayed despawn makes the rocket live
                // about 4 s.
                transform.DOMoveX(-1000, 2).SetEase(Ease.InSine).OnComplete(()=>
                {
                    PoolManager.Pools["BoardItems"].Despawn(transform, 2);
                });
                break;
            case RockectDirection.Right:
                transform.localEulerAngles = new Vector3(0, 0, 180);
                transform.DOMoveX(1000, 2).SetEase(Ease.InSine).OnComplete(()=>
                {
                    PoolManager.Pools["BoardItems"].Despawn(transform, 2);
                });
                break;
            case RockectDirection.Up:
                transform.localEulerAngles = new Vector3(0, 0, 270);
                transform.DOMoveY(1000, 2).SetEase(Ease.InSine).OnComplete(()=>
                {
                    PoolManager.Pools["BoardItems"].Despawn(transform, 2);
                });
                break;
            case RockectDirection.Down:
                transform.localEulerAngles = new Vector3(0, 0, 90);
                transform.DOMoveY(-1000, 2).SetEase(Ease.InSine).OnComplete(()=>
                {
                    PoolManager.Pools["BoardItems"].Despawn(transform, 2);
                });
                break;
        }
    }

    public static void Spawn(RockectDirection _direction, BoardTab tab)
    {
        PowerUp3 Rocket = PoolManager.Pools["BoardItems"].Spawn("Rocket", tab.transform.position, Quaternion.identity).GetComponent<PowerUp3>();
        Rocket.Fly(_direction);
    }
}
