/*
 * Keeps one persistent controller that holds save data and config, a UI input block timer, key
 * routing to dialogs, window mode and resolution, and a black fade overlay. Awake claims the
 * static main, and that object survives scene loads. Start records the resolution, loads config
 * once through StartGame, then loads prefabs in FinishLoading. FixedUpdate counts the block down
 * and pushes saved volumes to MasterAudio; Update applies deferred resolution changes and routes
 * Escape and Return.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DarkTonic.MasterAudio;
using DG.Tweening;

public class Main : MonoBehaviour
{
	public const int ScorePorToken = 10;
	public static Main main;
	/// <summary>
	/// Seconds of input block left; FixedUpdate lowers it each step and sets UIDisableInput.Enabled
	/// to true once it is zero or below.
	/// </summary>
	public float BlockedUITickCount;
	public GameCursor GameCursor;
	public bool GameStarted;
	public bool LoadingFinished;
	public bool NeedChangeResolution;
	public Vector2 RunningResolution;
	public float RunningTime;
	public SaveData SaveData;
	public Dialog formOptions;
	public Dialog formQuitGame;
	public Dialog formExtras;
	public Dialog formGameMode;
	public MainConfig MainConfig;
	public MyIAPManager MyIAPManager;

	public static string Version = "1.04";
	public static string VersionDate = "Jun-21-2016";

    public Image BlackFront;

    // Use this for initialization
    private void Awake()
	{
        // Configs otimizadas pra performance Mobile
        Application.targetFrameRate = 60;
        Application.runInBackground = false;
        DOTween.SetTweensCapacity(350, 50);
        
		if (main == null)
		{
			Debug.Log("Starting Main...");
			main = this;
			DontDestroyOnLoad(gameObject);
			MyIAPManager = new MyIAPManager();
			Debug.Log("Starting MasterAudio (Awake)...");

			//Aqui a gente inicia o MasterAudio
			if (!MasterAudio.SafeInstance)
				Application.LoadLevelAdditive("musicsfx");
			Debug.Log("MasterAudio Started...");
		}
		else
		{
			// Any later copy destroys itself, so main stays the first instance.
			Destroy(gameObject);
		}
	}


    // Use this for initialization
    private void Start()
	{
        // Last listed entry of Screen.resolutions; windowed mode uses 80% of it, for example
        // 1920x1080 becomes 1536x864.
        RunningResolution = new Vector2(Screen.resolutions[Screen.resolutions.Length - 1].width,
			Screen.resolutions[Screen.resolutions.Length - 1].height);
		Debug.Log("Start Game...");
		StartGame();
		FinishLoading();
	}

	public void StartGame()
	{
		if (GameStarted == false)
		{
			GameStarted = true;
            Load();
		}
	}

    public Player player
    {
        get
        {
            // The default ActivePlayerIndex of -1, or any index outside playerList, gives null,
            // which Update checks before ticking the player.
            if (SaveData.ActivePlayerIndex >= 0 && SaveData.ActivePlayerIndex <= SaveData.playerList.Count - 1)
            {
                return SaveData.playerList[SaveData.ActivePlayerIndex];
            }
            else
            {
                return null;
            }
        }
    }

    public void Load()
	{
		MainConfig.Load();

    }

	private void FixedUpdate()
	{
		RunningTime = RunningTime + Time.fixedDeltaTime;

		BlockedUITickCount = BlockedUITickCount - Time.fixedDeltaTime;
		UIDisableInput.Enabled = BlockedUITickCount <= 0 ;


		//Quando a tela de fullscreen fica configurada errada sem querer, isso aqui conserta
		if (RunningTime > 2f && SaveData.FullScreen != Screen.fullScreen)
		{
			// Runs only after 2 s of fixed time, then reapplies the saved mode whenever the window
			// disagrees.
			SetFullScreen(SaveData.FullScreen);
		}

		if (!MasterAudio.IsWarming && MasterAudio.SafeInstance != null)
		{
			// Applied every fixed step, so the volume setters only write SaveData and the mixer
			// follows within one step.
			MasterAudio.MasterVolumeLevel = SaveData.SfxVolume;
			MasterAudio.PlaylistMasterVolume = SaveData.MusicVolume;
		}

	}

	public void SetBlockedUITickCount(float seconds)
	{
		// Only extends the block: with 100 s left, a call with 0.2 does nothing.
		if (seconds > BlockedUITickCount) BlockedUITickCount = seconds;
	}

	private void OnApplicationFocus(bool focusStatus)
	{
		if (focusStatus == false) Save();
	}


	// Update is called once per frame
	private void Update()
	{
		if (NeedChangeResolution)
		{
			// The flag clears before the change, so each SetFullScreen request resizes once here.
			NeedChangeResolution = false;
			ChangeGameRosolution();
		}

        //Roda o update do player, efeitos online etc
        if (player != null) player.Update();

        // Dispara o escape em cima do formulário atual
        if (Input.GetKeyDown(KeyCode.Escape))
		{
			// dispara pro ultimo form
			if (Dialogs.Modals.Count > 0 && Dialogs.Modals[Dialogs.Modals.Count - 1].EscapeButton != null &&
				Dialogs.Modals[Dialogs.Modals.Count - 1].EscapeButton.interactable &&
				Dialogs.Modals[Dialogs.Modals.Count - 1].EscapeButton.onClick.GetPersistentEventCount() > 0)
			{
				// The topmost dialog is the last entry in Dialogs.Modals. GetPersistentEventCount
				// counts only inspector-assigned listeners, so a button wired only through
				// AddListener falls through to ReturnEscapeEvent.
				Dialogs.Modals[Dialogs.Modals.Count - 1].EscapeButton.onClick.Invoke();
			}
			else
			{
				// se o ultimo form nao tem evento, dispara quem pediu pra ser chamado
				ReturnEscapeEvent.EscapePressed = true;
			}
		}

		// Return mirrors Escape, using the top dialog's OkButton and ReturnEscapeEvent.OkPressed.
		if (Input.GetKeyDown(KeyCode.Return))
		{

			if (Dialogs.Modals.Count > 0 && Dialogs.Modals[Dialogs.Modals.Count - 1].OkButton != null &&
				Dialogs.Modals[Dialogs.Modals.Count - 1].OkButton.interactable &&
				Dialogs.Modals[Dialogs.Modals.Count - 1].OkButton.onClick.GetPersistentEventCount() > 0)
			{
				Dialogs.Modals[Dialogs.Modals.Count - 1].OkButton.onClick.Invoke();
			}
			else
			{
				ReturnEscapeEvent.OkPressed = true;
			}


		}

	}

	public void SetSFXVolume(float value)
	{
		SaveData.SfxVolume = value;
	}

	public void SetMusicVolume(float value)
	{
		SaveData.MusicVolume = value;
	}

	public void ChangeFirstCursor()
	{
		SetCustomCursor(SaveData.CustomCursor);
	}

	public void SetCustomCursor(bool customCursor)
	{
		if (customCursor)
		{
			GameCursor.gameObject.SetActive(true);
			Cursor.visible = false;
		}
		else
		{
			GameCursor.gameObject.SetActive(false);
			Cursor.visible = true;
		}
		SaveData.CustomCursor = customCursor;
	}



	public void FinishLoading()
	{
		Debug.Log("Finishing Loading...");
		LoadingFinished = true;

        MainConfig.LoadPrefabs();

    }

    public void Save()
	{
		MainConfig.SaveGame();
	}

	public void SetFullScreen(bool _fullScreen)
	{
		SaveData.FullScreen = _fullScreen;
		Screen.fullScreen = _fullScreen;
		NeedChangeResolution = true;
		// In macOS players after loading, ChangeResolutionMac also reapplies the resolution at
		// about 0.2, 0.7 and 1.7 s.
		if (Application.platform == RuntimePlatform.OSXPlayer && LoadingFinished)
		{
			StartCoroutine(ChangeResolutionMac(_fullScreen));
		}
	}


	public IEnumerator ChangeResolutionMac(bool _fullscreen)
	{
		yield return new WaitForSeconds(0.2f);
		ChangeGameRosolution();
		yield return new WaitForSeconds(0.5f);
		ChangeGameRosolution();
		yield return new WaitForSeconds(1f);
		ChangeGameRosolution();

		// Ends in windowed mode if the saved setting is windowed.
		if (!main.SaveData.FullScreen)
			Screen.fullScreen = false;
	}

	private void ChangeGameRosolution()
	{
		// Windowed mode always sets 80% of RunningResolution; fullscreen sets the full size only
		// when the current resolution differs.
		if (!main.SaveData.FullScreen)
		{
			Screen.SetResolution((int)(RunningResolution.x * 0.8f),
				(int)(RunningResolution.y * 0.8f),
				false);
		}
		else if (Screen.currentResolution.width != RunningResolution.x ||
				   Screen.currentResolution.height != RunningResolution.y)
		{
			Screen.SetResolution((int)RunningResolution.x, (int)RunningResolution.y, true);
		}
	}
	

	public void OnLevelWasLoaded(int level)
	{
		// Empties the modal list on each scene load, so key routing and Loading's close-dialogs
		// loop start with no open dialogs.
		Dialogs.Modals.Clear();
    }


    public void FadeInBlack(Action _OnComplete = null)
    {
        // The image is raised to last sibling to cover other UI, then fades from alpha 0 to 1 over
        // 0.5 s, the same wait Loading uses before activating a scene.
        BlackFront.rectTransform.SetAsLastSibling();
        BlackFront.color = new Color(0, 0, 0, 0);
        BlackFront.gameObject.SetActive(true);

        DOTween.ToAlpha(() => BlackFront.color, x => BlackFront.color = x, 1f, 0.5f).SetEase(Ease.OutSine).OnComplete(() => {
            if (_OnComplete != null) _OnComplete();
        });
    }

    public void FadeOutBlack(Action _OnComplete = null)
    {
        BlackFront.rectTransform.SetAsLastSibling();
        BlackFront.color = new Color(0, 0, 0, 1);
        // Fades from 1 to 0 over 0.3 s, then hides the image before running the callback.
        DOTween.ToAlpha(() => BlackFront.color, x => BlackFront.color = x, 0f, 0.3f).SetEase(Ease.InSine).OnComplete(() =>
        {
            BlackFront.gameObject.SetActive(false);
            if (_OnComplete != null) _OnComplete();
        });

    }
}
