/*
 * Shows one board objective's count in the editor and lets the user change it. Each FixedUpdate
 * fetches the objective that matches ObjectiveType from BoardEditor.instance.Board.Objectives, so
 * the display follows a board that has just been loaded. Plus and Minus change Qtde on whatever
 * Objective last held. Token slots shrink to zero scale when they have no sprite, and
 * EditorLevelObjectives reads that scale to decide which slots to lay out.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class EditorBoardObjective : MonoBehaviour {
	public BoardObjective Objective;
	public BoardObjectiveType ObjectiveType;

	public TextMeshProUGUI label;

	// Use this for initialization
	void Start() {
	}

	// Update is called once per frame
	void Update() {
	}

	/// <summary>
	/// Runs every fixed timestep and re-fetches the objective each time, so replaced Objectives
	/// data is picked up without any explicit refresh.
	/// </summary>
	void FixedUpdate() {
		switch (this.ObjectiveType) {
			// Counted objectives always show a label, including "x 0".
			case BoardObjectiveType.Gate:
				this.Objective = BoardEditor.instance.Board.Objectives.Gate;
				this.label.text = "x " + this.Objective.Qtde;
				break;
			case BoardObjectiveType.Web:
				this.Objective = BoardEditor.instance.Board.Objectives.Web;
				this.label.text = "x " + this.Objective.Qtde;
				break;
			case BoardObjectiveType.Rock:
				this.Objective = BoardEditor.instance.Board.Objectives.Rock;
				this.label.text = "x " + this.Objective.Qtde;
				break;
			case BoardObjectiveType.Imp:
				this.Objective = BoardEditor.instance.Board.Objectives.Imp;
				this.label.text = "x " + this.Objective.Qtde;
				break;
			case BoardObjectiveType.Metal:
				this.Objective = BoardEditor.instance.Board.Objectives.Metal;
				this.label.text = "x " + this.Objective.Qtde;
				break;
			case BoardObjectiveType.GoldenTile:
				this.Objective = BoardEditor.instance.Board.Objectives.GoldTile;
				this.label.text = "x " + this.Objective.Qtde;
				break;
			// Token slots blank the label at 0 and collapse to zero scale when spriteId is empty;
			// otherwise they show at 0.3 scale with the objective's sprite.
			case BoardObjectiveType.Token1:
				this.Objective = BoardEditor.instance.Board.Objectives.Token1;
				this.label.text = this.Objective.Qtde > 0 ? "x " + this.Objective.Qtde : string.Empty;
				this.transform.localScale = this.Objective.spriteId != string.Empty
					? new Vector3(0.3f, 0.3f, 0.3f)
					: Vector3.zero;
				this.GetComponent<Image>().sprite = this.Objective.GetSprite();
				break;
			case BoardObjectiveType.Token2:
				this.Objective = BoardEditor.instance.Board.Objectives.Token2;
				this.label.text = this.Objective.Qtde > 0 ? "x " + this.Objective.Qtde : string.Empty;
				this.transform.localScale = this.Objective.spriteId != string.Empty
					? new Vector3(0.3f, 0.3f, 0.3f)
					: Vector3.zero;
				this.GetComponent<Image>().sprite = this.Objective.GetSprite();
				break;
			case BoardObjectiveType.Token3:
				this.Objective = BoardEditor.instance.Board.Objectives.Token3;
				this.label.text = this.Objective.Qtde > 0 ? "x " + this.Objective.Qtde : string.Empty;
				this.transform.localScale = this.Objective.spriteId != string.Empty
					? new Vector3(0.3f, 0.3f, 0.3f)
					: Vector3.zero;
				this.GetComponent<Image>().sprite = this.Objective.GetSprite();
				break;
			case BoardObjectiveType.Token4:
				this.Objective = BoardEditor.instance.Board.Objectives.Token4;
				this.label.text = this.Objective.Qtde > 0 ? "x " + this.Objective.Qtde : string.Empty;
				this.transform.localScale = this.Objective.spriteId != string.Empty
					? new Vector3(0.3f, 0.3f, 0.3f)
					: Vector3.zero;
				this.GetComponent<Image>().sprite = this.Objective.GetSprite();
				break;
			case BoardObjectiveType.Token5:
				this.Objective = BoardEditor.instance.Board.Objectives.Token5;
				this.label.text = this.Objective.Qtde > 0 ? "x " + this.Objective.Qtde : string.Empty;
				this.transform.localScale = this.Objective.spriteId != string.Empty
					? new Vector3(0.3f, 0.3f, 0.3f)
					: Vector3.zero;
				this.GetComponent<Image>().sprite = this.Objective.GetSprite();
				break;
		}
	}

	/// <summary>
	/// Step size: LeftAlt gives 100, otherwise LeftShift gives 10, otherwise 1; Alt wins when both
	/// keys are held.
	/// </summary>
	public void Plus() {
		this.Objective.Qtde += Input.GetKey(KeyCode.LeftAlt)
			? 100
			: Input.GetKey(KeyCode.LeftShift)
				? 10
				: 1;
	}

	/// <summary>
	/// Uses the same steps, then floors the result at 0; for example, 5 with Shift gives -5, which
	/// becomes 0.
	/// </summary>
	public void Minus() {
		this.Objective.Qtde -= Input.GetKey(KeyCode.LeftAlt)
			? 100
			: Input.GetKey(KeyCode.LeftShift)
				? 10
				: 1;
		if (this.Objective.Qtde < 0) {
			this.Objective.Qtde = 0;
		}
	}
}
