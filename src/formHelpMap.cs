/*
 * Shows one translated help text on the map with an optional character, and can lift a UI element
 * above the dialog or pop one open beside it. Show moves the element to the dialog's parent and
 * remembers the old parent. CloseHelp puts it back, shrinks and deactivates the popped element and
 * closes the dialog.
 */
using DG.Tweening;
using I2.Loc;
using TMPro;
using UnityEngine;

public class formHelpMap : MonoBehaviour
{
    [Header("Editor")]
    public RectTransform Char2;

    public RectTransform Char3;
    public TextMeshProUGUI labelHelp;

    [Header("Runtime")]
    public Transform OldObjectToBringToFrontParent;

    public RectTransform ObjectToBringToFront;

    public RectTransform ObjectToActivate;

    // Use this for initialization
    private void Start()
    {
    }

    // Update is called once per frame
    private void Update()
    {
    }

    public void Show(int Char, string Tag, RectTransform _ObjectToBringToFront = null,
        RectTransform _ObjectToActivate = null)
    {
        Char2.gameObject.SetActive(false);
        Char3.gameObject.SetActive(false);
        ObjectToBringToFront = _ObjectToBringToFront;
        ObjectToActivate = _ObjectToActivate;

        if (ObjectToBringToFront != null)
        {
            OldObjectToBringToFrontParent = ObjectToBringToFront.parent;
            // SetParent appends the element as the last child of the dialog's parent, so it is
            // drawn after the siblings already there.
            ObjectToBringToFront.SetParent(transform.parent);
        }

        if (ObjectToActivate != null)
        {
            ObjectToActivate.gameObject.SetActive(true);
            ObjectToActivate.localScale = new Vector3(0, 0, 1);
            ObjectToActivate.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack);
        }


        // Only 2 and 3 show a character; any other value leaves both hidden.
        switch (Char)
        {
            case 2:
                Char2.gameObject.SetActive(true);
                break;
            case 3:
                Char3.gameObject.SetActive(true);
                break;
        }


        labelHelp.text = LocalizationManager.GetTermTranslation(Tag);
        Dialogs.ShowDialog(GetComponent<Dialog>());
    }

    public void CloseHelp()
    {
        // This uses the parent saved in Show, so CloseHelp must follow a Show with the same
        // element.
        if (ObjectToBringToFront != null)
            ObjectToBringToFront.SetParent(OldObjectToBringToFrontParent);

        if (ObjectToActivate != null)
            ObjectToActivate.DOScale(new Vector3(0, 0, 1), 0.3f).SetEase(Ease.InBack).OnComplete(
                () => { ObjectToActivate.gameObject.SetActive(false); });
        Dialogs.CloseDialog(gameObject);
    }
}
