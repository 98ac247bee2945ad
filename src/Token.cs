/*
 * A pooled match-three piece that lives on a grid of BoardTab tiles and keeps a two-way link with
 * the tile it sits on. Player clicks and drags select pieces and swap neighbours through
 * TrocaPosicoes. When the swap tween ends, AcabouSwap re-scans rows and columns with
 * CheckCombinandoCom, then either swaps back or detonates power-ups. FazCombinacao either kills
 * matched pieces or merges them into a power-up named in SpawnAoMorrer, which OnDespawned then
 * creates on the freed tile. Update slides each piece toward its tile and fades Alpha, so Mata
 * only marks a piece as dying and the fade later ends in Extermina, BeforeDespawn and Despawn.
 * Shared counters and lists live on the Board.board and Main.main singletons.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;
using DarkTonic.MasterAudio;
using System.Linq;
using Thinksquirrel.CShake;
using PathologicalGames;

/// <summary>
/// Instances come from and return to the "BoardItems" pool, so OnSpawned and OnDespawned must reset
/// every runtime field; a value left over from a previous life carries into the next piece.
/// </summary>
public class Token : MonoBehaviour {
	#region CONFIGURATION
    [Header("Config")]
    public TokenInfo Info;
	public tk2dSprite tokenSprite;
	public tk2dSprite tokenSpriteUpLayer;
	public SpriteRenderer ItemSprite;
	public ParticleSystem LevelItemParticle;
	public GameObject FocoPoder;
	public GameObject FocoPoderTop;
	public GameObject NotValid;
	public tk2dClippedSprite BurnEffect;
	#endregion
	#region OBSTÁCULOS
	[Header("Obstacles")]
	public SpriteRenderer Web;
	#endregion

	/// <summary>
	/// True while a grow-in tween from Init runs, and cleared by that tween's completion; while
	/// set, the piece cannot be focused or fall, and Mata refuses it if it is also moving.
	/// </summary>
	public bool AnimandoTween;
	[Header("Runtime")]
	public bool Aparecendo=true;
	/// <summary>
	/// Set by Derruba; when the piece lands on its tile in Update, this starts the bounce
	/// countdown.
	/// </summary>
	public bool Caindo=false;
	public bool Morrendo=false;
	public bool Blocked=false;
	/// <summary>
	/// Holds the random blast ID from ExplodePowerUp and is passed to neighbouring tiles by
	/// QuebraAnexadoLaterais.
	/// </summary>
	public int BlockedID=0;
	public string BlockedReason=string.Empty;
    /// <summary>
    /// Blocked stops focusing, falling and the slide in Update; in this class it is cleared only by
    /// OnSpawned and by KillToken when Mata fails.
    /// </summary>
    public void SetBlocked(string Reason) { Blocked=true; BlockedReason=Reason; }

	/// <summary>
	/// A frame countdown rather than a flag: the AnexadoEm setter sets 5, OnSpawned sets 2 and the
	/// slide sets 1, and Update takes off one per frame, so a piece counts as moving for a few
	/// frames after it stops; PodeFocar requires 0.
	/// </summary>
	public int EmMovimento=0;
	/// <summary>
	/// Seconds left before the piece may match or fall again, counted down in FixedUpdate.
	/// </summary>
	private float BlockedMatchTickCount=0;
	/// <summary>
	/// Seconds spent without a tile; FixedUpdate calls Mata once this passes 3.
	/// </summary>
	private float DesanexadoTickCount=0;
	/// <summary>
	/// Own opacity factor, multiplied with the tile's alpha in Update; when it reaches 0 while
	/// dying, the piece is removed.
	/// </summary>
	public float Alpha=1f;
	/// <summary>
	/// Grows while EmMovimento is above zero and decays afterwards, so the landing bounce fires
	/// only after more than 0.1 s of movement.
	/// </summary>
	private float MovimentoTime=0;
	/// <summary>
	/// Set by QuebraAnexadoLaterais so that BeforeDespawn does not break the neighbours a second
	/// time.
	/// </summary>
	private bool JaChecouLaterais=false;

	[SerializeField]
	private BoardTab _anexasdoem=null;
	[SerializeField]
	private BoardTab _lastanexasdoem=null;
    /// <summary>
    /// The setter keeps tile.Token in step: it stores the old tile in _lastanexasdoem even when set
    /// to null, clears the old tile's Token only when the tile changes, claims the new tile, and
    /// restarts the movement counters. Setting a piece onto a tile another piece still references
    /// does not clear that other piece's own field.
    /// </summary>
    public BoardTab AnexadoEm{
		get{ return _anexasdoem; }
		set{
			_lastanexasdoem = _anexasdoem;
			if(_anexasdoem!=null && _anexasdoem!=value){
				_anexasdoem.Token=null;
			}
			_anexasdoem=value;
			if(_anexasdoem!=null){
				_anexasdoem.Token=this;
				EmMovimento=5;
				Board.board.LastMovementTickCount=0;
			}
        }
    }
	[SerializeField]
	private TabObstacle _presoPattern=TabObstacle.None;
	/// <summary>
	/// Size of the result of the last CheckCombinandoCom call.
	/// </summary>
	public int CombinandoComTotal{ get{return CombinandoCom.Count;}}

	/// <summary>
	/// Only the Web obstacle has a visual here; any other value just hides the web sprite.
	/// </summary>
	public TabObstacle PresoPattern{
		get{return _presoPattern; }
		set{
			_presoPattern=value;
			Web.gameObject.SetActive(_presoPattern==TabObstacle.Web);
		}
    }

	#region RUNTIME
    [Header("RuntimeConfig")]
    [SerializeField]
    private List<Token> CombinandoCom;
	private List<Token> CombinandoComColuna;
	private List<Token> CombinandoComLinha;
	/// <summary>
	/// Partner during a shuffle; both point at each other, FixedUpdate drops the link if the
	/// partner is inactive or no longer points back, and Update does not slide the piece while it
	/// is set.
	/// </summary>
	public Token FazendoShuffleCom;
	/// <summary>
	/// Partner during a player swap, set on both pieces by TrocaPosicoes and cleared in AcabouSwap.
	/// </summary>
	public Token FazendoSwapCom;
	/// <summary>
	/// Frame countdown set to 4 when a falling piece lands; the bounce decision is made when it
	/// reaches 0.
	/// </summary>
	private int NeedCheckPrecisaQuicar=0;
	#endregion

	//Model  
	public int TokenID;
	private TokenSelecionadoEffect _TokenSelecionadoEffect;
	private Transform _transform;
	public string tokenname;

	/// <summary>
	/// The lists are created once here and reused across pool lives; OnDespawned clears them
	/// instead of reallocating.
	/// </summary>
	void Awake(){       
		_TokenSelecionadoEffect=gameObject.GetComponent<TokenSelecionadoEffect>();
		tokenSprite=gameObject.GetComponent<tk2dSprite>();
		CombinandoCom=new List<Token>();
		CombinandoComLinha=new List<Token>();
		CombinandoComColuna=new List<Token>();
		_transform=transform;
	}

	void Start () {
	}

	/// <summary>
	/// Set once this piece has dealt with what lies under it (special tiles or its own obstacle);
	/// reset on spawn.
	/// </summary>
	bool JaQuebrouCoisasEmbaixo=false;

	/// <summary>
	/// Returns at once if the piece is already dying. Rocket types spawn two projectiles and stop;
	/// the other types gather a set of tiles, block every killable piece on them and start their
	/// own removal animation.
	/// </summary>
	private void ExplodePowerUp(){
		if(Morrendo) return;

		if(Info.TipoToken==TipoToken.PowerUp03A){
			PowerUp3.Spawn(RockectDirection.Up,AnexadoEm);
			PowerUp3.Spawn(RockectDirection.Down,AnexadoEm);
			Morrendo=true;
			MasterAudio.PlaySound("sfx_rocket");
			return;
		}
		if(Info.TipoToken==TipoToken.PowerUp03B){
			PowerUp3.Spawn(RockectDirection.Left,AnexadoEm);
			PowerUp3.Spawn(RockectDirection.Right,AnexadoEm);
			Morrendo=true;
			MasterAudio.PlaySound("sfx_rocket");
			return;
		}
		

		// Entries can be null; the loop below skips them through the match test.
		List<BoardTab> Matches=new List<BoardTab>();
		switch(Info.TipoToken){
		// Eight diagonal tiles, not its own: from (5,5) it hits (4,4), (6,4), (4,6), (6,6) and
		// (3,3), (7,3), (3,7), (7,7).
		case TipoToken.PowerUp01:
			Matches.Add(Board.board.BoardTabinColunaLinha(AnexadoEm.Coluna-2,AnexadoEm.Linha-2));
			Matches.Add(Board.board.BoardTabinColunaLinha(AnexadoEm.Coluna+2,AnexadoEm.Linha-2));
			Matches.Add(Board.board.BoardTabinColunaLinha(AnexadoEm.Coluna-1,AnexadoEm.Linha-1));
			Matches.Add(Board.board.BoardTabinColunaLinha(AnexadoEm.Coluna+1,AnexadoEm.Linha-1));
			Matches.Add(Board.board.BoardTabinColunaLinha(AnexadoEm.Coluna-1,AnexadoEm.Linha+1));
			Matches.Add(Board.board.BoardTabinColunaLinha(AnexadoEm.Coluna+1,AnexadoEm.Linha+1));
			Matches.Add(Board.board.BoardTabinColunaLinha(AnexadoEm.Coluna-2,AnexadoEm.Linha+2));
			Matches.Add(Board.board.BoardTabinColunaLinha(AnexadoEm.Coluna+2,AnexadoEm.Linha+2));
			break;
		// The 3×3 block centred on the piece, its own tile included.
		case TipoToken.PowerUp02:
			Matches.Add(Board.board.BoardTabinColunaLinha(AnexadoEm.Coluna-1,AnexadoEm.Linha));
			Matches.Add(Board.board.BoardTabinColunaLinha(AnexadoEm.Coluna-1,AnexadoEm.Linha-1));
			Matches.Add(Board.board.BoardTabinColunaLinha(AnexadoEm.Coluna-1,AnexadoEm.Linha+1));
			Matches.Add(Board.board.BoardTabinColunaLinha(AnexadoEm.Coluna,AnexadoEm.Linha));
			Matches.Add(Board.board.BoardTabinColunaLinha(AnexadoEm.Coluna,AnexadoEm.Linha-1));
			Matches.Add(Board.board.BoardTabinColunaLinha(AnexadoEm.Coluna,AnexadoEm.Linha+1));
			Matches.Add(Board.board.BoardTabinColunaLinha(AnexadoEm.Coluna+1,AnexadoEm.Linha));
			Matches.Add(Board.board.BoardTabinColunaLinha(AnexadoEm.Coluna+1,AnexadoEm.Linha-1));
			Matches.Add(Board.board.BoardTabinColunaLinha(AnexadoEm.Coluna+1,AnexadoEm.Linha+1));
			break;
		// Its whole row (columns 1 to TotalColunas) and column (rows 0 to TotalLinhas-1). The own
		// tile appears in both loops, but the Blocked test skips the second visit.
		case TipoToken.PowerUp04:
			for(int i=1;i<=Board.board.Info.TotalColunas;i++){
				Matches.Add(Board.board.BoardTabinColunaLinha(i,AnexadoEm.Linha));
			}
			for(int i=0;i<=Board.board.Info.TotalLinhas-1;i++){
				Matches.Add(Board.board.BoardTabinColunaLinha(AnexadoEm.Coluna,i));
			}
			break;
		}
		float delayRight=0;
		float delayLeft=0;
		float delayUp=0;
		float delayDown=0;
		float delay=0;
		// Random.Range on ints excludes the upper bound, so the ID is 1 to 1999; every piece
		// caught by this blast shares it.
		int ID=UnityEngine.Random.Range(1,2000);
		for(int i=0;i<Matches.Count;i++){
			BoardTab match=Matches[i];
			// Skips hidden tiles, empty tiles, pieces already claimed by another effect, and level
			// items.
			if(match && match.Visible && match.Token!=null && !match.Token.Blocked && match.Token.PodeSerMorto()){
				// For PowerUp01, webbed pieces stay unblocked here; PowerUp04 blocks every piece
				// it reaches further down.
				if(match.Token.PresoPattern==TabObstacle.None){
					match.Token.SetBlocked("ExploderPowerUp");
				}
                if(Info.TipoToken==TipoToken.PowerUp01){
					ExplodePowerUp01Trail.Spawn(this,match.Token);
					if(match.Token.Info.TipoToken==TipoToken.Token && match.Token.PresoPattern==TabObstacle.None)
						match.Token.Treme(5);
                }

				if(Info.TipoToken==TipoToken.PowerUp04){
                    // Each direction keeps its own delay counter, handed out in visiting order.
                    // With the piece at column 4, columns 5, 6 and 7 get 0, 0.02 and 0.04 s. The
                    // own tile matches no branch and keeps the previous delay.
                    if(AnexadoEm.Coluna<match.Coluna){ delay=delayRight; delayRight+=0.02f; } else
					if(AnexadoEm.Coluna>match.Coluna){ delay=delayLeft; delayLeft+=0.01f; } else
					if(AnexadoEm.Linha>match.Linha){ delay=delayUp; delayUp+=0.01f; } else
					if(AnexadoEm.Linha<match.Linha){ delay=delayDown; delayDown+=0.01f; }
                    BombParticle bomb=PoolManager.Pools["BoardItems"].Spawn("BombParticle",transform.position,Quaternion.identity).GetComponent<BombParticle>();
                    bomb.Play(match.Token,delay);
                    match.Token.SetBlocked("ExplodePowerUp - PowerUp");
                    match.Token.BlockedID=ID;
                    delay+=0.01f;
				}
			}
		}

		// PowerUp01 returns before the final Morrendo assignment, so it is marked dying only when
		// the 1 s shrink ends. Mata then sees a power-up and calls back into ExplodePowerUp, which
		// returns at once. The removal itself comes from Update fading Alpha, which the nested
		// tween is already driving to 0.
		if(Info.TipoToken==TipoToken.PowerUp01){
			tokenSprite.SetSprite("onboard_powerup_01_use");
			MasterAudio.PlaySound("sfx-openbottle");
			MasterAudio.PlaySound("sfx_powerup1",1f,null,0.2f);
			tokenSpriteUpLayer.gameObject.SetActive(true);
			tokenSpriteUpLayer.SetSprite("onboard_powerup_01_empty");
			tokenSpriteUpLayer.color=new Color(1,1,1,0);
			PoolManager.Pools["BoardItems"].Spawn("ExplodePowerUp1",transform.position,Quaternion.identity);
			DOTween.ToAlpha(()=>tokenSpriteUpLayer.color,(x)=>tokenSpriteUpLayer.color=x,1,0.5f).OnComplete(()=>{
			tokenSprite.SetSprite("onboard_powerup_01_empty");
			tokenSpriteUpLayer.gameObject.SetActive(false);
			DOTween.To(()=>Alpha,(x)=>Alpha=x,0,0.5f);
			});
			transform.DOScale(new Vector3(0,0,1),1).OnComplete(()=>{
				if(!Morrendo){
					Morrendo=true;
					Mata();				
				}
			}).SetEase(Ease.InBounce);
			MasterAudio.PlaySound("sfx_powerup1");
			return;
		}else if(Info.TipoToken==TipoToken.PowerUp04){
			// PowerUp04 is marked dying before its 1.4 s shrink, so the Mata at the end also just
			// falls through to the Update fade.
			Morrendo=true;
			PoolManager.Pools["BoardItems"].Spawn("ExplodePowerUp4",transform.position,Quaternion.identity);
			transform.DOScale(new Vector3(0,0,1),1.4f).OnComplete(()=>{
			Mata();
			});
			MasterAudio.PlaySound("sfx_powerup4");
			CameraShake.ShakeAll();
		}
		// Reached by PowerUp02 and PowerUp04; PowerUp02 starts no animation of its own here.
		Morrendo=true;
	}

	/// <summary>
	/// Only level items are immune to power-up blasts.
	/// </summary>
	public bool PodeSerMorto()
	{
		return Info.TipoToken!=TipoToken.LevelItem;
	}

	/// <summary>
	/// Coroutine. If the tile reports it broke something, the piece is left alone; otherwise Mata
	/// runs. Speed multiplies the shrink time, so Speed 2 gives 1 s. A refused Mata unblocks the
	/// piece so it can play on.
	/// </summary>
	public IEnumerator KillToken(float _Delay,float Speed=1){
		yield return new WaitForSeconds(_Delay);
		if(!AnexadoEm.QuebraSeTiverAlgo())
		if(Mata()){
			transform.DOScale(new Vector3(0,0,1),0.5f*Speed);
		}else{
			Blocked=false;
		}
	}

	/// <summary>
	/// Pool callback: restores every runtime field and re-registers in Board.TokenList. ItemSprite
	/// is set to scale 100 to match the scale Init tweens from, and EmMovimento=2 keeps the new
	/// piece unfocusable for two frames.
	/// </summary>
	public void OnSpawned(){
		GetComponent<MeshRenderer>().enabled=true;
		JaChecouLaterais=false;
		tokenSprite.color=Color.white;
		BlockedID=0;
		DOTween.Kill(ItemSprite.transform);
		ItemSprite.transform.localEulerAngles=Vector3.zero;
		ItemSprite.transform.localScale=Vector3.one*100;
		ItemSprite.gameObject.SetActive(false);
		Info.PodeCair=true;
		transform.eulerAngles=Vector3.zero;
		FadeOutMultiplier=1;
		transform.localScale=Vector3.one;
		tokenSprite.transform.localScale=Vector3.one;
		Board.board.ParadoTickCount=0;
		EmMovimento=2;
		TempoParado=0;
		tokenSprite.SortingOrder=5;
		Aparecendo=true;
		AnimandoTween=false;
		Morrendo=false;
		Blocked=false;
		tokenSprite.transform.localScale=Vector3.one;
		JaQuebrouCoisasEmbaixo=false;
		SpawnAoMorrer=string.Empty;
		Rotation=0;
		// Going through the setter also hides the web sprite.
		PresoPattern=TabObstacle.None;
		GetComponent<Renderer>().enabled=true;
		Board.board.TokenList.Add(this);

	}

	public void OnDespawned(){
		// _lastanexasdoem is used first because Despawn clears AnexadoEm before the pool calls
		// this. Without it there would be no tile to place the follow-up piece on.
		BoardTab tile=_lastanexasdoem;
		if(!tile) tile=AnexadoEm;

		// A power-up name or "Imp" spawns that type on the same tile; any other non-empty value is
		// treated as a sprite name and spawns a plain piece of that kind.
		if(SpawnAoMorrer=="PowerUp01"){
			Board.board.Tabs[tile.Coluna,tile.Linha].SpawnToken(true,TipoToken.PowerUp01);
		}else
		if(SpawnAoMorrer=="PowerUp03A"){
			Board.board.Tabs[tile.Coluna,tile.Linha].SpawnToken(true,TipoToken.PowerUp03A);
		}else
		if(SpawnAoMorrer=="PowerUp03B"){
			Board.board.Tabs[tile.Coluna,tile.Linha].SpawnToken(true,TipoToken.PowerUp03B);
		}else
		if(SpawnAoMorrer=="PowerUp04"){
			Board.board.Tabs[tile.Coluna,tile.Linha].SpawnToken(true,TipoToken.PowerUp04);
		}else
		if(SpawnAoMorrer=="Imp"){
			Board.board.Tabs[tile.Coluna,tile.Linha].SpawnToken(true,TipoToken.Imp);
		}else
		if(SpawnAoMorrer!=string.Empty){
			Token NewToken=Board.board.Tabs[tile.Coluna,tile.Linha].SpawnToken(true,TipoToken.Token);
			NewToken.TrocaTipo(SpawnAoMorrer);
			NewToken.transform.localScale=new Vector3(0,0,1);
			transform.DOScale(Vector3.one,0.5f).SetEase(Ease.InOutBounce);
		}

		// If the tile still points at this piece, the setter clears the tile; if another piece
		// already owns it, only this piece's field is dropped, so the new owner keeps the tile.
		if(AnexadoEm){
            if(AnexadoEm.Token==this){
                AnexadoEm=null;
            }else{
                _anexasdoem=null;
            }
        }
		
		CombinandoCom.Clear();
		CombinandoComColuna.Clear();
		CombinandoComLinha.Clear();

		// Removed from all three lists whatever the type; List.Remove on a missing item does
		// nothing.
		Board.board.TokenList.Remove(this);
		Board.board.ImpList.Remove(this);
		Board.board.LevelItemsList.Remove(this);
		// Only plain pieces add to the match statistics and to the counters of every unlocked
		// power-up.
		if(Info.TipoToken==TipoToken.Token){
			Board.board.Statistics.Tokens++;

            foreach(PowerUpSave pup in Main.main.player.SaveData.PowerUp){
                if(pup.Unlocked) pup.Tokens++;
            }
		}

		// Level items report their sprite name as the found item, except in editor mode.
		if(!Board.board.EditorMode)
			if(Info.TipoToken==TipoToken.LevelItem){
				LevelObjectives.instance.LevelItemFound(ItemSprite.sprite.name);
			}

		// TotalTokensLivres is incremented in Init for plain tokens and level items and when a web
		// is broken. This decrement keeps the count in step when such a piece leaves.
		if(Info.TipoToken==TipoToken.Token || Info.TipoToken==TipoToken.LevelItem){
			Board.board.TotalTokensLivres--;
		}

		// Rock and gate objectives only count while a level is being played.
		if(Board.board.isPlaying()){
			if(Info.TipoToken==TipoToken.Rock){
				Board.board.Objectives.Rock.QtdeCompleted++;
			}
			if(Info.TipoToken==TipoToken.Gate){
				Board.board.Objectives.Gate.QtdeCompleted++;
			}			
		}

	}
		
	/// <summary>
	/// Uniform pick among plain pieces free to fall; the int Range upper bound is exclusive, so
	/// every index can be drawn. Returns null when none qualify.
	/// </summary>
	public static Token RandomToken(){
		List<Token> tokensValidos=new List<Token>();
        foreach(Token T in Board.board.TokenList){
            if(T && T.PodeCair() && T.Info.TipoToken==TipoToken.Token){
                tokensValidos.Add(T);
            }
        }
        
        if(tokensValidos.Count>0){
            return tokensValidos[UnityEngine.Random.Range(0,tokensValidos.Count)];
		}
		return null;
	}

	/// <summary>
	/// Prefers idle non-plain pieces (power-ups, imps and other special pieces that are not
	/// appearing, tweening, dying, blocked or cooling down). Only when there are none does it fall
	/// back to plain pieces under a web or on a gold tile; returns null if both sets are empty.
	/// </summary>
	public static Token RandomTokenPreso(){
		List<Token> tokensValidos=new List<Token>();
		List<Token> tokensPreso=new List<Token>();
        foreach(Token T in Board.board.TokenList){
            if(T && T.Info.TipoToken!=TipoToken.Token){
				if(!T.Aparecendo && !T.AnimandoTween && !T.Morrendo && !T.Blocked && T.BlockedMatchTickCount<=0 && !DOTween.IsTweening(T.transform)){
					tokensValidos.Add(T);
				}
            }else{
				if(T && T.Info.TipoToken==TipoToken.Token){
					if(T.PresoPattern!=TabObstacle.None || (T.AnexadoEm && T.AnexadoEm.GoldTile>0)){
						tokensPreso.Add(T);
					}
				}
			}
        }
        
        if(tokensValidos.Count>0){
            return tokensValidos[UnityEngine.Random.Range(0,tokensValidos.Count)];
		}else
		if(tokensPreso.Count>0){
			return tokensPreso[UnityEngine.Random.Range(0,tokensPreso.Count)];
		}
		return null;
	}

    /// <summary>
    /// The guards run in order: playing and UI free, a move available, pointer not over UI, at most
    /// one touch. A first click selects; a click on an orthogonal neighbour swaps and clears the
    /// selection; a click elsewhere moves the selection.
    /// </summary>
    void OnMouseDown(){
		if(Board.board.Status!=BoardStatus.bsPlaying || Main.main.BlockedUITickCount>0){
			return;
		}
		if(!Board.board.HaveMovementsAvailable()){
			return;
		}
		if(UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject()){
			return;
		}
		if(Input.touchCount>1){
			return;
		}
		// A second click on the selected power-up detonates it; the focus test below then fails,
		// because the piece is dying or tweening.
		if(Board.board.TokenSelecionado==this && (int)Info.TipoToken>=(int)TipoToken.PowerUp01){
			ExplodePowerUp();
		}
        if(PodeFocar()){
            if (Board.board.TokenSelecionado == null){
                Board.board.TokenSelecionado=this;
            }else{
				if(EstaDoLadinho(Board.board.TokenSelecionado)){
					TrocaPosicoes(Board.board.TokenSelecionado);
					Board.board.TokenSelecionado=null;					
				}else{
					Board.board.TokenSelecionado=this;					
				}
			}

        }
    }

	/// <summary>
	/// Drag-to-swap: with the button held and another piece selected, entering a neighbour swaps at
	/// once, while entering a non-neighbour returns before the focus marker moves.
	/// </summary>
	void OnMouseEnter(){
		if(Board.board.Status!=BoardStatus.bsPlaying || Main.main.BlockedUITickCount>0){
			return;
		}
        Board.board.TokenMouseOver=this;
        if(PodeFocar()){


			if(Input.GetMouseButton(0) && Board.board.TokenSelecionado!=null && Board.board.TokenSelecionado!=this)
			{
				if (EstaDoLadinho(Board.board.TokenSelecionado)){
					TrocaPosicoes(Board.board.TokenSelecionado);
					Board.board.TokenSelecionado=null;
				}else{
					return;
				}
            }
			
            Board.board.TokenEmFoco=this;
            Board.board.Foco.transform.position=transform.position;
            Board.board.Foco.GetComponent<Renderer>().enabled=true;
        }
    }


    void OnMouseUp(){
    }

    /// <summary>
    /// Runs whatever the board status, so hover state is always cleared.
    /// </summary>
    void OnMouseExit(){
        Board.board.TokenEmFoco=null;
        Board.board.TokenMouseOver=null;
        Board.board.Foco.GetComponent<Renderer>().enabled=false;
    }

	/// <summary>
	/// Flood fill over the four orthogonal neighbours with the same TokenID, collected into
	/// TokensSelecionados. The Contains check marks visited pieces, so the recursion ends, but its
	/// depth grows with the group size.
	/// </summary>
	public void SelecionaVizinhos(){

		if(!Board.board.TokensSelecionados.Contains(this)){
			Board.board.TokensSelecionados.Add(this);
			Token T=Board.board.BoardTokenInColunaLinha(AnexadoEm.Coluna-1,AnexadoEm.Linha);
			if(T && T.TokenID==TokenID){
				T.SelecionaVizinhos();
			}
			T=Board.board.BoardTokenInColunaLinha(AnexadoEm.Coluna+1,AnexadoEm.Linha);
			if(T && T.TokenID==TokenID){
				T.SelecionaVizinhos();
			}
			T=Board.board.BoardTokenInColunaLinha(AnexadoEm.Coluna,AnexadoEm.Linha-1);
			if(T && T.TokenID==TokenID){
				T.SelecionaVizinhos();
			}
			T=Board.board.BoardTokenInColunaLinha(AnexadoEm.Coluna,AnexadoEm.Linha+1);
			if(T && T.TokenID==TokenID){
				T.SelecionaVizinhos();
			}
		}
	}

	/// <summary>
	/// Both pieces are detached before either is reattached. Assigning directly would let the
	/// second setter null the tile the first piece just claimed: its old tile is that same tile.
	/// </summary>
	private void TrocaPosicoes(Token trocaCom,bool Voltando=false){
		if(!Board.board.HaveMovementsAvailable()){
			return;
		}
		// Both clocks start below zero for the 0.2 s tween; AcabouSwap sets them back to 0.
		trocaCom.TempoParado=-1;
		TempoParado=-1;
		Board.board.ParadoTickCount=0;
		FazendoSwapCom=trocaCom;
		trocaCom.FazendoSwapCom=this;

		BoardTab otherTab=trocaCom.AnexadoEm;
		BoardTab ownTab=AnexadoEm;
		trocaCom.AnexadoEm=null;
		AnexadoEm=null;
		AnexadoEm=otherTab;
		trocaCom.AnexadoEm=ownTab;
		float time=0.2f;
		// Only the forward swap has a completion callback, so a swap back is not checked again and
		// cannot loop.
		if(!Voltando){
			transform.DOMove(trocaCom.transform.position,time).OnComplete(()=>{
				AcabouSwap();
			}).SetEase(Ease.OutSine);
		}else{
			transform.DOMove(trocaCom.transform.position,time).SetEase(Ease.OutSine);			
		}
		trocaCom.transform.DOMove(transform.position,time).SetEase(Ease.OutSine);
		MasterAudio.PlaySound("sfx-token-swap");
		MasterAudio.PlaySound("sfx-token-move");

	}
	/// <summary>
	/// Runs when the forward tween ends and checks both pieces. If neither forms a line, power-ups
	/// in the pair detonate, and if there is none the pieces swap back with the wrong-move sound.
	/// The swap back sets the partner links again, and the two lines after clear them. If a line
	/// formed, power-ups still detonate, the match lists are cleared and the board is told a valid
	/// move was made.
	/// </summary>
	void AcabouSwap(){
		Board.board.ParadoTickCount=0;
		Board.board.CheckNoMoreMoves=0f;
		TempoParado=0;
		FazendoSwapCom.TempoParado=0;
		CheckCombinandoCom();
		FazendoSwapCom.CheckCombinandoCom();
		if(CombinandoComTotal==0 && FazendoSwapCom.CombinandoComTotal==0){

			if((int)Info.TipoToken>=(int)TipoToken.PowerUp01){
				ExplodePowerUp();
				if((int)FazendoSwapCom.Info.TipoToken>=(int)TipoToken.PowerUp01)
				FazendoSwapCom.ExplodePowerUp();
			}else
			if((int)FazendoSwapCom.Info.TipoToken>=(int)TipoToken.PowerUp01){
				FazendoSwapCom.ExplodePowerUp();
			}else{				
				TrocaPosicoes(FazendoSwapCom,true);
				MasterAudio.PlaySound("sfx-wrong-move");
			}
			FazendoSwapCom.FazendoSwapCom=null;
			FazendoSwapCom=null;
		}else{
			if((int)Info.TipoToken>=(int)TipoToken.PowerUp01){
				ExplodePowerUp();
			}
			if((int)FazendoSwapCom.Info.TipoToken>=(int)TipoToken.PowerUp01){
				FazendoSwapCom.ExplodePowerUp();
			}
			FazendoSwapCom.CombinandoCom.Clear();
			CombinandoCom.Clear();
			FazendoSwapCom.FazendoSwapCom=null;
			FazendoSwapCom=null;
			Board.board.FezMovimentoValido();
		}
	}

	/// <summary>
	/// Orthogonal neighbours only; diagonals, a null selection or an unattached selection give
	/// false. This piece must itself be attached.
	/// </summary>
	private bool EstaDoLadinho(Token tokenSelecionado){
		if(tokenSelecionado==null || !tokenSelecionado.AnexadoEm){ return false; }
		return     (tokenSelecionado.AnexadoEm.Coluna==AnexadoEm.Coluna && tokenSelecionado.AnexadoEm.Linha==AnexadoEm.Linha-1)
				|| (tokenSelecionado.AnexadoEm.Coluna==AnexadoEm.Coluna-1 && tokenSelecionado.AnexadoEm.Linha==AnexadoEm.Linha)
				|| (tokenSelecionado.AnexadoEm.Coluna==AnexadoEm.Coluna && tokenSelecionado.AnexadoEm.Linha==AnexadoEm.Linha+1)
				|| (tokenSelecionado.AnexadoEm.Coluna==AnexadoEm.Coluna+1 && tokenSelecionado.AnexadoEm.Linha==AnexadoEm.Linha);
	}

	/// <summary>
	/// Uses the partial focus test, so webbed pieces and pieces with PodeCair off still count as
	/// part of a line; only plain pieces can match.
	/// </summary>
	public bool PodeCombinar(){
		return PodeFocar(false) && BlockedMatchTickCount<=0 && Info.TipoToken==TipoToken.Token;
	}

    /// <summary>
    /// The full check also needs no obstacle and Info.PodeCair; PodeCombinar skips those two.
    /// </summary>
    public bool PodeFocar(bool _ChecagemCompleta=true){
		bool ok=EmMovimento==0 && !Morrendo && AnexadoEm!=null && !Blocked && !Aparecendo && !AnimandoTween && !DOTween.IsTweening(transform);
		if(_ChecagemCompleta){
			ok=ok && (PresoPattern==TabObstacle.None && Info.PodeCair);
		}
		return ok;
    }

	public bool NoFocoDoPoder(){
		return false;
	}

	/// <summary>
	/// Inside FixedUpdate, Time.deltaTime returns the fixed step, so both timers advance per
	/// physics step.
	/// </summary>
	public void FixedUpdate(){
		if(!AnexadoEm){
			DesanexadoTickCount+=Time.deltaTime;
			if(DesanexadoTickCount>3){
				Mata();
			}
		}
		if(FazendoShuffleCom!=null){
			if(!FazendoShuffleCom.gameObject.activeSelf || FazendoShuffleCom.FazendoShuffleCom!=this){
				FazendoShuffleCom=null;
			}
		}

		if(Board.board.EditorMode){
			GetComponent<Collider>().enabled=false;
		}

		if(BlockedMatchTickCount>0){
			BlockedMatchTickCount-=Time.fixedDeltaTime;
		}

		// A plain piece that had falling disabled gets it back after one second at rest.
		if(Info.TipoToken==TipoToken.Token)
		if(!Info.PodeCair && TempoParado>=1){
			Info.PodeCair=true;
		}

        // Swap and Lightning highlight affected pieces with FocoPoder, other power-ups with
        // FocoPoderTop; NotValid shows on the hovered piece when it is not affected.
        if(LevelPowerUpBar.instance){
            if(LevelPowerUpBar.instance.ActivePowerUp==null){
                FocoPoder.SetActive(false);
				FocoPoderTop.SetActive(false);
				NotValid.SetActive(false);
            }else{
                FocoPoder.SetActive((LevelPowerUpBar.instance.ActivePowerUp.PowerUp==LevelPowerUps.Swap || LevelPowerUpBar.instance.ActivePowerUp.PowerUp==LevelPowerUps.Lightning) && LevelPowerUpBar.instance.TokensAfetados.Contains(this));
                FocoPoderTop.SetActive(LevelPowerUpBar.instance.ActivePowerUp.PowerUp!=LevelPowerUps.Swap && LevelPowerUpBar.instance.ActivePowerUp.PowerUp!=LevelPowerUps.Lightning && LevelPowerUpBar.instance.TokensAfetados.Contains(this));
                NotValid.SetActive(Board.board.TokenMouseOver==this && !LevelPowerUpBar.instance.TokensAfetados.Contains(this));
            }
        }

        _TokenSelecionadoEffect.enabled=AnexadoEm!=null && (Board.board.TokenSelecionado==this || Board.board.TokensSelecionados.Contains(this));

        // Counter-rotates against the board's rotation plus Rotation: board z at 90 and Rotation
        // 10 give the piece z -100.
        _transform.localEulerAngles=-new Vector3(Board.board.cachedTrasnform.localEulerAngles.x, Board.board.cachedTrasnform.localEulerAngles.y, Board.board.cachedTrasnform.localEulerAngles.z+Rotation);

		// A level item with no visible tile in higher rows of its column detaches, which stops
		// this branch from running again. Each matching objective gets a flying copy: it moves for
		// 1×time after a 1×time delay, then shrinks from 1.5×time to 2×time, so time 1.2 ends at
		// 2.4 s with 5000 points and the despawn.
		if(Info.TipoToken==TipoToken.LevelItem && ChegouNoFinalDaTela() && EmMovimento==0 && !FazendoSwapCom){

			Desanexa();
			for(int i=0;i<LevelObjectives.instance.Objectives.Count;i++){
				LevelObjective objetive=LevelObjectives.instance.Objectives[i];
				if(objetive.ObjectiveType==ObjectiveType.LevelItem){
					if(objetive.ObjectiveItem.Item==ItemSprite.sprite.name){
						MasterAudio.PlaySound("levelitem_found");
						Transform LevelItemFound=PoolManager.Pools["BoardItems"].Spawn("LevelItemFound",transform.position,Quaternion.identity);
						transform.localScale=new Vector3(0,0,1);
						LevelItemFound.GetComponent<SpriteRenderer>().sprite=ItemSprite.sprite;
						float time=UnityEngine.Random.Range(1f,1.5f);
						LevelItemFound.localScale=Vector3.one*100;
						LevelItemFound.DOScale(new Vector3(110,110,110),1*time).SetEase(Ease.OutBounce);
						LevelItemFound.position=new Vector3(LevelItemFound.position.x,LevelItemFound.position.y,objetive.transform.position.z);
						LevelItemFound.DOLocalMove(new Vector3(UnityEngine.Random.Range(-150,150),UnityEngine.Random.Range(0,150),0),0.9f*time).SetRelative(true).SetEase(Ease.InOutSine);
						LevelItemFound.DOMove(objetive.transform.position,1*time).SetDelay(1*time).SetEase(Ease.InOutSine);
						LevelItemFound.DOScale(new Vector3(0,0,1),0.5f*time).SetDelay(1.5f*time).SetEase(Ease.InBack).OnComplete(()=>{
							ScoreEffect.Spawn(5000,objetive.transform.position,1);							
							PoolManager.Pools["BoardItems"].Despawn(LevelItemFound);
							Despawn();							
						});
						
					}
				}
			}
		}
	}

	/// <summary>
	/// True when no tile with a higher Linha in the same column is visible; a piece in the last row
	/// is always true.
	/// </summary>
	private bool ChegouNoFinalDaTela(){
		if(!AnexadoEm) return false;
		bool OK=true;
		for(int i=AnexadoEm.Linha+1;i<=Board.board.Info.TotalLinhas-1;i++){
			if(Board.board.Tabs[AnexadoEm.Coluna,i].Visible){
				OK=false;
			}
		}
		return OK;
	}

	/// <summary>
	/// Tile alpha times Alpha drives the sprite, web and item colours. Hovering grows the scale by
	/// 0.5 per second up to 1.1, reached after 0.2 s, and leaving shrinks it back to 1.
	/// </summary>
	void Update () {

		if(AnexadoEm!=null){
			tokenSprite.color=new Color(tokenSprite.color.r,tokenSprite.color.g,tokenSprite.color.b,AnexadoEm.TabSprite.color.a*Alpha);
			Web.color=tokenSprite.color;
			ItemSprite.color=tokenSprite.color;
			if(!Morrendo && !Blocked && !Aparecendo && !AnimandoTween){
				if(Board.board.TokenEmFoco==this){
					transform.localScale=new Vector3(transform.localScale.x+Time.deltaTime/2f,transform.localScale.y+Time.deltaTime/2f,transform.localScale.z);
					if(transform.localScale.x>1.1f){
						transform.localScale=Vector3.one*1.1f;
					}
				}else{
					transform.localScale=new Vector3(transform.localScale.x-Time.deltaTime/2f,transform.localScale.y-Time.deltaTime/2f,transform.localScale.z);
					if(transform.localScale.x<1){
						transform.localScale=Vector3.one; 
					}
				}			
			}
		}

        // TempoParado counts seconds since the piece last moved; sliding, matching and swapping
        // reset it.
        TempoParado+=Time.deltaTime;
		if(EmMovimento>0){
			MovimentoTime+=Time.deltaTime;
		}else if(MovimentoTime>0){
			MovimentoTime-=Time.deltaTime;
		}else{
			MovimentoTime=0;
		}

		if(!Board.board.isPlaying()) return;

		// Four frames after landing, a piece that moved for over 0.1 s hops 10 units up in 0.08 s,
		// then drops back.
		if(NeedCheckPrecisaQuicar>0){
				NeedCheckPrecisaQuicar--;
				if(NeedCheckPrecisaQuicar==0){
					if(MovimentoTime>0.1f){
						transform.DOLocalMoveY(10,0.08f).SetRelative(true).SetEase(Ease.OutSine);
						transform.DOLocalMoveY(-10,0.05f).SetRelative(true).SetEase(Ease.OutSine).SetDelay(0.08f).SetEase(Ease.OutBounce);
					}
				}
		}
		if(EmMovimento>0) EmMovimento--;
		// FadeOutMultiplier comes from Mata, so Mata(2) fades twice as fast; at Alpha 0 the piece
		// is removed.
		if(Morrendo){
			Alpha-=Time.deltaTime*Board.board.Configuration.FadeOutSpeed*FadeOutMultiplier;
			if(Alpha<=0){
				Extermina();
			}
		}
		if(Aparecendo){
			Alpha+=Time.deltaTime*Board.board.AparecendoSpeed;
			if(Alpha>1){
				Alpha=1;
				Aparecendo=false;
			}
		}

		// Slides only while attached, unblocked, not shuffling and not tweened. Downward moves go
		// at QuedaSpeed and clamp on the tile, marking the landing. A piece below its tile rises
		// at 300 units per second, may pass the tile by up to 30, and is then brought down by the
		// downward branch. Sideways moves go at QuedaSpeed and clamp.
		if(_anexasdoem!=null && !Blocked && !FazendoShuffleCom){

			if(_transform.position.y!=AnexadoEm.cachedTrasnform.position.y  || _transform.position.x!=AnexadoEm.cachedTrasnform.position.x){
                if(!DOTween.IsTweening(transform)){

				if(_transform.position.y!=AnexadoEm.cachedTrasnform.position.y){
					if(_transform.position.y>AnexadoEm.cachedTrasnform.position.y){
						_transform.Translate(new Vector3(0,-Time.deltaTime*Board.board.Configuration.QuedaSpeed,0));
						Board.board.ParadoTickCount=0;
						if(_transform.position.y<AnexadoEm.cachedTrasnform.position.y){
							_transform.position=new Vector3(_transform.position.x,AnexadoEm.cachedTrasnform.position.y,_transform.position.z);
							
							if(Caindo){
								NeedCheckPrecisaQuicar=4;
							}
							Caindo=false;
							MasterAudio.PlaySound("sfx-token-move");
							
						}

					}else{
						_transform.Translate(new Vector3(0,Time.deltaTime*300,0));
						Board.board.ParadoTickCount=0;
						if(_transform.position.y>AnexadoEm.cachedTrasnform.position.y+30){
							_transform.position=new Vector3(_transform.position.x,AnexadoEm.cachedTrasnform.position.y+30,_transform.position.z);
						}
					}
					TempoParado=0;
					EmMovimento=1;

				}

				if(_transform.position.x!=AnexadoEm.cachedTrasnform.position.x){
					if(_transform.position.x<AnexadoEm.cachedTrasnform.position.x){
						_transform.Translate(new Vector3(Time.deltaTime*Board.board.Configuration.QuedaSpeed,0,0));
						Board.board.ParadoTickCount=0;
						if(_transform.position.x>AnexadoEm.cachedTrasnform.position.x){
							_transform.position=new Vector3(AnexadoEm.cachedTrasnform.position.x,_transform.position.y,_transform.position.z);
						}

					}else{
						_transform.Translate(new Vector3(-Time.deltaTime*Board.board.Configuration.QuedaSpeed,0,0));
						Board.board.ParadoTickCount=0;
						if(_transform.position.x<AnexadoEm.cachedTrasnform.position.x){
							_transform.position=new Vector3(AnexadoEm.cachedTrasnform.position.x,_transform.position.y,_transform.position.z);
						}
					}
					EmMovimento=1;
					Board.board.LastMovementTickCount=0;
					TempoParado=0;
				}
				}
			}
		}
    }

	/// <summary>
	/// Marks the piece blocked and restarts the hint timer. For an attached plain piece it handles
	/// gold or metal tiles and objective counts. Unless told not to, or already done, it then
	/// breaks obstacles on the four neighbouring tiles.
	/// </summary>
	public void BeforeDespawn(bool CriaPowerUp=true,bool QuebraLaterais=true){
		SetBlocked("BeforeDespawn");
		Board.board.HintTickCount=0;
		if(Info.TipoToken==TipoToken.Token && AnexadoEm){
			if(AnexadoEm.GoldTile>0 || AnexadoEm.MetalTile>0){
				AnexadoEm.KillSpecialTokenIfPossible(this);
			}
			CheckObjectiveParticle();
			JaQuebrouCoisasEmbaixo=true;
		}
		if(Info.TipoToken==TipoToken.Token && QuebraLaterais && !JaChecouLaterais){
			QuebraAnexadoLaterais();
		}
	}

	/// <summary>
	/// Counts this piece toward each of the five token objectives whose sprite matches and that
	/// exists and is unfinished.
	/// </summary>
	void CheckObjectiveParticle(){
		SpawnParticleIfCan(Board.board.Objectives.Token1);
		SpawnParticleIfCan(Board.board.Objectives.Token2);
		SpawnParticleIfCan(Board.board.Objectives.Token3);
		SpawnParticleIfCan(Board.board.Objectives.Token4);
		SpawnParticleIfCan(Board.board.Objectives.Token5);
	}

	public void SpawnParticleIfCan(BoardObjective _objective){
		if(_objective.ExistsAndNotCompleted()){

			if(Info.TokenSprite==_objective.spriteId){
				_objective.QtdeCompleted++;
			}
		}
	}

	/// <summary>
	/// Guarded by IsSpawned, so later calls, for example from both a tween and Extermina, do
	/// nothing.
	/// </summary>
	public void Despawn(){
		if(PoolManager.Pools["BoardItems"].IsSpawned(transform))
		{
			AnexadoEm=null;
			PathologicalGames.PoolManager.Pools["BoardItems"].Despawn(transform);
		}
	}

    /// <summary>
    /// Info.Configure runs first because TrocaTipo reads the type. The piece sits 10 units in front
    /// of its tile on z. Without fade-in, Alpha starts at 1 with Aparecendo still set, and the
    /// first playing Update pushes Alpha past 1 and clears it. Power-ups grow their sprite, imps
    /// grow the whole piece, and level items wobble ±8 degrees while scaling between 100 and 85.
    /// </summary>
    public void Init(BoardTab _startat, bool FadeIn, TipoToken _tipo, Sprite LevelItemSprite=null){

        Info.Configure(_tipo);
        gameObject.transform.localScale=Vector3.one;
        AnexadoEm=_startat;
        transform.position=new Vector3(AnexadoEm.transform.position.x,AnexadoEm.transform.position.y,AnexadoEm.transform.position.z-10);


        // An empty TokenSprite makes TrocaTipo pick a random available sprite.
        TrocaTipo(Info.TokenSprite);
        Alpha=0;
        gameObject.transform.parent=Board.board.transform;
        Aparecendo=true;
        if(!FadeIn) Alpha=1;

		if((int)_tipo>=(int)TipoToken.PowerUp01){
			AnimandoTween=true;
			tokenSprite.transform.localScale=new Vector3(0,0,1);
			tokenSprite.transform.DOScale(Vector3.one,0.5f).SetEase(Ease.OutBack).OnComplete(()=>{AnimandoTween=false;});
		}

		if(_tipo==TipoToken.Imp){
			AnimandoTween=true;
			MasterAudio.PlaySound("sfx_imp_grow");
			transform.localScale=new Vector3(0,0,1);
			transform.DOScale(Vector3.one,0.5f).SetEase(Ease.OutBounce).OnComplete(()=>{AnimandoTween=false;});
			Board.board.ImpList.Add(this);
		}

		if(_tipo==TipoToken.LevelItem){
			GetComponent<MeshRenderer>().enabled=false;
			ItemSprite.sprite=LevelItemSprite;
			ItemSprite.gameObject.SetActive(true);
			Board.board.LevelItemsList.Add(this);
			ItemSprite.transform.localEulerAngles=new Vector3(0,0,-8);
			ItemSprite.transform.DOLocalRotate(new Vector3(0,0,8),3).SetEase(Ease.InOutSine).SetLoops(-1,LoopType.Yoyo);
			ItemSprite.transform.DOScale(new Vector3(85,85,85),4).SetEase(Ease.InOutSine).SetLoops(-1,LoopType.Yoyo);
		}

		if(_tipo==TipoToken.Token || _tipo==TipoToken.LevelItem){
			Board.board.TotalTokensLivres++;
		}

    }

    /// <summary>
    /// Covers only lasting locks; unlike PodeCair it ignores passing animation, swap and shuffle
    /// states.
    /// </summary>
    public bool TemAlgumaTravaParaCair(){
        return (Blocked || !Info.PodeCair || PresoPattern!=TabObstacle.None);
    }

    public bool PodeCair(){
        bool ok=
                !Aparecendo &&
                !AnimandoTween &&
                !Morrendo &&
				!Blocked &&
                Info.PodeCair &&
                PresoPattern==TabObstacle.None &&
                !DOTween.IsTweening(transform) &&
				BlockedMatchTickCount<=0 &&
                FazendoShuffleCom==null &&
                FazendoSwapCom==null;

        return ok;
    }

	/// <summary>
	/// The piece must be attached; the setter also records the tile in _lastanexasdoem.
	/// </summary>
	public void Desanexa(){
        AnexadoEm.Token=null;
        AnexadoEm=null;
	}

	/// <summary>
	/// Collects this piece plus every piece in its partners' own CombinandoCom lists, so it relies
	/// on CheckCombinandoCom having run on each partner. TokenBonus, where the score appears, is
	/// the unwebbed piece with the smallest TempoParado.
	/// </summary>
	public void FazCombinacao(){

		if(HintArrow.instance!=null) HintArrow.instance.Hide();
		List<Token> TokensAMatar=new List<Token>();
		TokensAMatar.Add(this);
		string TokenSpriteName=string.Empty;

		Token TokenBonus=this;
		foreach(Token T in CombinandoCom){
			if(T.TempoParado<=TokenBonus.TempoParado && T.PresoPattern==TabObstacle.None){
				TokenBonus=T;
			}
			foreach(Token T2 in T.CombinandoCom){
				if(T2.TempoParado<=TokenBonus.TempoParado && T2.PresoPattern==TabObstacle.None){
					TokenBonus=T2;
				}
				if(!TokensAMatar.Contains(T2)){
					TokensAMatar.Add(T2);
				}
				if(T2.Info.TipoToken==TipoToken.Token){
					TokenSpriteName=T2.tokenSprite.CurrentSprite.name;
				}
			}			
		}
		Board.board.Statistics.Matchs++;
		CombinandoCom.Clear();
		// Four or more pieces with no power-up and no trapped piece merge into one; TokenKill, the
		// piece that moved last, is the one whose despawn spawns the result.
		if(TokensAMatar.Count>=4 && !TemPowerUp(TokensAMatar) && !TemPreso(TokensAMatar)){
			int TokensPontos=30;
			Token TokenKill=TokenAcabouMover(TokensAMatar);
			foreach(Token T in TokensAMatar){
				T.CombinandoCom.Clear();
				T.CombinandoComLinha.Clear();
				T.CombinandoComColuna.Clear();
				// Neighbour breaking is skipped here and done explicitly after the tweens start.
				T.BeforeDespawn(false,false);
				T.transform.DOMove(TokenKill.transform.position,0.4f).SetDelay(0.2f).SetEase(Ease.OutSine);
				T.transform.DOScale(new Vector3(1.2f,1.2f,1.2f),0.3f).SetEase(Ease.InOutBounce);
				T.transform.DOScale(new Vector3(0,0,0),0.3f).SetEase(Ease.InBack).SetDelay(0.3f).OnComplete(T.Despawn);
				T.QuebraAnexadoLaterais();

			}
			// Any two pieces differing in both row and column means an L or T shape, which gives
			// PowerUp04. Straight lines give PowerUp01 for four, and a rocket for five or more:
			// PowerUp03A when the first two pieces differ in row, PowerUp03B otherwise.
			bool ConsegueFazerCruz=false;
			for(int i=0;i<TokensAMatar.Count;i++){
				Token T1=TokensAMatar[i];
				for(int a=0;a<TokensAMatar.Count;a++){
					Token T2=TokensAMatar[a];
					if(T2.AnexadoEm.Linha!=T1.AnexadoEm.Linha && T2.AnexadoEm.Coluna!=T1.AnexadoEm.Coluna){
						ConsegueFazerCruz=true;
						break;
					}
				}
			}

			if(ConsegueFazerCruz)
				TokenKill.SpawnAoMorrer="PowerUp04";
			else{	
				if(TokensAMatar.Count==4){
					TokenKill.SpawnAoMorrer="PowerUp01";
				}else
				if(TokensAMatar.Count>=5){
					TokenKill.SpawnAoMorrer=TokensAMatar[0].AnexadoEm.Linha!=TokensAMatar[1].AnexadoEm.Linha?"PowerUp03A":"PowerUp03B";
				}else{
					TokenKill.SpawnAoMorrer=tokenSprite.CurrentSprite.name;
				}
			}
			Board.board.Statistics.Bomb++;
			MasterAudio.PlaySound("sfx-token-match");
			MasterAudio.PlaySound("sfx_generate_powerup");
			// Score is 30 + 30×(count-3), times the bonus multiplier: 4 pieces give 60, 5 give 90.
			ScoreEffect.Spawn(TokensPontos+30*(TokensAMatar.Count-3),TokenBonus.AnexadoEm.transform.position,Board.board.Statistics.BonusMultiplier);
            Board.board.Statistics.AddBonusMultiplier();
		}else{
			// A plain match of 3 scores 30, before the multiplier.
			ScoreEffect.Spawn(30+30*(TokensAMatar.Count-3),TokenBonus.AnexadoEm.transform.position,Board.board.Statistics.BonusMultiplier);
            Board.board.Statistics.AddBonusMultiplier();
			foreach(Token T in TokensAMatar){
				T.KillMatch();
				T.CombinandoCom.Clear();
				T.CombinandoComLinha.Clear();
				T.CombinandoComColuna.Clear();
			}
			MasterAudio.PlaySound("sfx-token-match");
		}
	}

	/// <summary>
	/// Asks each existing orthogonal neighbour tile to break what it holds, tagged with this
	/// piece's BlockedID.
	/// </summary>
	void QuebraAnexadoLaterais(){
		JaChecouLaterais=true;
		if(AnexadoEm.Left){
			AnexadoEm.Left.QuebraSeTiverAlgo(BlockedID);
		}
		if(AnexadoEm.Right){
			AnexadoEm.Right.QuebraSeTiverAlgo(BlockedID);
		}
		if(AnexadoEm.Top){
			AnexadoEm.Top.QuebraSeTiverAlgo(BlockedID);
		}
		if(AnexadoEm.Down){
			AnexadoEm.Down.QuebraSeTiverAlgo(BlockedID);
		}
	}

	/// <summary>
	/// Relies on enum order: every type at or after PowerUp01 counts as a power-up, here and in the
	/// other casts in this class.
	/// </summary>
	bool TemPowerUp(List<Token> tokensAMatar){
		foreach(Token t in tokensAMatar){
			if((int)t.Info.TipoToken>=(int)TipoToken.PowerUp01){
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Any PresoPattern above None counts as trapped.
	/// </summary>
	bool TemPreso(List<Token> tokensAMatar){
		foreach(Token t in tokensAMatar){
			if(t.PresoPattern>TabObstacle.None){
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Extra z rotation added in FixedUpdate's counter-rotation; reset to 0 on spawn.
	/// </summary>
	float Rotation=0;
	public void TweenRotation(float Value){
		Rotation=Value;
	}

	/// <summary>
	/// Read by OnDespawned: a power-up name, "Imp", a sprite name or empty.
	/// </summary>
	public string SpawnAoMorrer;
	public float TempoParado=0;

	/// <summary>
	/// Smallest TempoParado wins, and because of &lt;= a tie goes to the later piece in the list.
	/// </summary>
	Token TokenAcabouMover(List<Token> tokensAMatar){
		Token TokenAcabouMover=tokensAMatar[0];

		foreach(Token T in tokensAMatar){
			if(T.TempoParado<=TokenAcabouMover.TempoParado){
				TokenAcabouMover=T;
			}
		}
		return TokenAcabouMover;
	}

	/// <summary>
	/// A trapped piece loses its obstacle instead and stays; an already blocked piece is left
	/// alone. Otherwise it shrinks for 0.4 s and calls Mata silently, so no second score or sound
	/// is made.
	/// </summary>
	void KillMatch(){
		if(CheckPreso()){ return; }
		if(Blocked) return;
		SetBlocked("KillMatch");
		DOTween.ToAlpha(()=>tokenSprite.color,(x)=>tokenSprite.color=x,0f,0.4f);
		QuebraAnexadoLaterais();
		transform.DOScale(new Vector3(0,0,1),0.4f).OnComplete(()=>{ Mata(1f,false); }).SetEase(Ease.InBack);
		Transform matchParticle=PoolManager.Pools["BoardItems"].Spawn("TokenMatchEffect",AnexadoEm.transform.position,Quaternion.identity);
		matchParticle.GetComponent<Renderer>().sortingOrder=100;
	}

	/// <summary>
	/// Returns true for any obstacle, so the caller spares the piece and the obstacle absorbs the
	/// hit. Only webs are actually broken here; the TotalTokensLivres increment pairs with the
	/// decrement in OnDespawned.
	/// </summary>
	public bool CheckPreso(){
		if(!AnexadoEm) return false;
		if(PresoPattern!=TabObstacle.None){
			if(PresoPattern==TabObstacle.Web){
				PathologicalGames.PoolManager.Pools["BoardItems"].Spawn("web_break",transform.position,Quaternion.identity);
				MasterAudio.PlaySound("sfx_web_break");
				PresoPattern=TabObstacle.None;
				ScoreEffect.Spawn(150,transform.position,1);
				Board.board.Objectives.Web.QtdeCompleted++;
				Board.board.TotalCurrentWebs--;
				Board.board.TotalTokensLivres++;
			}
			JaQuebrouCoisasEmbaixo=true;
			return true;
		}
		return false;
	}

	public float FadeOutMultiplier=1;
	/// <summary>
	/// Returns true only when the piece is set dying. The fade multiplier is stored even on
	/// refusal. Points are given before the Aparecendo check, so a piece still fading in can score
	/// without dying. Power-ups detonate instead and return false.
	/// </summary>
	public bool Mata(float _fadeOutMultiplier=1, bool PlaySound=true){
		FadeOutMultiplier=_fadeOutMultiplier;
		if(CheckPreso()){ return false; }

		if(PlaySound && !Morrendo && Info.TipoToken==TipoToken.Token){
			ScoreEffect.Spawn(30,transform.position,1);
		}

		if(Aparecendo || (EmMovimento>0 && AnimandoTween)){ return false; }

		if((int)Info.TipoToken>=(int)TipoToken.PowerUp01){
			ExplodePowerUp();
			return false;
		}

		Morrendo=true;
		SetBlocked("Mata");
        if(PlaySound)
		MasterAudio.PlaySound("sfx-token-match");
		return true;
	}

	/// <summary>
	/// For plain pieces the name minus "token" must parse as an integer ("token3" gives 3), or
	/// int.Parse throws.
	/// </summary>
	public void TrocaTipo(string _tokenname=""){
		tokenname=_tokenname==string.Empty?Board.board.Info.AvailableTokens[UnityEngine.Random.Range(0,Board.board.Info.AvailableTokens.Count)]:_tokenname;
        Info.TokenSprite=tokenname;

		gameObject.GetComponent<tk2dSprite>().SetSprite(tokenname);
		if(Info.TipoToken==TipoToken.Token){
			TokenID=int.Parse(tokenname.Replace("token",string.Empty));
		}else{
			TokenID=-1; }
	}

	/// <summary>
	/// Snaps at once onto the tile at the tile's own z, unlike Init's offset.
	/// </summary>
	public void MovePara(int coluna, int linha){
		AnexadoEm=Board.board.Tabs[coluna,linha];
		Board.board.Tabs[coluna,linha].Token=this;
		transform.position=new Vector3(AnexadoEm.transform.position.x,AnexadoEm.transform.position.y,AnexadoEm.transform.position.z);
	}

	/// <summary>
	/// Only reassigns the tile; Update slides the piece down, and Caindo makes the landing start
	/// the bounce check. A pending bounce is cancelled.
	/// </summary>
	public void Derruba(int Col, int Row){
		AnexadoEm=Board.board.Tabs[Col,Row];
		Board.board.Tabs[Col,Row].Token=this;
		NeedCheckPrecisaQuicar=0;
		Board.board.CheckNoMoreMoves=0f;
		Caindo=true;
	}

	/// <summary>
	/// Both pieces swell to 1.5 and back, and each flies along a random CatmullRom path at z -500
	/// to the other's position over 2 s; only this piece's path ends in EndShuffle. Coluna/25 is
	/// integer division, so columns below 25 wait exactly 1 s. Pairing a piece with itself animates
	/// it once.
	/// </summary>
	public void FazShuffleCom(Token token2){
		if(!AnexadoEm||!token2.AnexadoEm){ return; }
		FazendoShuffleCom=token2;
		token2.FazendoShuffleCom=this;
		float time=1+AnexadoEm.Coluna/25;
		transform.DOScale(new Vector3(1.5f,1.5f,1.5f),1).SetDelay(time).SetEase(Ease.InOutSine).SetLoops(2,LoopType.Yoyo);
		if(token2!=this){
			token2.transform.DOScale(new Vector3(1.5f,1.5f,1.5f),1).SetDelay(time).SetEase(Ease.InOutSine).SetLoops(2,LoopType.Yoyo);
		}
		transform.DOPath(new Vector3[]{
			transform.position, new Vector3(UnityEngine.Random.Range(-100,100),UnityEngine.Random.Range(-100,100),-500),
			new Vector3(UnityEngine.Random.Range(-100,100),UnityEngine.Random.Range(-100,100),-500),
			new Vector3(UnityEngine.Random.Range(-100,100),UnityEngine.Random.Range(-100,100),-500),
			new Vector3(UnityEngine.Random.Range(-100,100),UnityEngine.Random.Range(-100,100),-500),token2.transform.position},2,PathType.CatmullRom,PathMode.Full3D,10).SetDelay(time).SetEase(Ease.InSine).OnComplete(()=>EndShuffle());
		if(token2!=this){
			token2.transform.DOPath(new Vector3[]{token2.transform.position,
			new Vector3(UnityEngine.Random.Range(-100,100),UnityEngine.Random.Range(-100,100),-500),
			new Vector3(UnityEngine.Random.Range(-100,100),UnityEngine.Random.Range(-100,100),-500),
			new Vector3(UnityEngine.Random.Range(-100,100),UnityEngine.Random.Range(-100,100),-500),
			new Vector3(UnityEngine.Random.Range(-100,100),UnityEngine.Random.Range(-100,100),-500),
			transform.position
			},2,PathType.CatmullRom,PathMode.Full3D,10).SetDelay(time).SetEase(Ease.InSine);
		}
	}

	/// <summary>
	/// Applies the tile exchange once the flight ends, then clears both shuffle links.
	/// </summary>
	void EndShuffle(){
		TrocaPosicaoCom(FazendoShuffleCom);
		FazendoShuffleCom.FazendoShuffleCom=null;
		FazendoShuffleCom=null;
	}

	/// <summary>
	/// Uses FazendoShuffleCom, so it must run while that link is set, as EndShuffle does. Each
	/// piece takes the other's old tile if it is still empty; otherwise it is removed.
	/// </summary>
	public void TrocaPosicaoCom(Token _token){
		BoardTab tabAlvoTemp=AnexadoEm;
		BoardTab tabTargetTemp=_token.AnexadoEm;

		Desanexa();
		FazendoShuffleCom.Desanexa();

		if(tabTargetTemp.Token==null){
			AnexadoEm=tabTargetTemp;
		}else{
			Extermina();	
		}
		
		if (_token.AnexadoEm==null){
			_token.AnexadoEm=tabAlvoTemp;
		}else{
			_token.Extermina();
		}
	}

	/// <summary>
	/// False if any given piece is missing, not plain, or of another TokenID. In help mode the
	/// first success lifts the pieces and the hint arrow to the UIGlobal layer, places the help
	/// panel above or below depending on y &lt; 500, and turns the mode off.
	/// </summary>
	public bool CombinaCom(params Token[] boardTokens){
		foreach(Token tok in boardTokens){
			if(!tok || tok.Info.TipoToken!=TipoToken.Token || tok.TokenID!=TokenID){
				return false;
			}
		}
		if(Board.board.ShowingHelpSwapMode){
			Board.board.ShowingHelpSwapMode=false;
			foreach(Token tok in boardTokens){
				LevelInterface.instance.formHelp.HelpTokens.Add(tok);
				tok.gameObject.layer=LayerMask.NameToLayer("UIGlobal");
			}
			LevelInterface.instance.formHelp.HelpTokens.Add(this);
			gameObject.layer=LayerMask.NameToLayer("UIGlobal");
			LevelInterface.instance.formHelp.GetComponent<RectTransform>().anchoredPosition=transform.localPosition.y<500?new Vector2(27,220):new Vector2(27,-220);
			LevelInterface.instance.HintArrow.gameObject.layer=LayerMask.NameToLayer("UIGlobal");
		}
		return true;
	}

    /// <summary>
    /// _speed shortens each shake and adds loops: 5 gives 15 loops of 0.2 s, 3 s in all.
    /// </summary>
    public void Treme(float _speed=1){
        transform.DOShakeRotation(1f/_speed,new Vector3(0,0,15)).SetLoops((int)(3*_speed),LoopType.Yoyo);
    }

	/// <summary>
	/// Exact float equality works because the slide in Update clamps onto the tile position.
	/// </summary>
	public bool NaPosicaoAnexado(){
		return _transform.position.x==AnexadoEm.cachedTrasnform.position.x && _transform.position.y==AnexadoEm.cachedTrasnform.position.y; 
	}

	/// <summary>
	/// Scans outward in both directions along the row and the column, stopping at the first piece
	/// that cannot match. The scans cover columns 1 to TotalColunas-2 and rows 1 to TotalLinhas-2.
	/// With this piece at column 4 and matches at 2, 3 and 5, the horizontal list is [3, 2, 5] and
	/// is kept. Pieces found still appearing are marked as fully shown.
	/// </summary>
	public void CheckCombinandoCom(){
		CombinandoCom.Clear();
		CombinandoComColuna.Clear();
		CombinandoComLinha.Clear();
		if(!AnexadoEm){ return; }

		//TOKENS ANTES DELE
		for(int col=AnexadoEm.Coluna-1;col>0;col--){
            BoardTab tabAtual=Board.board.Tabs[col,AnexadoEm.Linha];
            if(tabAtual.TemAlgo() && tabAtual.Token.PodeCombinar() && tabAtual.Token.TokenID==TokenID){
                CombinandoComColuna.Add(tabAtual.Token);
                if(tabAtual.Token.Aparecendo) tabAtual.Token.Aparecendo=false;
            }else{
                break;
            }
		}

		//TOKENS DEPOIS DELE
		for(int col=AnexadoEm.Coluna+1;col<Board.board.Info.TotalColunas-1;col++){
            BoardTab tabAtual=Board.board.Tabs[col,AnexadoEm.Linha];
            if(tabAtual.TemAlgo() && tabAtual.Token.PodeCombinar() && tabAtual.Token.TokenID==TokenID){
                CombinandoComColuna.Add(tabAtual.Token);
                if(tabAtual.Token.Aparecendo) tabAtual.Token.Aparecendo=false;
            }else{
                break;
            }
		}

        if(CombinandoComColuna.Count<2) CombinandoComColuna.Clear();        

		for(int lin=AnexadoEm.Linha-1;lin>0;lin--){
            BoardTab tabAtual=Board.board.Tabs[AnexadoEm.Coluna,lin];
            if(tabAtual.TemAlgo() && tabAtual.Token.PodeCombinar() && tabAtual.Token.TokenID==TokenID){
                CombinandoComLinha.Add(tabAtual.Token);
                if(tabAtual.Token.Aparecendo) tabAtual.Token.Aparecendo=false;
            }else{
                break;
            }
		}

		//TOKENS DEPOIS DELE
		for(int lin=AnexadoEm.Linha+1;lin<Board.board.Info.TotalLinhas-1;lin++){
            BoardTab tabAtual=Board.board.Tabs[AnexadoEm.Coluna,lin];
            if(tabAtual.TemAlgo() && tabAtual.Token.PodeCombinar() && tabAtual.Token.TokenID==TokenID){
                CombinandoComLinha.Add(tabAtual.Token);
                 if(tabAtual.Token.Aparecendo) tabAtual.Token.Aparecendo=false;
            }else{
                break;
            }
		}

        if(CombinandoComLinha.Count<2) CombinandoComLinha.Clear();

		CombinandoCom.AddRange(CombinandoComColuna);
		CombinandoCom.AddRange(CombinandoComLinha);

		// Partners' rest clocks restart, which shapes the TokenBonus and TokenAcabouMover picks in
		// FazCombinacao.
		for(int i=0;i<CombinandoCom.Count;i++){
			Token oToken=CombinandoCom[i];
			oToken.TempoParado=0;
		}
    }

    /// <summary>
    /// Immediate removal with no fade: BeforeDespawn with defaults, so neighbours are broken, then
    /// Despawn. The null test is Unity's destroyed-object check.
    /// </summary>
    public void Extermina(bool GeraScore=false){
		if(this==null){ return; }
		if(GeraScore){
			ScoreEffect.Spawn(30,transform.position,1);
		}

        BeforeDespawn();
        Despawn();
    }

	/// <summary>
	/// Refuses while dying or tweening; otherwise asks the board about all eight surrounding tiles
	/// and succeeds on the first that qualifies.
	/// </summary>
	public bool CheckGrowImp(){
		if(Morrendo){ return false; }
		if(DOTween.IsTweening(transform)){ return false; }

		if(  Board.board.BoardTokenInColunaLinhaGrowImp(AnexadoEm.Coluna,AnexadoEm.Linha-1)
			|| Board.board.BoardTokenInColunaLinhaGrowImp(AnexadoEm.Coluna,AnexadoEm.Linha+1)
			|| Board.board.BoardTokenInColunaLinhaGrowImp(AnexadoEm.Coluna-1,AnexadoEm.Linha)
			|| Board.board.BoardTokenInColunaLinhaGrowImp(AnexadoEm.Coluna+1,AnexadoEm.Linha)
			|| Board.board.BoardTokenInColunaLinhaGrowImp(AnexadoEm.Coluna-1,AnexadoEm.Linha-1)
			|| Board.board.BoardTokenInColunaLinhaGrowImp(AnexadoEm.Coluna-1,AnexadoEm.Linha+1)
			|| Board.board.BoardTokenInColunaLinhaGrowImp(AnexadoEm.Coluna+1,AnexadoEm.Linha-1)
			|| Board.board.BoardTokenInColunaLinhaGrowImp(AnexadoEm.Coluna+1,AnexadoEm.Linha+1)
		){
			return true;
		}
		return false;
	}

	/// <summary>
	/// A plain piece or power-up passing the full focus test is despawned with SpawnAoMorrer set,
	/// so OnDespawned puts an Imp on its tile.
	/// </summary>
	public bool GrowImp(){
		if(this==null){
			return false;
		}
		if(Info.TipoToken==TipoToken.Token || (int)Info.TipoToken>=(int)TipoToken.PowerUp01){
			if(PodeFocar()){
				SpawnAoMorrer="Imp";
				Despawn();
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// Visual only: hides the mesh and collapses a clipped copy of the current sprite to zero
	/// height at the middle over 0.25 s; the piece stays on the board.
	/// </summary>
	public void Burn(){
		GetComponent<MeshRenderer>().enabled=false;
		BurnEffect.SetSprite(tokenSprite.CurrentSprite.name);
		BurnEffect.gameObject.SetActive(true);
		BurnEffect.ClipRect=new Rect(0,0,1,1);
		DOTween.To(()=>BurnEffect.ClipRect,(x)=>BurnEffect.ClipRect=x,new Rect(0,0.5f,1,0),0.25f).OnComplete(()=>{
					BurnEffect.gameObject.SetActive(false);						  
		});
	}

	/// <summary>
	/// Counts the imp objective at once, then shrinks for 0.5 s before despawning; OnDespawned
	/// removes it from ImpList.
	/// </summary>
	public void KillImp(){
		Blocked=true;
		SetBlocked("KillImp");
		ScoreEffect.Spawn(200,transform.position,1);
		transform.DOScale(new Vector3(0,0,1),0.5f).SetEase(Ease.InBounce).OnComplete(()=>{ Despawn(); });
		MasterAudio.PlaySound("sfx_imp_kill");
		Board.board.Objectives.Imp.QtdeCompleted++;
	}
}
