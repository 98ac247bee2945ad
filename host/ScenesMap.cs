// The map scene (100 level buttons, story dialogue box, spell book, help and menu dialogs) and the
// map prefabs BookPage, IngredientName and IngredientImage (../shared/SCENES.md, map and 2.1).
using System.Linq;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static B;

public static partial class Scenes
{
    /// <summary>
    /// Registers the map scene and three map prefabs; BookPage is built by the same method the
    /// scene uses.
    /// </summary>
    public static void RegisterMap()
    {
        Engine.RegisterScene("map", MapScene);
        // Passing a null parent makes the prefab version of BookPage a root object.
        Engine.RegisterAsset("Prefabs/Map/BookPage", () => BookPageObject(null).gameObject);
        Engine.RegisterAsset("Prefabs/Map/IngredientName", () =>
        {
            var go = Ui("IngredientName");
            go.Add<TextMeshProUGUI>();
            // Numeral and Count are created as named children but not stored.
            Label("Numeral", go.transform);
            Label("Count", go.transform);
            return go;
        });
        Engine.RegisterAsset("Prefabs/Map/IngredientImage", () =>
        {
            var go = Ui("IngredientImage");
            go.Add<Image>();
            // Full is a filled image on top of the IngredientImage root.
            Img("Full", go.transform).type = Image.Type.Filled;
            return go;
        });
    }

    static BookPage BookPageObject(Transform parent)
    {
        var p = Ui("BookPage", parent).Add<BookPage>();
        var t = p.transform;
        p.labelLeftPageNumber = Label("labelLeftPageNumber", t);
        p.labelRightPageNumber = Label("labelRightPageNumber", t);
        p.labelSpeelTitle = Label("labelSpeelTitle", t);
        p.labelBonus = Label("labelBonus", t);
        p.IngredientNames = Ui("IngredientNames", t).Rt();
        p.IngredientImages = Ui("IngredientImages", t).Rt();
        // Each page loads its own list of 40 ingredient sprites, ingred_01 to ingred_40.
        p.IngredientSprites = Enumerable.Range(1, 40).Select(i => Sprite("ingred_" + i.ToString("00"))).ToList();
        return p;
    }

