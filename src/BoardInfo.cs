/*
 * Serializable per-level board settings: grid size and offsets, counts of each special tile,
 * movement limits, the available token names and three star score thresholds. CalculateScore fills
 * in the thresholds from the level item and objective counts, overwriting any stored values.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class BoardInfo
{
    public List<string> AvailableTokens;
    public int Background = 1;
    public int Level = -1;
    public int MovementsLimit = 100;
    public int LevelGold = 250;
    public int Offsetx;
    public int Offsety;
    public int Spiders;
    public int TabHeight;
    public int TabWidth;
    public int TotalColunas;
    public int TotalGold;
    public int TotalLinhas;
    public int TotalMetal;
    public int TotalMovimentos;
    public int TotalWeb;
    public int TotalGate;
    public int TotalImp;
    public int TotalRock;
    public int SpidersMovements = 5;
    public int MaxLevelItems = 4;
    public bool AutoCalculateScore = true;
    public int Star1Score;
    public int Star2Score;
    public int Star3Score;
    public int TotalLevelItems;
    public int TotalObjectivesNoLevelItem;
    public bool TwoPlayer;

    public void CalculateScore()
    {
        // Each level item and each non-item objective is worth 5000, so 2 items and 1 objective
        // give 15000, making star 2 19500 and star 3 22500.
        Star1Score = TotalLevelItems * 5000 + TotalObjectivesNoLevelItem * 5000;
        Star2Score = Mathf.RoundToInt(Star1Score * 1.3f);
        Star3Score = Mathf.RoundToInt(Star1Score * 1.5f);
    }
}
