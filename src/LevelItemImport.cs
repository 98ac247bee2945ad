/*
 * Serializable record pairing a level number with an ingredient name and its Qtde.
 */
using UnityEngine;

[System.Serializable]
public class LevelItemImport
{
   public int Level;
   public string Ingredient;
   public int Qtde; 


    public LevelItemImport(int _Level, string _Ingredient, int _Qtde)
    {
        Level = _Level;
        Ingredient = _Ingredient;
        Qtde = _Qtde;
    }
}
