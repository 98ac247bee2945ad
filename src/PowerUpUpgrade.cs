/*
 * Runs the upgrade dialog for one level power-up. Show fills it from the power-up's saved level
 * and opens it. Buy, which needs Show first, charges coins and raises the level by one. Going up
 * from level 1 costs PriceToUpgrade1 and from any other level PriceToUpgrade2; the same test picks
 * the target level text and the effect radius. Without enough coins, Buy plays a short "need more
 * coins" animation instead.
 */
using System;
using DarkTonic.MasterAudio;
using DigitalRuby.ThunderAndLightning;
using DG.Tweening;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using TMPro;


///  <summary>
///  PowerUpUpgrade.
///  </summary>
public class PowerUpUpgrade : MonoBehaviour {
    public TextMeshProUGUI labelTitle;
    public TextMeshProUGUI labelDescription;
    public TextMeshProUGUI labelPrice;
    public TextMeshProUGUI labelLevel;

    public RectTransform Level1;
    public RectTransform Level2;
    public RectTransform Level3;
    public RectTransform btBuy;

    public RectTransform Coin;
    public RectTransform NeedMoreCoins;
    public LightningBoltShapeSphereScript Raio;

    public Image Image;

    [Header("Runtime")]
    public LevelPowerUp PowerUp;
    // Use this for initialization
    void Start() {
    }

    // Update is called once per frame
    void Update() {
    }

    /// <summary>
    /// The price is read from the level before it is raised. At level 1, with PriceToUpgrade1 of
    /// 100 and 150 coins, the player keeps 50 coins and the power-up reaches level 2.
    /// </summary>
    public void Buy() {
        if (Main.main.player.SaveData.Coin >= (PowerUp.PowerUpSave.Level == 1 ? PowerUp.PriceToUpgrade1 : PowerUp.PriceToUpgrade2)) {
            CoinUse.Spawn(PowerUp.PowerUpSave.Level == 1 ? PowerUp.PriceToUpgrade1 : PowerUp.PriceToUpgrade2, btBuy.transform.position);
            Main.main.player.SaveData.Coin -= PowerUp.PowerUpSave.Level == 1 ? PowerUp.PriceToUpgrade1 : PowerUp.PriceToUpgrade2;
            PowerUp.PowerUpSave.Level++;
            PowerUp.ControlLevelUnlock();
            Dialogs.CloseDialog(gameObject);
            MasterAudio.PlaySound("sfx_use_coin");
            MasterAudio.PlaySound("sfx-coins");
            // Each purchase also sets the power-up's saved Tokens to 1000.
            PowerUp.PowerUpSave.Tokens = 1000;
        } else {
            // The button stays off for the whole animation, so repeated taps cannot stack tweens.
            // The last tween's callback turns it back on about 1.5 s later.
            GetComponentInChildren<Button>().interactable = false;
            Coin.transform.DOScale(new Vector3(0, 0, 1), 0.2f);
            MasterAudio.PlaySound("sfx-needmorecoins");
            NeedMoreCoins.transform.localScale = new Vector3(0, 0, 1);
            NeedMoreCoins.gameObject.SetActive(true);
            NeedMoreCoins.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack);
            // This second scale tween waits 1 s, past the 0.5 s pop-in, and then shrinks the
            // notice over 0.5 s.
            NeedMoreCoins.transform.DOScale(new Vector3(0, 0, 1), 0.5f).SetEase(Ease.InBack).SetDelay(1).OnComplete(() => {
                NeedMoreCoins.gameObject.SetActive(false);
                Coin.transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack);
                GetComponentInChildren<Button>().interactable = true;
            });
        }
    }

    public void Show(LevelPowerUp _PowerUp) {
        PowerUp = _PowerUp;
        // Level2 is shown at level 1 or above and Level3 at level 2 or above.
        Level2.gameObject.SetActive(PowerUp.PowerUpSave.Level >= 1);
        Level3.gameObject.SetActive(PowerUp.PowerUpSave.Level >= 2);
        labelPrice.text = PowerUp.PowerUpSave.Level == 1 ? PowerUp.PriceToUpgrade1.ToString() : PowerUp.PriceToUpgrade2.ToString();
        // The label shows the level being bought: 2 from level 1, otherwise 3.
        labelLevel.SetText(LocalizationManager.GetTermTranslation("upgrade"), PowerUp.PowerUpSave.Level == 1 ? 2 : 3);
        Image.sprite = _PowerUp.Sprite;
        Raio.Radius = PowerUp.PowerUpSave.Level == 1 ? 2 : 5;
        switch (PowerUp.PowerUp) {
            case LevelPowerUps.Wand:
                labelTitle.text = LocalizationManager.GetTermTranslation("wand_upgrade");
                // Description terms end with the current level, so a wand at level 1 reads
                // "help_wand_upgrade1".
                labelDescription.text = LocalizationManager.GetTermTranslation("help_wand_upgrade" + PowerUp.PowerUpSave.Level);
                break;
            case LevelPowerUps.Torch:
                labelTitle.text = LocalizationManager.GetTermTranslation("torch_upgrade");
                labelDescription.text = LocalizationManager.GetTermTranslation("help_torch_upgrade" + PowerUp.PowerUpSave.Level);
                break;
            case LevelPowerUps.Stake:
                labelTitle.text = LocalizationManager.GetTermTranslation("stake_upgrade");
                labelDescription.text = LocalizationManager.GetTermTranslation("help_stake_upgrade" + PowerUp.PowerUpSave.Level);
                break;
            case LevelPowerUps.Whirlwind:
                labelTitle.text = LocalizationManager.GetTermTranslation("whirlwind_upgrade");
                labelDescription.text = LocalizationManager.GetTermTranslation("help_whirlwind_upgrade" + PowerUp.PowerUpSave.Level);
                break;
            case LevelPowerUps.Hammer:
                labelTitle.text = LocalizationManager.GetTermTranslation("hammer_upgrade");
                labelDescription.text = LocalizationManager.GetTermTranslation("help_hammer_upgrade" + PowerUp.PowerUpSave.Level);
                break;
            case LevelPowerUps.Lightning:
                labelTitle.text = LocalizationManager.GetTermTranslation("lightning_upgrade");
                labelDescription.text = LocalizationManager.GetTermTranslation("help_lightning_upgrade" + PowerUp.PowerUpSave.Level);
                break;
            default:
                // A kind outside these six throws before the dialog opens.
                throw new ArgumentOutOfRangeException();
        }
        Dialogs.ShowDialog(gameObject);
    }
} 
