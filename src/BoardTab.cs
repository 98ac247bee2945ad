/*
 * Represents one cell of the board grid. It holds a single Token slot and draws its tile, borders
 * and gold or metal overlays. On each fixed step it counts down its timers and, if it is a spawn
 * cell left empty, fills itself with a pooled token. Init places the cell by column and row and
 * resets its state; the save overload then restores the overlays and spawns any saved obstacle or
 * power-up. The falling checks scan the same column of Board.Tabs upward, and hits go through
 * QuebraSeTiverAlgo.
 */
using UnityEngine;
using System;
using System.Linq;
using DG.Tweening;
using PathologicalGames;
using DarkTonic.MasterAudio;

public class BoardTab : MonoBehaviour {

	public static BoardTab TabFocused;

	public Board Board;
	/// <summary>
	/// Seconds during which PodeCairAqui refuses this cell; it counts down in FixedUpdate only
	/// while positive.
	/// </summary>
	public float FallBlockedTickCount;
	/// <summary>
	/// Random delay before this spawn cell may try a level item; it is re-rolled to 0–0.3 once it
	/// drops below zero.
	/// </summary>
	public float SpawnLevelitemTickCount;
	/// <summary>
	/// Break cooldown in seconds, set to 1 after a rock or gate break. It keeps decreasing below
	/// zero, so only a value above zero blocks QuebraSeTiverAlgo.
	/// </summary>
	public float NaoPodeChecarQuebraAgora;

	public bool NoSpawn;

	public tk2dSprite SpriteTokenGold;
	public tk2dSprite SpriteTokenGoldCover;
	public tk2dSprite SpriteTokenSpecialGlow;

	public tk2dSprite TabSprite;

	public bool Wood;

	private string _border1, _border2;
	private bool _quina1, _quina2, _quina3, _quina4;

	public BoardTab Left {
		get {
			return Board.board.BoardTabinColunaLinha( ( Coluna - 1 ), Linha );
		}
	}

	public BoardTab Right {
		get {
			return Board.board.BoardTabinColunaLinha( ( Coluna + 1 ), Linha );
		}
	}

	/// <summary>
	/// Row numbers grow downward on screen (see the y position in Init), so the cell above is Linha
	/// - 1.
	/// </summary>
	public BoardTab Top {
		get {
			return Board.board.BoardTabinColunaLinha( Coluna, ( Linha - 1 ) );
		}
	}

	public BoardTab Down {
		get {
			return Board.board.BoardTabinColunaLinha( Coluna, ( Linha + 1 ) );
		}
	}

	[SerializeField]
	private Token _token;

	public Token Token {
		get {
			return _token;
		}
		set {
			_token = value;
		}
	}

	public bool Spawn {
		get;
		set;
	}

	private bool _visible;
	public bool Visible {
		get {
			return _visible;
		}
		// Cells on the outer ring can't be edited, so they are forced hidden whatever is assigned.
		set {
			if ( !CanBeEdited() ) {
				_visible = false;
			} else {
				_visible = value;
			}

			// In editor mode the renderer stays on and the sprite shows whether the cell is used;
			// in play a hidden cell simply isn't drawn.
			if ( Board.board.EditorMode ) {
				if ( _visible ) {
					TabSprite.SetSprite( "tile1" );
				} else {
					TabSprite.SetSprite( "tab_grid" );
				}
				GetComponent<Renderer>().enabled = true;
			} else {
				GetComponent<Renderer>().enabled = _visible;
			}
		}
	}

	public bool Quina1 {
		get {
			return _quina1;
		}
		// Setting false only clears the flag; a border added earlier stays shown.
		set {
			_quina1 = value;
			if ( _quina1 ) {
				AddBorder( "b5" );
			}
		}
	}

	public bool Quina2 {
		get {
			return _quina2;
		}
		set {
			_quina2 = value;
			if ( _quina2 ) {
				AddBorder( "b6" );
			}
		}
	}

	public bool Quina3 {
		get {
			return _quina3;
		}
		set {
			_quina3 = value;
			if ( _quina3 ) {
				AddBorder( "b7" );
			}
		}
	}

	public bool Quina4 {
		get {
			return _quina4;
		}
		set {
			_quina4 = value;
			if ( _quina4 ) {
				AddBorder( "b8" );
			}
		}
	}

