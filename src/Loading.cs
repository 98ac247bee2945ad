/*
 * Shows a loading overlay while a scene loads asynchronously, animating a fill bar, a dotted label
 * and a particle tint. PreFadeIn fades the overlay in and hands off to LoadingScreen.Load, whose
 * "loading" scene calls LoadLevel without a fade. LoadLevelNow then loads with activation held
 * back and activates the scene under Main's black fade. While LoadingNow is true, Update keeps UI
 * input blocked; once the flag clears, Update hides the object.
 */
using DG.Tweening;
using I2.Loc;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class Loading : MonoBehaviour
{
	public static Loading instance;
	public bool LoadingNow;
	public TextMeshProUGUI label;
	public RectTransform FillBarr;
	public CanvasGroup LoadingGroup;
	public string LoadingText;
	public string NeedBackTo = string.Empty;
	public AsyncOperation async;
	public bool Saindo;

	public static string LevelToLoad = "";
	public static string LasttLevelLoaded = "mainmenu";

	public ParticleSystem ParticleSystem;
	public Renderer ParticleSystemRenderer;


	public void Awake()
	{

		if (LevelToLoad != "" && Application.loadedLevelName == "loading")
		{
			LoadLevel(LevelToLoad);
		}

		instance = this;
		LoadingText = LocalizationManager.GetTermTranslation("loading");
	}

	void OnEnable()
	{
		LoadingText = LocalizationManager.GetTermTranslation("loading");
		label.text = LoadingText + "...";
		// Started by name so that OnDisable's StopCoroutine("UpdateLabel") can stop it, because
		// Unity stops only string-started coroutines that way.
		StartCoroutine("UpdateLabel");
	}

	void OnDisable()
	{
		StopCoroutine("UpdateLabel");
	}

	public void PreFadeIn(string _level)
	{
		instance.GetComponent<RectTransform>().SetAsLastSibling();
		FillBarr.sizeDelta = new Vector2(10, FillBarr.sizeDelta.y);
		LoadingNow = true;
		Main.main.SetBlockedUITickCount(100f);
		gameObject.SetActive(true);
		LoadingGroup.alpha = 0;
		DOTween.To(() => LoadingGroup.alpha, x => LoadingGroup.alpha = x, 1f, 0.5f).OnComplete(() =>
		{
			LoadingScreen.Load(_level);
		});
	}

	public void LoadLevel(string _name, bool FadeIn = true)
	{

		Saindo = false;
		Main.main.SetBlockedUITickCount(100f);
		Utils.CloseModals();

		LevelToLoad = _name;
		// "credits" is never stored in LasttLevelLoaded, so that field keeps the scene before it.
		if (LevelToLoad != "credits") LasttLevelLoaded = LevelToLoad;

		gameObject.SetActive(true);

		if (FadeIn)
		{
			LoadingGroup.alpha = 0;
			DOTween.To(() => LoadingGroup.alpha, x => LoadingGroup.alpha = x, 1f, 1f);
		}

		LoadingNow = true;

		StartCoroutine(LoadLevelNow(LevelToLoad));

		ParticleSystem.Play();
		ParticleSystemRenderer.material.SetColor("_TintColor", new Color(1, 1, 0.7f));
	}


	IEnumerator LoadLevelNow(string _name)
	{
		if (Main.main.GameCursor) Main.main.GameCursor.transform.SetAsLastSibling();

		FillBarr.sizeDelta = new Vector2(10, FillBarr.sizeDelta.y);

		// Closing repeats every 0.2 s until Dialogs.Modals is empty, then there is a 1 s wait
		// before loading.
		while (Dialogs.Modals.Count > 0)
		{
			Utils.CloseModals();
			yield return new WaitForSeconds(0.2f);
		}

		yield return new WaitForSeconds(1f);


		async = SceneManager.LoadSceneAsync(_name);
		// With activation held back, Unity stops progress at 0.9, which is why the loop below
		// exits at 0.9.
		async.allowSceneActivation = false;


		float shownProgress = 0;
		while (shownProgress < 0.9f)
		{
			// shownProgress climbs by 0.01 every 0.01 s and never passes progress, so the bar animates
			// smoothly even when loading jumps ahead.
			if (shownProgress < async.progress)
			{
				shownProgress += 0.01f;
			}

			// Bar width runs from 10 at start to 10 + 468 * 1.0 = 478 when shownProgress reaches 0.9; the
			// +0.1 offset makes the bar look full before activation.
			FillBarr.sizeDelta = new Vector2(10 + 468 * (shownProgress + 0.1f), FillBarr.sizeDelta.y);
			yield return new WaitForSeconds(0.01f);
		}

		Main.main.FadeInBlack();

		yield return new WaitForSeconds(0.5f);

		// Hidden after FadeInBlack's 0.5 s fade, matching the wait above, so the overlay is gone
		// when FadeOutBlack reveals the new scene.
		LoadingGroup.alpha = 0;

		async.allowSceneActivation = true;

		Main.main.FadeOutBlack();

		yield return new WaitForSeconds(0.3f);
		LoadingNow = false;

		// para o jogo não travar a transição do loading
		Main.main.BlockedUITickCount = 0;
		Saindo = true;

	}

	IEnumerator UpdateLabel()
	{
		while (true)
		{
			// label holds LoadingText plus "...", so the visible counts show one, two, three dots
			// and then none, 0.1 s each.
			label.maxVisibleCharacters = LoadingText.Length + 1;
			yield return new WaitForSeconds(0.1f);
			label.maxVisibleCharacters = LoadingText.Length + 2;
			yield return new WaitForSeconds(0.1f);
			label.maxVisibleCharacters = LoadingText.Length + 3;
			yield return new WaitForSeconds(0.1f);
			label.maxVisibleCharacters = LoadingText.Length;
			yield return new WaitForSeconds(0.1f);
		}
	}

	void Update()
	{
		if (LoadingNow == false)
		{
			gameObject.SetActive(false);
		}
		else
		{
			// SetBlockedUITickCount only raises the count, so this keeps at least 0.2 s of block
			// without shortening the 100 s that LoadLevel set.
			Main.main.SetBlockedUITickCount(0.2f);
		}

		// Tint alpha follows the overlay and vanishes under the black cover: group alpha 1 with
		// black alpha 0 gives 0.7, and black alpha 1 gives 0.
		ParticleSystemRenderer.material.SetColor("_TintColor", new Color(1, 1, 1, LoadingGroup.alpha * 0.7f * (1 - Main.main.BlackFront.color.a)));

	}

}
