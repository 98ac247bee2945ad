/*
 * One collection goal: how many of a sprite to clear, how many are done, and the gold paid per
 * unit. Only Qtde and spriteId go to JSON; the rest is set at runtime.
 */
using System;
using UnityEngine;

[Serializable]
public class BoardObjective
{
    [Newtonsoft.Json.JsonIgnore]
    public LevelObjective LevelObjective;
    public int Qtde;
    [Newtonsoft.Json.JsonIgnore]
    public int QtdeCompleted;
    [Newtonsoft.Json.JsonIgnore]
    public int GoldValue;
    public string spriteId = string.Empty;

    public BoardObjective(int _gold)
    {
        GoldValue = _gold;
    }

    public Sprite GetSprite()
    {
        return Board.board.getTokenSprite(this.spriteId);
    }

    public void Clear()
    {
        this.spriteId = string.Empty;
        this.Qtde = 0;
        this.QtdeCompleted = 0;
    }

    public bool ExistsAndNotCompleted()
    {
        // The implicit bool test on LevelObjective makes a goal with none attached never pending.
        return LevelObjective && this.Qtde > 0 && this.QtdeCompleted < this.Qtde;
    }

    public bool Completed()
    {
        // With no LevelObjective the goal counts as met, so it never holds back completion.
        return !LevelObjective || this.QtdeCompleted >= this.Qtde;
    }

    public int Gold()
    {
        return this.Qtde * this.GoldValue;
    }
}