	public string Border1 {
		get {
			return _border1;
		}
		set {
			_border1 = value;
			// An empty string restores the plain tile, or the grid sprite for a hidden cell in the
			// editor.
			if ( _border1 != string.Empty ) {
				TabSprite.SetSprite( _border1 );
				GetComponent<Renderer>().enabled = true;
			} else {
				if ( Board.board.EditorMode && !Visible ) {
					TabSprite.SetSprite( "tab_grid" );
				} else {
					TabSprite.SetSprite( "tile1" );
				}
			}
		}
	}

	public string Border2 {
		get {
			return _border2;
		}
		set {
			_border2 = value;
			if ( _border2 != string.Empty ) {
				border1Sprite.SetSprite( _border2 );
				border1Sprite.gameObject.SetActive( true );
			} else {
				border1Sprite.gameObject.SetActive( false );
			}
		}
	}

	public bool Emptyatstart {
		get;
		set;
	}

	public int GoldTile {
		get;
		set;
	}

	public int MetalTile {
		get;
		set;
	}

	public int Coluna {
		get;
		set;
	}

	public int Linha {
		get;
		set;
	}

	public tk2dSprite border1Sprite, border2Sprite, border2DotsLeftSprite, border2DotsLeftSprite2;

	public Transform cachedTrasnform;

	public TMPro.TextMeshPro labelEmptyEditor;
	public TMPro.TextMeshPro labelNoSpawnEditor;

	public tk2dSprite spriteFocused;

	/// <summary>
	/// The first border goes to border1Sprite. Later ones replace border2Sprite, and the dots
	/// sprite appears when border2 was already in use, marking that more than two were added. An
	/// empty name changes nothing apart from hiding the dots.
	/// </summary>
	public void AddBorder( string _border ) {
		border2DotsLeftSprite.gameObject.SetActive( false );
		if ( !border1Sprite.gameObject.activeSelf ) {
			if ( _border != string.Empty ) {
				border1Sprite.SetSprite( _border );
				border1Sprite.gameObject.SetActive( true );
			}
			return;
		}

		if ( _border != string.Empty ) {
			if ( border2Sprite.gameObject.activeSelf ) {
				border2DotsLeftSprite.gameObject.SetActive( true );
			}
			border2Sprite.SetSprite( _border );
			border2Sprite.gameObject.SetActive( true );
		}
	}

	void Awake() {
		cachedTrasnform = transform;
	}

	// Use this for initialization
	void Start() {

	}

	void FixedUpdate() {

		// Runs before the spawn branch, which may return early, so the cooldowns and the focus
		// check still advance every step.
		NaoPodeChecarQuebraAgora -= Time.fixedDeltaTime;

		CheckFocoPoder();


		if (FallBlockedTickCount > 0) {
			FallBlockedTickCount -= Time.fixedDeltaTime;
		}

		if ( Spawn ) {
			if ( SpawnLevelitemTickCount < 0 ) {
				SpawnLevelitemTickCount = UnityEngine.Random.Range(0f, 0.3f);
			}
			// Frame delta, not fixed delta, is subtracted here, even though this runs in
			// FixedUpdate.
			SpawnLevelitemTickCount -= Time.deltaTime;
		}

		if ( Board.SpawnActive && Spawn && Token == null ) {
			
			// A level item is tried only if the board is below its level-item cap and more than 2
			// seconds have passed since the last one. If it is not tried, or the attempt spawns
			// nothing, an ordinary token fills the cell.
			if ( Board.board.Info.MaxLevelItems > Board.board.LevelItemsList.Count && Board.board.LastLevelItemTickCount > 2f ) {
					
				if ( SpawnLevelitemTickCount <= 0f && Board.board.SpawnLevelItemMinSpawn <= 0 && SpawnTokenLevelItem() ) {
						Board.board.LastLevelItemTickCount = 0f;
						// Returning skips UpdateColors and the editor labels for this step.
						return;
					} else {
						SpawnToken( true, TipoToken.Token, null );
					}
				} else {
					SpawnToken( true, TipoToken.Token, null );
				}
		}

		UpdateColors();

		if ( Board.EditorMode ) {
			labelNoSpawnEditor.gameObject.SetActive( NoSpawn );
			labelEmptyEditor.gameObject.SetActive( Emptyatstart );
		}
	}



	private Color OldColor;

