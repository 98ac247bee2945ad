/*
 * New-player dialog: NewPlayerOk rejects a blank or already existing name with an error, otherwise
 * adds the player, makes it active, replaces the player list with the game-mode dialog and saves.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using DG.Tweening;

public class interfaceCreatePlayer : MonoBehaviour
{
    public Button btCancel;
    public InputField edName;
    public int PosYMobile;
    public bool PosicaoMobile;

    public interfaceCreatePlayer()
	{
	}

	void Start()
	{
    }

	public void NewPlayerOk()
	{
		if (edName.text == string.Empty)
		{
            MainMenu.instance.formError.Show(LocalizationManager.GetTermTranslation("playernameblank"));
		}else
		if (Main.main.SaveData.TemPlayer(edName.text))
		{
            MainMenu.instance.formError.Show(string.Format(LocalizationManager.GetTermTranslation("alreadyexists"), edName.text));
		}
		else
		{
			Main.main.SaveData.playerList.Add(new Player(edName.text));
			// The new player is the last in the list, so its index is Count - 1.
			Main.main.SaveData.ActivePlayerIndex = Main.main.SaveData.playerList.Count - 1;
            Dialogs.Modals.Remove(MainMenu.instance.formPlayers.GetComponent<Dialog>());
            MainMenu.instance.formPlayers.gameObject.SetActive(false);            
			Dialogs.CloseDialog(GetComponent<Dialog>());
            Dialogs.ShowDialog(Main.main.formGameMode, 0, ShowDialogEffect.Fade);
            Main.main.Save();
        }

	}

	void OnEnable()
	{
		// Cancel is only possible when some player already exists.
		btCancel.interactable = Main.main.SaveData.playerList.Count > 0;
		edName.text = string.Empty;
        ShowKeyboard();
        // Focus is requested now and again after 0.2 s.
        Invoke("ShowKeyboard", 0.2f);
    }

    public void ShowKeyboard()
    {
        edName.Select();
        edName.ActivateInputField();
    }


    public void CloseNewPlayer()
    {
        Dialogs.CloseDialog(GetComponent<Dialog>());
    }

    public void Update()
    {
        PosicaoMobile = false;

        // Started every frame, so a new 0.5 s move to local y 0 is issued on each Update.
        transform.DOLocalMoveY(0, 0.5f);
    }
}
