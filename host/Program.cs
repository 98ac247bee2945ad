// The program's start, in place of the Unity player: registers the scenes and prefabs that the
// builders make in code, boots the first scene, runs the frame loop and reads typed commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class GameHost
{
    /// <summary>
    /// Every Tick runs whole steps of this length: Tick(0.1f) runs 5 frames of Engine.Tick(0.02f).
    /// </summary>
    public const float Frame = 0.02f;
    public static TextWriter Out = Console.Out;
    public static Dictionary<string, string> Settings = new Dictionary<string, string>();
    /// <summary>
    /// Snapshot of every static field's first value, taken once on the first Boot and reused by
    /// later ones, so they start from the same state.
    /// </summary>
    static Dictionary<FieldInfo, Func<object>> initial;

    /// Resets every static of the game's and the stand-ins' types, registers the scenes, and
    /// loads the first one, as a new process would.
    public static void Boot(params string[] args)
    {
        // The reset comes before the log handler is added: it sets Engine's static fields back to
        // their first-seen values, so a second Boot does not keep the first Boot's handler as
        // well.
        ResetStatics();
        Engine.Logged += s => Out.WriteLine(s);
        // GameHost is left out of the snapshot, so its own Settings must be cleared here.
        Settings = new Dictionary<string, string>();
        // Without a seed argument every run uses seed 1, so Random gives the same sequence each
        // time.
        int seed = 1;
        foreach (var a in args)
        {
            // The value is split at the first '=' only, so it may hold '='. Arguments without '='
            // are skipped, and keys other than seed go to Settings.
            var kv = a.Split(new[] { '=' }, 2);
            if (kv.Length < 2) continue;
            if (kv[0] == "seed") seed = int.Parse(kv[1]);
            else Settings[kv[0]] = kv[1];
        }
        UnityEngine.Random.InitState(seed);
        Scenes.Register();
        Engine.LoadSceneNow("mainmenu");
        // One frame so the first scene's startup has run before the first command.
        Tick(Frame);
    }

    static void ResetStatics()
    {
        var assemblies = new[] { typeof(Main).Assembly, typeof(Engine).Assembly, typeof(GameHost).Assembly };
        // Taken only once, when the static fields still hold the values their types started with.
        if (initial == null)
        {
            initial = new Dictionary<FieldInfo, Func<object>>();
            foreach (var t in assemblies.SelectMany(a => a.GetTypes()))
            {
                // Open generic types have no static values to read. GameHost is skipped so the
                // snapshot, Out and Settings are not reset under it.
                if (t.ContainsGenericParameters || t == typeof(GameHost)) continue;
                foreach (var f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Constants have no storage to reset.
                    if (f.IsLiteral) continue;
                    object v;
                    // A field whose read throws is never reset.
                    try { v = f.GetValue(null); } catch { continue; }
                    var type = v == null ? null : v.GetType();
                    var clear = type == null || type.IsArray ? null : type.GetMethod("Clear", Type.EmptyTypes);
                    // A readonly field cannot be reassigned, so a collection in one is emptied in
                    // place by its Clear. Any other readonly field is never touched.
                    if (f.IsInitOnly) { if (v is System.Collections.ICollection && clear != null) initial[f] = () => { clear.Invoke(v, null); return v; }; continue; }
                    // A settable collection gets a new, empty instance on each reset. Any other
                    // field gets back the same object seen first, so only the reference is
                    // restored, not that object's contents.
                    if (v is System.Collections.ICollection && type.GetConstructor(Type.EmptyTypes) != null)
                        initial[f] = () => Activator.CreateInstance(type);
                    else initial[f] = () => v;
                }
            }
        }
        // Readonly entries only run their Clear; their returned value is not assigned.
        foreach (var p in initial) { var v = p.Value(); if (!p.Key.IsInitOnly) p.Key.SetValue(null, v); }
        Engine.Reset();
    }

    /// Runs game time in frames of 0.02 s.
    public static void Tick(float seconds)
    {
        // The 1e-4 margin absorbs float drift in t. With 0.06 s, frames run at t = 0, 0.02 and
        // 0.04: three frames, not a fourth when t lands just under 0.06. Time stops early once the
        // game asks to quit.
        for (float t = 0; t < seconds - 1e-4f && !Engine.QuitRequested; t += Frame) Engine.Tick(Frame);
    }

    public static void Main(string[] args)
    {
        Boot(args);
        string line;
        // Ends at end of input, on quit, or when a command returns false.
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
            if (!Execute(line)) break;
    }

    /// Runs one typed command; false when the program ends.
    public static bool Execute(string line)
    {
        // At most three parts, so the third keeps its spaces: "type edName Ann Lee" gives the text
        // "Ann Lee".
        var parts = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length == 0) return true;
        string arg = parts.Length > 1 ? parts[1] : null;
        switch (parts[0])
        {
            case "quit": return false;
            case "wait": Tick(float.Parse(arg, CultureInfo.InvariantCulture)); break;
            case "key":
                Input.Pending = () => Input.Press(Keys(arg));
                Tick(Frame);
                Tick(Frame);
                break;
            case "click":
                // Keys given after the name, as "click NAME leftshift", are pressed in the same
                // frame as the click.
                Act(arg, go => { if (parts.Length > 2) Input.Press(Keys(parts[2])); Click(go); });
                // A board click leaves its button-up in release. Running it one frame later puts
                // OnMouseDown and OnMouseUp in separate frames. UI clicks leave release null.
                if (release != null) { Input.Pending = release; release = null; Tick(Frame); }
                break;
            case "type":
                Act(arg, go =>
                {
                    var field = go.GetComponent<InputField>();
                    if (field == null || !field.Type(parts.Length > 2 ? parts[2] : "")) Out.WriteLine("type: " + arg + " takes no text");
                });
                break;
            case "drag":
                var from = FindObject(arg);
                var to = parts.Length > 2 ? FindObject(parts[2]) : null;
                if (from == null || to == null) { Out.WriteLine("drag: not found"); break; }
                // UI objects have a RectTransform; board objects have a plain Transform.
                if (!(from.transform is RectTransform))
                {
                    // Board objects: press on one, move onto the other with the button held, let go.
                    Act(arg, go => Click(go));
                    // The button stays held: the release Click set is dropped, and the button-up
                    // comes over the target, with OnMouseUp still sent to the pressed object.
                    release = null;
                    Input.Pending = () => { EventSystem.Pointer(null, to.transform.position, true); Hover(to); };
                    Tick(Frame);
                    Input.Pending = () => { EventSystem.Pointer(null, to.transform.position, false); Mouse(from, "OnMouseUp"); };
                    Tick(Frame);
                    break;
                }
                Input.Pending = () => EventSystem.Pointer(from, from.transform.position, true);
                Tick(Frame);
                // A UI drag onto a board object (a power-up onto a token) also moves the mouse onto it.
                Input.Pending = () => { EventSystem.Pointer(to, to.transform.position, true); if (!(to.transform is RectTransform)) Hover(to); };
                Tick(Frame);
                Input.Pending = () => EventSystem.Pointer(to, to.transform.position, false);
                Tick(Frame);
                break;
            case "move":
                // Y defaults to 0. The pointer moves with the button up.
                var at = new Vector2(float.Parse(arg, CultureInfo.InvariantCulture), float.Parse(parts.Length > 2 ? parts[2] : "0", CultureInfo.InvariantCulture));
                Input.Pending = () => EventSystem.Pointer(null, at, false);
                Tick(Frame);
                break;
            case "slide":
                Act(arg, go =>
                {
                    var s = go.GetComponent<Slider>();
                    Vector2 p = go.transform.position;
                    // The press comes first, so the checks see the pointer down on the slider.
                    if (s == null || !EventSystem.Pointer(go, p, true) || EventSystem.Cover(go) != null || !s.IsInteractable()) Out.WriteLine("slide: " + arg + " not taken");
                    else s.value = float.Parse(parts.Length > 2 ? parts[2] : "0", CultureInfo.InvariantCulture);
                    // Let go in every case, so a refused slide does not leave the button held.
                    EventSystem.Pointer(go, p, false);
                });
                break;
            case "focus":
                // Copied first, so handlers that add or remove objects do not change the list
                // being walked. Any argument but "off", or none, means focus on.
                foreach (var mb in Engine.Objects.SelectMany(g => g.GetComponents<MonoBehaviour>()).Where(m => m.isActiveAndEnabled).ToArray())
                    Engine.Call(mb, "OnApplicationFocus", arg != "off");
                Tick(Frame);
                break;
            case "look":
                // With no name, every active root is printed.
                if (arg == null) foreach (var root in Roots()) Look(root.transform, 0);
                else { var go = FindObject(arg); if (go == null) Out.WriteLine("look: " + arg + " not found"); else Look(go.transform, 0); }
                break;
            case "load":
                // Only the two-player board, which no game code opens by name; the game opens the others.
                if (arg != "level2p") { Out.WriteLine("load: " + arg + " is not a scene to open by hand"); break; }
                Engine.LoadScene(arg, false);
                Tick(Frame);
                break;
            default: Out.WriteLine("Commands: wait S | key NAME[+NAME] | click NAME [KEY+KEY] | type NAME TEXT | drag NAME NAME | move X Y | slide NAME VALUE | focus on|off | look [NAME] | load level2p | quit"); break;
        }
        // A command may have made the game quit; false then ends the loop.
        return !Engine.QuitRequested;
    }

    static void Act(string name, Action<GameObject> action)
    {
        var go = FindObject(name);
        if (go == null) { Out.WriteLine(name + " not found"); return; }
        Input.Pending = () => action(go);
        Tick(Frame);
    }

    static void Click(GameObject go)
    {
        if (go.transform is RectTransform)
        {
            if (!EventSystem.Click(go)) Out.WriteLine("click " + go.name + ": not taken (input blocked, covered or not clickable)");
            return;
        }
        // A board object: the pointer leaves the UI and moves onto it (OnMouseExit from the last one,
        // OnMouseEnter), presses it through this frame's Update (OnMouseDown), and lets go at the next.
        Vector2 p = go.transform.position;
        EventSystem.Pointer(null, p, false);
        Hover(go);
        EventSystem.Pointer(null, p, true);
        Mouse(go, "OnMouseDown");
        release = () => { EventSystem.Pointer(null, p, false); Mouse(go, "OnMouseUp"); };
    }
    /// <summary>
    /// A pending board button-up, set by Click. It runs on the next frame of "click" and is dropped
    /// by "drag".
    /// </summary>
    static Action release;
    /// <summary>
    /// The board object that last got OnMouseEnter, so the next one can send it OnMouseExit.
    /// </summary>
    static GameObject hovered;
    // The mouse moves onto a board object: OnMouseExit to the last one, OnMouseEnter to it.
    static void Hover(GameObject go)
    {
        if (hovered == go) return;
        if (hovered != null) Mouse(hovered, "OnMouseExit");
        hovered = go;
        Mouse(go, "OnMouseEnter");
    }
    /// <summary>
    /// Names are joined by '+' and matched without case, as "LeftShift+a". An unknown name makes
    /// Enum.Parse throw.
    /// </summary>
    static KeyCode[] Keys(string names) { return names.Split('+').Select(k => (KeyCode)Enum.Parse(typeof(KeyCode), k, true)).ToArray(); }
    static void Mouse(GameObject go, string message)
    {
        // Sent to the object's own behaviours only, not to its children.
        foreach (var mb in go.GetComponents<MonoBehaviour>()) Engine.Call(mb, message, null);
    }

    static IEnumerable<GameObject> Roots()
    {
        // Only active roots, in Engine.Objects order; the first match found in that order wins.
        return Engine.Objects.Where(g => g.transform.parent == null && g.activeInHierarchy);
    }

    /// An active object by name, or by a path of names from a root.
    public static GameObject FindObject(string name)
    {
        if (name == null) return null;
        foreach (var root in Roots())
        {
            var t = Search(root.transform, name);
            if (t != null) return t.gameObject;
        }
        return null;
    }
    static Transform Search(Transform t, string name)
    {
        if (!t.gameObject.activeInHierarchy) return null;
        if (t.name == name) return t;
        // A path such as "formMenu/btClose" matches at a root of that name. The object found must
        // be active too.
        if (name.Contains('/') && name.StartsWith(t.name + "/")) { var f = t.Find(name.Substring(t.name.Length + 1)); if (f != null && f.gameObject.activeInHierarchy) return f; }
        // Depth first: a plain name matches the first active object that has it anywhere in the
        // tree.
        foreach (Transform c in t) { var r = Search(c, name); if (r != null) return r; }
        return null;
    }

    static void Look(Transform t, int depth)
    {
        // Inactive objects and everything under them are left out.
        if (!t.gameObject.activeInHierarchy) return;
        var info = new List<string>();
        foreach (var c in t.GetComponents<Component>())
        {
            // Texts, images and sprites show only while their component is enabled.
            if (c is TMP_Text text && text.enabled && text.text != "") info.Add("\"" + text.text + "\"");
            else if (c is Toggle tg) info.Add(tg.isOn ? "[on]" : "[off]");
            else if (c is Slider sl) info.Add("value=" + sl.value.ToString(CultureInfo.InvariantCulture));
            else if (c is InputField inf) info.Add("input=\"" + inf.text + "\"");
            else if (c is Image im && im.enabled && im.sprite != null) info.Add("sprite=" + im.sprite.name);
            else if (c is SpriteRenderer sr && sr.enabled && sr.sprite != null) info.Add("sprite=" + sr.sprite.name);
            else if (c is tk2dBaseSprite tk && tk.enabled && tk.CurrentSprite.name != "") info.Add("sprite=" + tk.CurrentSprite.name);
            else if (c is Button b && !b.interactable) info.Add("(disabled)");
            // Not in the else-chain, so a tab or token shows its position alongside its sprite.
            if (c is BoardTab bt) info.Add("col=" + bt.Coluna + " row=" + bt.Linha);
            if (c is Token tok && tok.AnexadoEm != null) info.Add("col=" + tok.AnexadoEm.Coluna + " row=" + tok.AnexadoEm.Linha);
        }
        Out.WriteLine(new string(' ', depth * 2) + t.name + (info.Count > 0 ? " " + string.Join(" ", info) : ""));
        foreach (Transform c in t) Look(c, depth + 1);
    }
}