	void UpdateColors() {
		// The colour is copied only when it has changed. Since this runs every step, the overlays
		// follow a TabSprite alpha tween started by FadeIn or FadeOut.
		if ( TabSprite.color != OldColor ) {
			SpriteTokenGold.color = TabSprite.color;
			SpriteTokenGoldCover.color = TabSprite.color;

			border1Sprite.color = TabSprite.color;
			border2Sprite.color = TabSprite.color;
			border2DotsLeftSprite.color = TabSprite.color;
			border2DotsLeftSprite2.color = TabSprite.color;
			spriteFocused.color = TabSprite.color;

			OldColor = TabSprite.color;
		}
	}

	bool SpawnTokenLevelItem() {
		// The seed is the whole number of seconds elapsed, so calls within the same second shuffle
		// into the same order.
		Utils.Shuffle( LevelObjectives.instance.Objectives, new System.Random( ( int )Time.time ) );
		foreach ( LevelObjective objective in LevelObjectives.instance.Objectives ) {
			if ( objective.ObjectiveType == ObjectiveType.LevelItem ) {					
				if ( objective.ObjectiveItem.QtdeCompleted < objective.ObjectiveItem.Qtde ) {

					int qtde = 0;

					for ( int i = 0; i < Board.board.LevelItemsList.Count; i++ ) {
						Token t = Board.board.LevelItemsList[i];
						if ( t.ItemSprite.sprite.name == objective.ObjectiveItem.Item ) {
							qtde++;
						}
					}

					// Items already on the board count toward the goal. With Qtde 5, 2 completed
					// and 3 on the board, 5 is not below 5, so nothing spawns for that objective.
					if ( objective.ObjectiveItem.QtdeCompleted + qtde < objective.ObjectiveItem.Qtde ) {
						SpawnToken( true, TipoToken.LevelItem, Board.board.LevelItemSprite( objective.ObjectiveItem.Item ) );
						return true;
					}

				}
			}
		}
		return false;
	}


	private void CheckFocoPoder() {
		if ( !Board.board.TokenEmFoco ) {
			if ( spriteFocused.gameObject.activeSelf ) {
				spriteFocused.gameObject.SetActive( false );
			}
		}
	}

	public Token SpawnToken( bool FadeIn, TipoToken _tipo, Sprite LevelItemSprite = null ) {
		if ( Board.board.isPlaying() ) {
			// Each spawn during play counts down the board's minimum before a level item may
			// appear.
			Board.board.SpawnLevelItemMinSpawn--;
		}
		Board.board.LastSpawnTickCount = 0;

		GameObject tokenObject = PoolManager.Pools["BoardItems"].Spawn( "Token" ).gameObject;
		tokenObject.GetComponent<Token>().Init( this, FadeIn, _tipo, LevelItemSprite );

		// Returns whatever Token holds once the pooled token's Init has run.
		return Token;
	}

	public void Init( Board _board, int _coluna, int _linha ) {
		Board = _board;
		Coluna = _coluna;
		Linha = _linha;

		Border1 = string.Empty;
		Border2 = string.Empty;
		border2Sprite.gameObject.SetActive( false );
		Emptyatstart = false;
		GoldTile = 0;
		MetalTile = 0;

		Visible = false; 

		NoSpawn = false;

		// Rows are flipped so row 0 sits highest: with Linha 0 the y is 13 tab heights, and with
		// Linha 13 it is 0.
		transform.localPosition = new Vector3( Board.Info.TabWidth * Coluna, Board.Info.TabHeight * ( 13 - Linha ), 1 );
		name = "Tab" + Coluna + "_" + Linha;

		if ( !Board.board.EditorMode ) {
			// Outside the editor tiles start fully transparent, ready for FadeIn.
			TabSprite.color = new Color( 1f, 1f, 1f, 0f );
		}

		Configure();
	}

