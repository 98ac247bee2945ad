/*
 * Builds the level-item palette and slides it in and out. Start creates one toggle button per
 * sprite, all in one toggle group, laid out in two columns. Show and Hide tween the panel 500
 * units relative to where it is, and the Visible guard stops repeated calls from drifting it.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class EditorLevelItems : MonoBehaviour {
	public static EditorLevelItems instance;
	public GameObject Prefab;
	public RectTransform Content;
	public List<Sprite> Sprites = new List<Sprite>();
	public ToggleGroup ToggleGroup;
	public bool Visible = true;

	public List<EditorLevelItem> LevelItems = new List<EditorLevelItem>();

	void Awake() {
		instance = this;
	}

	// Use this for initialization
	void Start() {
		this.gameObject.SetActive(true);
		// Starts as hidden so that the first Show moves the panel in.
		this.Visible = false;
		int _x = -68, _y = -28;
		foreach (Sprite _s in this.Sprites) {
			GameObject _bt = Instantiate(this.Prefab);
			_bt.name = "btLevelItem";
			_bt.GetComponent<RectTransform>().SetParent(this.Content);
			_bt.GetComponent<RectTransform>().anchoredPosition = new Vector2(_x, _y);
			_bt.GetComponent<EditorLevelItem>().Image.sprite = _s;
			_bt.GetComponent<Toggle>().group = this.ToggleGroup;
			this.LevelItems.Add(_bt.GetComponent<EditorLevelItem>());
			// The x position alternates between -68 and 71, with a new row 45 lower after each
			// pair; five sprites land at (-68,-28), (71,-28), (-68,-73), (71,-73) and (-68,-118).
			if (_x == -68) {
				_x = 71;
			} else {
				_y -= 45;
				_x = -68;
			}
		}
	}

	public void Show() {
		if (!this.Visible) {
			this.transform.DOLocalMoveX(500f, 0.5f).SetRelative().SetEase(Ease.OutBack);
			this.Visible = true;
		}
	}

	public void Hide() {
		if (this.Visible) {
			this.transform.DOLocalMoveX(-500f, 0.5f).SetRelative().SetEase(Ease.InBack);
			this.Visible = false;
		}
	}

	// Update is called once per frame
	void Update() {
	}
}
