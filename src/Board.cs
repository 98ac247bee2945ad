/*
 * Runs a match-three board as a scene-wide singleton. Awake publishes the instance in Board.board,
 * NewBoard builds the Tabs grid from pooled BoardTab objects, StartBoard marks spawn tabs and
 * fills them with tokens, and StartGame sets Status to bsPlaying. While the board is playing,
 * Update advances the timers behind hints, imp growth, auto-shuffle and level completion, and the
 * CheckQuedasCombinacoes coroutine resolves falls and then matches every 0.1 seconds. Status is
 * the shared gate: isPlaying accepts bsPlaying and bsCompletedWaitFinish, and most of the
 * per-frame work is skipped otherwise. Tabs, tokens and effects are spawned from and despawned to
 * the "BoardItems" pool.
 */
using UnityEngine;
using UnityEngine.Analytics;
using System.Collections.Generic;
using System.Collections;
using DarkTonic.MasterAudio;
using PathologicalGames;
using System.Xml.Serialization;
using Newtonsoft.Json;
using System.IO;
using DG.Tweening;

public class Board : MonoBehaviour
{
	/// <summary>
	/// Assigned in Awake, so the last Board to wake is the one every static caller reaches. Methods
	/// here mix board.X and this.X freely, which only agree while a single Board exists.
	/// </summary>
	public static Board board;

	public Camera BoardCamera, InterfaceCamera;
	public tk2dCamera CameraBackground;

	public BoardConfiguration Configuration;
	public BoardEditor Editor;
	public bool EditorMode;

	/// <summary>
	/// Indexed [column, row]. A larger row index is further down, because VerificaQuedas moves a
	/// token from Linha to Linha + 1.
	/// </summary>
	public BoardTab[,] Tabs { get; set; }
	
	[Header("Config")]
	public float AparecendoSpeed = 8f;

	public List<Sprite> TokenSprites = new List<Sprite>();
	public List<Sprite> LevelItemsSprites = new List<Sprite>();

	public bool SpawnActive = true;
	
	/// <summary>
	/// Starts at bsShowing, so isPlaying is false and neither Update nor the coroutine touches the
	/// board until StartGame runs.
	/// </summary>
	public BoardStatus Status = BoardStatus.bsShowing;

	public string _Background;
	public string Background {
		get {
			return _Background;
		}
		set {
			_Background = value; 
		}
	}

	public List<Token> TokensSelecionados = new List<Token>();

	/// <summary>
	/// FezMovimentoValido decrements this only while ImpList has entries. Once it reaches 0 and the
	/// board has been still for 0.2 s, Update resets it to 1 and calls CresceImp, which gives one
	/// growth attempt per valid move.
	/// </summary>
	public int MovementsToGrowImp = 1;

	public List<Token> TokenList = new List<Token>();
	public List<Token> ImpList = new List<Token>();
	public List<Token> LevelItemsList = new List<Token>();
	public int SpawnLevelItemMinSpawn = 4;

	[Header("Runtime")]
	public GameObject Foco;
	/// <summary>
	/// HintTickCount advances only while the board is bsPlaying, no modal is open and the UI is not
	/// blocked; past 10 s ShowHint runs. CheckNoMoreMoves restarts at 0 whenever ParadoTickCount is
	/// at most 0.2, and FazShuffle sets it negative so the next check comes later.
	/// </summary>
	public float HintTickCount, CheckNoMoreMoves;
	public BoardInfo Info;
	public BoardObjectives Objectives;
	public BoardLevelItems LevelItems;
	public BoardStatistics Statistics;
	public Token TokenEmFoco;
	public Token TokenMouseOver;
	/// <summary>
	/// LastLevelItemTickCount is advanced by the coroutine, not by Update. BonusMultiplierTickCount
	/// wraps every 3 s and resets Statistics.BonusMultiplier to 1 each time.
	/// </summary>
	public float LastLevelItemTickCount, BonusMultiplierTickCount;
	Token _tokenSelecionado;
	/// <summary>
	/// The setter plays the click sound on every assignment, including the null the coroutine
	/// assigns when a selected token can no longer be focused.
	/// </summary>
	public Token TokenSelecionado {
		get {
			return _tokenSelecionado;
		}
		set {
			_tokenSelecionado = value;
			MasterAudio.PlaySound("sfx-token-click");
		}
	}

	public Transform cachedTrasnform;

	#region Awake
	
	public GameObject[] taskButtons;

	/// <summary>
	/// LastMovementTickCount paces the end-of-level sequence in Update. ParadoTickCount grows every
	/// frame; Update zeroes it when EstaTudoRealmenteParado fails, and FazShuffle sets it to -3.
	/// </summary>
	public float LastMovementTickCount, LastSpawnTickCount, ParadoTickCount;

	/// <summary>
	/// Update runs the completion branch on every frame. This flag makes sure the bonus power-up
	/// coroutine is started only once per completion.
	/// </summary>
	public bool GerouPowerUpsLevelCompleted;

	/// <summary>
	/// Update compares this with TotalTokensLivres: a count above 70% of the free tokens ends the
	/// level. For example, with 40 free tokens, 29 webs is over the limit of 28.
	/// </summary>
	public int TotalCurrentWebs;
	public int TotalTokensLivres;

	public bool ShowingHelpSwapMode;

	/// <summary>
	/// Runs before Start, so Board.board, Info.AvailableTokens and a fresh Statistics already exist
	/// by the time other objects' Start methods run.
	/// </summary>
	public void Awake()
	{
		Board.board = this;
		Info.AvailableTokens = new List<string>();
		this.Statistics = new BoardStatistics();
		cachedTrasnform = transform;
	}
	
	/// <summary>
	/// The background is loaded here only in editor mode. TokenList is emptied so the list begins
	/// with no tokens.
	/// </summary>
	private void Start () {		
		if(EditorMode) {
			LoadBackground();
		}
		
		TokenList.Clear();
	}

	/// <summary>
	/// DestroyImmediate removes each child at once, so childCount shrinks on every pass. Destroy
	/// would leave childCount unchanged until the end of the frame and the loop would never end.
	/// </summary>
	public void LoadBackground() {
		while(this.CameraBackground.transform.childCount > 0) {
			DestroyImmediate(this.CameraBackground.transform.GetChild(0).gameObject);
		}
		// The prefab path is built from Info.Background, not from the Background property. For
		// example, a value of "3" loads "Prefabs/Backgrounds/bk3".
		GameObject back = GameObject.Instantiate(Resources.Load("Prefabs/Backgrounds/bk" + Info.Background)) as GameObject;
		back.transform.parent = this.CameraBackground.transform;
		back.transform.position = Vector3.zero;			
	}
	
	
	#endregion

	#region events

