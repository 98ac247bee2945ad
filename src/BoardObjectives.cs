/*
 * Tracks a level's goals in two forms: BoardLevelItems, a name-keyed list of item counts, and
 * BoardObjectives, a fixed set of eleven BoardObjective slots for tokens, gold tiles and
 * obstacles. Each Completed check passes only when every entry has reached its target count.
 * GoldTile pays 2 gold per unit and every other slot pays 1.
 */
using System;

[Serializable]
public class BoardLevelItem
{
    public string Item;
    public int Qtde;
    [Newtonsoft.Json.JsonIgnore]
    public LevelObjective LevelObjective;
    [Newtonsoft.Json.JsonIgnore]
    public int QtdeCompleted;
}

[Serializable]
public class BoardLevelItems
{
    public System.Collections.Generic.List<BoardLevelItem> Items = new System.Collections.Generic.List<BoardLevelItem>();

    /// <summary>
    /// Searches the list in order by name; a missing name is appended with Qtde 0, so this never
    /// returns null and repeated calls with one name share a single entry.
    /// </summary>
    public BoardLevelItem GetItem(string _ItemName)
    {
        foreach (var x in Items)
        {
            if (x.Item == _ItemName) return x;
        }
        var newItem = new BoardLevelItem();
        newItem.Item = _ItemName;
        Items.Add(newItem);
        return newItem;
    }

    /// <summary>
    /// An empty list counts as completed, as does any entry whose Qtde is 0.
    /// </summary>
    public bool Completed()
    {
        foreach (var x in Items)
        {
            if (x.QtdeCompleted < x.Qtde) return false;
        }
        return true;
    }

}

[Serializable]
public class BoardObjectives
{
    public BoardObjective GoldTile;
    public BoardObjective Token1;
    public BoardObjective Token2;
    public BoardObjective Token3;
    public BoardObjective Token4;
    public BoardObjective Token5;
    public BoardObjective Gate;
    public BoardObjective Web;
    public BoardObjective Rock;
    public BoardObjective Imp;
    public BoardObjective Metal;

    public BoardObjectives()
    {
        this.Token1 = new BoardObjective(1);
        this.Token2 = new BoardObjective(1);
        this.Token3 = new BoardObjective(1);
        this.Token4 = new BoardObjective(1);
        this.Token5 = new BoardObjective(1);
        this.GoldTile = new BoardObjective(2);
        this.Gate = new BoardObjective(1);
        this.Web = new BoardObjective(1);
        this.Rock = new BoardObjective(1);
        this.Imp = new BoardObjective(1);
        this.Metal = new BoardObjective(1);
    }

    /// <summary>
    /// Reapplies the same gold values as the constructor; GoldValue is excluded from JSON, so
    /// serialized data does not carry it.
    /// </summary>
    public void Start()
    {
        this.Token1.GoldValue = 1;
        this.Token2.GoldValue = 1;
        this.Token3.GoldValue = 1;
        this.Token4.GoldValue = 1;
        this.Token5.GoldValue = 1;
        this.GoldTile.GoldValue = 2;
        this.Gate.GoldValue = 1;
        this.Web.GoldValue = 1;
        this.Rock.GoldValue = 1;
        this.Imp.GoldValue = 1;
        this.Metal.GoldValue = 1;
    }

    public void Clear()
    {
    }

    /// <summary>
    /// Stops at the first unfinished slot; slots without a LevelObjective always pass.
    /// </summary>
    public bool Completed()
    {
        return this.GoldTile.Completed()
            && this.Token1.Completed()
            && this.Token2.Completed()
            && this.Token3.Completed()
            && this.Token4.Completed()
            && this.Token5.Completed()
            && this.Gate.Completed()
            && this.Web.Completed()
            && this.Rock.Completed()
            && this.Imp.Completed()
            && this.Metal.Completed();
    }
}
