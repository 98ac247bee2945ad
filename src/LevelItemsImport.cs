/*
 * Serializable list of LevelItemImport entries; Add appends a new entry without checking for
 * duplicates.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class LevelItemsImport {
   public List<LevelItemImport> Items = new List<LevelItemImport>();

    public void Add(int _Level, string _LevelItem, int _Qtde)
    {
        Items.Add(new LevelItemImport(_Level, _LevelItem, _Qtde));
    }
}
