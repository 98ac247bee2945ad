/*
 * Button handlers for the editor's level-slot buttons; each GameObject's name is a level number,
 * which int.Parse turns into the slot to load or save.
 */
using UnityEngine;

public class ButtonSaveLoad : MonoBehaviour {
	public void LoadLevel() {
		if (Dialogs.Modals.Count > 0) {
			Dialogs.CloseDialog(Dialogs.Modals[Dialogs.Modals.Count - 1]);
		}

		BoardSaveLoad.Load(int.Parse(this.name));
	}

	public void SaveOk() {
		if (Dialogs.Modals.Count > 0) {
			Dialogs.CloseDialog(Dialogs.Modals[Dialogs.Modals.Count - 1]);
		}

		Board.board.Info.Level = int.Parse(this.name);
		BoardEditor.instance.SaveOk();
	}
}
