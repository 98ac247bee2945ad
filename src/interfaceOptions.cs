/*
 * Options dialog covering volumes, cursor, full screen, help, game mode and language. OnEnable
 * copies saved settings into the controls and then backs up the save data. The control handlers
 * write changes into the save data directly or through Main.main; Ok saves them and Cancel
 * restores the backup. Language handlers switch the localization language, store the choice and
 * refresh the flag, while Language and LanguageClose animate the language picker in and out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using I2.Loc;
using DarkTonic.MasterAudio;

public class interfaceOptions : MonoBehaviour
{
    public Slider SFXVolume;
    public Slider MusicVolume;

    [Header("Buttons")]
    public Toggle cbCustomCursor;
    public Toggle cbFullScreen;
    public Toggle cbShowHelp;
    public Toggle CbRelaxed;
    public Toggle CbChallenge;
    public RectTransform btOk;
    public RectTransform btCancel;
    public Image btFlag;
    public RectTransform LanguageGameObject;
    [Header("Language")]    
    public List<Sprite> SpriteFlags = new List<Sprite>();
    public List<Toggle> LanguageToggles = new List<Toggle>();

    public void Awake()
    {
        // Custom cursor and full screen only apply on non-mobile platforms, so their toggles are
        // hidden there.
        cbCustomCursor.gameObject.SetActive(!Application.isMobilePlatform);
        cbFullScreen.gameObject.SetActive(!Application.isMobilePlatform);
    }

    public static bool IsWindowsMobile
    {
        get { return false; }
    }

    void Start()
    {
    }

    void interfaceOptions_OnReleaseUIItem(tk2dUIItem obj)
    {
        MasterAudio.PlaySound("sfx-click");
    }

	void OnEnable()
	{               
        // Assigning isOn or value raises the control's onValueChanged event when the value
        // changes, so any handler wired to these controls runs during this setup.
        if (cbCustomCursor)
        {
            cbCustomCursor.isOn = Main.main.SaveData.CustomCursor;
        }
        
        if (cbFullScreen)
        {
            cbFullScreen.isOn = Main.main.SaveData.FullScreen;
        }
        
        // Per-player settings are read only when there is an active player; otherwise those
        // toggles keep their previous state.
        if (Main.main.player != null)
        {
            cbShowHelp.isOn = Main.main.player.SaveData.ShowHelp;
        }
        
        SFXVolume.value = Main.main.SaveData.SfxVolume;
        MusicVolume.value = Main.main.SaveData.MusicVolume;        
        // The game mode, like show-help, belongs to the active player.
        if (Main.main.player != null)
        {
            CbRelaxed.isOn = Main.main.player.SaveData.GameMode == GameMode.gmRelaxed;
            CbChallenge.isOn = Main.main.player.SaveData.GameMode == GameMode.gmChallenge;
        }
        UpdateFlagSprite();

        // Faz um backup das configurações somente na inicialização do options
        Main.main.SaveData.Backup();
    }

    public void UpdateFlagSprite()
    {
        // A flag somente aparece se for auto-config, pois caso tenha sido configurado o ajuste na mão,
        // fica independente qualquer mudança de idioma do aparelho
        btFlag.transform.parent.gameObject.SetActive(Main.main.MainConfig.GameLanguage == GameLanguage.AutoDetect); 
        if (!btFlag.transform.parent.gameObject.activeSelf)
        {
            // When the flag is hidden, Ok and Cancel are spread to x = -105 and 105; their
            // positions are only assigned in this case.
            btOk.anchoredPosition = new Vector2(-105, btOk.anchoredPosition.y);
            btCancel.anchoredPosition = new Vector2(105, btCancel.anchoredPosition.y);
        }

        // Matching is by substring on the saved language name and the first match wins:
        // "Portuguese (Brazil)" picks the Brazil flag, and a name with none of these words falls
        // back to Usa.
        if (Main.main.SaveData.GameLanguage.Contains("Portuguese"))
        {
            btFlag.sprite = getFlagSprite("Brazil");
        }
        else
        if (Main.main.SaveData.GameLanguage.Contains("French"))
        {
            btFlag.sprite = getFlagSprite("France");
        }
        else
        if (Main.main.SaveData.GameLanguage.Contains("German"))
        {
            btFlag.sprite = getFlagSprite("Germany");
        }
        else
        if (Main.main.SaveData.GameLanguage.Contains("Italian"))
        {
            btFlag.sprite = getFlagSprite("Italy");
        }
        else
        if (Main.main.SaveData.GameLanguage.Contains("Dutch"))
        {
            btFlag.sprite = getFlagSprite("Netherlands");
        }
        else
        if (Main.main.SaveData.GameLanguage.Contains("Russian"))
        {
            btFlag.sprite = getFlagSprite("Russia");
        }
        else
        if (Main.main.SaveData.GameLanguage.Contains("Spanish"))
        {
            btFlag.sprite = getFlagSprite("Spain");
        }
        else
        if (Main.main.SaveData.GameLanguage.Contains("Polish"))
        {
            btFlag.sprite = getFlagSprite("Poland");
        }
        else
        if (Main.main.SaveData.GameLanguage.Contains("Czech"))
        {
            btFlag.sprite = getFlagSprite("Czech-Republic");
        }
        else
        {
            btFlag.sprite = getFlagSprite("Usa");
        }
    }

    /// <summary>
    /// Linear search of SpriteFlags by sprite name; returns null when no sprite has that name,
    /// which leaves the flag image with no sprite.
    /// </summary>
    private Sprite getFlagSprite(string spriteName)
    {
        foreach (Sprite image in SpriteFlags)
        {
            if (image.name == spriteName)
            {
                return image;
            }
        }
        return null;
    }

   

    /// <summary>
    /// Writes to the active player's save data, so a player must exist when this is called.
    /// </summary>
    public void ShowHelp(bool _value)
    {
        Main.main.player.SaveData.ShowHelp = _value;
    }
    
    public void CustomCursor(bool _value)
    {
        Main.main.SetCustomCursor(_value);
    }
    
    public void FullScreen(bool _value)
    {
        Main.main.SetFullScreen(_value);
    }
        
    public void SetSFXVolume(float _Volume)
    {
        Main.main.SetSFXVolume(_Volume);
    }

    public void SetMusicVolume(float _Volume)
    {
        Main.main.SetMusicVolume(_Volume);
    }

    void Update()
    {

    }

    /// <summary>
    /// Like Challenge, this needs an active player; OnEnable reflects the stored mode into
    /// CbRelaxed and CbChallenge.
    /// </summary>
    public void Relaxed()
    {
        Main.main.player.SaveData.GameMode = GameMode.gmRelaxed;
    }

    public void Challenge()
    {
        Main.main.player.SaveData.GameMode = GameMode.gmChallenge;
    }

    public void Ok()
    {
        // Keeps the changes made while the dialog was open; the backup from OnEnable is not
        // restored.
        Main.main.Save();
        Dialogs.CloseDialog(GetComponent<Dialog>()); 
    }

    public void Cancel()
    {
        // Returns the save data to the copy taken in OnEnable before closing.
        Main.main.SaveData.Restore();
        Dialogs.CloseDialog(GetComponent<Dialog>());
    }    

    public void Portuguese(bool isOn)
    {
        // Calls with isOn false, as when another toggle is chosen, are ignored, so only the toggle
        // switched on changes the language.
        if (!isOn)
        {
            return;
        }
        // The localization language is only assigned when it differs, and the exact name stored
        // here is what UpdateFlagSprite and Language later match by substring.
        if (LocalizationManager.CurrentLanguage != "Portuguese (Brazil)")
        {
            LocalizationManager.CurrentLanguage = "Portuguese (Brazil)";
        }
        Main.main.SaveData.GameLanguage = "Portuguese (Brazil)";
        UpdateFlagSprite();
    }

    /// <summary>
    /// Same pattern as Portuguese; the stored name contains English, which LanguageToggles[0]
    /// matches in Language and which falls through to the Usa flag.
    /// </summary>
    public void English(bool isOn)
    {
        if (!isOn)
        {
            return;
        }
        if (LocalizationManager.CurrentLanguage != "English (United States)")
        {
            LocalizationManager.CurrentLanguage = "English (United States)";
        }
        Main.main.SaveData.GameLanguage = "English (United States)";
        UpdateFlagSprite();
    }

    public void German(bool isOn)
    {
        if (!isOn)
        {
            return;
        }
        if (LocalizationManager.CurrentLanguage != "German")
        {
            LocalizationManager.CurrentLanguage = "German";
        }
        Main.main.SaveData.GameLanguage = "German" ;
        UpdateFlagSprite();
    }

    public void Italian(bool isOn)
    {
        if (!isOn)
        {
            return;
        }
        if (LocalizationManager.CurrentLanguage != "Italian")
        {
            LocalizationManager.CurrentLanguage = "Italian";
        }
        Main.main.SaveData.GameLanguage = "Italian";
        UpdateFlagSprite();
    }

    public void French(bool isOn)
    {
        if (!isOn)
        {
            return;
        }
        if (LocalizationManager.CurrentLanguage != "French")
        {
            LocalizationManager.CurrentLanguage = "French";
        }
        Main.main.SaveData.GameLanguage = "French";
        UpdateFlagSprite();
    }

    public void Dutch(bool isOn)
    {
        if (!isOn)
        {
            return;
        }
        if (LocalizationManager.CurrentLanguage != "Dutch")
        {
            LocalizationManager.CurrentLanguage = "Dutch";
        }
        Main.main.SaveData.GameLanguage = "Dutch";
        UpdateFlagSprite();
    }

    public void Russian(bool isOn)
    {
        if (!isOn)
        {
            return;
        }
        if (LocalizationManager.CurrentLanguage != "Russian")
        {
            LocalizationManager.CurrentLanguage = "Russian";
        }
        Main.main.SaveData.GameLanguage = "Russian";
        UpdateFlagSprite();
    }

    public void Polish(bool isOn)
    {
        if (!isOn)
        {
            return;
        }
        if (LocalizationManager.CurrentLanguage != "Polish")
        {
            LocalizationManager.CurrentLanguage = "Polish";
        }
        Main.main.SaveData.GameLanguage = "Polish";
        UpdateFlagSprite();
    }

    public void Spanish(bool isOn)
    {
        if (!isOn)
        {
            return;
        }
        if (LocalizationManager.CurrentLanguage != "Spanish")
        {
            LocalizationManager.CurrentLanguage = "Spanish";
        }
        Main.main.SaveData.GameLanguage = "Spanish";
        UpdateFlagSprite();
    }

    /// <summary>
    /// Czech is matched before the fallback in UpdateFlagSprite, giving the Czech-Republic flag,
    /// and maps to LanguageToggles[3].
    /// </summary>
    public void Czech(bool isOn)
    {
        if (!isOn)
        {
            return;
        }
        if (LocalizationManager.CurrentLanguage != "Czech")
        {
            LocalizationManager.CurrentLanguage = "Czech";
        }
        Main.main.SaveData.GameLanguage = "Czech";
        UpdateFlagSprite();
    }

    /// <summary>
    /// Opens the language picker: the panel grows from zero over 0.5 s with its Image disabled, and
    /// the Image is enabled again only when the growth finishes.
    /// </summary>
    public void Language()
    {
        LanguageGameObject.GetComponent<Image>().enabled = false;
        LanguageGameObject.localScale = new Vector3(0, 0, 1);
        LanguageGameObject.gameObject.SetActive(true);
        LanguageGameObject.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack).OnComplete(() =>
            {
                LanguageGameObject.GetComponent<Image>().enabled = true;
            });

        // Only five languages have toggles, at indexes 0 to 4 for English, Polish, German, Czech
        // and Russian, so LanguageToggles needs five entries; for any other saved language no
        // toggle is switched on here.
        if (Main.main.SaveData.GameLanguage.Contains("English"))
        {
            LanguageToggles[0].isOn = true;
        }
        if (Main.main.SaveData.GameLanguage.Contains("Polish"))
        {
            LanguageToggles[1].isOn = true;
        }
        if (Main.main.SaveData.GameLanguage.Contains("German"))
        {
            LanguageToggles[2].isOn = true;
        }
        if (Main.main.SaveData.GameLanguage.Contains("Czech"))
        {
            LanguageToggles[3].isOn = true;
        }
        if (Main.main.SaveData.GameLanguage.Contains("Russian"))
        {
            LanguageToggles[4].isOn = true;
        }

        MasterAudio.PlaySound("sfx_menu_in");
    }

    public void LanguageClose()
    {
        // The Image is disabled at once, on the line after the tween starts, and the panel is
        // deactivated only when the 0.5 s shrink completes.
        LanguageGameObject.DOScale(new Vector3(0, 0, 1), 0.5f).SetEase(Ease.InSine).OnComplete(() =>
        {
            LanguageGameObject.gameObject.SetActive(false);
        });
        LanguageGameObject.GetComponent<Image>().enabled = false;
        MasterAudio.PlaySound("sfx_menu_out");
    }
}
