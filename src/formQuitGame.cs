/*
 * Quit dialog: QuitGame exits the application and CloseQuitGame only closes the dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class formQuitGame : MonoBehaviour
{

    public formQuitGame()
    {
    }

    void Start()
    {
    }

    void Update()
    {

    }

    public void QuitGame()
    {
        Application.Quit();
    }

    public void CloseQuitGame()
    {
        // Fecha a Dialog
        Dialogs.CloseDialog(GetComponent<Dialog>());
    }
}
