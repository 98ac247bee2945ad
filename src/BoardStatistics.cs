/*
 * Holds per-session play statistics such as counts, score, coins, stars, time played and a bonus
 * multiplier. Update offers cheat keys while cheat mode is on and a token is focused, ToExcel
 * turns the results into one comma-separated row, and AddBonusMultiplier also resets the board's
 * multiplier tick count.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

[Serializable]
public class BoardStatistics
{
    public int Box = 0;
    public int Gold = 0;
    public int Ice = 0;
    public int Matchs = 0;
    public int Tokens = 0;
    public int Movements = 0;
    public int Score = 0;
    public int Coins;
    public int Stars;
    public float CoinsAnimating;
    public int Shuffle;
    public int Bomb;
    public float TimePlaying;
    public int MovementsLeftOnLevelCompleted;
    public int MovementsOnLevelCompleted;
    public bool BoughtExtraMoves;
	public float BonusMultiplier = 1;

    public BoardStatistics()
    {
    }

    /// <summary>
    /// Keys Z, X, C and V each set SpawnAoMorrer on the focused token to a different power-up name
    /// and then call Mata on it; GetKeyDown fires once per press, so this must run every frame.
    /// </summary>
    public void Update()
    {
        if (Main.main.MainConfig.CheatMode && Board.board.TokenEmFoco)
        {
            if (Input.GetKeyDown(KeyCode.Z))
            {
                Board.board.TokenEmFoco.SpawnAoMorrer = "PowerUp01";
                Board.board.TokenEmFoco.Mata(1f, true);
            }
            if (Input.GetKeyDown(KeyCode.X))
            {
                Board.board.TokenEmFoco.SpawnAoMorrer = "PowerUp03A";
                Board.board.TokenEmFoco.Mata(1f, true);
            }
            if (Input.GetKeyDown(KeyCode.C))
            {
                Board.board.TokenEmFoco.SpawnAoMorrer = "PowerUp03B";
                Board.board.TokenEmFoco.Mata(1f, true);
            }
            if (Input.GetKeyDown(KeyCode.V))
            {
                Board.board.TokenEmFoco.SpawnAoMorrer = "PowerUp04";
                Board.board.TokenEmFoco.Mata(1f, true);
            }
        }
    }



    public string ToExcel()
    {
        // Columns are level, whole seconds played (truncated), moves used, moves left, score,
        // stars, coins and True or False for challenge mode, with no quoting.
        return string.Format("{0},{1},{2},{3},{4},{5},{6},{7}", new object[] { Board.board.Info.Level,
                (int)TimePlaying, MovementsOnLevelCompleted,
                MovementsLeftOnLevelCompleted, Score, Stars, Coins, Main.main.player.SaveData.GameMode == GameMode.gmChallenge });
    }

	public void AddBonusMultiplier()
	{
		// Counts up from 1, so two calls give 3.
		BonusMultiplier ++;
		Board.board.BonusMultiplierTickCount = 0f;
	}
}