	private void Update()
	{
		// These timers advance in every Status, including before play starts and after the level
		// ends.
		LastMovementTickCount += Time.deltaTime;
		board.ParadoTickCount += Time.deltaTime;
		BonusMultiplierTickCount += Time.deltaTime;
		if (BonusMultiplierTickCount > 3)
		{
			Statistics.BonusMultiplier = 1f;
			BonusMultiplierTickCount = 0f;
		}
		// Verifica se tem web demais
		if ((this.isPlaying()) && (ImpList.Count > TotalTokensLivres * 0.7f))
		{
			// Setting bsNotCompleted turns isPlaying false. Because of that, the dialog opens once
			// and the web check below fails in the same frame.
			Status = BoardStatus.bsNotCompleted;
			LevelInterface.instance.formEvilForcesImp.gameObject.SetActive(true);
			LevelInterface.instance.formEvilForcesWeb.gameObject.SetActive(false);

			Dialogs.ShowDialog(LevelInterface.instance.formEvilForces, 0f, ShowDialogEffect.Fade);
		}

		// When both thresholds are crossed in the same frame, only the imp dialog appears, because
		// the imp branch has already changed Status.
		if ((this.isPlaying()) && (TotalCurrentWebs > TotalTokensLivres * 0.7f))
		{
			Status = BoardStatus.bsNotCompleted;
			LevelInterface.instance.formEvilForcesImp.gameObject.SetActive(false);
			LevelInterface.instance.formEvilForcesWeb.gameObject.SetActive(true);
			Dialogs.ShowDialog(LevelInterface.instance.formEvilForces, 0f, ShowDialogEffect.Fade);
		}

		if (this.isPlaying())
		{
			LastSpawnTickCount += Time.deltaTime;
			// The single & evaluates both sides. Imps grow only after a move has brought
			// MovementsToGrowImp to 0 and the board has been still for at least 0.2 s.
			if ((MovementsToGrowImp <= 0)&(ParadoTickCount >= 0.2f))
			{
				MovementsToGrowImp = 1;
				CresceImp();
			}

			// Play time and the hint and no-move timers stop while a modal is open, while the UI
			// is blocked, and during bsCompletedWaitFinish.
			if ((Status == BoardStatus.bsPlaying)&(Dialogs.Modals.Count == 0)&(Main.main.BlockedUITickCount <= 0))
			{
				HintTickCount += Time.deltaTime;
				// Any recent activity (ParadoTickCount at most 0.2) restarts the no-move count. As
				// a result, the board must stay quiet for about 2.2 s in total before the shuffle
				// check can fire.
				if (ParadoTickCount <= 0.2f)
				{
					CheckNoMoreMoves = 0f;
				}
				else
				{
					CheckNoMoreMoves += Time.deltaTime;
				}

				this.Statistics.TimePlaying += Time.deltaTime;
			}

			// The | evaluates both sides. In the editor, pressing H shows a hint at once and
			// restarts the 10 s hint timer.
			if ((HintTickCount > 10)|((Application.isEditor) && (Input.GetKeyDown(KeyCode.H))))
			{
				ShowHint();
				HintTickCount = 0;
			}

			// Auto-shuffle needs all four at once: no check has passed for 2s, the board has been
			// idle for 0.5s, no shuffle is running, and the level has been played for over 5s.
			// Like the imp check above, & evaluates all four, and the token scan below runs only
			// when every timer allows it.
			if ((CheckNoMoreMoves > 2)&(ParadoTickCount > 0.5f)& (!FazendoShuffle)&(Statistics.TimePlaying > 5))
			{
				if (!EstaTudoRealmenteParado())
				{
					// The early return skips the rest of this frame, including the completion
					// check and the bsCompletedWaitFinish handling.
					ParadoTickCount = 0;
					return;
				}
				else
				{
					// OnlyCheck makes ShowHint search without showing the arrow. Only when no
					// valid swap exists is the board shuffled and the "no valid moves" label
					// animated.
					if (!ShowHint(true))
					{
						FazShuffle(0f, Vector3.zero);
						MasterAudio.PlaySound("sfx_power_tornado");
						LevelInterface.instance.labelNoValidMoves.gameObject.SetActive(true);
						LevelInterface.instance.labelNoValidMoves.transform.localScale = new Vector3(0f, 0f, 1f);
						LevelInterface.instance.labelNoValidMoves.transform.DOScale(Vector3.one, 1f).SetEase(Ease.OutBack);
						// The shrink tween waits 3 s, so the label grows for 1 s, stays on screen,
						// shrinks over 1 s and is then hidden.
						LevelInterface.instance.labelNoValidMoves.transform.DOScale(new Vector3(0f, 0f, 1f), 1f).SetEase(Ease.InBack).SetDelay(3f).OnComplete(() =>
						{
							LevelInterface.instance.labelNoValidMoves.gameObject.SetActive(false);
						});
					}

					// Resetting the count means a board that still has moves gets rechecked only
					// after another 2 s of stillness.
					CheckNoMoreMoves = 0.0f;

				}
			}

			// Both the objectives and the level items must be done. Moving to
			// bsCompletedWaitFinish keeps isPlaying true, so falls and matches keep resolving
			// while the level winds down.
			if ((Objectives.Completed()) && (LevelItems.Completed()) && (Status == BoardStatus.bsPlaying))
			{
				Status = BoardStatus.bsCompletedWaitFinish;
				JustCompletedEvents();
			}
		}

		if (Status == BoardStatus.bsCompletedWaitFinish)
		{
			// AcabaZoom is called on every frame for as long as the board stays in
			// bsCompletedWaitFinish.
			global::BoardCamera.instance.AcabaZoom();
			// Only in challenge mode, and only with moves left, are the remaining moves turned
			// into power-ups.
			if ((Main.main.player.SaveData.GameMode == GameMode.gmChallenge) && (!GerouPowerUpsLevelCompleted) && (board.Statistics.Movements < board.Info.MovementsLimit))
			{
				GerouPowerUpsLevelCompleted = true;
				StartCoroutine(GenerateBonusPowerUpFromRemainingMovesLevelCompleted());
			}

			// A new ExplodePowerUpsFinais run starts on every frame while this holds. Each kill
			// sets LastMovementTickCount to -1, which keeps pushing the completion below further
			// out.
			if (LastMovementTickCount >= 0.5)
			{
				StartCoroutine(ExplodePowerUpsFinais());
			}

			// The level completes only after a full second with no movement. LevelCompleted
			// changes Status to bsCompleted, which stops this branch. Two-player boards never take
			// this path.
			if (LastMovementTickCount >= 1f)
			{
				if (!board.Info.TwoPlayer)
				{
					LevelCompleted();
				}
				
			}
		}

	}

	/// <summary>
	/// Scans column by column and kills every power-up on the board that is neither blocked nor
	/// already dying. A token counts as a power-up when its TipoToken value is at or above
	/// PowerUp01. The scan waits 0.05 s between kills and sets LastMovementTickCount to -1 after
	/// each one, so the level cannot complete until a second after the last explosion.
	/// </summary>
	private IEnumerator ExplodePowerUpsFinais()
	{
		int cols = Tabs.GetLength(0);
		int rows = Tabs.GetLength(1);
		for (int col = 0; col < cols; col++)
		{
			for (int row = 0; row < rows; row++)
			{
				BoardTab tab = Tabs[col, row];
				if ((tab.Token) && (((int)tab.Token.Info.TipoToken >= (int)TipoToken.PowerUp01) && (!tab.Token.Blocked) && (!tab.Token.Morrendo)))
				{
					tab.Token.Mata();
					LastMovementTickCount = -1f;
					yield return new WaitForSeconds(0.05f);
				}
			}
		}
				
		yield return null;
	}



	/// <summary>
	/// Records the move statistics at the moment of completion. For example, a limit of 25 with 18
	/// moves used gives 7 moves left and 18 moves on completion. It then burns every spider in
	/// Spider.SpiderList.
	/// </summary>
	private void JustCompletedEvents()
	{
		this.Statistics.MovementsLeftOnLevelCompleted = Info.MovementsLimit - Statistics.Movements;
		this.Statistics.MovementsOnLevelCompleted = Statistics.Movements;

		foreach (Spider spider in Spider.SpiderList)
		{
			spider.Burn();
		}
	}

	/// <summary>
	/// Turns each unused move into a bonus power-up. Every pass increments Statistics.Movements
	/// until it reaches MovementsLimit, and LastMovementTickCount stays at 0 so the completion in
	/// Update waits for the sequence to finish.
	/// </summary>
	public IEnumerator GenerateBonusPowerUpFromRemainingMovesLevelCompleted()
	{
		this.LastMovementTickCount = 0f;
		if (!Statistics.BoughtExtraMoves) {
			// The score effect is worth 500 per remaining move; for example, 7 moves left give
			// 3500. It is skipped when extra moves were bought.
			ScoreEffect.Spawn ((board.Info.MovementsLimit - board.Statistics.Movements) * 500, LevelInterface.instance.MovesInterface.transform.position, 1f);
		}
		while (board.Statistics.Movements < board.Info.MovementsLimit)
		{
			LastMovementTickCount = 0;
			BonusPowerUp PowerUp = PathologicalGames.PoolManager.Pools["BoardItems"].Spawn("BonusPowerUp", LevelInterface.instance.MovesInterface.transform.position, Quaternion.identity).GetComponent<BonusPowerUp>();
			Token TokenToTurn;
			TokenToTurn = RandomToken();


			// Allows 10 more draws after the first, for 11 in total. The search looks for a plain
			// token that is not blocked, appearing or falling.
			int Tentativas = 0;
			while (((TokenToTurn == null) || (TokenToTurn.Blocked) || (TokenToTurn.Aparecendo) || (TokenToTurn.Caindo) || (TokenToTurn.Info.TipoToken != TipoToken.Token))&&(Tentativas < 10))
			{
				TokenToTurn = RandomToken();
				Tentativas++;
			}

			if (TokenToTurn)
			{
				// The token is blocked at once so that a later pass, or another effect, does not
				// choose it while the power-up is still flying.
				TokenToTurn.SetBlocked("Bonus PowerUp");
				// Range with int arguments excludes 5, so Qual is 0 to 4. Cases 0 and 1 both give
				// PowerUp01, for a 2-in-5 chance; each other type has a 1-in-5 chance.
				int Qual = UnityEngine.Random.Range(0, 5);
				TipoToken Spawn = TipoToken.PowerUp01;
				switch (Qual)
				{
					case 0:
					case 1:
						Spawn = TipoToken.PowerUp01;
						PowerUp.GetComponent<tk2dSprite>().SetSprite("onboard_powerup_01");
						break;
					case 2:
						Spawn = TipoToken.PowerUp03A;
						PowerUp.GetComponent<tk2dSprite>().SetSprite("onboard_powerup_03a");
						break;
					case 3:
						Spawn = TipoToken.PowerUp03B;
						PowerUp.GetComponent<tk2dSprite>().SetSprite("onboard_powerup_03b");
						break;
					case 4 :
						Spawn = TipoToken.PowerUp04;
						PowerUp.GetComponent<tk2dSprite>().SetSprite("onboard_powerup_04");
						break;
				}

				PowerUp.Animate(TokenToTurn, Spawn);
			}
			else
			{
				// When no token is found, the bonus object goes straight back to the pool. The
				// move is still counted, and this pass has no delay.
				PoolManager.Pools["BoardItems"].Despawn(PowerUp.transform);
			}

			board.Statistics.Movements++;
			board.LastMovementTickCount = 0f;
			if (TokenToTurn)
			{
				yield return new WaitForSeconds(0.15f);
			}
		}
		board.LastMovementTickCount = 0f;
		yield return new WaitForSeconds(1f);
	}

