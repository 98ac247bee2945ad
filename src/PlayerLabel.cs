/*
 * Rewrites a TextMeshPro label every frame with the current player's level, level in a translated
 * format, score or coins, as picked by Info.
 */
using System;
using I2.Loc;
using TMPro;
using UnityEngine;

public class PlayerLabel : MonoBehaviour
{
    public PlayerLabelInfo Info;
    private TextMeshPro label;

    public string LevelText;

    // Use this for initialization
    private void Start()
    {
        label = gameObject.GetComponent<TextMeshPro>();
        LevelText = LocalizationManager.GetTermTranslation("level");
    }

    // Update is called once per frame
    private void Update()
    {
        switch (Info)
        {
            case PlayerLabelInfo.Level:

                label.text = Main.main.player.SaveData.Level.ToString();
                break;
            case PlayerLabelInfo.LevelFormatted:

                // The translated "level" term, read once in Start, is the format string;
                // TextMeshPro puts the level into its {0} placeholder.
                label.SetText(LevelText, Main.main.player.SaveData.Level);
                break;

            case PlayerLabelInfo.Score:

                label.text = Main.main.player.SaveData.Score.ToString();
                break;

            case PlayerLabelInfo.Gold:

                label.text = Main.main.player.SaveData.Coin.ToString();
                break;

            // Info values not listed above throw on every frame.
            default:
                throw new ArgumentOutOfRangeException();
        }
    }
}
