/*
 * Fills up to five profile slots, Player1 to Player5 under Background, with the saved player
 * names, switches on the current player's toggle and disables unused slots. SelectedIndex tracks
 * the chosen profile as toggles change, and Ok writes it back to ActivePlayerIndex before closing
 * the dialog.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.UI;
using TMPro;

public class MainMenu_Players : MonoBehaviour
{	
    public Button btDelete;
    public Button btNew;
    public TextMeshProUGUI deleteplayertext;
    public Dialog dialogDeletePlayer;
    public static MainMenu_Players instance;

    public GameObject Background;
    public ToggleGroup ToggleGroup;
    public List<Toggle> PlayersList = new List<Toggle>();
    public int SelectedIndex = -1;

    void Start()
    {
        instance = this;
    }

    /// <summary>
    /// Rebuilds on every enable, so changes to the profile list show when the menu reopens.
    /// </summary>
    void OnEnable()
    {
        UpdatePlayerList();
    }

    public void UpdatePlayerList()
    {
        if (Main.main.SaveData.playerList.Count > 0)
        {
            // Defaults to the saved active index; a name match with the current player below
            // overrides it.
            SelectedIndex = Main.main.SaveData.ActivePlayerIndex;
        }

        // Switch-off is allowed while every toggle is cleared, then turned off again at the end so
        // the group keeps one toggle on.
        ToggleGroup.allowSwitchOff = true;

        foreach (var player in PlayersList)
            player.isOn = false;

        int i = 1;
        int playerIndex = 0;
        foreach (var player in Main.main.SaveData.playerList)
        {
            // Slot numbers only advance on a match. A profile past the fifth slot is skipped, but
            // playerIndex still counts so SelectedIndex keeps matching playerList.
            var slot = Background.transform.FindChild("Player" + i);
            if (slot)
            {
                slot.FindChild("ButtonLabel").GetComponent<TextMeshProUGUI>().text = player.SaveData.Name;
                if (Main.main.player != null)
                    if (player.SaveData.Name == Main.main.player.SaveData.Name)
                    {
                        slot.GetComponent<Toggle>().isOn = true;
                        SelectedIndex = playerIndex;
                    }
                    else
                    {
                        slot.GetComponent<Toggle>().isOn = false;
                    }
                slot.gameObject.GetComponent<Toggle>().interactable = true;
                slot.gameObject.GetComponentInChildren<TextMeshProUGUI>().enabled = true;
                i++;
            }
            playerIndex++;
        }
        // Slots past the last filled one are blanked and made non-interactive. For example, three
        // profiles leave Player4 and Player5 disabled. These slots must exist.
        for (; i <= 5; i++)
        {
            Background.transform.FindChild("Player" + i).gameObject.GetComponentInChildren<TextMeshProUGUI>().enabled = false;
            Background.transform.FindChild("Player" + i).gameObject.GetComponent<Toggle>().interactable = false;
            Background.transform.FindChild("Player" + i).gameObject.GetComponent<Toggle>().isOn = false;
        }

        UpdateButtonStates();

        ToggleGroup.allowSwitchOff = false;
    }

    void UpdateButtonStates()
    {
        // New is allowed only below five profiles. Delete needs more than one, so the last profile
        // cannot be deleted from here.
        btNew.interactable = Main.main.SaveData.playerList.Count < 5;
        btDelete.interactable = Main.main.SaveData.playerList.Count > 1;
    }

    public void New()
    {
        Dialogs.ShowDialog(MainMenu.instance.formCreatePlayer, 0, ShowDialogEffect.Fade);
    }

    public void Ok()
    {
        Main.main.SaveData.ActivePlayerIndex = SelectedIndex;
        Dialogs.CloseDialog(gameObject.GetComponent<Dialog>());
    }

    public void Delete()
    {
        // Indexes playerList with SelectedIndex directly, so it must point at an existing profile.
        deleteplayertext.text = string.Format(I2.Loc.LocalizationManager.GetTermTranslation("areyousuredeleteplayer"), Main.main.SaveData.playerList[SelectedIndex].SaveData.Name);
        Dialogs.ShowDialog(dialogDeletePlayer, 0, ShowDialogEffect.Fade);
    }

    void FixedUpdate()
    {
    }

    public void SetSelectedIndex(int index)
    {
        // Ignores toggles being switched off, so the group's deselect event does not overwrite the
        // new choice. The index is used both for PlayersList and as the profile index.
        if (PlayersList[index].isOn)
            SelectedIndex = index;
    }
}