	public Vector3 InterfaceToBoardPos(Vector3 position)
	{
		// Converts between the two cameras through viewport coordinates, so a point keeps its
		// relative screen position across the two views.
		return board.BoardCamera.ViewportToWorldPoint(board.InterfaceCamera.WorldToViewportPoint(position));
	}
	public Vector3 BoardToInterfacePos(Vector3 position)
	{
		return board.InterfaceCamera.ViewportToWorldPoint(board.BoardCamera.WorldToViewportPoint(position));
	}
		
	public void OnEnable()
	{
		// Started by name so that StopCoroutine with the same name in OnDisable can stop it.
		StartCoroutine("CheckQuedasCombinacoes");
	}

	public void OnDisable()
	{
		// Stopped by name, so the loop started in OnEnable is the one that stops.
		StopCoroutine("CheckQuedasCombinacoes");
	}

	/// <summary>
	/// Runs for the whole time the object is enabled. While the board is playing, falls are
	/// resolved before matches, so matches are checked on settled positions. Statistics.Update runs
	/// on every step, whatever the Status.
	/// </summary>
	public IEnumerator CheckQuedasCombinacoes()
	{
		while (true)
		{
			if (isPlaying())
			{
				// The timer grows by Time.fixedDeltaTime once per step, not by the real 0.1 s
				// wait.
				this.LastLevelItemTickCount += Time.fixedDeltaTime;				

				VerificaQuedas();
				VerificaCombinadosCom();

				// Dropping the selection through the property plays the click sound.
				if ((TokenSelecionado)&&(!TokenSelecionado.PodeFocar(true)))
				{
					TokenSelecionado = null;
				}
			}
			Statistics.Update();
			yield return new WaitForSeconds(0.1f);
		}
	}
	
	#endregion

	#region LevelCompleted

	/// <summary>
	/// Hides the interface, fades the board out and opens the completion dialog after 1.5 s. When
	/// LogLevelsInfo is on, it also appends a row to a CSV log and then sends an analytics event.
	/// </summary>
	void LevelCompleted() {		
		Status = BoardStatus.bsCompleted;
		LevelInterface.instance.Hide ();
		FadeOut ();
		MasterAudio.PlaySound ("sfx-frame-show",1,null,2);
		Dialogs.ShowDialog (LevelInterface.instance.formLevelCompleted, 1.5f, ShowDialogEffect.Fade);

		if (Main.main.MainConfig.LogLevelsInfo) {
			string Log = System.IO.Path.Combine (Main.main.MainConfig.SaveFolder, "log.csv");
			string Conteudo = string.Empty;
			// The file is read in full and then rewritten with the new row added. A header row is
			// written only when the file does not exist yet.
			if (System.IO.File.Exists (Log)) {
				System.IO.StreamReader arquivo = new System.IO.StreamReader (Log);
				Conteudo = arquivo.ReadToEnd ();
				arquivo.Close ();
			} else {
				Conteudo = string.Format ("{0},{1},{2},{3},{4},{5},{6},{7}\r\n", "Level", "Time", "Movements", "Movements Left", "Score", "Stars", "Coins","Challenge Mode");
			}
			Conteudo += Statistics.ToExcel ();
			System.IO.StreamWriter arquivoW = new System.IO.StreamWriter (Log);
			arquivoW.WriteLine (Conteudo);
			arquivoW.Close ();
		}

		// The level number becomes part of the event name; for example, level 12 gives
		// "LevelCompleted - 12".
		string eventoName = "LevelCompleted - "+ Main.main.player.SaveData.Level;
		Dictionary<string, object> eventoProps = new Dictionary<string, object>();
		eventoProps.Add("Movements", Statistics.MovementsOnLevelCompleted);
		eventoProps.Add("Score", Statistics.Score);
		eventoProps.Add("Stars", Statistics.Stars);
		Analytics.CustomEvent(eventoName, eventoProps);

	}

	#endregion LevelCompleted

	#region Tabs com Tokens

	/// <summary>
	/// Uses two passes. The first lets every tab compute its match counts; the second makes each
	/// token with CombinandoComTotal above 1 carry out its match. All counts are therefore taken
	/// from the same board state before any match changes it.
	/// </summary>
	public void VerificaCombinadosCom()
	{
		for (int col = 0; col < Info.TotalColunas - 1; col++)
		{
			for (int row = 0; row < Info.TotalLinhas - 1; row++)
			{
				if (Tabs[col, row] != null)
				{
					Tabs[col, row].CheckCombinadosCom();
				}
			}
		}

		for (int col = 0; col < Info.TotalColunas - 1; col++)
		{
			for (int row = 0; row < Info.TotalLinhas - 1; row++)
			{
				if ((Tabs[col, row] != null) && (Tabs[col, row].Token != null) && (Tabs[col, row].Token.CombinandoComTotal > 1))
				{
					Tabs[col, row].Token.FazCombinacao();
				}
			}
		}
	}

	/// <summary>
	/// Returns every existing tab, and any token on it, to the pool. It then allocates a grid of
	/// TotalColunas by TotalLinhas, inits each new tab with its coordinates, and replaces
	/// Objectives and LevelItems with fresh instances.
	/// </summary>
	public void NewBoard()
	{
		if (this.Tabs != null)
		{
			foreach (BoardTab bt in this.Tabs)
			{
				if (bt)
				{
					if (bt.Token)
					{
						PoolManager.Pools["BoardItems"].Despawn(bt.Token.transform);
					}
					PoolManager.Pools["BoardItems"].Despawn(bt.transform);
				}
			}
		}

		Tabs = new BoardTab[Info.TotalColunas, Info.TotalLinhas];
		for (int col = 0; col < Info.TotalColunas; col++)
		{
			for (int row = 0; row < Info.TotalLinhas; row++)
			{
				BoardTab NewTab = PoolManager.Pools["BoardItems"].Spawn("Tab").GetComponent<BoardTab>();
				NewTab.transform.parent = transform;

				NewTab.Init(this, col, row);

				Tabs[col, row] = NewTab;
			}
		}

		this.Objectives = new BoardObjectives();
		this.LevelItems = new BoardLevelItems();
	}

	/// <summary>
	/// Spawns a plain token only on tabs that are visible, currently empty and not marked
	/// Emptyatstart.
	/// </summary>
	private void FillWithTokens()
	{
		for (int col = 0; col < Info.TotalColunas - 1; col++)
		{
			for (int row = 0; row < Info.TotalLinhas - 1; row++)
			{
				if ((Tabs[col, row].Visible) && (!Tabs[col, row].TemAlgo()) && (!Tabs[col, row].Emptyatstart))
				{
					Tabs[col, row].SpawnToken(false, TipoToken.Token, null);
				}
			}
		}
	}

	/// <summary>
	/// Bounds are inclusive of the last index; for example, with 9 columns, columns 0 to 8 are
	/// accepted. Returns null off the grid or when the tab holds nothing.
	/// </summary>
	public Token BoardTokenInColunaLinha(int col, int row)
	{
		if ((col >= 0) && (row >= 0) && (col <= Info.TotalColunas - 1) && (row <= Info.TotalLinhas - 1) && (Tabs[col, row].TemAlgo()))
		{
			return Tabs[col, row].Token;
		}
		else
		{
			return null;
		}
	}

	/// <summary>
	/// True only when a token exists at that cell and its GrowImp call succeeds. Off-grid or empty
	/// cells give false.
	/// </summary>
	public bool BoardTokenInColunaLinhaGrowImp(int col, int row)
	{
		Token Procurado = BoardTokenInColunaLinha(col, row);
		if ((Procurado != null) && (Procurado.GrowImp()))
		{
			return true;
		}
		else
		{
			return false;
		}
	}

	/// <summary>
	/// Off-grid or empty cells give false, so callers need no separate bounds check.
	/// </summary>
	public bool CheckTipoTokenInColunaLinha(int col, int row, TipoToken _tipo)
	{
		if ((col >= 0) && (row >= 0) && (col <= Info.TotalColunas - 1) && (row <= Info.TotalLinhas - 1) && (Tabs[col, row].TemAlgo()))
		{
			return Tabs[col, row].Token.Info.TipoToken == _tipo;
		}
		else
		{
			return false;
		}
	}

