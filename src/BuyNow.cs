/*
 * Demo-version screen. When it opens it fades in from black and sets its title for the player's
 * level, and its buttons open the store page or go back to the main menu.
 */
using UnityEngine;
using TMPro;
using I2.Loc;

public class BuyNow : MonoBehaviour {

    public TextMeshProUGUI labelTitle;

	// Use this for initialization
	void Start () {
        Main.main.FadeOutBlack();
        // Players at level 17 or later see the demo-ended title; earlier levels see the
        // demo-version title.
        labelTitle.text = LocalizationManager.GetTermTranslation(((Main.main.player.SaveData.Level >= 17)) ? "demoended" : "demoversion");
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void Buy() {
        Application.OpenURL("http://store.example/full-version");
    }

    public void MainMenu() {
        Loading.instance.LoadLevel("mainmenu", true);
    }
}
