/*
 * Defines the serializable save state: spells built from ingredient counts, power-up and per-level
 * records, dialog and help lists, and the PlayerSaveData root that holds them with coins, score
 * and level progress. GetSpellIngredient and LevelInfo search these lists linearly; LevelInfo
 * creates a missing record, while GetSpellIngredient only reads. CreateSpells appends a fixed set
 * of fifteen spells with no duplicate check, so a second call would list each spell twice;
 * Player's named constructor calls it once per new save.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

#region Spell
[Serializable]
public class SpellIngredient
{
    public string Name;
    /// <summary>
    /// Qtde is how many of this ingredient the spell needs and QtdeFound how many have been
    /// collected; a spell is ready when every QtdeFound reaches its Qtde.
    /// </summary>
    public int Qtde=1;
    public int QtdeFound = 0;
    public SpellIngredient()
    {

    }
    public SpellIngredient(string _name, int _qtde)
    {
        this.Name = _name;
        this.Qtde = _qtde;
    }
}
[Serializable]
public class Spell
{
    public string Name;
    public string Bonus;
    public bool Completed;
    public List<SpellIngredient> Ingredients = new List<SpellIngredient>();

    public Spell()
    {
    }


    public Spell(string _name, string _bonus, SpellIngredient[] _ingredients)
    {
        this.Name = _name;
        this.Bonus = _bonus;

        // AddRange copies the array's elements into the list, so a null array throws
        // ArgumentNullException.
        this.Ingredients.AddRange(_ingredients);
    }

    /// <summary>
    /// A completed spell is never ready again. Otherwise each ingredient must meet its count:
    /// needing 2 with 1 found gives false, and a spell with no ingredients is ready at once.
    /// </summary>
    public bool isReady()
    {
        if (Completed)
            return false;
        foreach (SpellIngredient i in Ingredients)
        {
            if (i.QtdeFound < i.Qtde)
                return false;
        }
        return true;
    }
}
[Serializable]
public class PlayerDialog
{
    public List<string> Dialogs=new List<string>();
}
#endregion

[Serializable]
public class PowerUpSave
{
    public LevelPowerUps PowerUp;
    public bool Unlocked=false;
    public int Tokens = 0;
    /// <summary>
    /// A power-up record starts locked at level 1 with no tokens.
    /// </summary>
    public int Level = 1;
}
[Serializable]
public class LevelInfo
{
    public int Level=0;
    public bool Played = false;
    public bool Completed = false;
    public int Stars = 0;
}
[Serializable]
public class PlayerSaveData
{
    public string Name;

    public int Coin;
    public float Score;
    public bool Ending;
    /// <summary>
    /// Both counters start at 1; Player.NextLevel increments Level and lifts UnlockedLevel to
    /// match.
    /// </summary>
    public int UnlockedLevel = 1;
    public int Level = 1;
    public GameMode GameMode = GameMode.gmChallenge;
    public List<LevelInfo> Levels = new List<LevelInfo>();
    /// <summary>
    /// Starts at 720 times 3.2, which is 2304.
    /// </summary>
    public float MapOffSet = (720 * 3.2f);
    public List<PowerUpSave> PowerUp = new List<PowerUpSave>();
    public bool NeedShowIntro = true;
    public List<Spell> SpellList = new List<Spell>();
    public List<string> GoldCollected = new List<string>();
    public List<string> Help = new List<string>();
    public PlayerDialog PlayerDialog = new PlayerDialog();
    public int ActivePageBook = 1;
    public bool ShowHelp = true;
    /// <summary>
    /// Walks spells in list order and returns the first ingredient with this name that still needs
    /// more, so a shared ingredient fills earlier spells first. For example, spell_4 needs
    /// ingred_02 six times and spell_8 eight times; once spell_4 has all six, the lookup moves to
    /// spell_8. Returns null when the name is unknown or every matching entry is full.
    /// </summary>
    public SpellIngredient GetSpellIngredient(string name)
    {
        foreach (Spell spell in SpellList)
        {
            foreach (SpellIngredient ingredient in spell.Ingredients)
            {
                if (ingredient.Name == name && ingredient.QtdeFound < ingredient.Qtde)
                    return ingredient;
            }
        }
        return null;
    }
    /// <summary>
    /// Returns the record for this level, or creates and appends a fresh unplayed one with zero
    /// stars, so a lookup on an unseen level grows Levels.
    /// </summary>
    public LevelInfo LevelInfo(int _Level)
    {
        foreach (LevelInfo l in Levels)
        {

            if (l.Level == _Level)
            {
                return l;
            }
        }
        LevelInfo newLevel = new LevelInfo();
        newLevel.Level = _Level;
        Levels.Add(newLevel);
        return newLevel;
    }
    /// <summary>
    /// Each spell names its ingredients and the count needed, from 1 in spell_1 up to 24 in
    /// spell_15. An ingredient may recur in several spells, and GetSpellIngredient's list-order
    /// rule decides which entry a found item counts toward.
    /// </summary>
    public void CreateSpells()
    {
        SpellList.Add(new Spell("spell_1", "spellbonus_1", new SpellIngredient[] { new SpellIngredient("ingred_03", 1), new SpellIngredient("ingred_08", 2), new SpellIngredient("ingred_35", 1) }));
        SpellList.Add(new Spell("spell_2", "spellbonus_2", new SpellIngredient[] { new SpellIngredient("ingred_23", 3), new SpellIngredient("ingred_30", 2), new SpellIngredient("ingred_34", 3) }));
        SpellList.Add(new Spell("spell_3", "spellbonus_3", new SpellIngredient[] { new SpellIngredient("ingred_01", 5), new SpellIngredient("ingred_16", 5), new SpellIngredient("ingred_37", 4) }));
        SpellList.Add(new Spell("spell_4", "spellbonus_4", new SpellIngredient[] { new SpellIngredient("ingred_02", 6), new SpellIngredient("ingred_06", 4), new SpellIngredient("ingred_10", 5), new SpellIngredient("ingred_29", 3) }));
        SpellList.Add(new Spell("spell_5", "spellbonus_5", new SpellIngredient[] { new SpellIngredient("ingred_05", 8), new SpellIngredient("ingred_26", 9), new SpellIngredient("ingred_36", 5), new SpellIngredient("ingred_39", 7) }));
        SpellList.Add(new Spell("spell_6", "spellbonus_6", new SpellIngredient[] { new SpellIngredient("ingred_09", 10), new SpellIngredient("ingred_17", 6), new SpellIngredient("ingred_21", 9), new SpellIngredient("ingred_27", 8) }));
        SpellList.Add(new Spell("spell_7", "spellbonus_7", new SpellIngredient[] { new SpellIngredient("ingred_04", 9), new SpellIngredient("ingred_07", 14), new SpellIngredient("ingred_12", 10), new SpellIngredient("ingred_25", 11) }));
        SpellList.Add(new Spell("spell_8", string.Empty, new SpellIngredient[] { new SpellIngredient("ingred_02", 8), new SpellIngredient("ingred_06", 10), new SpellIngredient("ingred_11", 11), new SpellIngredient("ingred_15", 15), new SpellIngredient("ingred_35", 6) }));
        SpellList.Add(new Spell("spell_9", string.Empty, new SpellIngredient[] { new SpellIngredient("ingred_08", 13), new SpellIngredient("ingred_14", 6), new SpellIngredient("ingred_16", 10), new SpellIngredient("ingred_24", 16), new SpellIngredient("ingred_38", 9) }));
        SpellList.Add(new Spell("spell_10", string.Empty, new SpellIngredient[] { new SpellIngredient("ingred_01", 14), new SpellIngredient("ingred_05", 9), new SpellIngredient("ingred_12", 16), new SpellIngredient("ingred_18", 13), new SpellIngredient("ingred_30", 11) }));
        SpellList.Add(new Spell("spell_11", string.Empty, new SpellIngredient[] { new SpellIngredient("ingred_27", 18), new SpellIngredient("ingred_28", 8), new SpellIngredient("ingred_32", 15), new SpellIngredient("ingred_36", 16), new SpellIngredient("ingred_40", 11) }));
        SpellList.Add(new Spell("spell_12", string.Empty, new SpellIngredient[] { new SpellIngredient("ingred_07", 18), new SpellIngredient("ingred_11", 7), new SpellIngredient("ingred_13", 12), new SpellIngredient("ingred_17", 9), new SpellIngredient("ingred_22", 15), new SpellIngredient("ingred_26", 14) }));
        SpellList.Add(new Spell("spell_13", string.Empty, new SpellIngredient[] { new SpellIngredient("ingred_09", 12), new SpellIngredient("ingred_15", 9), new SpellIngredient("ingred_23", 16), new SpellIngredient("ingred_25", 15), new SpellIngredient("ingred_38", 20), new SpellIngredient("ingred_39", 18) }));
        SpellList.Add(new Spell("spell_14", string.Empty, new SpellIngredient[] { new SpellIngredient("ingred_03", 13), new SpellIngredient("ingred_10", 19), new SpellIngredient("ingred_20", 17), new SpellIngredient("ingred_21", 22), new SpellIngredient("ingred_29", 14), new SpellIngredient("ingred_34", 15) }));
        SpellList.Add(new Spell("spell_15", string.Empty, new SpellIngredient[] { new SpellIngredient("ingred_04", 14), new SpellIngredient("ingred_18", 17), new SpellIngredient("ingred_19", 24), new SpellIngredient("ingred_31", 14), new SpellIngredient("ingred_33", 23), new SpellIngredient("ingred_35", 16) }));
    }
}