	public void Init( Board _board, BoardTabSave _save ) {
		Init( _board, _save.Coluna, _save.Linha );

		Emptyatstart = _save.EmptyAtStart;
		GoldTile = _save.TokenSpecial;
		MetalTile = _save.TokenSpecial2;

		// A saved value of 2 means the cell has both a gold tile and a metal cover.
		if ( GoldTile == 2 ) {
			GoldTile = 1;
			MetalTile = 1;
		}

		// On edge cells the Visible setter still forces this back to false.
		Visible = true;

		NoSpawn = _save.NoSpawn;

	

		Configure();

		if ( _save.TipoToken == TipoToken.LevelItem ) {
			SpawnToken( false, TipoToken.LevelItem, Board.board.LevelItemSprite( _save.Token ) );
		}

		if ( _save.TipoToken == TipoToken.Rock ) {
			SpawnToken( false, TipoToken.Rock, null );
		}

		if ( _save.TipoToken == TipoToken.Gate ) {
			SpawnToken( false, TipoToken.Gate, null );
		}

		if ( _save.TipoToken == TipoToken.Imp ) {
			SpawnToken( false, TipoToken.Imp, null );
		}

		if (_save.TipoToken == TipoToken.Ice) {
			SpawnToken(false, TipoToken.Ice, null);
		}


		if ( _save.TipoToken == TipoToken.PowerUp01 ) {
			SpawnToken( false, TipoToken.PowerUp01, null );
		}

		if ( _save.TipoToken == TipoToken.PowerUp03A ) {
			SpawnToken( false, TipoToken.PowerUp03A, null );
		}

		if ( _save.TipoToken == TipoToken.PowerUp03B ) {
			SpawnToken( false, TipoToken.PowerUp03B, null );
		}

		if ( _save.TipoToken == TipoToken.PowerUp04 ) {
			SpawnToken( false, TipoToken.PowerUp04, null );
		}


		// A trapped cell gets a regular token, and the saved pattern is then set on it.
		if ( _save.PresoPattern != TabObstacle.None ) {
			SpawnToken( false, TipoToken.Token, null );
			Token.PresoPattern = _save.PresoPattern;
		}

	}

	public void Configure() {
		SpriteTokenGold.gameObject.SetActive( GoldTile == 1 );
		SpriteTokenGoldCover.gameObject.SetActive( MetalTile == 1 );
	}

	public void HideGlow() {
		SpriteTokenSpecialGlow.gameObject.SetActive( false );
	}

	public void GlowGoldTile() {
		if ( GoldTile > 0 ) {
				SpriteTokenGold.gameObject.SetActive( true );
				SpriteTokenGold.color = new Color( 1f, 1f, 1f, 0f );
				// Fades the gold overlay from 0 to 0.7 alpha over 2 seconds and back again, since
				// the yoyo runs 2 loops.
				DOTween.ToAlpha( () => SpriteTokenGold.color, x => SpriteTokenGold.color = x, 0.7f, 2f).SetLoops( 2, LoopType.Yoyo );
		}
	}

	public bool TemTokenNaoPodeCair() {
		return Token != null && !Token.PodeCair();
	}

	/// <summary>
	/// Tells whether this cell depends on diagonal flow. It scans its own column from this row up
	/// to row 0. A hidden cell or a gate, imp, ice or rock token cuts off supply from above, so the
	/// result is true. A blocked token, a token that can fall or a spawn cell means supply can
	/// still come straight down, so the result is false. The first match decides, so the obstacle
	/// test wins over the Blocked test.
	/// </summary>
	public bool PodeReceberEscorrendoLaterais() {

		if ( !Visible ) {
			return false;
		}


		if ( Linha > Board.Info.TotalLinhas - 1 ) {// cheguei no final
			return false;
		}

		// The scan starts at this cell's own row, so its own token is checked first.
		for ( int i = Linha; i >= 0 ; i-- ) {

			if ( !Board.Tabs[Coluna, i].Visible ) {
				return true;
			}
				
			
			if (Board.Tabs[Coluna, i].Token && (Board.Tabs[Coluna, i].Token.Info.TipoToken == TipoToken.Gate || Board.Tabs[Coluna, i].Token.Info.TipoToken == TipoToken.Imp || Board.Tabs[Coluna, i].Token.Info.TipoToken == TipoToken.Ice || Board.Tabs[Coluna, i].Token.Info.TipoToken == TipoToken.Rock )) {
				return true;
			}

			if ( Board.Tabs[Coluna, i].Token && Board.Tabs[Coluna, i].Token.Blocked ) {
				return false;
			}

			if ( Board.Tabs[Coluna, i].TemAlgo() && !Board.Tabs[Coluna, i].Token.Info.PodeCair ) {
				return true; ;
			}

			if ( Board.Tabs[Coluna, i].TemAlgo() && Board.Tabs[Coluna, i].Token.TemAlgumaTravaParaCair() ) {
				return true;
			}

			if ( Board.Tabs[Coluna, i].TemAlgo() && Board.Tabs[Coluna, i].Token.Info.PodeCair ) {
				return false;
			}

			if ( Board.Tabs[Coluna, i].Spawn ) {
				return false;
			}

		}

		return false;
	}

