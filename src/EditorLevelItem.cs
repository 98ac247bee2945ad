/*
 * One palette button per level-item sprite. Each FixedUpdate looks up the item by sprite name and
 * counts the placed tokens that use this sprite. It shows the placed count and the item's Qtde,
 * hiding each label at zero. Click selects the sprite for placing, and Plus and Minus change Qtde
 * with a floor of 0.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class EditorLevelItem : MonoBehaviour {
	public Image Image;
	public BoardLevelItem item;
	public TextMeshProUGUI labelLevel;
	public TextMeshProUGUI labelToAppear;
	public int Qtde;

	// Use this for initialization
	void Start() {
	}

	void FixedUpdate() {
		this.item = Board.board.LevelItems.GetItem(this.Image.sprite.name);
		this.Qtde = 0;
		for (int i = 0; i < Board.board.LevelItemsList.Count; i++) {
			Token _t = Board.board.LevelItemsList[i];
			if (_t.ItemSprite.sprite == this.Image.sprite) {
				this.Qtde++;
			}
		}

		this.labelLevel.text = this.Qtde.ToString();
		this.labelLevel.gameObject.SetActive(this.Qtde > 0);
		this.labelToAppear.text = this.item.Qtde.ToString();
		this.labelToAppear.gameObject.SetActive(this.item.Qtde > 0);
	}

	public void Click() {
		BoardEditor.instance.ActiveOperation = EditorOperation.LevelItem;
		BoardEditor.instance.ActiveLevelItem = this.Image.sprite;
	}

	public void Plus() {
		this.item.Qtde++;
	}

	public void Minus() {
		this.item.Qtde--;
		if (this.item.Qtde < 0) {
			this.item.Qtde = 0;
		}
	}
}
