/*
 * Holds build options set in the editor and runs startup and persistence work: creating the save
 * folder, showing build information, handling cheat and debug hotkeys, choosing the UI language,
 * creating the shared dialog prefabs, and reading and writing the save file. Awake does its setup
 * once per run, guarded by a static flag. Load fills Main.main.SaveData from a BSON file in
 * SaveFolder, or prepares a fresh game, and then settles the language, preferring an external CSV
 * translation. SaveGame writes the same object back to that file.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using DarkTonic.MasterAudio;
using I2.Loc;
using UnityEngine;
using UnityEngine.Analytics;
using Debug = UnityEngine.Debug;
using Object = UnityEngine.Object;

#region

using Newtonsoft.Json;
using Newtonsoft.Json.Bson;
using TMPro;

#endregion

public class MainConfig : MonoBehaviour {
    [Header("Editor")] public TextMeshProUGUI BuildVersion;
    public Canvas Canvas;
    public Canvas CanvasFront;
    /// <summary>
    /// Turns on the speed and coin hotkeys in Update. Awake forces it on in debug builds, whatever
    /// the Inspector says.
    /// </summary>
    public bool CheatMode;
    public bool Demo;
    public bool ExternalTranslation;
    public GameLanguage GameLanguage;
    public bool LevelEditor;
    public bool LogLevelsInfo;

    public Publisher Publisher;
    public bool ShowBuildVersion;

    /// <summary>
    /// Filled by Awake from GetSaveFolder. Load and SaveGame use save.dat in this folder, so Awake
    /// must have run before either is called.
    /// </summary>
    [Header("RunTime")] public string SaveFolder = string.Empty;

    public string BuildVersionText = string.Empty;
    /// <summary>
    /// Static, so it survives scene loads. Any MainConfig created later skips the whole Awake
    /// setup, including the analytics event.
    /// </summary>
    public static bool MainConfigStarted;

    void Awake() {
        if (!MainConfigStarted) {
            SaveFolder = GetSaveFolder();

            Debug.Log("Save Folder : " + SaveFolder);
            if (!Directory.Exists(SaveFolder)) {
                Directory.CreateDirectory(SaveFolder);
            }

            // Backslashes become forward slashes only in the displayed text; SaveFolder itself is
            // unchanged.
            BuildVersionText = "Save Folder : " + SaveFolder.Replace(@"\", "/") + "\n";
            BuildVersionText +=
                string.Format("Build {0} {1} - Publisher: {2}", Main.Version, Main.VersionDate, Publisher);
            BuildVersion.gameObject.SetActive(ShowBuildVersion);
            BuildVersion.text = BuildVersionText;
            Debug.Log(BuildVersionText);

            if (Debug.isDebugBuild) CheatMode = true;

            var myEvent = "Game Started";
            var eventData = new Dictionary<string, object>();

            eventData.Add("Publisher", Publisher.ToString());

            // Sends one custom analytics event per run, tagged with the Publisher name.
            Analytics.CustomEvent(myEvent, eventData);
            MainConfigStarted = true;
        }
    }

    void Start() { }

    void Update() {
        if (CheatMode) {
            // Each key toggles between normal speed and its own speed. The test checks for exactly
            // 1, so pressing F5 while at 0.1 returns to 1 rather than jumping to 5.
            if (Input.GetKeyDown(KeyCode.F5)) Time.timeScale = Time.timeScale == 1 ? 5 : 1;

            if (Input.GetKeyDown(KeyCode.F4)) Time.timeScale = Time.timeScale == 1 ? 0.1f : 1;

            // Each press of G adds 1000 coins to the active player's save data.
            if (Input.GetKeyDown(KeyCode.G))
                Main.main.player.SaveData.Coin = Main.main.player.SaveData.Coin + 1000;
        }

        // Ctrl+Alt with V or B flips both the label and ShowBuildVersion, so the two stay in step.
        if (Input.GetKey(KeyCode.LeftControl) && Input.GetKey(KeyCode.LeftAlt))
            if (Input.GetKeyDown(KeyCode.V) || Input.GetKeyDown(KeyCode.B)) {
                BuildVersion.gameObject.SetActive(!BuildVersion.gameObject.activeSelf);
                ShowBuildVersion = !ShowBuildVersion;
            }


        // Opens the save folder path with the system's default handler.
        if (Input.GetKey(KeyCode.LeftControl) && Input.GetKey(KeyCode.LeftAlt) && Input.GetKeyDown(KeyCode.S))
            Application.OpenURL(SaveFolder);

        // && binds tighter than ||, so this fires when Alt+Enter is pressed or when F11 is
        // released; F11 needs no modifier.
        if (Input.GetKey(KeyCode.LeftAlt) && Input.GetKeyDown(KeyCode.Return) || Input.GetKeyUp(KeyCode.F11))
            Main.main.SetFullScreen(!Screen.fullScreen);
    }

    /// <summary>
    /// Returns true only when ExternalTranslation is on and a CSV from StreamingAssets has replaced
    /// the first localization source; Load then skips ConfiguraGameLanguage. AutoDetect reads the
    /// generic lang.csv, each other language reads its own file, and an unlisted enum value throws.
    /// </summary>
    public bool CheckExternalTranslation() {
        Debug.Log(LocalizationManager.CurrentLanguage);
        if (ExternalTranslation) {
            var external = string.Empty;
            switch (GameLanguage) {
                case GameLanguage.AutoDetect:
                    external = LocalizationReader.ReadCSVfile(Application.streamingAssetsPath + "/lang.csv", Encoding.UTF8);
                    break;

                case GameLanguage.English:
                    external = LocalizationReader.ReadCSVfile(Application.streamingAssetsPath + "/en.csv", Encoding.UTF8);
                    break;

                case GameLanguage.Frech:
                    external = LocalizationReader.ReadCSVfile(Application.streamingAssetsPath + "/fr.csv", Encoding.UTF8);
                    break;

                case GameLanguage.German:
                    external = LocalizationReader.ReadCSVfile(Application.streamingAssetsPath + "/de.csv", Encoding.UTF8);
                    break;

                case GameLanguage.Portuguese:
                    external = LocalizationReader.ReadCSVfile(Application.streamingAssetsPath + "/br.csv", Encoding.UTF8);
                    break;

                case GameLanguage.Spanish:
                    external = LocalizationReader.ReadCSVfile(Application.streamingAssetsPath + "/es.csv", Encoding.UTF8);
                    break;

                case GameLanguage.Italian:
                    external = LocalizationReader.ReadCSVfile(Application.streamingAssetsPath + "/it.csv", Encoding.UTF8);
                    break;

                case GameLanguage.Dutch:
                    external = LocalizationReader.ReadCSVfile(Application.streamingAssetsPath + "/nl.csv", Encoding.UTF8);
                    break;

                case GameLanguage.Polish:
                    external = LocalizationReader.ReadCSVfile(Application.streamingAssetsPath + "/pl.csv", Encoding.UTF8);
                    break;
                case GameLanguage.Czech:
                    external = LocalizationReader.ReadCSVfile(Application.streamingAssetsPath + "/cz.csv", Encoding.UTF8);
                    break;
                case GameLanguage.Russian:
                    external = LocalizationReader.ReadCSVfile(Application.streamingAssetsPath + "/ru.csv", Encoding.UTF8);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            // Replace mode overwrites the first source with the CSV contents. That source's first
            // language then becomes the current language, whatever GameLanguage says.
            LocalizationManager.Sources[0].Import_CSV(string.Empty, external, eSpreadsheetUpdateMode.Replace);
            LocalizationManager.CurrentLanguage = LocalizationManager.Sources[0].mLanguages[0].Name;

            // Refreshes every localized component so the new texts appear at once.
            LocalizationManager.LocalizeAll();
            return true;
        }

        return false;
    }

    /// <summary>
    /// Picks the language when no external translation was loaded. An empty saved language is
    /// seeded from the system language (SystemLanguage.French gives "French"). Any fixed
    /// GameLanguage then overrides it, while AutoDetect keeps the saved or system value.
    /// </summary>
    public void ConfiguraGameLanguage() {
        if (Main.main.SaveData.GameLanguage == string.Empty) {
            Main.main.SaveData.GameLanguage = Application.systemLanguage.ToString();
        }

        switch (GameLanguage) {
            case GameLanguage.AutoDetect:
                break;

            case GameLanguage.English:
                Main.main.SaveData.GameLanguage = "English";
                break;

            case GameLanguage.Frech:
                Main.main.SaveData.GameLanguage = "French";
                break;

            case GameLanguage.German:
                Main.main.SaveData.GameLanguage = "German (Standard)";
                break;

            case GameLanguage.Portuguese:
                Main.main.SaveData.GameLanguage = "Portuguese";
                break;

            case GameLanguage.Spanish:
                Main.main.SaveData.GameLanguage = "Spanish";
                break;

            case GameLanguage.Italian:
                Main.main.SaveData.GameLanguage = "Italian";
                break;

            case GameLanguage.Dutch:
                Main.main.SaveData.GameLanguage = "Dutch";
                break;

            case GameLanguage.Polish:
                Main.main.SaveData.GameLanguage = "Polish";
                break;

            case GameLanguage.Czech:
                Main.main.SaveData.GameLanguage = "Czech";
                break;

            case GameLanguage.Russian:
                Main.main.SaveData.GameLanguage = "Russian";
                break;

            default:
                throw new ArgumentOutOfRangeException();
        }

        // The language is read back so the save data holds whatever LocalizationManager reports,
        // not the requested string.
        LocalizationManager.CurrentLanguage = Main.main.SaveData.GameLanguage;

        Main.main.SaveData.GameLanguage = LocalizationManager.CurrentLanguage;
    }

    /// <summary>
    /// Creates the shared dialogs, loading screen and cursor, each dialog starting hidden. Dialogs
    /// go under Canvas; the loading screen and cursor go under CanvasFront.
    /// </summary>
    public void LoadPrefabs() {
        Debug.Log("Starting Form Options...");
        Main.main.formOptions = ((GameObject) Instantiate(Resources.Load("Prefabs/formOptions"))).GetComponent<Dialog>();
        Main.main.formOptions.transform.SetParent(Canvas.transform);
        Main.main.formOptions.transform.localPosition = Vector3.zero;
        Main.main.formOptions.gameObject.SetActive(false);

        Debug.Log("Starting Form Quit Game...");
        Main.main.formQuitGame = ((GameObject) Instantiate(Resources.Load("Prefabs/formQuitGame"))).GetComponent<Dialog>();
        Main.main.formQuitGame.transform.SetParent(Canvas.transform);
        Main.main.formQuitGame.gameObject.SetActive(false);

        Debug.Log("Starting FormGameMode...");
        Main.main.formGameMode = ((GameObject) Instantiate(Resources.Load("Prefabs/formGameMode"))).GetComponent<Dialog>();
        Main.main.formGameMode.transform.SetParent(Canvas.transform);
        Main.main.formGameMode.gameObject.SetActive(false);

        Debug.Log("Starting Form Extras");
        // One Publisher value gets the complete extras dialog; every other publisher gets the
        // regular one.
        Main.main.formExtras = ((GameObject) Instantiate(
                Resources.Load(Publisher == Publisher.GarriTix ? "Prefabs/formExtrasComplete" : "Prefabs/formExtras")))
            .GetComponent<Dialog>();
        Main.main.formExtras.transform.SetParent(Canvas.transform);
        Main.main.formExtras.gameObject.SetActive(false);


        Debug.Log("Starting Loading...");
        var loading = (GameObject) Instantiate(Resources.Load("Prefabs/prefab_loading"));

        loading.transform.SetParent(CanvasFront.transform);

        loading.gameObject.SetActive(false);

        // Placed last among CanvasFront's children so it draws over them. The cursor is moved last
        // afterwards, so it stays above the loading screen.
        loading.transform.SetAsLastSibling();
        loading.transform.localScale = Vector3.one;

        Debug.Log("Starting Game Cursor...");
        Main.main.GameCursor = ((GameObject) Instantiate(Resources.Load("Prefabs/Cursor"))).GetComponent<GameCursor>();

        Main.main.GameCursor.transform.SetParent(CanvasFront.transform);
        Main.main.GameCursor.transform.position = Vector3.zero;

        // Applies the saved cursor choice once the cursor object exists.
        Main.main.SetCustomCursor(Main.main.SaveData.CustomCursor);
        Main.main.GameCursor.transform.SetAsLastSibling();
    }

    /// <summary>
    /// With a save file, values are populated into the existing SaveData object, so references to
    /// it stay valid, and the saved screen and volume settings are applied. Without a save file,
    /// the language is cleared and the unlock state is set up for a new game.
    /// </summary>
    public void Load() {
        Debug.Log("Load Game");

        Debug.Log("Persistet Data Path = " + SaveFolder);

        if (File.Exists(Path.Combine(SaveFolder, "save.dat"))) {
            var dados = File.ReadAllBytes(Path.Combine(Main.main.MainConfig.SaveFolder, "save.dat"));
            using (var ms = new MemoryStream(dados)) {
                var js = new JsonSerializer();
                var reader = new BsonReader(ms);
                js.Populate(reader, Main.main.SaveData);
            }

            Main.main.SetFullScreen(Main.main.SaveData.FullScreen);
            Main.main.SetMusicVolume(Main.main.SaveData.MusicVolume);
            Main.main.SetSFXVolume(Main.main.SaveData.SfxVolume);
        }
        else {
            // An empty language lets ConfiguraGameLanguage seed it from the system language below.
            Main.main.SaveData.GameLanguage = string.Empty;
            LocalizationManager.CurrentLanguage = Main.main.SaveData.GameLanguage;
            StartUnlockedInfo();
            Debug.Log("No Previous Game Found...");
        }

        // When an external translation loads, it decides the language, and the saved or configured
        // language is not applied.
        if (!CheckExternalTranslation()) {
            ConfiguraGameLanguage();
        }
    }

    /// <summary>
    /// Writes nothing while the player list is empty, so any existing save file is left as it is.
    /// </summary>
    public void SaveGame() {
        if (Main.main.SaveData.playerList.Count > 0) {
            var sw = new Stopwatch();
            sw.Start();

            var savefile = Path.Combine(SaveFolder, "save.dat");
            var jsonSerializerSettings = new JsonSerializerSettings();
            // Registers the Vector2 and Vector3 converters for the serializer that writes the
            // save.
            jsonSerializerSettings.Converters = new JsonConverter[] { new Vector2Converter(), new Vector3Converter() };
            // FileMode.Create truncates an existing save.dat, so the whole file is rewritten on
            // every save.
            using (var fs = new FileStream(savefile, FileMode.Create)) {
                var js = JsonSerializer.Create(jsonSerializerSettings);
                using (var unidade = new BsonWriter(fs)) {
                    js.Serialize(unidade, Main.main.SaveData);
                }
            }
            sw.Stop();
            Debug.Log("Time taken Save Dat: " + sw.Elapsed);
        }
    }
    
    

    public void BuyNow() {
        Loading.instance.LoadLevel("paywall");
    }

    /// <summary>
    /// New games for the four Publisher values listed start locked; every other publisher starts
    /// unlocked.
    /// </summary>
    internal void StartUnlockedInfo() {
        if (Publisher == Publisher.IOS || Publisher == Publisher.AndroidGoogle || Publisher == Publisher.WindowsStore ||
            Publisher == Publisher.MacAppStore) {

            Main.main.SaveData.UnlockedGame = false;
        }
        else {
            Main.main.SaveData.UnlockedGame = true;
        }
    }

    /// <summary>
    /// Returns a fixed subfolder path under the roaming application data folder, with a trailing
    /// separator.
    /// </summary>
    public string GetSaveFolder() {
        var pathAppData = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
        var pathLocalAppData = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);

        var gamePath = Path.Combine(pathAppData, @"GarriTix\Secrets of Magic - The Book of Spells\");
        return gamePath;
    }
   
}
