/*
 * Lets the player pick a game mode with toggles. Enabling the form remembers the current mode and
 * checks its toggle, and each toggle writes its mode at once. Ok saves the choice and Cancel
 * restores the remembered mode.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class formGameMode : MonoBehaviour
{
    private GameMode oldGameMode;
    public bool CreatingPlayer;

    public List<Toggle> Group = new List<Toggle>();

    // Use this for initialization
    private void Start()
    {
    }

    private void FixedUpdate()
    {
    }

    public void OnEnable()
    {
        oldGameMode = Main.main.player.SaveData.GameMode;
        // Toggles must be listed in GameMode enum order, because the mode's value is used as the
        // index.
        Group[(int)Main.main.player.SaveData.GameMode].isOn = true;
    }

    public void GameModeChange(int GameMode)
    {
        if (Main.main.player != null)
            Main.main.player.SaveData.GameMode = (GameMode)GameMode;
    }

    public void Ok()
    {
        CreatingPlayer = false;
        Main.main.Save();
        Dialogs.CloseDialog(GetComponent<Dialog>());
    }

    public void Cancel()
    {
        Main.main.player.SaveData.GameMode = oldGameMode;
        Dialogs.CloseDialog(GetComponent<Dialog>());
    }
}
