/*
 * Shows a dialog that announces a power-up, with localized text, one of two character images and
 * an arrow placed by the power-up's button, and fades the arrow in. Close takes the dialog off the
 * modal list and hides it after a short tween.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using I2.Loc;
using TMPro;


///  <summary>
///  PowerUpUnlocked.
///  </summary>
public class PowerUpUnlocked : MonoBehaviour {
    public TextMeshProUGUI labelText;
    public GameObject Char2;
    public GameObject Char3;
    public Image Arrow;
    // Use this for initialization
    void Start() {
    }

    // Update is called once per frame
    void Update() {
    }

    /// <summary>
    /// Char 2 or 3 shows that image, and any other value hides both. For anything but Lightning,
    /// the dialog sits 250 units below the button GetPowerUp finds, so that power-up must be in the
    /// bar's list. Translate moves the arrow from where it already is, so offsets add up across
    /// calls.
    /// </summary>
    public void Show(string helpTag, LevelPowerUps powerup,int Char,float ArrowOffSetY=0,float ArrowOffSetX=0) {
        labelText.text = LocalizationManager.GetTermTranslation(helpTag);
        Char2.gameObject.SetActive(Char==2);
        Char3.gameObject.SetActive(Char==3);
        if (powerup == LevelPowerUps.Lightning) {
            transform.position = new Vector3(transform.position.x, -470, transform.position.z);
            Arrow.transform.localPosition = new Vector3(470, -110, -10);
        } else {
            Arrow.transform.Translate(ArrowOffSetX,ArrowOffSetY,0
                );
            transform.position = new Vector3(transform.position.x, LevelPowerUpBar.instance.GetPowerUp(powerup).transform.position.y - 250, transform.position.z);
        }
        Arrow.color = new Color(1, 1, 1, 0);
        // The arrow starts clear and turns opaque over 0.5 s after a 2.5 s wait.
        DOTween.ToAlpha(() => Arrow.color, x => Arrow.color = x, 1, 0.5f).SetDelay(2.5f);
        Dialogs.ShowDialog(this.GetComponent<Dialog>(), 2, ShowDialogEffect.Fade);
    }

    public void Close() {
        Dialogs.Modals.Remove(this.GetComponent<Dialog>());
        // This alpha tween serves only as a 0.1 s wait before the object is deactivated.
        DOTween.ToAlpha(() => Arrow.color, x => Arrow.color = x, 1, 0.1f).OnComplete(() => {
            gameObject.SetActive(false);
        });
    }
}
