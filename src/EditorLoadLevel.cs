/*
 * Each time the panel is enabled it rebuilds a button grid from the "*.txt" files in the "levels/"
 * folder. It skips the two-player folder and creates the "levels/" folder if it is missing. Each
 * button is named after its file, so ButtonSaveLoad parses "007" as level 7.
 */
using System.IO;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class EditorLoadLevel : MonoBehaviour {
	public RectTransform Buttons;
	public Sprite base_blue;
	public Sprite base_yellow;
	public Sprite base_black;

	void OnEnable() {
		foreach (Button _bt in this.Buttons.GetComponentsInChildren<Button>()) {
			// Buttons named "Buttons" are kept; Destroy takes effect at the end of the frame.
			if (_bt.name != "Buttons") {
				Destroy(_bt.gameObject);
			}
		}

		string saveLocation = Path.Combine(Main.main.MainConfig.SaveFolder, "levels/");
		if (!Directory.Exists(saveLocation)) {
			Directory.CreateDirectory(saveLocation);
		}

		Debug.Log(saveLocation);
		DirectoryInfo dir = new DirectoryInfo(saveLocation);
		FileInfo[] info = dir.GetFiles("*.txt");
		int _x = 20, _y = -20;
		foreach (FileInfo _f in info) {
			GameObject _bt = (GameObject)Instantiate(Resources.Load("Prefabs/btLoadLevel"));
			_bt.transform.SetParent(this.Buttons);
			_bt.GetComponent<RectTransform>().localPosition = new Vector3(_x, _y, 0f);
			_bt.GetComponent<RectTransform>().localScale = Vector3.one;
			string _name = Path.GetFileNameWithoutExtension(_f.Name);
			_bt.GetComponent<Image>().sprite = this.base_blue;
			// The current level is highlighted when its number, padded as Save writes it, matches
			// the file name, so level 7 matches "007".
			if (Board.board.Info.Level.ToString("000") == _name) {
				_bt.GetComponent<Image>().sprite = this.base_yellow;
			}

			_bt.name = _name;
			_bt.GetComponentInChildren<TextMeshProUGUI>().text = _name;
			// Columns step by 38 from 20 and wrap once x passes 606, giving 16 buttons per row (20
			// up to 590).
			_x += 38;
			if (_x > 606) {
				_x = 20;
				_y -= 30;
			}

			Debug.Log(_f.FullName);
		}
	}
}
