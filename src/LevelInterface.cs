/*
 * Drives the in-level HUD and the tutorial flow. Start plays an intro animation and keeps
 * CanShowHelp false until the final fade ends. From then on FixedUpdate advances the help timers,
 * unlocks power-ups on set levels, and shows one-time help per level through CheckHelp and
 * CheckNeedShowHelp. It also refreshes the coin, score and moves labels, and opens the no-moves
 * dialog when the board stalls. The player's SaveData.Help list and power-up saves record what was
 * already shown, so a recorded tag or unlocked power-up is not shown again. The other public
 * methods are button handlers that open dialogs or load scenes.
 */
using DarkTonic.MasterAudio;
using DG.Tweening;
using I2.Loc;
using System;
using UnityEngine;
using UnityEngine.UI;

public class LevelInterface : MonoBehaviour
{
	public static LevelInterface instance;

	public tk2dCamera CameraInterface;

	[Header("Help")]
	public TMPro.TextMeshProUGUI labelCoinHelp;
	public RectTransform PanelHelpMovements;
	public RectTransform PanelHelpCoin;
	public TMPro.TextMeshProUGUI MovementsLeftLabelHelp;

	[Header("Config")]
	public TMPro.TextMeshProUGUI labelLevel;

	public TMPro.TextMeshProUGUI labelCoin;
	public AnimatedValue labelScore;
	public TMPro.TextMeshProUGUI MovementsLeftLabel;
	public RectTransform PanelMovements;
	public RectTransform LeftBarLayout;
	public RectTransform LeftBar;
	public RectTransform GoldBar;

	public TMPro.TextMeshProUGUI labelNoValidMoves;

	public Dialog formMenu;
	public Dialog formLevelCompleted;
	public Dialog formNoMovesLeft;
	public Dialog formEvilForces;
	public RectTransform formEvilForcesImp;
	public RectTransform formEvilForcesWeb;
	public formHelp formHelp;

	public ArrowHelp ArrowHelp;
	public PowerUpUpgrade formUpgradePowerUp;
	public PowerUpUnlocked formPowerUpUnlocked;
	public Dialog formHelpBonusPowerUp;

	public HintArrow HintArrow;
	public GameObject MovesInterface;
	public TMPro.TextMeshProUGUI LevelStartText;
	public Image LevelStartImage;

	public DynamicSoundGroupCreator SoundGroudCreator;

	[Header("Runtime")]
	public bool Playing;

	/// <summary>
	/// Both timers advance only while no modal is open and help is enabled. CheckHelp needs
	/// PlayingTickCount &gt; 1 and LastHelpTickCount &gt; 2.
	/// </summary>
	public float PlayingTickCount;
	public float LastHelpTickCount;
	/// <summary>
	/// Countdown for the bonus power-up help. Values at or below zero leave it idle, so the initial
	/// -1 keeps it off until something sets a positive value.
	/// </summary>
	public float TemBonusPowerUp = -1f;

	private bool CanShowHelp;
	public RectTransform CanvasFront;

	public void Awake()
	{
		instance = this;
		// Starting at 2 means the spacing check LastHelpTickCount > 2 passes after one more tick,
		// so the first help waits only on PlayingTickCount > 1.
		LastHelpTickCount = 2;
	}

