/*
 * Animates a spider on the board that sways on a timer and, while play runs, throws a web onto a
 * random settled token every set number of moves. A level-3 Torch burns it on hover. Enabled
 * spiders are kept in the static SpiderList. A throw blocks the target at once and flies a pooled
 * web to it. On arrival the token is marked webbed, the board's web and free-token counts change,
 * and the token is unblocked.
 */
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;
using PathologicalGames;
using DarkTonic.MasterAudio;
using DG.Tweening;

///  <summary>
///  Spider.
///  </summary>
public class Spider : MonoBehaviour {

    [Header("Config")]
    public int AranhaNumero=0;
    public tk2dSprite Sprite;
    public GameObject Fire;
    public GameObject Smoke;



    [Header("Runtime")]
    public bool Balancando=false;
	public float NextBalancada=0;

    /// <summary>
    /// Move count at the last throw; the next throw comes once Movements reaches this plus
    /// SpidersMovements.
    /// </summary>
    public int UltimaCuspida;

    public bool Dead;

    public static List<Spider> SpiderList = new List<Spider>();
    void OnEnable(){
        SpiderList.Add(this);
    }
    void OnDisable() {
        SpiderList.Remove(this);
    }

    public void OnMouseEnter() {
        // Hovering kills the spider only when the active power-up is a Torch at level 3 or higher,
        // and it scores 500 points.
        if (LevelPowerUpBar.instance.ActivePowerUp != null && LevelPowerUpBar.instance.ActivePowerUp.PowerUpSave.PowerUp==LevelPowerUps.Torch && LevelPowerUpBar.instance.ActivePowerUp.PowerUpSave.Level>=3) {
           Burn();
            ScoreEffect.Spawn(500,transform.position);
        }
    }
    public void Burn(){
        Dead = true;
        MasterAudio.PlaySound("sfx-spider");
        MasterAudio.PlaySound("sfx_fireburn");
        // Burning spends the active power-up: its Tokens drop to 0 and OnEndDrag(null) ends its
        // drag.
        if (LevelPowerUpBar.instance.ActivePowerUp) {
            LevelPowerUpBar.instance.ActivePowerUp.PowerUpSave.Tokens = 0;
            LevelPowerUpBar.instance.ActivePowerUp.OnEndDrag(null);
        }
        Fire.SetActive(true);
        Smoke.SetActive(true);
        DOTween.ToAlpha(() => Sprite.color, x => Sprite.color = x, 0, 2);
        // The sprite fades over 2 s and the object turns off after 4 s, leaving time for the fire
        // and smoke.
        DOVirtual.DelayedCall(4, () => {
            gameObject.SetActive(false);
        });
    }
    public void OnMouseExit() {
    }

	void Start () {
		Balancando = false;
		// Random.Range with int arguments excludes the top value, so the first sway comes after 1
		// to 4 s.
		NextBalancada = Random.Range (1, 5);
	}
	void Update () {
        gameObject.SetActive(Board.board.Info.Spiders >= AranhaNumero);
        // With SpidersMovements of 5 and the last throw at 10 moves, the next throw comes at 15.
        if (Board.board.Status == BoardStatus.bsPlaying && Board.board.Statistics.Movements >= UltimaCuspida + Board.board.Info.SpidersMovements) {
            UltimaCuspida = Board.board.Statistics.Movements;
            CospeTeia();
        }
		if (Balancando == false) {
			NextBalancada -= Time.deltaTime;
			if (NextBalancada < 0) {
				Balancando = true;
				// The swing goes to -25 in 1.6 s, to +25 in 3.2 s, and back to 0 in 1.6 s, 6.4 s
				// in all.
				transform.DOLocalRotate(new Vector3(0,0,-25),1.6f).SetEase(Ease.InOutSine);
				transform.DOLocalRotate(new Vector3(0,0,25),3.2f).SetDelay(1.6f).SetEase(Ease.InOutSine);
				// The next 5–15 s countdown starts once the 6.4 s swing has ended.
				transform.DOLocalRotate(new Vector3(0,0,0	),1.6f).SetDelay(4.8f).SetEase (Ease.InOutSine).OnComplete(() => Balancando = false);
				NextBalancada = Random.Range (5, 15);
			}
		}
	}
	void CospeTeia() {
        // A burned spider throws no more webs while its object is still shown.
        if (Dead) {
            return;
        }
        Token Token = Board.board.RandomToken();

        int cont = 0;
        // Retries for a tile that is still, settled over 0.5 s, not swapping, not dying and not
        // already blocked; gives up after 10 retries and webs nothing this turn.
        while ((Token.EmMovimento > 0) || (Token.TempoParado <= .5f) || (Token.FazendoSwapCom != null) || Token.Morrendo || Token.Blocked) {
            cont += 1;
            if (cont > 10) {
                break;
            }
            Token = Board.board.RandomToken();
        }
        if (cont > 10) {
            return;
        }
        if (Token) {
            // This random delay of up to 1 s applies to the throw sound, all three web tweens and
            // the hit sound alike, so they stay in step.
            float time = Random.Range(0f, 1f);
            // Blocking the tile at once keeps it out of later picks by this retry loop, including
            // other spiders' picks, while the web is in flight.
            Token.SetBlocked("SpiderWeb");
            MasterAudio.PlaySound("web_throw", 1f, null, time);
            Transform Teia = PoolManager.Pools["BoardItems"].Spawn("Teia", Board.board.InterfaceToBoardPos(Utils.Translate(transform.position, 0, -60, 0)), transform.rotation);
            Teia.localScale = new Vector3(0, 0, 1);
            Teia.DOScale(Vector3.one * 100, .5f).SetEase(Ease.OutBack).SetDelay(time);
            Teia.DOMove(Token.transform.position, 1f).SetEase(Ease.InOutSine).SetDelay(time);
            Teia.DOLocalRotate(new Vector3(0, 0, 720), 1f, RotateMode.FastBeyond360).SetDelay(time).SetEase(Ease.InOutSine).OnComplete(() => {
                Token.PresoPattern = TabObstacle.Web;
                Board.board.TotalCurrentWebs++;
                Board.board.TotalTokensLivres--;
                Token.Blocked = false;
                PoolManager.Pools["BoardItems"].Despawn(Teia);
            });

            MasterAudio.PlaySound("web_hit", 1f, null, 0.7f + time);
        }
    }
}
