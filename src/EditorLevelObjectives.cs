/*
 * Each FixedUpdate recounts TotalObjectivesNoLevelItem as the shown objectives with a Qtde above
 * 0. It stacks the shown objectives 34 units apart from (-40,-50), skipping zero-scale slots so no
 * gaps appear. Enabling the panel asks the editor to refresh the objectives.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class EditorLevelObjectives : MonoBehaviour {
	public GameObject[] Objectives;

	// Use this for initialization
	void Start() {
	}

	// Update is called once per frame
	void Update() {
	}

	void FixedUpdate() {
		int _x = -40, _y = -50;
		Board.board.Info.TotalObjectivesNoLevelItem = 0;
		foreach (GameObject _g in this.Objectives) {
			if (_g.transform.localScale != Vector3.zero) {
				if (_g.GetComponent<EditorBoardObjective>().Objective.Qtde > 0) {
					Board.board.Info.TotalObjectivesNoLevelItem++;
				}

				_g.GetComponent<RectTransform>().anchoredPosition = new Vector3(_x, _y, -1f);
				_y -= 34;
			}
		}
	}

	void OnEnable() {
		if (BoardEditor.instance) {
			BoardEditor.instance.UpdateBoardObjectives();
		}
	}

	public void Close() {
		Dialogs.CloseDialog(this.GetComponent<Dialog>());
	}
}