	/// <summary>
	/// Returns the tab even when it is invisible. Only off-grid coordinates give null.
	/// </summary>
	public BoardTab BoardTabinColunaLinha(int col, int row)
	{
		if ((col >= 0) && (row >= 0) && (col <= Info.TotalColunas - 1) && (row <= Info.TotalLinhas - 1))
		{
			return Tabs[col, row];
		}
		else
		{
			return null;
		}
	}

	/// <summary>
	/// Walks from the last cell back to the first and breaks up any run of three equal TokenIDs
	/// that starts at a cell and extends right or down. For a plain token, the middle one is
	/// retyped through TrocaTipo(""); otherwise the anchor itself is retyped. Each cell is
	/// rechecked until nothing changes. For example, equal IDs at columns 2, 3 and 4 make column 3
	/// change.
	/// </summary>
	public void TrocaRepetidos()
	{
		for (int col = Info.TotalColunas - 1; col >= 0; col--)
		{
			for (int row = Info.TotalLinhas - 1; row >= 0; row--)
			{
				if ((Tabs[col, row].Visible) && (!Tabs[col, row].Emptyatstart) && (Tabs[col, row].TemToken()))
				{
					bool houveTroca;
					do
					{
						houveTroca = false;
						if ((BoardTokenInColunaLinha(col + 1, row) != null) && (BoardTokenInColunaLinha(col + 2, row) != null) && (BoardTokenInColunaLinha(col + 1, row).TokenID == Tabs[col, row].Token.TokenID) && (BoardTokenInColunaLinha(col + 2, row).TokenID == Tabs[col, row].Token.TokenID))
						{
							if (Tabs[col, row].Token.Info.TipoToken == TipoToken.Token)
							{
								Tabs[col + 1, row].Token.TrocaTipo("");
							}
							else
							{
								Tabs[col, row].Token.TrocaTipo("");
							}
							houveTroca = true;
						}

						if ((BoardTokenInColunaLinha(col, row + 1) != null) && (BoardTokenInColunaLinha(col, row + 2) != null) && (BoardTokenInColunaLinha(col, row + 1).TokenID == Tabs[col, row].Token.TokenID) && (BoardTokenInColunaLinha(col, row + 2).TokenID == Tabs[col, row].Token.TokenID))
						{
							if (Tabs[col, row].Token.Info.TipoToken == TipoToken.Token)
							{
								Tabs[col, row + 1].Token.TrocaTipo("");
							}
							else
							{
								Tabs[col, row].Token.TrocaTipo("");
							}
							houveTroca = true;
						}
					}
					while (houveTroca);
				}
			}
		}

	}

	#endregion
	
	#region Utils
	
	/// <summary>
	/// Off-grid cells count as empty, so tabs at the edge of the grid get borders as though they
	/// had an invisible neighbour.
	/// </summary>
	private bool EmptyTab(int Acol, int Arow)
	{
		if ((Acol > Info.TotalColunas - 1) | (Arow > Info.TotalLinhas - 1) | (Acol < 0) | (Arow < 0))
		{
			return true;
		}
		else
		{
			return !Tabs[Acol, Arow].Visible;
		}
	}

	/// <summary>
	/// Matches a border code against Border1, Border2 or the name of the tab's current sprite.
	/// Off-grid cells never match.
	/// </summary>
	private bool TemEstaBorda(string ABorda, int Acol, int Arow)
	{
		if ((Acol > Info.TotalColunas - 1) | (Arow > Info.TotalLinhas - 1) | (Acol < 0) | (Arow < 0))
		{
			return false;
		}
		else
		{
			return (Tabs[Acol, Arow].Border1 == ABorda) || (Tabs[Acol, Arow].TabSprite.CurrentSprite.name == ABorda) || (Tabs[Acol, Arow].Border2 == ABorda);
		}
	}



	/// <summary>
	/// Works in three passes. The first resets every tab's borders, corner flags and base sprite.
	/// The second gives each empty tab border codes from its four neighbours. The third sets the
	/// corner flags on invisible tabs from the codes their neighbours received. The corner pass
	/// reads codes from the second pass, so the passes must run in this order.
	/// </summary>
	public void CreateBorders()
	{
		string tile = "tile1";
		
		for (int row = 0; row <= Info.TotalLinhas - 1; row++)
		{
			for (int col = 0; col <= Info.TotalColunas - 1; col++)
			{
				Tabs[col, row].Border1 = "";
				Tabs[col, row].Border2 = "";
				Tabs[col, row].Quina1 = false;
				Tabs[col, row].Quina2 = false;
				Tabs[col, row].Quina3 = false;
				Tabs[col, row].Quina4 = false;
				Tabs[col, row].border1Sprite.gameObject.SetActive(false);
				Tabs[col, row].border2Sprite.gameObject.SetActive(false);
				// In editor mode, invisible tabs show the grid sprite so they can still be seen
				// and edited.
				if (EditorMode && !Tabs[col, row].Visible) {
					Tabs[col,row].TabSprite.SetSprite ("tab_grid");
				} else {
					Tabs[col,row].TabSprite.SetSprite (tile);
				}
				// Mirrors the tab's z rotation onto the second border sprite; for example, a tab
				// at 90 degrees gives 270.
				Tabs[col, row].border2Sprite.transform.localEulerAngles = new Vector3 (Tabs[col, row].transform.localEulerAngles.x,Tabs[col, row].transform.localEulerAngles.y,360-Tabs[col, row].transform.localEulerAngles.z);
			}
		}

		for (int col = 0; col <= Info.TotalColunas - 1; col++)
		{
			for (int row = 0; row <= Info.TotalLinhas - 1; row++)
			{
				if ((Tabs[col, row] != null) && (EmptyTab(col, row)))
				{
					//Border1
					if ((!EmptyTab(col - 1, row)) && (!EmptyTab(col, row + 1)) && (EmptyTab(col + 1, row)))
					{
						Tabs[col, row].Border1 = "b12";
					}

					if ((EmptyTab(col - 1, row)) && (!EmptyTab(col, row + 1)) && (!EmptyTab(col + 1, row)))
					{
						Tabs[col, row].Border1 = "b13";
					}

					if ((!EmptyTab(col, row - 1)) && (!EmptyTab(col + 1, row)) && (EmptyTab(col, row + 1)))
					{
						Tabs[col, row].Border1 = "b10";
					}

					if ((!EmptyTab(col, row - 1)) && (!EmptyTab(col - 1, row)) && (EmptyTab(col, row + 1)))
					{
						Tabs[col, row].Border1 = "b11";
					}

					if ((!EmptyTab(col - 1, row)) && (!EmptyTab(col, row + 1)) && (!EmptyTab(col, row - 1)) && (EmptyTab(col + 1, row)))
					{
						Tabs[col, row].Border1 = "b16";
					}

					if ((!EmptyTab(col + 1, row)) && (!EmptyTab(col, row + 1)) && (!EmptyTab(col, row - 1)) && (EmptyTab(col - 1, row)))
					{
						Tabs[col, row].Border1 = "b17";
					}

					if ((!EmptyTab(col - 1, row)) && (!EmptyTab(col, row + 1)) && (!EmptyTab(col + 1, row)) && (EmptyTab(col, row - 1)))
					{
						Tabs[col, row].Border1 = "b14";
					}

					if ((!EmptyTab(col - 1, row)) && (!EmptyTab(col, row - 1)) && (!EmptyTab(col + 1, row)) && (EmptyTab(col, row + 1)))
					{
						Tabs[col, row].Border1 = "b15";
					}

					if ((!EmptyTab(col - 1, row)) && (!EmptyTab(col + 1, row)) && (!EmptyTab(col, row - 1)) && (!EmptyTab(col, row + 1)))
					{
						Tabs[col, row].Border1 = "b9";
					}

					// This else chain only runs when both opposite sides are empty. For example,
					// an empty tab with empty left and right but filled top and bottom gets
					// Border1 "b1" and Border2 "b2".
					if ((EmptyTab(col - 1, row)) && (EmptyTab(col + 1, row)) && (!EmptyTab(col, row - 1)))
					{
						Tabs[col, row].Border1 = "b1";
						if (!EmptyTab(col, row + 1))
						{
							Tabs[col, row].Border2 = "b2";
						}
					}
					else
					{
						if ((EmptyTab(col - 1, row)) && (EmptyTab(col + 1, row)) && (!EmptyTab(col, row + 1)))
						{
							Tabs[col, row].Border1 = "b2";
							if (!EmptyTab(col, row - 1))
							{
								Tabs[col, row].Border2 = "b1";
							}
						}
						else
						{
							if ((EmptyTab(col, row - 1)) && (EmptyTab(col, row + 1)) && (!EmptyTab(col - 1, row)))
							{
								Tabs[col, row].Border1 = "b4";
								if (!EmptyTab(col + 1, row))
								{
									Tabs[col, row].Border2 = "b3";
								}
							}
							else
							{
								if ((EmptyTab(col, row - 1)) && (EmptyTab(col, row + 1)) && (!EmptyTab(col + 1, row)))
								{
									Tabs[col, row].Border1 = "b3";
									if (!EmptyTab(col - 1, row))
									{
										Tabs[col, row].Border2 = "b4";
									}
								}
							}
						}
					}
				}
			}
		}

		//Quinas
		for (int col = 0; col <= Info.TotalColunas - 1; col++)
		{
			for (int row = 0; row <= Info.TotalLinhas - 1; row++)
			{
				// Only invisible tabs are given corner flags. Each flag needs matching codes on
				// two neighbours that meet at that corner.
				if (!Tabs[col, row].Visible)
				{
					if ((TemEstaBorda("b3", col, row + 1)) || (TemEstaBorda("b13", col, row + 1)) || (TemEstaBorda("b14", col, row + 1)) || (TemEstaBorda("b17", col, row + 1)))
					{
						if ((TemEstaBorda("b2", col + 1, row)) || (TemEstaBorda("b13", col + 1, row)) || (TemEstaBorda("b17", col + 1, row)))
						{
							Tabs[col, row].Quina1 = true;
						}
					}

					if ((TemEstaBorda("b4", col, row + 1)) || (TemEstaBorda("b12", col, row + 1)) || (TemEstaBorda("b14", col, row + 1)) || (TemEstaBorda("b17", col, row + 1)))
					{
						if ((TemEstaBorda("b2", col - 1, row)) || (TemEstaBorda("b12", col - 1, row)) || (TemEstaBorda("b16", col - 1, row)))
						{
							Tabs[col, row].Quina4 = true;
						}
					}

					if ((TemEstaBorda("b1", col - 1, row)) || (TemEstaBorda("b11", col - 1, row)) || (TemEstaBorda("b16", col - 1, row)))
					{
						if ((TemEstaBorda("b4", col, row - 1)) || (TemEstaBorda("b11", col, row - 1)) || (TemEstaBorda("b15", col, row - 1)))
						{
							Tabs[col, row].Quina3 = true;
						}
					}

					if ((TemEstaBorda("b1", col + 1, row)) || (TemEstaBorda("b10", col + 1, row)) || (TemEstaBorda("b17", col + 1, row)))
					{
						if ((TemEstaBorda("b3", col, row - 1)) || (TemEstaBorda("b10", col, row - 1)) || (TemEstaBorda("b15", col, row - 1)))
						{
							Tabs[col, row].Quina2 = true;
						}
					}
				}
			}
		}

	}

