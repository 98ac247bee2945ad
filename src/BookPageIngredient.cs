/*
 * Serializable holder pairing a spell ingredient with its name and image rects.
 */
using System;
using UnityEngine;

[Serializable]
public class BookPageIngredient {
    public RectTransform IngredientName;
    public RectTransform IngredientImage;

    public SpellIngredient SpellIngredient;
}
