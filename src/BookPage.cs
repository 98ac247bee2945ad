/*
 * Builds one spread of a spell book from a Spell and plays a typewriter reveal of its title.
 * CreateBookPage spawns the page prefab, parents it, fills it through ConfigureSpell and then
 * hides it, so the reveal in OnEnable replays each time the page is shown. ConfigureSpell clears
 * any earlier ingredient rows and spawns a name row and an image row for each ingredient, with
 * GetSprite matching the sprites by name.
 */
using DG.Tweening;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BookPage : MonoBehaviour 
{
	[Header("Config")]
	public TextMeshProUGUI labelLeftPageNumber;
	public TextMeshProUGUI labelRightPageNumber;
	public TextMeshProUGUI labelSpeelTitle;
	public TextMeshProUGUI labelBonus;
	public RectTransform IngredientNames;
	public RectTransform IngredientImages;
	public List<Sprite> IngredientSprites;

	[Header("Runtime")]
	public int Page;
	public Spell Spell;
	public List<BookPageIngredient> Ingredients = new List<BookPageIngredient>();  

    // Use this for initialization
    void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
	}

    public void OnEnable()
    {
        // The mesh is refreshed before the visible count is reset, so the title starts fully
        // hidden and is tweened up to its full text length over half a second.
        labelSpeelTitle.ForceMeshUpdate();
        labelSpeelTitle.maxVisibleCharacters = 0; // how many characters should TextMeshPro display?

        DOTween.To(() => labelSpeelTitle.maxVisibleCharacters,
                          x => labelSpeelTitle.maxVisibleCharacters = x,
                          labelSpeelTitle.text.Length, // last character to display
                          0.5f); // duration of the effect
    }

    public void ConfigureSpell(Spell spell, int pageNumber)
	{
		Spell = spell;
		Page = pageNumber;
		labelSpeelTitle.text = I2.Loc.LocalizationManager.GetTermTranslation(Spell.Name);
		// Each page is a two-sided spread. Page 1 shows 1 and 2, and Page 3 shows 5 and 6.
		labelLeftPageNumber.text = ((((Page-1) * 2)+1)).ToString();
		labelRightPageNumber.text = ((((Page -1)* 2)+2)).ToString();
		// The bonus line is filled only when the spell has a bonus term. It joins the translated
		// "spellbonus" prefix with the translated bonus, and is otherwise left empty.
		labelBonus.text = Spell.Bonus != string.Empty ? string.Format("{0} {1}", I2.Loc.LocalizationManager.GetTermTranslation("spellbonus"), I2.Loc.LocalizationManager.GetTermTranslation(Spell.Bonus)) : string.Empty;

		// Rows from an earlier configuration are removed so that reconfiguring does not stack new
		// rows on top of them.
		foreach(Transform child in IngredientNames.transform)
		{
			Destroy(child.gameObject);
		}
		foreach(Transform child in IngredientImages.transform)
		{
			Destroy(child.gameObject);
		}
		int count = 1;
		// More than five ingredients need a taller names panel, so both panels are moved to make
		// room.
		if(Spell.Ingredients.Count > 5)
		{
			IngredientNames.sizeDelta = new Vector2(305f, 268f);
			IngredientImages.anchoredPosition = new Vector2(218f, -133f);
			IngredientNames.anchoredPosition = new Vector2(220f, 54f);
		}

		foreach (SpellIngredient spellIngredient in Spell.Ingredients) 
		{
			BookPageIngredient ingredient = new BookPageIngredient();
			ingredient.SpellIngredient = spellIngredient;
			ingredient.IngredientName = ((GameObject)Instantiate(Resources.Load("Prefabs/Map/IngredientName"))).GetComponent<RectTransform>();
			ingredient.IngredientName.name = spellIngredient.Name;
			ingredient.IngredientName.transform.SetParent(IngredientNames.transform);
			ingredient.IngredientName.GetComponent<TextMeshProUGUI>().text = I2.Loc.LocalizationManager.GetTermTranslation(spellIngredient.Name);
			// The roman numeral in the row's first child comes from the ingredient's position in
			// the list. Rows after the sixth keep the prefab's own text.
			switch (count) 
			{
			case 1:
				ingredient.IngredientName.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = "i.";
				break;
			case 2:
				ingredient.IngredientName.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = "ii.";
				break;
			case 3:
				ingredient.IngredientName.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = "iii.";
				break;
			case 4:
				ingredient.IngredientName.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = "iv.";
				break;
			case 5:
				ingredient.IngredientName.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = "v.";
				break;
			case 6:
				ingredient.IngredientName.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = "vi.";
				break;
			}
			count++;
			// The row's second child shows the found and required counts, for example "2/3".
			ingredient.IngredientName.transform.GetChild(1).GetComponent<TextMeshProUGUI>().text = string.Format("{0}/{1}", spellIngredient.QtdeFound, spellIngredient.Qtde);
			// An ingredient counts as complete only when the found count equals the required count
			// exactly. Its name and count are then struck through.
			if(spellIngredient.QtdeFound == spellIngredient.Qtde)
			{
				ingredient.IngredientName.GetComponent<TextMeshProUGUI>().fontStyle = FontStyles.Strikethrough;
				ingredient.IngredientName.transform.GetChild(1).GetComponent<TextMeshProUGUI>().fontStyle = FontStyles.Strikethrough;
			}

			ingredient.IngredientImage = ((GameObject)Instantiate(Resources.Load("Prefabs/Map/IngredientImage"))).GetComponent<RectTransform>();
			ingredient.IngredientImage.name = spellIngredient.Name;
			ingredient.IngredientImage.GetComponent<Image>().sprite = GetSprite(spellIngredient.Name); 
			ingredient.IngredientImage.FindChild("Full").GetComponent<Image>().sprite = GetSprite(spellIngredient.Name);
			// The "Full" overlay fills in proportion to progress, so 2 found out of 4 gives 0.5.
			ingredient.IngredientImage.FindChild("Full").GetComponent<Image>().fillAmount = (float)spellIngredient.QtdeFound / (float)spellIngredient.Qtde;
			ingredient.IngredientImage.transform.SetParent(IngredientImages.transform);
		}
	}

	/// <summary>
	/// Returns the first sprite in IngredientSprites whose name matches, or null when there is no
	/// match.
	/// </summary>
	public Sprite GetSprite(string name)
	{
		foreach (Sprite item in IngredientSprites) 
		{
			if(item.name == name)
				return item;
		}
		return null;
	}

	public static void CreateBookPage(RectTransform bookPages, Spell _spell, int PageNumber)
	{
		BookPage page = ((GameObject)Instantiate(Resources.Load("Prefabs/Map/BookPage"))).GetComponent<BookPage>();
		page.name = "Page" + PageNumber;
		// SetParent keeps the world position by default, so the scale and local position are set
		// again afterwards. The page is hidden until it is enabled to be shown.
		page.transform.SetParent(bookPages);
        page.ConfigureSpell(_spell, PageNumber);
		page.gameObject.SetActive(false);
		page.transform.localScale = Vector3.one;
		page.transform.localPosition = new Vector3(-230f, 147f, -100f);
	}
}