	/// <summary>
	/// Clears and then sets Spawn only on interior tabs, leaving the outer ring of columns and rows
	/// alone. In each column, the first visible tab from the top gets Spawn unless it has NoSpawn,
	/// and either way that column stops there. For example, with rows 1 and 2 invisible and row 3
	/// visible, row 3 is the one checked.
	/// </summary>
	private void CreateSpawn()
	{
		bool houveSpawnNestaColuna;
		for (int Col = 1; Col < Info.TotalColunas - 1; Col++)
		{
			for (int Row = 1; Row < Info.TotalLinhas - 1; Row++)
			{
				Tabs[Col, Row].Spawn = false;
			}
		}

		for (int Col = 1; Col < Info.TotalColunas - 1; Col++)
		{
			houveSpawnNestaColuna = false;
			for (int Row = 1; Row < Info.TotalLinhas - 1; Row++)
			{
				if ((!houveSpawnNestaColuna) && (Tabs[Col, Row].Visible))
				{
					if (!Tabs[Col, Row].NoSpawn)
					{
						Tabs[Col, Row].Spawn = true;
					}
					houveSpawnNestaColuna = true;
				}
			}
		}
	}

	/// <summary>
	/// The upper bounds are checked here. Any exception in the lookup is logged with the
	/// coordinates instead of being passed on.
	/// </summary>
	private bool TemObjetoPodeCair(int AColuna, int ALinha)
	{
		bool Achou = false;
		try
		{
			if ((AColuna <= Info.TotalColunas - 1) && (ALinha <= Info.TotalLinhas - 1) && (Tabs[AColuna, ALinha] != null))
			{
				BoardTab tab = Tabs[AColuna, ALinha];
				Achou = tab.Visible;
				Achou = Achou && tab.TemAlgo();
				// The token must allow falling both through its PodeCair method and through its
				// Info.PodeCair setting.
				Achou = Achou && tab.Token.PodeCair() && tab.Token.Info.PodeCair;
			}
		}
		catch
		{
			Debug.Log(AColuna + " - " + ALinha);
		}

		return Achou;
	}

	/// <summary>
	/// Repeats full passes until a pass moves nothing. Rows run from the top down to TotalLinhas -
	/// 3, and columns run from the right down to 1. A move breaks out of the column loop, and the
	/// scan continues on the next row. All vertical falls are resolved before any diagonal slide is
	/// tried.
	/// </summary>
	private void VerificaQuedas() {
		int Linha, Coluna;
		bool QuedaVertical = true;

		//quedas verticais
		while (QuedaVertical)
		{
			QuedaVertical = false;
			for(Linha = 0; Linha <= Info.TotalLinhas - 3; Linha++)
			{
				for(Coluna = Info.TotalColunas - 1; Coluna > 0; Coluna--)
				{
					if (TemObjetoPodeCair(Coluna, Linha))
					{
						//LEVEL ITEMS
						//LEVELITEM 1 TABS DE BAIXO
						if ((Tabs[Coluna, Linha].Token.Info.TipoToken == TipoToken.LevelItem) && 
							(BoardTabinColunaLinha(Coluna, Linha + 1) != null) && (!BoardTabinColunaLinha(Coluna, Linha + 1).Visible) && 
							(BoardTabinColunaLinha(Coluna, Linha + 2) != null) && (!BoardTabinColunaLinha(Coluna, Linha + 2).Visible) && 
							(BoardTabinColunaLinha(Coluna, Linha + 3) != null) && (!BoardTabinColunaLinha(Coluna, Linha + 3).Visible) && 
							(BoardTabinColunaLinha(Coluna, Linha + 4) != null) && (!BoardTabinColunaLinha(Coluna, Linha + 4).Visible) && 
							(BoardTabinColunaLinha(Coluna, Linha + 5) != null) && (Tabs[Coluna, Linha + 5].PodeCairAqui()))
						{
							DerrubaObjeto(Tabs[Coluna, Linha].Token, Coluna, Linha + 5);
							QuedaVertical = true;
							break;
						}
						else
							//LEVELITEM 2 TABS DE BAIXO
						if ((Tabs[Coluna, Linha].Token.Info.TipoToken == TipoToken.LevelItem) && 
							(BoardTabinColunaLinha(Coluna, Linha + 1) != null) && (!BoardTabinColunaLinha(Coluna, Linha + 1).Visible) && 
							(BoardTabinColunaLinha(Coluna, Linha + 2) != null) && (!BoardTabinColunaLinha(Coluna, Linha + 2).Visible) && 
							(BoardTabinColunaLinha(Coluna, Linha + 3) != null) && (!BoardTabinColunaLinha(Coluna, Linha + 3).Visible) && 
							(BoardTabinColunaLinha(Coluna, Linha + 4) != null) && (Tabs[Coluna, Linha + 4].PodeCairAqui()))
						{
							DerrubaObjeto(Tabs[Coluna, Linha].Token, Coluna, Linha + 4);
							QuedaVertical = true;
							break;
						}
						else
							//LEVELITEM 3 TABS DE BAIXO
						if ((Tabs[Coluna, Linha].Token.Info.TipoToken == TipoToken.LevelItem) && 
							(BoardTabinColunaLinha(Coluna, Linha + 1) != null) && (!BoardTabinColunaLinha(Coluna, Linha + 1).Visible) && 
							(BoardTabinColunaLinha(Coluna, Linha + 2) != null) && (!BoardTabinColunaLinha(Coluna, Linha + 2).Visible) && 
							(BoardTabinColunaLinha(Coluna, Linha + 3) != null) && (Tabs[Coluna, Linha + 3].PodeCairAqui()))
						{
							DerrubaObjeto(Tabs[Coluna, Linha].Token, Coluna, Linha + 3);
							QuedaVertical = true;
							break;
						}
						else
							//LEVELITEM 2 TABS DE BAIXO
						if ((Tabs[Coluna, Linha].Token.Info.TipoToken == TipoToken.LevelItem) && 
							(BoardTabinColunaLinha(Coluna, Linha + 1) != null) && (!BoardTabinColunaLinha(Coluna, Linha + 1).Visible) && 
							(BoardTabinColunaLinha(Coluna, Linha + 2) != null) && (Tabs[Coluna, Linha + 2].PodeCairAqui()))
						{
							DerrubaObjeto(Tabs[Coluna, Linha].Token, Coluna, Linha + 2);
							QuedaVertical = true;
							break;
						}
						else
						{
							// The loop body runs once, for the tab directly below. The token moves
							// only when that tab can receive it.
							for (int i = Linha + 1; i <= Linha + 1; i++)
							{
								if (Tabs[Coluna, i].PodeCairAqui())
								{
									DerrubaObjeto(Tabs[Coluna, Linha].Token, Coluna, Linha + 1);
									QuedaVertical = true;
									break;
								}
								else
								if (Tabs[Coluna, i].Visible && !Tabs[Coluna, i].TemObjectoPodePular())
								{
									break;
								}
							}
						}

					}
				}
			}
		}

		//quedas laterais
		QuedaVertical = true;
		while (QuedaVertical)
		{
			QuedaVertical = false;
			for (Linha = 0; Linha <= Info.TotalLinhas - 3; Linha++)
			{
				for (Coluna = Info.TotalColunas - 1; Coluna > 0; Coluna--)
				{
					// Tries the lower-left cell before the lower-right one. A token slides only
					// when it sits on its own tab and the target both accepts falls and accepts
					// lateral arrivals.
					if ((TemObjetoPodeCair(Coluna, Linha)) && ((Tabs[Coluna - 1, Linha + 1].PodeCairAqui()) && (Tabs[Coluna - 1, Linha + 1].PodeReceberEscorrendoLaterais())) && ((Tabs[Coluna, Linha].Token == null) || (Tabs[Coluna, Linha].Token.NaPosicaoAnexado())))
					{
						DerrubaObjeto(Tabs[Coluna, Linha].Token, Coluna - 1, Linha + 1);
						QuedaVertical = true;
						break;
					}

					if ((TemObjetoPodeCair(Coluna, Linha)) && ((Tabs[Coluna + 1, Linha + 1].PodeCairAqui()) && (Tabs[Coluna + 1, Linha + 1].PodeReceberEscorrendoLaterais() && ((Tabs[Coluna, Linha].Token == null) || (Tabs[Coluna, Linha].Token.NaPosicaoAnexado())))))
					{
						DerrubaObjeto(Tabs[Coluna, Linha].Token, Coluna + 1, Linha + 1);
						QuedaVertical = true;
						break;
					}
				}
			}
		}
	}


