/*
 * Confirms or cancels deleting the selected player. On confirm, the entry is removed, the last
 * remaining player becomes active and the list is redrawn before the dialog closes.
 */
using UnityEngine;

public class formDeletePlayer : MonoBehaviour
{
    // Use this for initialization
    private void Start()
    {
    }

    // Update is called once per frame
    private void Update()
    {
    }

    public void DeletePlayerOk()
    {
        Main.main.SaveData.playerList.RemoveAt(MainMenu_Players.instance.SelectedIndex);
        Main.main.SaveData.ActivePlayerIndex = Main.main.SaveData.playerList.Count - 1;
        MainMenu_Players.instance.UpdatePlayerList();

        Dialogs.CloseDialog(GetComponent<Dialog>());
    }

    public void DeletePlayerCancel()
    {
        Dialogs.CloseDialog(GetComponent<Dialog>());
    }
}