	public void FixedUpdate()
	{
		//Tutorial
		if (Dialogs.Modals.Count == 0 && CanShowHelp)
		{
			this.PlayingTickCount += Time.fixedDeltaTime;
			LastHelpTickCount += Time.fixedDeltaTime;
		}

		if (Board.board.isPlaying() && CanShowHelp)
		{
			CheckUnlockPower();
			CheckHelp();

			//Personagem do diabo para promoção power up
			if (Main.main.player.SaveData.ShowHelp && TemBonusPowerUp > 0)
			{
				TemBonusPowerUp -= Time.fixedDeltaTime;
				if (TemBonusPowerUp < 0 && !Main.main.player.SaveData.Help.Contains("Bonus_PoweUp"))
				{
					Main.main.player.SaveData.Help.Add("Bonus_PoweUp");
					Dialogs.ShowDialog(this.formHelpBonusPowerUp, 0, ShowDialogEffect.Fade);
				}
			}
		}

		// The moves panel is visible only in challenge mode.
		PanelMovements.gameObject.SetActive(Main.main.player.SaveData.GameMode == GameMode.gmChallenge);

		// Coins still animating toward the counter are subtracted, so the label catches up as they
		// land. For example, Coin 120 with 5 animating shows 115.
		this.labelCoin.text = (Main.main.player.SaveData.Coin - (int)Board.board.Statistics.CoinsAnimating).ToString();
		this.labelCoinHelp.text = this.labelCoin.text;
		this.labelScore.SetValue(Board.board.Statistics.Score);

		//Movimentos
		this.MovementsLeftLabel.text = (Board.board.Info.MovementsLimit - Board.board.Statistics.Movements).ToString();
		this.MovementsLeftLabelHelp.text = (Board.board.Info.MovementsLimit - Board.board.Statistics.Movements).ToString();

		//Jogada possivel
		//Verificar se durante o update há jogadas
		if (Playing && Dialogs.Modals.Count == 0 && Board.board.Status == BoardStatus.bsPlaying)
			if (!Board.board.HaveMovementsAvailable() && Board.board.LastMovementTickCount > 1 && Board.board.LastSpawnTickCount > 1)
			{
				Playing = false;
				Dialogs.ShowDialog(this.formNoMovesLeft, 0, ShowDialogEffect.Fade);
			}
	}

	public void Start()
	{
		labelLevel.SetText(LocalizationManager.GetTermTranslation("level"), Main.main.player.SaveData.Level);
		LevelStartText.text = string.Format(LocalizationManager.GetTermTranslation("levelstart"), Main.main.player.SaveData.Level);

		// Help and the timers stay blocked until the intro ends; the final fade's OnComplete
		// re-enables them.
		CanShowHelp = false;
		LevelStartText.gameObject.SetActive(true);
		LevelStartImage.gameObject.SetActive(true);
		// The image starts fully transparent and the text at zero scale, so both animate in after
		// a 0.5 s delay.
		LevelStartImage.color = new Color(LevelStartImage.color.r, LevelStartImage.color.g, LevelStartImage.color.b, 0);
		LevelStartText.transform.localScale = new Vector3(0, 0, 1);
		LevelStartText.transform.DOScale(Vector3.one, 1).SetDelay(0.5f).SetEase(Ease.OutBack);
		LevelStartImage.transform.DOLocalRotate(new Vector3(0, 0, 180), 2.5f, RotateMode.FastBeyond360).SetLoops(-1, LoopType.Incremental).SetRelative().SetEase(Ease.Linear);
		DOTween.ToAlpha(() => LevelStartImage.color, x => LevelStartImage.color = x, 0.4f, 0.3f).SetDelay(0.5f);
		// This looping yoyo stops when the final fade starts, and the looping rotate and scale when
		// it ends and the image is hidden.
		DOTween.ToAlpha(() => LevelStartImage.color, x => LevelStartImage.color = x, 0.2f, 1.0f).SetDelay(0.8f).SetLoops(-1, LoopType.Yoyo).SetTarget(LevelStartImage);
		LevelStartImage.transform.DOScale(Vector3.one * 0.9f, 0.5f).SetLoops(-1, LoopType.Yoyo);
		LevelStartText.transform.DOScale(new Vector3(0, 0, 1), 1).SetDelay(2.5f).SetEase(Ease.InBack).OnComplete(() =>
		{
			LevelStartText.gameObject.SetActive(false);
		});

		// The final fade starts at 2.5 s. When it ends, it hides the image, checks power-up
		// unlocks and starts play, so unlock dialogs and help never overlap the intro.
		DOTween.ToAlpha(() => LevelStartImage.color, x => LevelStartImage.color = x, 0, 1).SetDelay(2.5f).OnStart(() => DOTween.Kill(LevelStartImage)).OnComplete(() =>
		{
			DOTween.Kill(LevelStartImage.transform);
			LevelStartImage.gameObject.SetActive(false);
			CheckUnlockPower();
			Playing = true;
			CanShowHelp = true;
		});

		// Fills the labels right away instead of waiting for the first physics step.
		FixedUpdate();
	}