	void DerrubaObjeto(Token AToken, int Col, int Row) {
		// A null token is ignored, so callers can pass a tab's Token without checking it.
		if (AToken != null) {
			AToken.Derruba(Col, Row);
		}
	}

	private bool TemObjetoPodeEscorrerLaterais(int AColuna, int ALinha)
	{
		return TemObjetoPodeCair(AColuna, ALinha);
	}

	


	#endregion

	#region Game

	/// <summary>
	/// Includes bsCompletedWaitFinish, so falls, matches and the completion sequence keep running
	/// after the objectives are met.
	/// </summary>
	public bool isPlaying()
	{
		return ((Status == BoardStatus.bsPlaying) || (Status == BoardStatus.bsCompletedWaitFinish));
	}
		
	/// <summary>
	/// Collects tokens that can fall and swaps random pairs until fewer than two remain. With an
	/// odd count, one token stays in place. A draw that picks the same token twice is simply
	/// repeated.
	/// </summary>
	public void Shuffle () {
		List<Token> ListaTokens = new List<Token> ();
		Statistics.Shuffle++;
		for (int Col = Info.TotalColunas-1; Col >= 0; Col--) {
			for (int Row = Info.TotalLinhas-1; Row >= 0; Row--) {
				if (Tabs[Col, Row].TemAlgo()) {
					if (Tabs[Col, Row].Token.PodeCair()) {
						ListaTokens.Add (Tabs [Col, Row].Token);
					}
				}
			}
		}

		while (ListaTokens.Count > 1) {
			Token Token1 = ListaTokens [UnityEngine.Random.Range(0, ListaTokens.Count)];
			Token Token2 = ListaTokens [UnityEngine.Random.Range(0, ListaTokens.Count)];

			if (Token1 != Token2) {
				ListaTokens.Remove (Token1);
				ListaTokens.Remove (Token2);
				Token1.FazShuffleCom(Token2);
			}
		}
	}
		
