/*
 * Pops up one objective entry: Show sets its sprite, scales it in from zero after a delay and
 * writes the count label, while Hide only collapses the scale.
 */
using DG.Tweening;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ObjectiveCompleted : MonoBehaviour
{
    public Image spriteObjective;
    public TextMeshProUGUI labelQtde;
    public int Total;

    // Use this for initialization
    private void Start()
    {
    }

    // Update is called once per frame
    private void Update()
    {
    }

    public void Show(Sprite _sprite, float _delay, int _total, int _gold, string Name = "")
    {
        spriteObjective.sprite = _sprite;

        gameObject.transform.localScale = new Vector3(0, 0, 1);
        gameObject.SetActive(true);
        transform.DOScale(Vector3.one, 0.2f).SetDelay(_delay).SetEase(Ease.InOutBack);

        Total = _total;
        // With a name, the label shows the translated name tinted and the count on the next line;
        // without one, Total 5 gives " x5".
        if (Name != string.Empty)
            labelQtde.text = "<#FFE4AA>" + LocalizationManager.GetTermTranslation(Name) + "</color>" + string.Format("\nx{0}", Total);
        else
            labelQtde.text = " x" + Total;
    }

    public void Hide()
    {
        gameObject.transform.localScale = new Vector3(0, 0, 1);
    }
}
