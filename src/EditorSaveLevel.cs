/*
 * Each time the panel is enabled it rebuilds slot buttons for levels 1 to 150. A slot is blue when
 * its file exists, yellow when it is the current unsaved level, and black otherwise. The button
 * name is the slot number that ButtonSaveLoad parses.
 */
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class EditorSaveLevel : MonoBehaviour {
	public RectTransform Buttons;
	public Sprite base_blue;
	public Sprite base_yellow;
	public Sprite base_black;

	void OnEnable() {
		foreach (Button _bt in this.Buttons.GetComponentsInChildren<Button>()) {
			if (_bt.name != "Buttons") {
				Destroy(_bt.gameObject);
			}
		}

		string saveLocation = Path.Combine(Main.main.MainConfig.SaveFolder, "levels/");
		if (!Directory.Exists(saveLocation)) {
			Directory.CreateDirectory(saveLocation);
		}

		int _x = 20, _y = -20;
		for (int i = 1; i <= 150; i++) {
			GameObject _bt = (GameObject)Instantiate(Resources.Load("Prefabs/btSaveLevel"));
			_bt.transform.SetParent(this.Buttons);
			_bt.GetComponent<RectTransform>().localPosition = new Vector3(_x, _y, 0f);
			_bt.GetComponent<RectTransform>().localScale = Vector3.one;
			// Uses Save's padding, so slot 7 checks "007.txt"; saveLocation already ends with
			// "levels/". Only the one-player folder is checked.
			if (File.Exists(saveLocation + (i < 10 ? "00" : i < 100 ? "0" : string.Empty) + i + ".txt")) {
				_bt.GetComponent<Image>().sprite = this.base_blue;
			} else {
				if (Board.board.Info.Level == i) {
					_bt.GetComponent<Image>().sprite = this.base_yellow;
				} else {
					_bt.GetComponent<Image>().sprite = this.base_black;
				}
			}

			_bt.name = i.ToString();
			_bt.GetComponentInChildren<TextMeshProUGUI>().text = i.ToString();
			_x += 38;
			// At 16 buttons per row, the 150 slots fill 9 rows and 6 buttons of a tenth row.
			if (_x > 606) {
				_x = 20;
				_y -= 30;
			}
		}
	}
}