	/// <summary>
	/// For each focusable token in TokenList, tries four patterns per direction (right, left, up,
	/// down). Each pattern is the neighbour it would swap with, plus two tokens that would line up
	/// with it after the move. The first hit returns true and, unless OnlyCheck is set, shows the
	/// arrow. For example, a token at (2,5) with a free token at (3,5) and matches at (4,5) and
	/// (5,5) gives a right arrow.
	/// </summary>
	public bool ShowHint(bool OnlyCheck = false)
	{
		foreach (Token Token1 in board.TokenList)
		{
			if (!Token1.PodeFocar(true))
			{
				continue;
			}
			//1 combinacao em linha
			if ((TemAlgoLivraParaMover(BoardTokenInColunaLinha(Token1.AnexadoEm.Coluna + 1, Token1.AnexadoEm.Linha))) && 
				(Token1.CombinaCom(BoardTokenInColunaLinha(Token1.AnexadoEm.Coluna + 2, Token1.AnexadoEm.Linha), 
					BoardTokenInColunaLinha(Token1.AnexadoEm.Coluna + 3, Token1.AnexadoEm.Linha)
				)))
			{
				if (!OnlyCheck)
				{
					LevelInterface.instance.HintArrow.Show(HintArrowDirection.Right, Token1.transform.position);
				}
				return true;
			}

			if ((BoardTokenInColunaLinha(Token1.AnexadoEm.Coluna + 1, Token1.AnexadoEm.Linha) != null) && (BoardTokenInColunaLinha(Token1.AnexadoEm.Coluna + 1, Token1.AnexadoEm.Linha).PodeFocar(true)) 
				&& (Token1.CombinaCom(BoardTokenInColunaLinha(Token1.AnexadoEm.Coluna + 1, Token1.AnexadoEm.Linha + 1), BoardTokenInColunaLinha(Token1.AnexadoEm.Coluna + 1, Token1.AnexadoEm.Linha + 2))))
			{
				if (!OnlyCheck)
				{
					LevelInterface.instance.HintArrow.Show(HintArrowDirection.Right, Token1.transform.position);
				}
				return true;
			}

			if ((BoardTokenInColunaLinha(Token1.AnexadoEm.Coluna + 1, Token1.AnexadoEm.Linha) != null) && (BoardTokenInColunaLinha(Token1.AnexadoEm.Coluna + 1, Token1.AnexadoEm.Linha).PodeFocar(true))
				&& (Token1.CombinaCom(BoardTokenInColunaLinha(Token1.AnexadoEm.Coluna + 1, Token1.AnexadoEm.Linha - 1), BoardTokenInColunaLinha(Token1.AnexadoEm.Coluna + 1, Token1.AnexadoEm.Linha + 1))))
			{
				if (!OnlyCheck)
				{
					LevelInterface.instance.HintArrow.Show(HintArrowDirection.Right, Token1.transform.position);
				}
				return true;
			}

			if ((BoardTokenInColunaLinha(Token1.AnexadoEm.Coluna + 1, Token1.AnexadoEm.Linha) != null) && (BoardTokenInColunaLinha(Token1.AnexadoEm.Coluna + 1, Token1.AnexadoEm.Linha).PodeFocar(true)) &&
				(Token1.CombinaCom(BoardTokenInColunaLinha(Token1.AnexadoEm.Coluna + 1, Token1.AnexadoEm.Linha - 1), BoardTokenInColunaLinha(Token1.AnexadoEm.Coluna + 1, Token1.AnexadoEm.Linha - 2))))
			{
				if (!OnlyCheck)
				{
					LevelInterface.instance.HintArrow.Show(HintArrowDirection.Right, Token1.transform.position);
				}
				return true;
			}
				
			//==============

			if ((TemAlgoLivraParaMover(BoardTokenInColunaLinha(Token1.AnexadoEm.Coluna - 1, Token1.AnexadoEm.Linha))) && (Token1.CombinaCom(BoardTokenInColunaLinha(Token1.AnexadoEm.Coluna - 2, Token1.AnexadoEm.Linha), 
				BoardTokenInColunaLinha(Token1.AnexadoEm.Coluna - 3, Token1.AnexadoEm.Linha))))
			{
				if (!OnlyCheck)
				{
					LevelInterface.instance.HintArrow.Show(HintArrowDirection.Left, Token1.transform.position);
				}
				return true;
			}

			if ((BoardTokenInColunaLinha(Token1.AnexadoEm.Coluna - 1, Token1.AnexadoEm.Linha) != null) && (BoardTokenInColunaLinha(Token1.AnexadoEm.Coluna - 1, Token1.AnexadoEm.Linha).PodeFocar(true)) && (Token1.CombinaCom(BoardTokenInColunaLinha(Token1.AnexadoEm.Coluna - 1, Token1.AnexadoEm.Linha + 1), BoardTokenInColunaLinha(Token1.AnexadoEm.Coluna - 1, Token1.AnexadoEm.Linha + 2))))
			{
				if (!OnlyCheck)
				{
					LevelInterface.instance.HintArrow.Show(HintArrowDirection.Left, Token1.transform.position);
				}
				return true;
			}

			if ((BoardTokenInColunaLinha(Token1.AnexadoEm.Coluna - 1, Token1.AnexadoEm.Linha) != null) && (BoardTokenInColunaLinha(Token1.AnexadoEm.Coluna - 1, Token1.AnexadoEm.Linha).PodeFocar(true)) && (Token1.CombinaCom(BoardTokenInColunaLinha(Token1.AnexadoEm.Coluna - 1, Token1.AnexadoEm.Linha - 1), BoardTokenInColunaLinha(Token1.AnexadoEm.Coluna - 1, Token1.AnexadoEm.Linha - 2))))
			{
				if (!OnlyCheck)
				{
					LevelInterface.instance.HintArrow.Show(HintArrowDirection.Left, Token1.transform.position);
				}
				return true;
			}

			if ((BoardTokenInColunaLinha(Token1.AnexadoEm.Coluna - 1, Token1.AnexadoEm.Linha) != null) && (BoardTokenInColunaLinha(Token1.AnexadoEm.Coluna - 1, Token1.AnexadoEm.Linha).PodeFocar(true)) && (Token1.CombinaCom(BoardTokenInColunaLinha(Token1.AnexadoEm.Coluna - 1, Token1.AnexadoEm.Linha - 1), BoardTokenInColunaLinha(Token1.AnexadoEm.Coluna - 1, Token1.AnexadoEm.Linha + 1))))
			{
				if (!OnlyCheck)
				{
					LevelInterface.instance.HintArrow.Show(HintArrowDirection.Left, Token1.transform.position);
				}
				return true;
			}

			//==============

			if ((BoardTokenInColunaLinha(Token1.AnexadoEm.Coluna, Token1.AnexadoEm.Linha - 1) != null) && (BoardTokenInColunaLinha(Token1.AnexadoEm.Coluna, Token1.AnexadoEm.Linha - 1).PodeFocar(true)) && (Token1.CombinaCom(BoardTokenInColunaLinha(Token1.AnexadoEm.Coluna + 1, Token1.AnexadoEm.Linha - 1), BoardTokenInColunaLinha(Token1.AnexadoEm.Coluna + 2, Token1.AnexadoEm.Linha - 1))))
			{
				if (!OnlyCheck)
				{
					LevelInterface.instance.HintArrow.Show(HintArrowDirection.Up, Token1.transform.position);
				}
				return true;
			}

			if ((BoardTokenInColunaLinha(Token1.AnexadoEm.Coluna, Token1.AnexadoEm.Linha - 1) != null) && (BoardTokenInColunaLinha(Token1.AnexadoEm.Coluna, Token1.AnexadoEm.Linha - 1).PodeFocar(true)) && (Token1.CombinaCom(BoardTokenInColunaLinha(Token1.AnexadoEm.Coluna - 1, Token1.AnexadoEm.Linha - 1), BoardTokenInColunaLinha(Token1.AnexadoEm.Coluna + 1, Token1.AnexadoEm.Linha - 1))))
			{
				if (!OnlyCheck)
				{
					LevelInterface.instance.HintArrow.Show(HintArrowDirection.Up, Token1.transform.position);
				}
				return true;
			}

			if ((BoardTokenInColunaLinha(Token1.AnexadoEm.Coluna, Token1.AnexadoEm.Linha - 1) != null) && (BoardTokenInColunaLinha(Token1.AnexadoEm.Coluna, Token1.AnexadoEm.Linha - 1).PodeFocar(true)) && (Token1.CombinaCom(BoardTokenInColunaLinha(Token1.AnexadoEm.Coluna - 1, Token1.AnexadoEm.Linha - 1), BoardTokenInColunaLinha(Token1.AnexadoEm.Coluna - 2, Token1.AnexadoEm.Linha - 1))))
			{
				if (!OnlyCheck)
				{
					LevelInterface.instance.HintArrow.Show(HintArrowDirection.Up, Token1.transform.position);
				}
				return true;
			}

			if ((BoardTokenInColunaLinha(Token1.AnexadoEm.Coluna, Token1.AnexadoEm.Linha - 1) != null) && (BoardTokenInColunaLinha(Token1.AnexadoEm.Coluna, Token1.AnexadoEm.Linha - 1).PodeFocar(true)) && (Token1.CombinaCom(BoardTokenInColunaLinha(Token1.AnexadoEm.Coluna, Token1.AnexadoEm.Linha - 2), BoardTokenInColunaLinha(Token1.AnexadoEm.Coluna, Token1.AnexadoEm.Linha - 3))))
			{
				if (!OnlyCheck)
				{
					LevelInterface.instance.HintArrow.Show(HintArrowDirection.Up, Token1.transform.position);
				}
				return true;
			}
			//=============

			if ((BoardTokenInColunaLinha(Token1.AnexadoEm.Coluna, Token1.AnexadoEm.Linha + 1) != null) && (BoardTokenInColunaLinha(Token1.AnexadoEm.Coluna, Token1.AnexadoEm.Linha + 1).PodeFocar(true)) && (Token1.CombinaCom(BoardTokenInColunaLinha(Token1.AnexadoEm.Coluna + 1, Token1.AnexadoEm.Linha + 1), BoardTokenInColunaLinha(Token1.AnexadoEm.Coluna + 2, Token1.AnexadoEm.Linha + 1))))
			{
				if (!OnlyCheck)
				{
					LevelInterface.instance.HintArrow.Show(HintArrowDirection.Down, Token1.transform.position);
				}
				return true;
			}

			if ((BoardTokenInColunaLinha(Token1.AnexadoEm.Coluna, Token1.AnexadoEm.Linha + 1) != null) && (BoardTokenInColunaLinha(Token1.AnexadoEm.Coluna, Token1.AnexadoEm.Linha + 1).PodeFocar(true)) && (Token1.CombinaCom(BoardTokenInColunaLinha(Token1.AnexadoEm.Coluna - 1, Token1.AnexadoEm.Linha + 1), BoardTokenInColunaLinha(Token1.AnexadoEm.Coluna + 1, Token1.AnexadoEm.Linha + 1))))
			{
				if (!OnlyCheck)
				{
					LevelInterface.instance.HintArrow.Show(HintArrowDirection.Down, Token1.transform.position);
				}
				return true;
			}

			if ((BoardTokenInColunaLinha(Token1.AnexadoEm.Coluna, Token1.AnexadoEm.Linha + 1) != null) && (BoardTokenInColunaLinha(Token1.AnexadoEm.Coluna, Token1.AnexadoEm.Linha + 1).PodeFocar(true)) && (Token1.CombinaCom(BoardTokenInColunaLinha(Token1.AnexadoEm.Coluna - 1, Token1.AnexadoEm.Linha + 1), BoardTokenInColunaLinha(Token1.AnexadoEm.Coluna - 2, Token1.AnexadoEm.Linha + 1))))
			{
				if (!OnlyCheck)
				{
					LevelInterface.instance.HintArrow.Show(HintArrowDirection.Down, Token1.transform.position);
				}
				return true;
			}
				
			if ((BoardTokenInColunaLinha(Token1.AnexadoEm.Coluna, Token1.AnexadoEm.Linha + 1) != null) && (BoardTokenInColunaLinha(Token1.AnexadoEm.Coluna, Token1.AnexadoEm.Linha + 1).PodeFocar(true)) && (Token1.CombinaCom(BoardTokenInColunaLinha(Token1.AnexadoEm.Coluna, Token1.AnexadoEm.Linha + 2), BoardTokenInColunaLinha(Token1.AnexadoEm.Coluna, Token1.AnexadoEm.Linha + 3))))
			{
				if (!OnlyCheck)
				{
					LevelInterface.instance.HintArrow.Show(HintArrowDirection.Down, Token1.transform.position);
				}
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// True only for a live token whose Info allows falling and that is not held by any
	/// TabObstacle.
	/// </summary>
	private bool TemAlgoLivraParaMover(Token boardTokenInColunaLinha)
	{
		return ((boardTokenInColunaLinha != null) && ((boardTokenInColunaLinha) && (boardTokenInColunaLinha.Info.PodeCair) && (boardTokenInColunaLinha.PresoPattern == TabObstacle.None)));
	}

	#endregion

	#region Animations
	/// <summary>
	/// Enables the board camera and fades in every tab that is visible or has a border or corner.
	/// Each tab's delay is its distance from cell (1,7) divided by 10; for example, tab (4,3) is 5
	/// away and starts after 0.5 s.
	/// </summary>
	public void FadeIn()
	{
		this.BoardCamera.enabled = true;

		foreach (BoardTab tab in Tabs)
		{
			if (tab.Visible | tab.Border1 != "" | tab.Border2 != "" | tab.Quina1 | tab.Quina2 | tab.Quina3 | tab.Quina4)
			{
				tab.FadeIn(Vector2.Distance(new Vector2(tab.Coluna, tab.Linha), new Vector2(1, 7)) / 10);
			}
		}
	}

	/// <summary>
	/// Setting bsNotCompleted first stops isPlaying, so no fall or match runs while the board
	/// disappears. Delays are measured from (TotalColunas, 7).
	/// </summary>
	public void FadeOut()
	{
		Status = BoardStatus.bsNotCompleted;

		foreach (BoardTab tab in Tabs)
		{
			if (tab.Visible | tab.Border1 != "" | tab.Border2 != "" | tab.Quina1 | tab.Quina2 | tab.Quina3 | tab.Quina4)
			{
				tab.FadeOut(Vector2.Distance(new Vector2(tab.Coluna, tab.Linha), new Vector2(Info.TotalColunas, 7)) / 10);
			}
		}
	}

	public void StartGame()
	{
		this.Status = BoardStatus.bsPlaying;
		MasterAudio.PlaySound("sfx-frame-show");

		//verifica se na criação da fase algum token caiu por acaso antes das interfaces aparecerem
		TrocaRepetidos();
		// The second pass rechecks cells the first pass had already visited, since a later retype
		// can complete a run that starts at an earlier-scanned cell.
		TrocaRepetidos();

		LevelInterface.instance.Show();
	}


	#endregion Animations

	#region Inits
	/// <summary>
	/// Spawn flags are set before the fill, and both run only after NewBoard has created Tabs.
	/// </summary>
	public void StartBoard()
	{
		this.Statistics.Update();
		CreateSpawn();
		FillWithTokens();
	}

	/// <summary>
	/// Goes straight to the completion path, skipping the objective and level item checks that
	/// Update uses.
	/// </summary>
	public void Skip()
	{
		this.Status = BoardStatus.bsCompletedWaitFinish;
		JustCompletedEvents();
	}

	#endregion Inits

	#region GenerateToken

	public Token RandomToken()
	{
		return Token.RandomToken();
	}


	#endregion GenerateToken

	#region Fire

	/// <summary>
	/// The countdown toward imp growth moves only while imps exist, so moves made with no imps are
	/// not carried over to later growth.
	/// </summary>
	public void FezMovimentoValido()
	{
		if (this.ImpList.Count > 0)
		{
			MovementsToGrowImp--;
		}
		Statistics.Movements++;
	}

	/// <summary>
	/// Works on a copy of ImpList and shuffles it with a seed from the whole seconds of Time.time,
	/// so calls within the same second use the same order. The first token whose CheckGrowImp
	/// succeeds ends the loop, so at most one growth happens per call.
	/// </summary>
	private void CresceImp()
	{
		List<Token> impList = new List<Token>();
		impList.AddRange(this.ImpList);
		Utils.Shuffle(impList, new System.Random((int)Time.time));
		foreach (Token token in impList)
		{
			if (token.CheckGrowImp())
			{
				break;
			}
		}
	}
	#endregion Fire

	#region Sprites

	/// <summary>
	/// Linear search by sprite name. The first match wins, and null means no sprite has that name.
	/// </summary>
	public Sprite LevelItemSprite(string token) {		
		Sprite sprite;
		for (int i = 0; (i < LevelItemsSprites.Count); i++) {
			sprite = LevelItemsSprites[i];
			if (sprite.name == token) {
				return sprite;
			}
		}
		return null;
	}

	public Sprite getTokenSprite(string spriteId) {

		Sprite sprite;
		for (int i = 0; (i < board.TokenSprites.Count); i++) {
			sprite = this.TokenSprites[i];
			if (sprite.name == spriteId) {
				return sprite;
			}
		}
		return null;
	}
	#endregion Sprites
		
	#region Privates
	/// <summary>
	/// True from the start of FazShuffle until its closing fade finishes. Update does not start
	/// another auto-shuffle during this time.
	/// </summary>
	bool FazendoShuffle;
	/// <summary>
	/// Negative timers hold off the hint and no-move checks while the effect plays. The list of
	/// tokens that can fall is shuffled, then the first fraction is dropped; for example, 20 tokens
	/// at 0.25 leave 15. Update passes 0, so every such token takes part.
	/// </summary>
	public void FazShuffle(float PorcentagemTokensToRemove, Vector3 OriginalPosition) {
		List<Token> TokensToShuffle = new List<Token> ();

		FazendoShuffle = true;
		CheckNoMoreMoves = -5f;
		ParadoTickCount = -3f;
		for (int i = 0; i < TokenList.Count; i++)
		{
			Token item = TokenList[i];
			if (item.PodeCair())
			{
				TokensToShuffle.Add(item);
			}
		}
		Utils.Shuffle(TokensToShuffle, new System.Random((int)UnityEngine.Time.time));
		TokensToShuffle.RemoveRange(0, (int)(TokensToShuffle.Count * PorcentagemTokensToRemove));
				
		Transform furacao = PoolManager.Pools["BoardItems"].Spawn ("Furacao", OriginalPosition, Quaternion.identity);
		furacao.localScale = new Vector3 (0f, 0f, 1f);
		furacao.DOScale (Vector3.one * 100f, 0.2f).SetEase(Ease.OutBack);
		// Thirty yo-yo loops of 0.1 s make the effect pulse for about 3 s after it appears.
		furacao.DOScale (Vector3.one * 110f, 0.1f).SetDelay(0.2f).SetEase(Ease.InOutSine).SetLoops (30, LoopType.Yoyo);
		furacao.GetComponent<SpriteRenderer> ().color = new Color (1,1,1,0f);
		DOTween.ToAlpha (() => 
			furacao.GetComponent<SpriteRenderer> ().color, 
			x => furacao.GetComponent<SpriteRenderer> ().color = x, 
			1f, 
			1.5f);
		furacao.DOMove (Vector3.zero, 0.7f).OnComplete (() => {
			// Pairs tokens from the end of the list. With 15 tokens, the pairs run from (14,13)
			// down to (2,1), leaving index 0 on its own. Tokens already in a shuffle are skipped.
			for (int i = TokensToShuffle.Count - 1; i >= 0; i-=2) {
				Token token = TokensToShuffle [i];
				Token token2 = null;
				if (i > 0) {
					token2 = TokensToShuffle [i - 1];
				}
				if ((token) && (token2) && (token.FazendoShuffleCom == null) && (token2.FazendoShuffleCom == null)) {
					token.FazShuffleCom (token2);
				}
			}

			// An unpaired first token moves to the centre and back, so it still appears to take
			// part.
			if (TokensToShuffle [0].FazendoShuffleCom == null) {
				TokensToShuffle [0].transform.DOMove (Vector3.zero, 1f).SetLoops(2, LoopType.Yoyo).SetDelay(1f);
			}
		});
		
		DOTween.ToAlpha(() => 
			furacao.GetComponent<SpriteRenderer>().color, 
			x => furacao.GetComponent<SpriteRenderer>().color = x, 
			0f, 
			1.5f).SetEase(Ease.InBack).SetDelay(3f).OnComplete(() => {
			furacao.GetComponentInChildren<ParticleSystem> ().Stop ();
			PoolManager.Pools["BoardItems"].Despawn(furacao, 2f);
			CheckNoMoreMoves = -1f;
			foreach (Token token in TokenList) {
				token.FazendoShuffleCom = null;
			}
			FazendoShuffle = false;
		});
		Main.main.SetBlockedUITickCount(4.5f);
	}

	public bool HaveMovementsAvailable()
	{
		// Relaxed mode always has moves available. Otherwise at least one move must remain under
		// MovementsLimit. The | evaluates both sides.
		return ((Main.main.player.SaveData.GameMode == GameMode.gmRelaxed) | (board.Info.MovementsLimit - board.Statistics.Movements > 0));
	}

	/// <summary>
	/// Returns false at the first token whose Info allows falling and that is held by no obstacle,
	/// but whose PodeCair call returns false. Update then zeroes ParadoTickCount and postpones the
	/// shuffle check.
	/// </summary>
	public bool EstaTudoRealmenteParado()
	{
		bool realmenteParado = true;
		for (int i = 0; i < board.TokenList.Count; i++)
		{
			Token item = board.TokenList[i];
			if ((item.Info.PodeCair) && (item.PresoPattern == TabObstacle.None) && (!item.PodeCair()))
			{
				realmenteParado = false;
				break;
			}
		}
		return realmenteParado;
	}
	#endregion Privates


}
