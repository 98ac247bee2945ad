using TMPro;
using UnityEngine;

public class formError : MonoBehaviour
{
    public static formError instance;

    public TextMeshProUGUI message;

    // Use this for initialization
    private void Awake()
    {
        // Set in Awake so other code can call Show before any Start runs; the last instance to
        // wake wins.
        instance = this;
    }

    // Update is called once per frame
    private void Update()
    {
    }

    public void Show(string text)
    {
        message.text = text;
        // A second call while it is still open changes the text but does not replay the animation.
        Dialogs.ShowDialog(GetComponent<Dialog>());
    }

    public void CloseError()
    {
        Dialogs.CloseDialog(GetComponent<Dialog>());
    }
}