	public bool PodeCairAqui() {
		bool result;

		result = Visible;
		result = result && Token == null;
		result = result && Border1 == string.Empty;
		result = result && !TemTokenNaoPodeCair();

		// Every condition must hold: the cell is visible and empty, has no Border1 and its
		// fall-block timer has run out.
		result = result && FallBlockedTickCount <= 0f;

		return result;
	}

	public bool TemAlgo() {

		return Token != null;
	}

	public bool TemToken() {
		return Token != null && Token.Info.TipoToken == TipoToken.Token;
	}

	public void CheckCombinadosCom() {
		if ( Token != null ) {
			if ( Token.PodeCombinar() ) {
				Token.CheckCombinandoCom();
			}
		}
	}

	public bool IsBlocked() {
		return !Visible;
	}


	public Vector3 PositionCameraInterface() {
		Vector3 TPos = Board.board.BoardCamera.WorldToScreenPoint( transform.position );
		TPos = LevelInterface.instance.CameraInterface.GetComponent<Camera>().ScreenToWorldPoint( TPos );
		return TPos;
	}

	/// <summary>
	/// Unlike the sideways scan, this skips the cell itself and fails on any spawn cell or hidden
	/// cell above. Row 0 has nothing above it, so it returns true.
	/// </summary>
	public bool PodeCairObjetoVerticalmente() {
		for ( int i = Linha - 1; i >= 0; i-- ) {
			if ( Board.Tabs[Coluna, i].Spawn ) {
				return false;
			}
			if ( !Board.Tabs[Coluna, i].Visible ) {
				return false;
			}
		}

		return true;
	}


	public bool TemObjectoPodePular() {
		return TemAlgo() && !Token.Info.PodeCair;
	}


	public void RotacionaDireita() {
		// Subtracts 90 degrees from the z angle on each call, so four calls bring the sprite back
		// to where it started.
		TabSprite.transform.eulerAngles = new Vector3(0, 0, TabSprite.transform.eulerAngles.z - 90);
	}



	public bool QuebraSeTiverAlgo(int _BlockedID = 0) {

		// With the default _BlockedID of 0 the ID test can never match, so only the cooldown stops
		// a default call.
		if ( NaoPodeChecarQuebraAgora > 0 || ( Token != null && Token.BlockedID > 0 && Token.BlockedID == _BlockedID ) ) {
			return false;
		}

		// The imp branch doesn't return, so the checks below still run on the same call.
		if ( Token && Token.Info.TipoToken == TipoToken.Imp ) {
			Token.KillImp();
		}

		if ( Token && Token.Info.TipoToken == TipoToken.Rock ) {
			MasterAudio.PlaySound( "sfx_rock_break" );


			// A rock takes two hits: the first only swaps its sprite, and the second gives 200
			// points and despawns it.
			if ( Token.tokenSprite.CurrentSprite.name == "rock_01" ) {
				PoolManager.Pools["BoardItems"].Spawn( "rock_break", transform.position, Quaternion.identity );
				Token.tokenSprite.SetSprite( "rock_02" );
			} else {
				ScoreEffect.Spawn( 200, transform.position );
				PoolManager.Pools["BoardItems"].Spawn( "rock_break", transform.position, Quaternion.identity );
				Token.Despawn();
			}


			// Both rock and gate breaks start the 1-second cooldown, so blasts that hit this cell
			// again at once do nothing.
			NaoPodeChecarQuebraAgora = 1f;
			return true;
		}

		if ( Token && Token.Info.TipoToken == TipoToken.Gate ) {
			ScoreEffect.Spawn( 100f, transform.position );
			MasterAudio.PlaySound( "sfx_gate_break" );
			PoolManager.Pools["BoardItems"].Spawn( "gate_break", transform.position, Quaternion.identity );
			Token.Despawn();
			NaoPodeChecarQuebraAgora = 1f;

			return true;
		}

        // Ice spawns its break effects and is despawned whichever sprite it shows. This branch
        // sets no cooldown and ends with a false result.
        if (Token && Token.Info.TipoToken == TipoToken.Ice)
        {
            PoolManager.Pools["BoardItems"].Spawn("prefab_icebreak", PositionCameraInterface(), Quaternion.identity);
			PoolManager.Pools["BoardItems"].Spawn("ice_smoke", transform.position, Quaternion.identity);

            if (Token.tokenSprite.CurrentSprite.name == "ice_obs_01")
            {
                Token.tokenSprite.SetSprite("ice_obs_02");
            }
            else
            {
				MasterAudio.PlaySound( "sfx-breaking-ice-tile" );
            }

			Token.Despawn();
        }
		
		return false;
	}

