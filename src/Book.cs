/*
 * Shows one page of a spell book at a time. Every page is a child of BookPages, and the player's
 * saved ActivePageBook, counted from 1, selects which child is visible. On enable, the page is
 * chosen from the highest unlocked level. UpdateBook rebuilds the pages from the spell list, and
 * NextPage and PriorPage step through them while writing the new index back to save data.
 */
using UnityEngine;

public class Book : MonoBehaviour {
    [Header("Config")] public RectTransform BookPages;

    public BookPage ActivePage;
    public static Book instance;

    void Awake() {
        instance = this;
    }

    void Start() { }


    void OnEnable() {
        // Hides the page saved from the last visit before the index is recomputed. The saved index
        // must lie between 1 and the page count, or GetChild throws.
        ActivePage = BookPages.GetChild(Main.main.player.SaveData.ActivePageBook - 1).GetComponent<BookPage>();
        ActivePage.gameObject.SetActive(false);

        // Each page covers a band of unlocked levels. For example, UnlockedLevel 9 fails <= 6 and
        // passes <= 11, so page 3 (child index 2) opens. Above 100 no branch matches, and the
        // saved page is kept.
        if (Main.main.player.SaveData.UnlockedLevel <= 2)
            Main.main.player.SaveData.ActivePageBook = 1;
        else if (Main.main.player.SaveData.UnlockedLevel <= 6)
            Main.main.player.SaveData.ActivePageBook = 2;
        else if (Main.main.player.SaveData.UnlockedLevel <= 11)
            Main.main.player.SaveData.ActivePageBook = 3;
        else if (Main.main.player.SaveData.UnlockedLevel <= 16)
            Main.main.player.SaveData.ActivePageBook = 4;
        else if (Main.main.player.SaveData.UnlockedLevel <= 22)
            Main.main.player.SaveData.ActivePageBook = 5;
        else if (Main.main.player.SaveData.UnlockedLevel <= 28)
            Main.main.player.SaveData.ActivePageBook = 6;
        else if (Main.main.player.SaveData.UnlockedLevel <= 35)
            Main.main.player.SaveData.ActivePageBook = 7;
        else if (Main.main.player.SaveData.UnlockedLevel <= 42)
            Main.main.player.SaveData.ActivePageBook = 8;
        else if (Main.main.player.SaveData.UnlockedLevel <= 49)
            Main.main.player.SaveData.ActivePageBook = 9;
        else if (Main.main.player.SaveData.UnlockedLevel <= 57)
            Main.main.player.SaveData.ActivePageBook = 10;
        else if (Main.main.player.SaveData.UnlockedLevel <= 65)
            Main.main.player.SaveData.ActivePageBook = 11;
        else if (Main.main.player.SaveData.UnlockedLevel <= 73)
            Main.main.player.SaveData.ActivePageBook = 12;
        else if (Main.main.player.SaveData.UnlockedLevel <= 82)
            Main.main.player.SaveData.ActivePageBook = 13;
        else if (Main.main.player.SaveData.UnlockedLevel <= 91)
            Main.main.player.SaveData.ActivePageBook = 14;
        else if (Main.main.player.SaveData.UnlockedLevel <= 100)
            Main.main.player.SaveData.ActivePageBook = 15;

        // ActivePage must track the visible page, because NextPage and PriorPage hide the page
        // through this reference.
        ActivePage = BookPages.GetChild(Main.main.player.SaveData.ActivePageBook - 1).GetComponent<BookPage>();
        ActivePage.gameObject.SetActive(true);
    }


    void Update() { }

    public void UpdateBook() {
        // Removes every existing page before building new ones, so pages do not pile up across
        // calls.
        foreach (Transform filho in BookPages.transform) {
            Destroy(filho.gameObject);
        }

        for (var i = 0; i < Main.main.player.SaveData.SpellList.Count; i++) {
            var spell = Main.main.player.SaveData.SpellList[i];
            // Pages are numbered from 1 to match ActivePageBook, so the third spell becomes page
            // 3.
            BookPage.CreateBookPage(BookPages, spell, i + 1);
        }
    }


    public void NextPage() {
        // Stops at the last child: with 15 pages and ActivePageBook at 15, the call does nothing.
        if (Main.main.player.SaveData.ActivePageBook < BookPages.childCount) {
            ActivePage.gameObject.SetActive(false);
            Main.main.player.SaveData.ActivePageBook += 1;
            ActivePage = BookPages.transform.GetChild(Main.main.player.SaveData.ActivePageBook - 1)
                .GetComponent<BookPage>();
            ActivePage.gameObject.SetActive(true);
        }
    }

    public void PriorPage() {
        // Stops at page 1, because the index is 1-based and page 1 is GetChild(0).
        if (Main.main.player.SaveData.ActivePageBook > 1) {
            ActivePage.gameObject.SetActive(false);
            Main.main.player.SaveData.ActivePageBook -= 1;
            ActivePage = BookPages.transform.GetChild(Main.main.player.SaveData.ActivePageBook - 1)
                .GetComponent<BookPage>();
            ActivePage.gameObject.SetActive(true);
        }
    }
}
