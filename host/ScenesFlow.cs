// The scene-change scenes (../shared/SCENES.md §1.1, §3, §4): loading, intro, credits, paywall, demo.
using UnityEngine;
using static B;

public static partial class Scenes
{
    /// <summary>
    /// Each of the five names is mapped to a builder delegate that creates that scene's GameObjects
    /// through the B helpers, so the Engine gets all of these scenes from this one call.
    /// </summary>
    public static void RegisterFlow()
    {
        // The loading scene is inline: a LoadingScreen object and a separate object that holds the
        // Camera.
        Engine.RegisterScene("loading", () => { Go("LoadingScreen").Add<LoadingScreen>(); Go("Camera").Add<Camera>(); });
        Engine.RegisterScene("intro", IntroScene);
        Engine.RegisterScene("credits", CreditsScene);
        Engine.RegisterScene("paywall", PayWallScene);
        Engine.RegisterScene("demo", DemoScene);
    }

    /// <summary>
    /// Returns the renderer rather than the GameObject, so callers can set its colour or sprite
    /// directly and take .gameObject when they only need the object.
    /// </summary>
    static SpriteRenderer Panel(string name, Transform parent) { return Go(name, parent).Add<SpriteRenderer>(); }

    static void IntroScene()
    {
        var intro = Go("Intro").Add<Intro>();
        intro.Black = Panel("Black", intro.transform);
        // Alpha 1 makes the Black panel fully opaque over the intro images.
        intro.Black.color = new Color(0, 0, 0, 1);
        // The five intro images are stored as GameObjects, so Intro can switch them on or off but
        // gets no direct renderer reference.
        intro.Intro01 = Panel("Intro01", intro.transform).gameObject;
        intro.Intro02 = Panel("Intro02", intro.transform).gameObject;
        intro.Intro03 = Panel("Intro03", intro.transform).gameObject;
        intro.Intro04 = Panel("Intro04", intro.transform).gameObject;
        intro.Intro05 = Panel("Intro05", intro.transform).gameObject;
        var canvas = Canvas("Canvas").transform;
        intro.labelText = Label("labelText", canvas);
        // The last argument names the method on the Intro component that the button is bound to;
        // only the GameObject is kept.
        intro.btSkip = Btn("btSkip", canvas, intro, "Skip").gameObject;
    }

    static void CreditsScene()
    {
        var credits = Go("Credits").Add<Credits>();
        credits.CreditsTime = 40;
        credits.MaxY = 3000;
        var canvas = Canvas("Canvas").transform;
        // Scroll is the RectTransform of an Image, and the logo's CanvasGroup sits under it, so
        // the logo moves with the scroll.
        credits.Scroll = Img("Scroll", canvas).Rt();
        credits.LogoGroup = Ui("Logo", credits.Scroll).Add<CanvasGroup>();
        // The version label is a 3D label parented to the Credits object, not to the canvas.
        credits.LabelVersion = Label3D("LabelVersion", credits.transform);
    }

    static void PayWallScene()
    {
        var pay = Go("PayWall").Add<PayWall>();
        var t = pay.transform;
        // The ribbons are plain GameObjects, while the nine screens and Black are sprite
        // renderers.
        pay.Ribbon1 = Go("Ribbon1", t); pay.Ribbon2 = Go("Ribbon2", t); pay.Ribbon3 = Go("Ribbon3", t);
        pay.Ribbon4 = Go("Ribbon4", t); pay.Ribbon5 = Go("Ribbon5", t);
        pay.Screen1 = Panel("Screen1", t); pay.Screen2 = Panel("Screen2", t); pay.Screen3 = Panel("Screen3", t);
        pay.Screen4 = Panel("Screen4", t); pay.Screen5 = Panel("Screen5", t); pay.Screen6 = Panel("Screen6", t);
        pay.Screen7 = Panel("Screen7", t); pay.Screen8 = Panel("Screen8", t); pay.Screen9 = Panel("Screen9", t);
        pay.Black = Panel("Black", t);
        var canvas = Canvas("Canvas").transform;
        // The Buy and NotNow buttons are not stored, because they only need their bindings to
        // PayWall; btAlready is kept so it can be shown or hidden.
        Btn("btBuy", canvas, pay, "Buy");
        Btn("btNotNow", canvas, pay, "NotNow");
        pay.btAlready = Btn("btAlready", canvas, pay, "AlreadyPurchased").gameObject;
        // PleaseWait starts inactive, and its black image is stretched to fill it.
        var wait = Ui("PleaseWait", canvas, false);
        pay.PleaseWaitBlack = Img("PleaseWaitBlack", wait.transform).Stretch();
        pay.PleaseWaitBlackLabel = Label3D("PleaseWaitBlackLabel", wait.transform);
    }

    static void DemoScene()
    {
        var canvas = Canvas("Canvas").transform;
        var demo = Go("BuyNow").Add<BuyNow>();
        demo.labelTitle = Label("labelTitle", canvas);
        Btn("btBuy", canvas, demo, "Buy");
        Btn("btMainMenu", canvas, demo, "MainMenu");
    }
}