	public void KillSpecialTokenIfPossible( Token _token ) {
		// Metal is removed before gold, one layer per call. A double tile therefore needs two
		// calls: the first drops the metal cover and the second collects the gold.
		if ( MetalTile > 0 ) {
			KillMetalTile();
			return;
		} else if ( GoldTile > 0 ) {
			KillGoldTile();
			return;
		} 
	}

	public void KillMetalTile() {
		MetalTile--;
		PoolManager.Pools["BoardItems"].Spawn( "GoldTokenFound", transform.position, Quaternion.identity ).GetComponent<GoldTokenFound>().SetDestino( true );
		MasterAudio.PlaySound( "sfx_metal" );
		Board.board.Objectives.Metal.QtdeCompleted++;
		Configure();
	}

	public void KillGoldTile() {

		LevelObjective goldObjective = LevelObjectives.instance.GetSpecialObjective( Board.board.Objectives.GoldTile );

		GoldTile--;
		CoinBonus.Spawn( 50f, Board.board.BoardToInterfacePos( transform.position ) );

		MasterAudio.PlaySound( "sfx_gold" );

		SpriteTokenGold.gameObject.SetActive( false );
		GoldTile = 0;

		Board.board.Objectives.GoldTile.QtdeCompleted++;
		// Records the collected gold under a key made of level, column and row, such as "5_3_7".
		Main.main.player.SaveData.GoldCollected.Add( Main.main.player.SaveData.Level + "_" + Coluna + "_" + Linha );
	}


	public void FadeIn( float _delay ) {
		TabSprite.color = new Color( TabSprite.color.r, TabSprite.color.g, TabSprite.color.b, 0 );
		// Alpha is reset to 0 first, so the 0.3-second tween always starts from invisible.
		DOTween.ToAlpha( () => TabSprite.color, x => TabSprite.color = x, 1f, 0.3f ).SetDelay( _delay );
		if ( Token )
			Token.LevelItemParticle.Play();
		UpdateColors();
		
	}

	public void FadeOut( float _delay ) {
		DOTween.ToAlpha( () => TabSprite.color, x => TabSprite.color = x, 0f, 0.3f ).SetDelay( _delay );
		spriteFocused.gameObject.SetActive( false );
		if ( Token )
			Token.LevelItemParticle.Stop();
		UpdateColors();
	}

	public bool CanBeEdited() {
		// False for any cell on the outer ring. With 9 columns, columns 0 and 8 are excluded, as
		// are the first and last rows.
		return !( Coluna == 0 || Coluna == Board.board.Info.TotalColunas - 1 || Linha == 0 || Linha == Board.board.Info.TotalLinhas - 1 );
	}

	public void OnSpawned() {
		// Pool spawn hook. It resets the sprites for reuse and enables the collider only in editor
		// mode.
		GetComponent<Collider>().enabled = Board.board.EditorMode;

		spriteFocused.gameObject.SetActive( false );

		if ( Board.board.EditorMode ) {
			TabSprite.SetSprite( "tab_grid" );
		} else {
			TabSprite.SetSprite( "tile1" );
		}

		border1Sprite.GetComponent<Renderer>().enabled = true;
		border2Sprite.GetComponent<Renderer>().enabled = true;

		border1Sprite.gameObject.SetActive( false );
		border2Sprite.gameObject.SetActive( false );

		border2DotsLeftSprite.gameObject.SetActive( false );
	}

	public string TileSprite() {
		return "tile1";
	}


	public void OnMouseEnter() {
		if ( Board.board.Status == BoardStatus.bsPlaying || Board.EditorMode ) {
			TabFocused = this;
			spriteFocused.gameObject.SetActive( true );
		}
	}

	public void OnMouseOver() {
		if ( Board.board.Status == BoardStatus.bsPlaying || Board.EditorMode ) {
			// Focus is set again when the pointer stays over a tab after another one has taken it.
			if ( TabFocused != this ) {
				TabFocused = this;
				spriteFocused.gameObject.SetActive( true );
			}
		}
	}

	public void OnMouseExit() {
		// Only clears the static focus if this tab still owns it; the highlight is hidden either
		// way.
		if ( TabFocused == this ) {
			TabFocused = null;
		}
		spriteFocused.gameObject.SetActive( false );
	}

	public void OnDespawned() {
		if ( Token ) {
			// The held token is despawned together with its cell.
			Token.Despawn();
		}
	}
}
