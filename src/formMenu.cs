/*
 * Menu form whose Options method opens the options dialog with a fade.
 */
using UnityEngine;

public class formMenu : MonoBehaviour
{

    public formMenu()
    {
    }

    void Start()
    {
    }

    void Options()
    {
        Dialogs.ShowDialog(Main.main.formOptions, 0, ShowDialogEffect.Fade);
    }

    void Update()
    {

    }
}