	public void Hide()
	{
	}

	public void Show()
	{
		FadeIn();
	}

	private void FadeIn()
	{
		Board.board.FadeIn();
	}

	public void RestartLevel()
	{
		// Keeps MasterAudio's dynamic sound groups from being removed when the level scene
		// reloads.
		SoundGroudCreator.removeGroupsOnSceneChange = false;
		Board.board.FadeOut();
		Loading.instance.LoadLevel("level", true);
	}

	public void BackToMap()
	{
		// The map load starts from the callback passed to FadeInBlack, not immediately.
		Main.main.FadeInBlack(() =>
		{
			Loading.instance.PreFadeIn("map");
		});
	}

	public void Menu()
	{
		Dialogs.ShowDialog(formMenu, 0, ShowDialogEffect.Fade);
	}

	public void Options()
	{
		Dialogs.ShowDialog(Main.main.formOptions, 0, ShowDialogEffect.Fade);
	}

	public void QuitGame()
	{
		Dialogs.ShowDialog(Main.main.formQuitGame, 0, ShowDialogEffect.Fade);
	}

	public void Map()
	{
		Main.main.FadeInBlack(() =>
		{
			Loading.instance.PreFadeIn("map");
		});
	}

	public void MainMenu()
	{
		Loading.instance.LoadLevel("mainmenu", true);
	}

	/// <summary>
	/// Tries each power-up in level order and stops at the first one that unlocks, so one call
	/// shows at most one unlock dialog. The Wand call also handles the level-4 upgrade help,
	/// because CheckNeedUnlock runs that check before its level test.
	/// </summary>
	public void CheckUnlockPower()
	{
		if (CheckNeedUnlock(3, LevelPowerUps.Wand, "help_wand", 2))
			return;

		if (CheckNeedUnlock(7, LevelPowerUps.Torch, "help_torch", 2))
			return;

		if (CheckNeedUnlock(12, LevelPowerUps.Stake, "help_stake", 3))
			return;

		if (CheckNeedUnlock(17, LevelPowerUps.Whirlwind, "help_whirlwind", 2))
			return;

		if (CheckNeedUnlock(23, LevelPowerUps.Hammer, "help_hammer", 3))
			return;

		if (CheckNeedUnlock(29, LevelPowerUps.Lightning, "help_lightning", 2))
			return;
	}

