/*
 * Converts a board to a JSON level file and rebuilds a board from one. The constructor takes the
 * board's Info, Configuration, Objectives and LevelItems, plus one BoardTabSave for each visible
 * tab. Save writes that object as UTF-8 JSON to a zero-padded level file. The static Load reads
 * the JSON from disk in editor mode, or from Resources otherwise. It fills a fresh instance,
 * copies its sections onto Board.board, and then calls FinishLoading. FinishLoading returns the
 * old grid to the "BoardItems" pool, spawns a full new grid and applies each saved tab to its
 * cell.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Newtonsoft.Json;
using PathologicalGames;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Saved state of one cell; TokenSpecial carries the tab's GoldTile value and TokenSpecial2 its
/// MetalTile value.
/// </summary>
public class BoardTabSave {
	/// <summary>
	/// Holds a sprite name; stays empty when the tab has no token, when the token is neither a
	/// plain Token nor a LevelItem, or when a LevelItem has no sprite.
	/// </summary>
	public string Token = string.Empty;

	public int Coluna;

	public bool EmptyAtStart;

	public int Linha;

	public bool NoSpawn;

	public TabObstacle PresoPattern;

	public TipoToken TipoToken;

	public int TokenSpecial;

	public int TokenSpecial2;

	/// <summary>
	/// Lets Json.NET create instances when it reads the BoardTabs list.
	/// </summary>
	public BoardTabSave() {
	}

	public BoardTabSave(BoardTab _tab) {
		this.Linha = _tab.Linha;
		this.Coluna = _tab.Coluna;
		this.NoSpawn = _tab.NoSpawn;
		this.EmptyAtStart = _tab.Emptyatstart;
		this.TokenSpecial = _tab.GoldTile;
		this.TokenSpecial2 = _tab.MetalTile;
		// A Unity object converts to false when it is null or destroyed, so tabs without a live
		// token save only their cell fields.
		if (_tab.Token) {
			this.TipoToken = _tab.Token.Info.TipoToken;
			if (this.TipoToken == global::TipoToken.Token) {
				this.Token = _tab.Token.tokenSprite.CurrentSprite.name;
			}

			if (this.TipoToken == global::TipoToken.LevelItem && _tab.Token.ItemSprite.sprite) {
				this.Token = _tab.Token.ItemSprite.sprite.name;
			}

			// Copied for every token type, not only the two sprite cases above.
			this.PresoPattern = _tab.Token.PresoPattern;
		}
	}

	public void Load(BoardTab _tab) {
		_tab.Linha = this.Linha;
		_tab.Coluna = this.Coluna;
		_tab.NoSpawn = this.NoSpawn;
		_tab.Emptyatstart = this.EmptyAtStart;
		if (!Board.board.EditorMode && this.TokenSpecial > 0 && Main.main.player.SaveData.GoldCollected.Contains(
			    Main.main.player.SaveData.Level + "_" + this.Coluna + "_" + this.Linha)) {
			this.TokenSpecial = 0;
		}

		_tab.GoldTile = this.TokenSpecial;
		_tab.MetalTile = this.TokenSpecial2;
		// Init gets this record so it can read the token fields; borders are rebuilt after each
		// tab.
		_tab.Init(Board.board, this);
		Board.board.CreateBorders();
	}
}

public class BoardSaveLoad {
	/// <summary>
	/// Field names become the JSON keys, so renaming one means existing level files no longer fill
	/// it.
	/// </summary>
	public List<BoardTabSave> BoardTabs;

	public BoardConfiguration Configuration;

	public BoardInfo Info;

	public BoardObjectives Objetives;

	public BoardLevelItems LevelItems;

	public BoardSaveLoad() {
	}

	public BoardSaveLoad(Board _board) {
		this.Info = _board.Info;
		this.Configuration = _board.Configuration;
		this.Objetives = _board.Objectives;
		this.LevelItems = _board.LevelItems;
		this.BoardTabs = new List<BoardTabSave>();
		foreach (BoardTab _tab in _board.Tabs) {
			// Hidden tabs are not written; on load those cells keep the state that Init gives a
			// freshly spawned tab.
			if (_tab.Visible) {
				this.BoardTabs.Add(new BoardTabSave(_tab));
			}
		}
	}

	/// <summary>
	/// The folder depends on Board.board.Info.TwoPlayer, while the number comes from
	/// this.Info.Level. The padding gives 7 → "007", 42 → "042" and 150 → "150".
	/// </summary>
	public void Save() {
		string saveLocation;
		if (Board.board.Info.TwoPlayer) {
			saveLocation = Path.Combine(Main.main.MainConfig.SaveFolder, "levels/twoplayers/") +
			               (this.Info.Level < 10
				               ? "00"
				               : this.Info.Level < 100
					               ? "0"
					               : string.Empty) + this.Info.Level + ".txt";
		} else {
			saveLocation = Path.Combine(Main.main.MainConfig.SaveFolder, "levels/") +
			               (this.Info.Level < 10
				               ? "00"
				               : this.Info.Level < 100
					               ? "0"
					               : string.Empty) + this.Info.Level + ".txt";
		}

		string srcSave = JsonConvert.SerializeObject(this);
		byte[] save = Encoding.UTF8.GetBytes(srcSave);
		File.WriteAllBytes(saveLocation, save);
	}

	/// <summary>
	/// Returns false when the editor file does not exist or the read gives null. In play the
	/// Resources path has no ".txt", because Resources.Load takes asset names without an extension.
	/// </summary>
	public static bool Load(int _level, bool TwoPlayerMode = false) {
		string saveLocation = string.Empty;
		if (Main.main.MainConfig.LevelEditor) {
			saveLocation = Path.Combine(Main.main.MainConfig.SaveFolder,
				TwoPlayerMode ? "levels/twoplayers/" : "levels/") + (_level < 10
				                                                            ? "00"
				                                                            : _level < 100
					                                                            ? "0"
					                                                            : string.Empty) + _level + ".txt";
		} else {
			saveLocation = (TwoPlayerMode
				? "Levels/twoplayers/"
				: "Levels/") + (_level < 10 ? "00" : _level < 100 ? "0" : string.Empty) + _level;
		}

		// This is set before reading, so it changes even when the load returns false; tab loading
		// then uses it to build the gold-collected keys.
		Main.main.player.SaveData.Level = _level;
		byte[] fileContent;
		if (Main.main.MainConfig.LevelEditor) {
			if (!File.Exists(saveLocation)) {
				return false;
			}

			fileContent = File.ReadAllBytes(saveLocation);
		} else {
			TextAsset asset = (TextAsset)Resources.Load(saveLocation, (typeof(TextAsset)));
			fileContent = asset.bytes;
		}

		if (fileContent != null) {
			string srcSave = string.Empty;
			BoardSaveLoad _save = new BoardSaveLoad();

			srcSave = Encoding.UTF8.GetString(fileContent, 0, fileContent.Length);

			// Fills the fresh instance in place; keys missing from the file leave its fields at
			// their defaults.
			JsonConvert.PopulateObject(srcSave, _save);

			Board.board.Info = _save.Info;
			Board.board.Configuration = _save.Configuration;
			Board.board.Objectives = _save.Objetives;
			Board.board.LevelItems = _save.LevelItems;
			// A file without LevelItems still gets an empty BoardLevelItems, so later code can use
			// it.
			if (Board.board.LevelItems == null) {
				Board.board.LevelItems = new BoardLevelItems();
			}

			// Runs after the sections are on Board.board, so the tab setup and the background see
			// the new level.
			_save.FinishLoading();
			if (Board.board.EditorMode && Board.board.Editor) {
				Board.board.Editor.LoadAvailableTokens();
			}

			return true;
		}

		return false;
	}

	public void FinishLoading() {
		// On the first load Tabs is null, so there is nothing to return to the pool.
		if (Board.board.Tabs != null) {
			BoardTab _sq;
			BoardTab[,] _tabs = Board.board.Tabs;
			for (int _coluna = 0; _coluna < _tabs.GetLength(0); _coluna++) {
				for (int _linha = 0; _linha < _tabs.GetLength(1); _linha++) {
					_sq = _tabs[_coluna, _linha];
					// Each token goes back to the pool before the tab that holds it.
					if (_sq.Token) {
						PoolManager.Pools["BoardItems"].Despawn(_sq.Token.transform);
					}

					PoolManager.Pools["BoardItems"].Despawn(_sq.transform);
				}
			}

			Board.board.Tabs = null;
		}

		// The grid is indexed [column, line]; a 9 × 9 level spawns 81 tabs before any saved data
		// is applied.
		Board.board.Tabs = new BoardTab[this.Info.TotalColunas, this.Info.TotalLinhas];
		for (int _coluna = 0; _coluna <= this.Info.TotalColunas - 1; _coluna++) {
			for (int _linha = 0; _linha <= this.Info.TotalLinhas - 1; _linha++) {
				BoardTab _sq = PoolManager.Pools["BoardItems"].Spawn("Tab").GetComponent<BoardTab>();

				_sq.transform.parent = Board.board.transform;
				_sq.Init(Board.board, _coluna, _linha);
				Board.board.Tabs[_coluna, _linha] = _sq;
			}
		}

		// Each saved column and line must fall inside Info's size, or the array index throws.
		foreach (BoardTabSave _tabSave in this.BoardTabs) {
			BoardTab _sq = Board.board.Tabs[_tabSave.Coluna, _tabSave.Linha];
			_tabSave.Load(_sq);
		}

		Board.board.LoadBackground();
	}
}