    static void MapScene()
    {
        var t = Canvas("Map").transform;
        // Map lives on the root canvas object itself.
        var map = t.gameObject.Add<Map>();
        map.ScrollView = Ui("ScrollView", t).Rt();
        map.Content = Ui("Content", map.ScrollView).Rt();
        // The three state sprites are loaded once and shared by all 100 buttons.
        Sprite locked = Sprite("level_locked"), current = Sprite("level_current"), finished = Sprite("level_finished");
        for (int i = 1; i <= 100; i++)
        {
            var b = Btn("MapLevel" + i, map.Content);
            var l = b.gameObject.Add<MapLevel>();
            // Btn is given no target here, so the click is bound through a persistent listener to
            // MapLevel.Click.
            b.onClick.AddPersistentListener(l, "Click");
            l.Level = i;
            l.LevelSprite = b.GetComponent<Image>();
            // Every button starts with the locked sprite, which is also its SpriteDisabled.
            l.LevelSprite.sprite = l.SpriteDisabled = locked;
            l.SpriteSelected = current;
            l.SpriteFinished = finished;
            l.Star1 = Img("Star1", b.transform).gameObject;
            l.Star2 = Img("Star2", b.transform).gameObject;
            l.Star3 = Img("Star3", b.transform).gameObject;
            // Even levels go right and odd levels go left, and each step climbs 12.8 units: level
            // 1 sits at (-120, 12.8), level 2 at (120, 25.6) and level 100 at (120, 1280).
            b.Rt().anchoredPosition = new Vector2(i % 2 == 0 ? 120 : -120, i * 12.8f);
        }
        map.btBook = Btn("btBook", map.ScrollView, map, "ShowBook").Rt();
        // The book button gets a CanvasGroup, and its glow image carries Glow.
        map.btBook.gameObject.Add<CanvasGroup>();
        map.GlowBook = Img("GlowBook", map.btBook).Rt();
        map.GlowBook.gameObject.Add<Glow>();
        map.ArrowBook = Img("ArrowBook", map.ScrollView, false).Rt();
        map.labelLevel = Label("labelLevel", t);
        map.btPlay = Btn("btPlay", t, map, "Play").Rt();
        Btn("btMenu", t, map, "Menu");
        map.BookPage = BookPageObject(t);
        map.BookPage.gameObject.SetActive(false);

        var dialog = Ui("MapDialog", t, false);
        var md = map.MapDialog = dialog.Add<MapDialog>();
        // The four character images start inactive, and Personagens[0] is Char1, which the hat is
        // parented under.
        md.Personagens = Enumerable.Range(1, 4).Select(i => Img("Char" + i, dialog.transform, false)).ToList();
        md.Char1Hat = Img("Char1Hat", md.Personagens[0].transform).Rt();
        md.Char1HatParticle = Go("Char1HatParticle", md.Char1Hat, false);
        md.Char1HatParticle.Add<ParticleSystem>();
        md.BoxDialog = Ui("BoxDialog", dialog.transform).Rt();
        md.BoxDialog.gameObject.Add<CanvasGroup>();
        md.BoxDialogTitleLeftLabel = Label("BoxDialogTitleLeftLabel", Img("TitleLeft", md.BoxDialog).transform);
        md.BoxDialogTitleRightLabel = Label("BoxDialogTitleRightLabel", Img("TitleRight", md.BoxDialog).transform);
        md.labelDialog = Label("labelDialog", md.BoxDialog);
        var next = Btn("DialogNext", md.BoxDialog, md, "NextDialog");
        md.DialogNext = next.Rt();
        var skip = Btn("btSkip", md.BoxDialog, md, "SkipDialog");
        var ending = Ui("BoxDialogEnding", dialog.transform, false);
        // The ending text is read from the "ending" localization term when the scene is built.
        ending.Add<BoxDialogEnding>().label = Label("label", ending.transform, LocalizationManager.GetTermTranslation("ending"));
        md.BoxDialogEnding = ending.Rt();
        md.btBook = map.btBook;
        md.GreenParticle = Go("GreenParticle", dialog.transform).Add<ParticleSystem>();
        md.GreenParticleExplode = Go("GreenParticleExplode", dialog.transform, false).Add<ParticleSystem>();
        // Twelve ingredient images and six bonus sprites, spellbonus_1 to spellbonus_6, are
        // prepared up front.
        for (int i = 1; i <= 12; i++) md.IngredImages.Add(Img("IngredImage" + i, dialog.transform, false));
        md.BonusImage = Img("BonusImage", dialog.transform, false);
        for (int i = 1; i <= 6; i++) md.BonusSprites.Add(Sprite("spellbonus_" + i));
        // Next and skip are passed to Dlg as the second and third buttons, in the same order as
        // the OK and escape buttons elsewhere.
        Dlg(dialog, next, skip);

        var formBook = Ui("formBook", t, false);
        map.Book = Ui("Book", formBook.transform).Add<Book>();
        map.Book.BookPages = Ui("BookPages", map.Book.transform).Rt();
        Btn("btPriorPage", map.Book.transform, map.Book, "PriorPage");
        Btn("btNextPage", map.Book.transform, map.Book, "NextPage");
        // The Dialog is added before the close button is built, so that button can target it; Dlg
        // gets no second button.
        map.formBook = formBook.Add<Dialog>();
        Dlg(formBook, null, Btn("btClose", formBook.transform, map.formBook, "CloseDialog"));

        var help = Ui("formHelpMap", t, false);
        var hm = map.formHelpMap = help.Add<formHelpMap>();
        hm.Char2 = Img("Char2", help.transform).Rt();
        hm.Char3 = Img("Char3", help.transform).Rt();
        hm.labelHelp = Label("labelHelp", help.transform);
        var ok = Btn("btOk", help.transform, hm, "CloseHelp");
        Dlg(help, ok, ok);

        var menu = Ui("formMenu", t, false);
        menu.Add<formMenu>();
        // The menu holds both a formMenu and a Dialog, and its close button targets the Dialog.
        map.formMenu = menu.Add<Dialog>();
        Btn("btMainMenu", menu.transform, map, "MainMenu");
        Btn("btOptions", menu.transform, map, "Options");
        Btn("btQuit", menu.transform, map, "QuitGame");
        Dlg(menu, null, Btn("btClose", menu.transform, map.formMenu, "CloseDialog"));
    }
}