	/// <summary>
	/// Returns true only when the current level equals Level and the power-up is still locked. It
	/// then unlocks the power-up at level 1 with Tokens set to 1000, activates its bar button and
	/// shows the unlock form with Char. The Wand upgrade message does not change the result, so the
	/// caller keeps checking.
	/// </summary>
	public bool CheckNeedUnlock(int Level, LevelPowerUps PowerUp, string textTag, int Char)
	{
		// Runs whenever Wand is checked, apart from the unlock below. The tag is added before
		// showing, so the message appears once.
		if (PowerUp == LevelPowerUps.Wand && Main.main.player.SaveData.Level == 4 && !Main.main.player.SaveData.Help.Contains("help_upgrade"))
		{
			Main.main.player.SaveData.Help.Add("help_upgrade");
			formPowerUpUnlocked.Show("help_upgrade", PowerUp, Char, -50, 35);
		}

		if (Main.main.player.SaveData.Level == Level && !Main.main.player.GetPowerUpSave(PowerUp).Unlocked)
		{
			Main.main.player.GetPowerUpSave(PowerUp).Unlocked = true;
			Main.main.player.GetPowerUpSave(PowerUp).Level = 1;
			Main.main.player.GetPowerUpSave(PowerUp).Tokens = 1000;
			LevelPowerUpBar.instance.GetPowerUp(PowerUp).gameObject.SetActive(true);
			LevelPowerUpBar.instance.GetPowerUp(PowerUp).ControlLevelUnlock();

			formPowerUpUnlocked.Show(textTag, PowerUp, Char, 0, 0);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Shows at most one help per call: each branch returns right after a help opens, and
	/// CheckNeedShowHelp resets LastHelpTickCount, so the next help waits more than 2 ticks.
	/// Branches are keyed on the current level. Within a level, a branch is reached only when the
	/// ones before it had nothing to show.
	/// </summary>
	private void CheckHelp()
	{
		if (Board.board.isPlaying() && Main.main.player.SaveData.ShowHelp && Dialogs.Modals.Count == 0 && PlayingTickCount > 1 && LastHelpTickCount > 2)
		{
			if (Main.main.player.SaveData.Level == 1)
			{
				// Ingredient items and all their children move to the UIGlobal layer while this
				// help is open. The callback given to formHelp puts them back on Board.
				if (CheckNeedShowHelp(2, new string[] { "help_ingredients" }, 0, -120, () =>
				{
					foreach (var levelItem in Board.board.LevelItemsList)
					{
						levelItem.gameObject.layer = LayerMask.NameToLayer("Board");
						foreach (var child in levelItem.transform.GetComponentsInChildren<Transform>())
						{
							child.gameObject.layer = LayerMask.NameToLayer("Board");
						}
					}
				}))
				{
					foreach (var levelItem in Board.board.LevelItemsList)
					{
						levelItem.gameObject.layer = LayerMask.NameToLayer("UIGlobal");
						foreach (var child in levelItem.transform.GetComponentsInChildren<Transform>())
						{
							child.gameObject.layer = LayerMask.NameToLayer("UIGlobal");
						}
					}
					return;
				}
				if (CheckNeedShowHelp(2, new string[] { "help_swapmode" }, 0, 0, null))
				{
					// Flags the board for swap-mode help and hides the current hint.
					Board.board.ShowingHelpSwapMode = true;
					Board.board.ShowHint(false);
					return;
				}

				// The moves help appears only in challenge mode, after at least 3 moves.
				if (Main.main.player.SaveData.GameMode == GameMode.gmChallenge && Board.board.Statistics.Movements >= 3)
				{
					if (CheckNeedShowHelp(2, new string[] { "help_moves" }, 40, 0, () =>
					{
						PanelHelpMovements.gameObject.SetActive(false);
						ArrowHelp.transform.DOScale(new Vector3(0, 0, 1), 0.5f).OnComplete(() =>
						{
							ArrowHelp.transform.SetParent(formHelp.transform);
							ArrowHelp.gameObject.SetActive(false);
						});
					}))
					{
						// The arrow is reparented into the moves panel, placed at x 180, and grown
						// over 1 s from zero to an x scale of -0.7142857; the negative x mirrors
						// it. The callback shrinks it, returns it under formHelp and hides it.
						ArrowHelp.transform.SetParent(PanelHelpMovements.transform);
						ArrowHelp.transform.localPosition = new Vector3(180, 0, -1);
						ArrowHelp.Offset = new Vector2(-50, 0);
						ArrowHelp.transform.localScale = new Vector3(0, 0, 1);
						ArrowHelp.transform.DOScale(new Vector3(-1, 1, 1) * 0.7142857f, 1);
						ArrowHelp.gameObject.SetActive(true);
						PanelHelpMovements.gameObject.SetActive(true);
						return;
					}
				}
			}
			if (Main.main.player.SaveData.Level == 2)
			{
				// Same layer swap as the ingredients help, applied to Gate tokens and their
				// children.
				if (CheckNeedShowHelp(2, new string[] { "help_gate_1", "help_gate_2" }, 0, 200, () =>
				{
					foreach (Token token in Board.board.TokenList)
					{
						if (token.Info.TipoToken == TipoToken.Gate)
						{
							token.gameObject.layer = LayerMask.NameToLayer("Board");
							foreach (var child in token.transform.GetComponentsInChildren<Transform>())
							{
								child.gameObject.layer = LayerMask.NameToLayer("Board");
							}
						}
					}
				}))
				{
					foreach (Token token in Board.board.TokenList)
					{
						if (token.Info.TipoToken == TipoToken.Gate)
						{
							token.gameObject.layer = LayerMask.NameToLayer("UIGlobal");
							foreach (var child in token.transform.GetComponentsInChildren<Transform>())
							{
								child.gameObject.layer = LayerMask.NameToLayer("UIGlobal");
							}
						}
					}
					return;
				}
				// Movements >= 5 is tested first, so the taskbar tag is not recorded before then.
				if (Board.board.Statistics.Movements >= 5 && CheckNeedShowHelp(2, new string[] { "help_taskbar" }, 50, 0, () =>
				{
					foreach (var objective in LevelObjectives.instance.Objectives)
					{
						objective.transform.SetParent(LeftBarLayout);
						objective.transform.SetAsLastSibling();
					}
					ArrowHelp.transform.DOScale(new Vector3(0, 0, 1), 0.5f).OnComplete(() =>
					{
						ArrowHelp.transform.SetParent(formHelp.transform);
						ArrowHelp.gameObject.SetActive(false);
					});
				}))
				{
					// Needs at least one objective. Objectives move to CanvasFront while the help
					// shows. The callback moves them back into LeftBarLayout, each appended last,
					// so their list order is restored.
					ArrowHelp.transform.SetParent(LevelObjectives.instance.Objectives[0].transform);
					ArrowHelp.transform.localPosition = new Vector3(180, 0, -1);
					ArrowHelp.Offset = new Vector2(-50, 0);
					ArrowHelp.transform.localScale = new Vector3(0, 0, 1);
					ArrowHelp.transform.DOScale(new Vector3(-1, 1, 1) * 0.7142857f, 1);
					ArrowHelp.gameObject.SetActive(true);

					foreach (var objective in LevelObjectives.instance.Objectives)
					{
						objective.transform.SetParent(CanvasFront);
					}
					return;
				}
			}
			// Short-circuit: the tag is checked and recorded only once a gold tile has been
			// completed on level 3. Only tabs with GoldTile >= 0 have their SpriteGold child
			// switched, and the coin help panel shows alongside.
			if (Board.board.Objectives.GoldTile.QtdeCompleted > 0 && Main.main.player.SaveData.Level == 3 && CheckNeedShowHelp(2, new string[] { "help_goldencoin" }, 0, 52, () =>
					 {
						 foreach (BoardTab goldTab in Board.board.Tabs)
						 {
							 if (goldTab.GoldTile >= 0)
							 {
								 goldTab.transform.FindChild("SpriteGold").gameObject.layer = LayerMask.NameToLayer("Board");
							 }
						 }
						 PanelHelpCoin.gameObject.SetActive(false);
					 }))

			{
				foreach (BoardTab goldTab in Board.board.Tabs)
				{
					if (goldTab.GoldTile >= 0)
					{
						goldTab.transform.FindChild("SpriteGold").gameObject.layer = LayerMask.NameToLayer("UIGlobal");
					}
				}
				PanelHelpCoin.gameObject.SetActive(true);
				return;
			}
			if (Main.main.player.SaveData.Level == 6)
			{
				// Selects tokens by PresoPattern Web, not by token type.
				if (CheckNeedShowHelp(2, new string[] { "help_web_1", "help_web_2" }, 0, 200, () =>
				 {
					 foreach (Token token in Board.board.TokenList)
					 {
						 if (token.PresoPattern == TabObstacle.Web)
						 {
							 token.gameObject.layer = LayerMask.NameToLayer("Board");
							 foreach (var child in token.transform.GetComponentsInChildren<Transform>())
							 {
								 child.gameObject.layer = LayerMask.NameToLayer("Board");
							 }
						 }
					 }
				 }))
				{
					foreach (Token token in Board.board.TokenList)
					{
						if (token.PresoPattern == TabObstacle.Web)
						{
							token.gameObject.layer = LayerMask.NameToLayer("UIGlobal");
							foreach (var child in token.transform.GetComponentsInChildren<Transform>())
							{
								child.gameObject.layer = LayerMask.NameToLayer("UIGlobal");
							}
						}
					}
					return;
				}
			}
			//Aranha
			if (Main.main.player.SaveData.Level == 9)
			{
				// Spiders change layer on their own object only, not on their children. The arrow
				// is placed by anchoredPosition in its current parent rather than reparented, and
				// the callback only shrinks and hides it.
				if (CheckNeedShowHelp(3, new string[] { "help_spider" }, 0, 100, () =>
				 {
					 foreach (Spider spider in Spider.SpiderList)
					 {
						 spider.gameObject.layer = LayerMask.NameToLayer("Board");
					 }
					 ArrowHelp.transform.DOScale(new Vector3(0, 0, 1), 0.5f).OnComplete(() =>
					 {
						 ArrowHelp.gameObject.SetActive(false);
					 });
				 }))
				{
					ArrowHelp.GetComponent<RectTransform>().anchoredPosition = new Vector2(-100, 320);
					ArrowHelp.Offset = new Vector2(-50, 0);
					ArrowHelp.transform.localScale = new Vector3(0, 0, 1);
					ArrowHelp.transform.DOScale(new Vector3(-1, 1, 1) * 0.7142857f, 1);
					ArrowHelp.gameObject.SetActive(true);

					foreach (Spider spider in Spider.SpiderList)
					{
						spider.gameObject.layer = LayerMask.NameToLayer("UIGlobal");
					}
					return;
				}
			}
			//Imp
			if (Main.main.player.SaveData.Level == 11)
			{
				// Same pattern for Imp tokens, with Char 3.
				if (CheckNeedShowHelp(3, new string[] { "help_imp_1", "help_imp_2" }, 0, -190, () =>
				{
					foreach (Token token in Board.board.TokenList)
					{
						if (token.Info.TipoToken == TipoToken.Imp)
						{
							token.gameObject.layer = LayerMask.NameToLayer("Board");
							foreach (var child in token.transform.GetComponentsInChildren<Transform>())
							{
								child.gameObject.layer = LayerMask.NameToLayer("Board");
							}
						}
					}
				}))
				{
					foreach (Token token in Board.board.TokenList)
					{
						if (token.Info.TipoToken == TipoToken.Imp)
						{
							token.gameObject.layer = LayerMask.NameToLayer("UIGlobal");
							foreach (var child in token.transform.GetComponentsInChildren<Transform>())
							{
								child.gameObject.layer = LayerMask.NameToLayer("UIGlobal");
							}
						}
					}
					return;
				}
			}

			if (Main.main.player.SaveData.Level == 20)
			{
				// Same pattern for Rock tokens, with Char 3.
				if (CheckNeedShowHelp(3, new string[] { "help_stone_1", "help_stone_2" }, 0, 0, () =>
				 {
					 foreach (Token token in Board.board.TokenList)
					 {
						 if (token.Info.TipoToken == TipoToken.Rock)
						 {
							 token.gameObject.layer = LayerMask.NameToLayer("Board");
							 foreach (var child in token.transform.GetComponentsInChildren<Transform>())
							 {
								 child.gameObject.layer = LayerMask.NameToLayer("Board");
							 }
						 }
					 }
				 }))
				{
					foreach (Token token in Board.board.TokenList)
					{
						if (token.Info.TipoToken == TipoToken.Rock)
						{
							token.gameObject.layer = LayerMask.NameToLayer("UIGlobal");
							foreach (var child in token.transform.GetComponentsInChildren<Transform>())
							{
								child.gameObject.layer = LayerMask.NameToLayer("UIGlobal");
							}
						}
					}
					return;
				}
			}
		}
	}

	/// <summary>
	/// Only Tags[0] serves as the seen-key, so Tags must be non-empty; the other tags are only
	/// passed on to formHelp.Show. Records the key before showing, resets LastHelpTickCount and
	/// calls BoardCamera.instance.AcabaZoom. Returns true when a help was shown and false when it
	/// was already seen.
	/// </summary>
	public bool CheckNeedShowHelp(int Char, string[] Tags, float X, float Y, Action onComplete)
	{
		// Pegar o Help do Player

		if (!Main.main.player.SaveData.Help.Contains(Tags[0]))
		{
			Main.main.player.SaveData.Help.Add(Tags[0]);
			formHelp.Show(Char, Tags, X, Y, onComplete);
			LastHelpTickCount = 0;

			BoardCamera.instance.AcabaZoom();

			return true;
		}
		return false;
	}
}
