/*
 * A Unity UI slot for one level power-up: its meter fills as the saved token count grows, and once
 * full the player drags the icon onto the board, or taps it for the whirlwind, to apply an effect.
 * Start fetches the PowerUpSave for the configured PowerUp and sets the first fill. Update then
 * reconciles the fill bar, the looping "ready" tweens and the highlight scale with that save and
 * with LevelPowerUpBar.instance.ActivePowerUp every frame. The drag handlers carry the icon on
 * GameCanvas, and OnEndDrag runs the effect coroutine on LevelPowerUpBar.instance.TokensAfetados.
 * Each effect zeroes the saved tokens, which Update then treats as the end of the ready state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using DG.Tweening;
using DigitalRuby.ThunderAndLightning;
using PathologicalGames;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Image = UnityEngine.UI.Image;

public class LevelPowerUp : MonoBehaviour, IPointerDownHandler, IDragHandler, IBeginDragHandler, IEndDragHandler, IPointerExitHandler, IPointerEnterHandler
{
    [Header("Base")] public UnityEngine.UI.Image ItemSprite;
    public RectTransform ItemSpriteRect;
    public Image PowerFill;
    public Image PowerGlow;
    public RectTransform GameCanvas;
    public GameObject Level1;
    public GameObject Level2;
    public GameObject Level3;
    public GameObject PowerUpSprite;
    public GameObject btUpgrade;
    public LightningBoltShapeSphereScript Raio;
    public RectTransform GlowHalo;

    [Header("Config")] public LevelPowerUps PowerUp;
    /// <summary>
    /// Tokens needed to fill the meter. Start lowers it by 20% from player level 36, so 50 becomes
    /// 40.
    /// </summary>
    public int TokensToUnlock = 50;
    public int PriceToUpgrade1 = 1500;
    public int PriceToUpgrade2 = 1500;
    public Sprite Sprite;
    
    /// <summary>
    /// Record taken from the player in Start. Level, Unlocked and Tokens drive every visual here,
    /// and effects, cheats and Update write Tokens back.
    /// </summary>
    [Header("RunTime")] public PowerUpSave PowerUpSave;
    /// <summary>
    /// Set on the frame the tokens reach TokensToUnlock so the three looping tweens start only
    /// once. It also gates the help tooltip.
    /// </summary>
    public bool ReadyForUse;

    /// <summary>
    /// The looping ready-state tweens: glow pulse, icon rotation and scale pulse. Update kills them
    /// while the meter is not full.
    /// </summary>
    public Tweener ActiveTween;
    public Tweener ActiveTween2;
    public Tweener ActiveTween3;
    /// <summary>
    /// Anchored position under OldCanvas, captured in Start, that BackToStartPosition returns the
    /// icon to after a drag.
    /// </summary>
    public Vector3 startPosition;
    public Vector3 globalMousePos;
    public RectTransform OldCanvas;
    
    private void Awake()
    {
        GlowHalo.gameObject.SetActive(false);
    }

    void Start()
    {
        if (!Application.isPlaying)
        {
            return;
        }


        // The icon's original parent is stored before any drag reparents it to GameCanvas.
        OldCanvas = ItemSprite.transform.parent.GetComponent<RectTransform>();
        startPosition = ItemSpriteRect.anchoredPosition;
        Raio.gameObject.SetActive(false);
        ItemSprite.sprite = Sprite;

        // Rounded after scaling: 50 * 0.8 = 40, and 45 * 0.8 = 36.
        if (Main.main.player.SaveData.Level >= 36)
        {
            TokensToUnlock = Mathf.RoundToInt(TokensToUnlock * 0.8f);
        }

        PowerUpSave = Main.main.player.GetPowerUpSave(PowerUp);
        PowerGlow.color = new Color(PowerGlow.color.r, PowerGlow.color.g, PowerGlow.color.b, 0f);
        LevelPowerUpBar.instance.Help.gameObject.SetActive(false);
        ControlLevelUnlock();
        // Runs one Update pass before the first frame so visibility, buttons and the ready state
        // are set immediately.
        Update();
        
        // Fill is capped at 94% until the threshold is reached, then it snaps to 1: 25 of 50
        // tokens gives 0.47. Use is gated on fillValue reaching 1, so only the snapped value
        // enables it. Here it is assigned directly, with no tween.
        fillValue = ((float)PowerUpSave.Tokens / (float) TokensToUnlock) * 0.94f;
        if (PowerUpSave.Tokens >= TokensToUnlock)
        {
            fillValue = 1f;
        }
        PowerFill.fillAmount = fillValue;
        
        // Overrides the halo state that the Update call above set.
        GlowHalo.gameObject.SetActive(false);
    }

    /// <summary>
    /// Level marks are cumulative, so level 2 shows Level1 and Level2. A locked power-up shows
    /// none.
    /// </summary>
    public void ControlLevelUnlock()
    {
        Level1.gameObject.SetActive(PowerUpSave.Level >= 1 && PowerUpSave.Unlocked);
        Level2.gameObject.SetActive(PowerUpSave.Level >= 2 && PowerUpSave.Unlocked);
        Level3.gameObject.SetActive(PowerUpSave.Level >= 3 && PowerUpSave.Unlocked);
    }

    /// <summary>
    /// Target fill recomputed each Update. Pointer and drag handlers test it against 1, so they see
    /// the value from the last Update.
    /// </summary>
    float fillValue;
    /// <summary>
    /// True while a fill tween runs, so Update does not start a new one every frame. A changed
    /// target is picked up after the tween completes.
    /// </summary>
    private bool AnimandoFill;
    public bool Draging;
    
    /// <summary>
    /// Pending whirlwind, set by FazFuracao. FixedUpdate clears it when the shuffle fires, and
    /// while it is set Update keeps the UI blocked.
    /// </summary>
    public bool FazFuracaoQuandoTiverTudoParado;

    private void FixedUpdate()
    {
        // The shuffle waits until the board reports more than 0.5 in ParadoTickCount and
        // EstaTudoRealmenteParado confirms that nothing moves.
        if (FazFuracaoQuandoTiverTudoParado && Board.board.ParadoTickCount> 0.5f)
        {
            bool Parado = Board.board.EstaTudoRealmenteParado();

            if (Parado)
            {
                FazFuracaoQuandoTiverTudoParado = false;
                MasterAudio.PlaySound("sfx_power_tornado");
                // The first argument depends on level: 1 gives 0.5, 2 gives 0.3, and any other
                // level gives 0.
                Board.board.FazShuffle(PowerUpSave.Level == 1?0.5f: PowerUpSave.Level == 2?0.3f: 0f, ItemSprite.transform.position);
            }
        }
        
        // The lightning sphere never shows at level 1. At higher levels it appears while the meter
        // is full, with radius 2 at level 2 and 5 otherwise.
        if (PowerUpSave.Level == 1)
        {
            Raio.gameObject.SetActive(false);
        }
        else if (PowerUpSave.Tokens >= TokensToUnlock)
        {
            // The sphere grows from zero only on the step it becomes active, not on every fixed
            // step.
            if (!Raio.gameObject.activeSelf)
            {
                Raio.transform.localScale = Vector3.zero;
                Raio.transform.DOScale(Vector3.one * 10f, 0.3f).SetEase(Ease.OutBack);
            }

            Raio.gameObject.SetActive(true);
            Raio.Radius = PowerUpSave.Level == 2 ? 2 : 5;
        }
        else if (Raio.gameObject.activeSelf && !DOTween.IsTweening(Raio.transform))
        {
            Raio.transform.DOScale(Vector3.zero, 0.3f).SetEase(Ease.InBack).OnComplete(delegate
            {
                Raio.gameObject.SetActive(false);
            }).SetDelay(1f);
        }
    }

    void Update()
    {
        if (FazFuracaoQuandoTiverTudoParado)
        {
            // The UI block is renewed every frame, so input stays blocked until FixedUpdate fires
            // the shuffle.
            Main.main.SetBlockedUITickCount(0.3f);
        }
        
        // The halo tracks the top of the fill: y = 89 * fill + 10, so a fill of 0.47 puts it at
        // 51.83. It is hidden once the bar is full.
        GlowHalo.anchoredPosition = new Vector2(0, (89 * PowerFill.fillAmount)+10);
        GlowHalo.gameObject.SetActive(PowerFill.fillAmount < 1);
        
        if (!Application.isPlaying)
        {
            this.name = "PowerUp_" + PowerUp.ToString();
            return;
        }

        ItemSprite.gameObject.SetActive(PowerUpSave.Unlocked);
        // The upgrade button needs the power-up unlocked and below the maximum level of 3.
        btUpgrade.gameObject.SetActive(PowerUpSave.Unlocked && PowerUpSave.Level < 3);

        // The dragged power-up grows to 1.1 and the others return to 1. The scale and IsTweening
        // checks keep the tween from restarting each frame.
        if (LevelPowerUpBar.instance.ActivePowerUp == this)
        {
            if (ItemSpriteRect.transform.localScale.x <= 1 && !DOTween.IsTweening(ItemSpriteRect))
            {
                ItemSpriteRect.transform.DOScale(new Vector3(1.1f, 1.1f, 1.1f), 0.3f).SetEase(Ease.OutBack);
            }
        }
        
        if (LevelPowerUpBar.instance.ActivePowerUp != this)
        {
            if (ItemSpriteRect.transform.localScale.x > 1 && !DOTween.IsTweening(ItemSpriteRect))
            {
                ItemSpriteRect.transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.InBack);
            }
        }

        // A locked power-up cannot keep tokens.
        if (!PowerUpSave.Unlocked)
        {
            PowerUpSave.Tokens = 0;
        }
        
        fillValue = ((float)PowerUpSave.Tokens / (float) TokensToUnlock) * 0.94f;
        if (PowerUpSave.Tokens >= TokensToUnlock)
        {
            fillValue = 1f;
        }

        // A fill tween starts only when the bar differs from the target and no fill tween is
        // running.
        if (PowerFill.fillAmount != fillValue && !AnimandoFill)
        {
            DOTween.To(()=> PowerFill.fillAmount, x=> PowerFill.fillAmount = x, fillValue, 0.4f).SetEase(Ease.OutSine).OnComplete(() => { AnimandoFill = false; });
            AnimandoFill = true;
        }

        if (PowerUpSave.Tokens >= TokensToUnlock)
        {
            if (!ReadyForUse)
            {
                ReadyForUse = true;
                ActiveTween = DOTween.ToAlpha(() => PowerGlow.color, x => PowerGlow.color = x, 0.3f, 0.5f).SetLoops(-1, LoopType.Yoyo);
                ActiveTween2 = PowerUpSprite.transform.DOLocalRotate(new Vector3(0, 0, -360f), 16f, RotateMode.FastBeyond360).SetLoops(-1, LoopType.Incremental).SetEase(Ease.Linear);
                ActiveTween3 = ItemSpriteRect.DOScale(Vector3.one*1.1f, 1f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine);

                // The ready sound is skipped if readiness arrives within the first 0.5 s of play,
                // for example when a level starts with a full meter.
                if (Board.board.Statistics.TimePlaying >= 0.5f) {
                    MasterAudio.PlaySound("sfx-powerupready");
                }
            }
        }
        else
        {
            // These Kill calls run on every frame below the threshold. Kill(false) leaves values
            // where they stopped, so the block below restores rotation, glow alpha and scale on
            // the transition out of ready.
            if (ActiveTween!=null) ActiveTween.Kill(false);
            if (ActiveTween2!=null) ActiveTween2.Kill(false);
            if (ActiveTween3!=null) ActiveTween3.Kill(false);

            if (ReadyForUse)
            {
                ReadyForUse = false;
                PowerUpSprite.transform.DOLocalRotate(Vector3.zero, 2f, RotateMode.FastBeyond360).SetEase(Ease.OutBack);
                PowerGlow.color = new Color(PowerGlow.color.r, PowerGlow.color.g, PowerGlow.color.b, 0f);
                ItemSpriteRect.transform.DOScale(Vector3.one, 0.2f).SetEase(Ease.InBack);
            }
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // Check Cheat
        if (Main.main.MainConfig.CheatMode)
        {
            // In cheat mode, LeftShift cycles the level 1, 2, 3, 1 and refreshes the marks.
            // LeftControl sets tokens to 500, which enables use from the next Update.
            if (Input.GetKey(KeyCode.LeftShift))
            {
                PowerUpSave.Level++;
                if (PowerUpSave.Level > 3)
                {
                    PowerUpSave.Level = 1;
                }
                ControlLevelUnlock();
            }

            if (Input.GetKey(KeyCode.LeftControl))
            {
                PowerUpSave.Tokens = 500;
            }
        }
        
        // A press does nothing more until the meter is full.
        if (fillValue < 1f)
        {
            return;
        }
        
        // The whirlwind is used by pressing, not dragging. Any open unlock form is closed first.
        if (PowerUp == LevelPowerUps.Whirlwind)
        {
            if (LevelInterface.instance.formPowerUpUnlocked.gameObject.activeSelf)
            {
                LevelInterface.instance.formPowerUpUnlocked.Close();
            }

            FazFuracao();
            return;
        }
        
        ItemSpriteRect.transform.DOScale(new Vector3(1.1f, 1.1f, 1.1f), 0.3f).SetEase(Ease.OutBack);
    }

    /// <summary>
    /// The unlock form closes on any drag start, even one that goes on to be rejected.
    /// </summary>
    public void OnBeginDrag(PointerEventData eventData)
    {
        if (LevelInterface.instance.formPowerUpUnlocked.gameObject.activeSelf)
        {
            LevelInterface.instance.formPowerUpUnlocked.Close();
        }
        
        if (PowerUp == LevelPowerUps.Whirlwind)
        {
            return;
        }
        
        if (fillValue < 1f)
        {
            return;
        }
        
        
        // Marks this slot as active so Update highlights it. The icon moves to GameCanvas as last
        // sibling so it draws above the rest of the UI while dragged.
        LevelPowerUpBar.instance.ActivePowerUp = this;
        Draging = true;
        ItemSpriteRect.SetParent(GameCanvas);
        ItemSpriteRect.SetAsLastSibling();
    }

    /// <summary>
    /// Tokens are spent at once, but the shuffle itself is deferred to FixedUpdate until the board
    /// is still. The short block here is then extended by Update.
    /// </summary>
    public void FazFuracao()
    {
        PowerUpSave.Tokens = 0;
        
        FazFuracaoQuandoTiverTudoParado = true;
        
        Main.main.SetBlockedUITickCount(0.1f);
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (PowerUp == LevelPowerUps.Whirlwind)
        {
            return;
        }
        
        if (fillValue < 1f)
        {
            return;
        }
        
        // Maps the pointer to a world point on the GameCanvas plane. If the mapping fails, the
        // icon stays where it is for that event.
        if (RectTransformUtility.ScreenPointToWorldPointInRectangle(GameCanvas, eventData.position, eventData.pressEventCamera, out globalMousePos))
        {
            ItemSpriteRect.transform.position = globalMousePos;
        }

        Draging = true;
        HideHelp();
    }

    /// <summary>
    /// Draging is false when the drag was rejected at its start, because the slot is a whirlwind or
    /// not full. There is then nothing to drop.
    /// </summary>
    public void OnEndDrag(PointerEventData eventData)
    {
        if (!Draging)
        {
            return;
        }
        
        LevelPowerUpBar.instance.ActivePowerUp = null;
        Draging = false;

        // Each drag effect needs at least one target in TokensAfetados. Otherwise the icon just
        // returns and tokens are kept, so a hammer dropped with no targets costs nothing.
        switch (PowerUp)
        {
            case LevelPowerUps.Wand:
                if (LevelPowerUpBar.instance.TokensAfetados.Count > 0)
                {
                    StartCoroutine(UseWand());
                    return;
                }
                break;
            case LevelPowerUps.Torch: 
                if (LevelPowerUpBar.instance.TokensAfetados.Count > 0)
                {
                    StartCoroutine(UseTorch());
                    return;
                }
                break;
            case LevelPowerUps.Stake: 
                if (LevelPowerUpBar.instance.TokensAfetados.Count > 0)
                {
                    StartCoroutine(UseStake());
                    return;
                }
                break;
            case LevelPowerUps.Whirlwind: 
                break;
            case LevelPowerUps.Hammer: 
                if (LevelPowerUpBar.instance.TokensAfetados.Count > 0)
                {
                    StartCoroutine(UseHammer());
                    return;
                }
                break;
            case LevelPowerUps.Lightning:
                if (LevelPowerUpBar.instance.TokensAfetados.Count > 0)
                {
                    StartCoroutine(UseLightning());
                    return;
                }
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
        
        BackToStartPosition();
    }

    /// <summary>
    /// Targets are copied so later changes to the shared list do not affect this run, and each is
    /// blocked first. The bolt jumps to the last target and back, then visits targets from last to
    /// first, 0.06 s apart, leaving smoke and starting a shrink at each. All targets then get Mata,
    /// and the bolt is despawned 1 s later. Three targets take 0.1 + 3 * 0.06 + 1 = 1.28 s.
    /// </summary>
    private IEnumerator UseLightning()
    {
        PowerUpSave.Tokens = 0; 
        MasterAudio.PlaySound("sfx_lightning");

        List<Token> Fichas = new List<Token>();
        
        Fichas.AddRange(LevelPowerUpBar.instance.TokensAfetados);
        
        foreach (var ficha in Fichas)
        {
            ficha.SetBlocked("Lightning");
        }
        
        transform.DOScale(new Vector3(1.1f, 1.1f, 1.1f), 0.2f).SetLoops(4, LoopType.Yoyo).SetEase(Ease.InOutBounce);
        
        var bolt = PoolManager.Pools["BoardItems"].Spawn("Lightning",ItemSprite.transform.position.Translate(10,-20,0), Quaternion.identity);
        // Indexing the last element relies on OnEndDrag having checked that the list is not empty.
        bolt.transform.DOMove(Fichas[Fichas.Count-1].transform.position, 0.05f).SetEase(Ease.InOutSine);
        bolt.transform.DOMove(ItemSprite.transform.position.Translate(10,-20,0), 0.05f).SetEase(Ease.InOutSine).SetDelay(0.05f);

        yield return new WaitForSeconds(0.1f);

        for (int i = Fichas.Count - 1; i >= 0; i--)
        {
            var ficha = Fichas[i];
            
            bolt.transform.DOMove(ficha.transform.position, 0.05f).SetEase(Ease.InOutSine).OnComplete(() =>
            {
                PoolManager.Pools["BoardItems"].Spawn("Smoke", ficha.transform.position.Translate(10,-20,0), Quaternion.identity);
                ficha.transform.DOScale(new Vector3(0,0,1), 1.5f);
            });
            

            yield return new WaitForSeconds(0.06f);
        }
        
        BackToStartPosition();

        foreach (var ficha in Fichas)
        {
            ficha.Mata();
        }

        yield return new WaitForSeconds(1f);
        
        PoolManager.Pools["BoardItems"].Despawn(bolt.transform);
    }

    /// <summary>
    /// Only targets attached to something (AnexadoEm) are affected. Their holder's
    /// NaoPodeChecarQuebraAgora is reset to 0 before QuebraSeTiverAlgo is called.
    /// </summary>
    private IEnumerator UseHammer()
    {
        PowerUpSave.Tokens = 0;

        List<Token> Fichas = new List<Token>();
        
        Fichas.AddRange(LevelPowerUpBar.instance.TokensAfetados);

        Vector3 OldSize = Fichas[0].transform.localScale;
        
        foreach (var ficha in Fichas)
        {
            if (ficha.AnexadoEm!=null)
            {
                ficha.AnexadoEm.NaoPodeChecarQuebraAgora = 0f;
                ficha.AnexadoEm.QuebraSeTiverAlgo();
            }
        }

        BackToStartPosition();
        yield break;
    }

    /// <summary>
    /// Each target gets a blood effect and a sound, then KillImp, all in the same frame.
    /// </summary>
    private IEnumerator UseStake()
    {
        PowerUpSave.Tokens = 0;

        List<Token> Fichas = new List<Token>();

        Fichas.AddRange(LevelPowerUpBar.instance.TokensAfetados);

        foreach (var ficha in Fichas)
        {
            PoolManager.Pools["BoardItems"].Spawn("Blood", ficha.transform.position.Translate(10,20,0), Quaternion.identity);
            
            MasterAudio.PlaySound("sfx_kill_imp");
            
            ficha.KillImp();
        }

        BackToStartPosition();
        yield break;
    }
    
    /// <summary>
    /// The wand first moves 200,70 relative to its spot and wiggles while the UI is blocked for 0.7
    /// s. It then spawns one WandParticle per target from a point offset from the icon, converted
    /// to board coordinates. Each particle's Mata receives its target.
    /// </summary>
    public IEnumerator UseWand()
    {
        PowerUpSave.Tokens = 0;

        List<Token> Fichas = new List<Token>();

        Fichas.AddRange(LevelPowerUpBar.instance.TokensAfetados);

        ItemSprite.transform.DOLocalMove(new Vector3(200,70,0), 0.3f).SetRelative();
        ItemSprite.transform.DOLocalRotate(new Vector3(0,0,-10), 0.2f).SetDelay(0.3f).SetLoops(2, LoopType.Yoyo);
        
        Main.main.SetBlockedUITickCount(0.7f);
        yield return new WaitForSeconds(0.7f);

        MasterAudio.PlaySound("sfx_use_wand");
        foreach (var ficha in Fichas)
        {
            ItemSpriteRect.transform.DOLocalRotate(new Vector3(0,0,30), 0.1f).SetLoops(2, LoopType.Yoyo);
            PoolManager.Pools["BoardItems"].Spawn("WandParticle", Board.board.InterfaceToBoardPos(ItemSprite.transform.position.Translate(-40,20,0)), Quaternion.identity).GetComponent<WandParticle>().Mata(ficha);
        }

        // The block outlasts the 0.5 s wait, so input stays blocked while the particles travel
        // after the icon starts back.
        Main.main.SetBlockedUITickCount(1f);
        yield return new WaitForSeconds(0.5f);
        
        BackToStartPosition();
    }
    
    /// <summary>
    /// The flame sound plays once, however many targets there are, and the icon returns in the same
    /// frame.
    /// </summary>
    public IEnumerator UseTorch()
    {
        PowerUpSave.Tokens = 0;

        List<Token> Fichas = new List<Token>();

        Fichas.AddRange(LevelPowerUpBar.instance.TokensAfetados);

        MasterAudio.PlaySound("sfx_fireburn");
        foreach (var ficha in Fichas)
        {
            // As with the wand, one particle per target starts at the torch, converted from
            // interface to board coordinates; each one burns the web of its own target in Mata.
            PoolManager.Pools["BoardItems"].Spawn("TorchParticle", Board.board.InterfaceToBoardPos(ItemSprite.transform.position), Quaternion.identity).GetComponent<TorchParticle>().Mata(ficha);
        }

        BackToStartPosition();
        yield break;
    }
    
    /// <summary>
    /// Reparenting must come before the tween, because startPosition is an anchored position under
    /// OldCanvas. The upgrade button is moved last on arrival so it draws above the returned icon.
    /// </summary>
    private void BackToStartPosition()
    {
        ItemSpriteRect.SetParent(OldCanvas);
        ItemSpriteRect.DOAnchorPos(startPosition, 0.5f).SetEase(Ease.InOutSine).OnComplete(() =>
        {
            btUpgrade.GetComponent<RectTransform>().SetAsLastSibling();
        });
    }
    
    public void OnPointerEnter(PointerEventData eventData)
    {
        // Help shows only for a ready, non-dragged slot, and only if it is not already shown.
        if (!Draging && !LevelPowerUpBar.instance.Help.gameObject.activeSelf && ReadyForUse)
        {
            LevelPowerUpBar.instance.Help.gameObject.SetActive(true);
            LevelPowerUpBar.instance.Help.alpha = 0;
            // The tooltip goes 75 below the icon when its y is above -300, otherwise 85 above it.
            LevelPowerUpBar.instance.Help.transform.position = transform.position.y > -300 ? new Vector3(LevelPowerUpBar.instance.Help.transform.position.x, transform.position.y-75, -1f) : new Vector3(LevelPowerUpBar.instance.Help.transform.position.x, transform.position.y+85, -1f);;

            // The fade uses Help as its target so HideHelp can kill it by that target.
            DOTween.To(() => LevelPowerUpBar.instance.Help.alpha, x => LevelPowerUpBar.instance.Help.alpha = x, 0.95f, 0.3f).SetTarget(LevelPowerUpBar.instance.Help);

            switch (PowerUp)
            {
                case LevelPowerUps.Wand:
                    LevelPowerUpBar.instance.HelpDescription.text = I2.Loc.LocalizationManager.GetTermTranslation("help_wand_mouseover");
                    break;
                case LevelPowerUps.Torch:
                    LevelPowerUpBar.instance.HelpDescription.text = I2.Loc.LocalizationManager.GetTermTranslation("help_torch_mouseover");
                    break;
                case LevelPowerUps.Stake:
                    LevelPowerUpBar.instance.HelpDescription.text = I2.Loc.LocalizationManager.GetTermTranslation("help_stake_mouseover");
                    break;
                case LevelPowerUps.Whirlwind:
                    LevelPowerUpBar.instance.HelpDescription.text = I2.Loc.LocalizationManager.GetTermTranslation("help_whirlwind_mouseover");
                    break;
                case LevelPowerUps.Hammer:
                    LevelPowerUpBar.instance.HelpDescription.text = I2.Loc.LocalizationManager.GetTermTranslation("help_hammer_mouseover");
                    break;
                case LevelPowerUps.Lightning:
                    LevelPowerUpBar.instance.HelpDescription.text = I2.Loc.LocalizationManager.GetTermTranslation("help_lightning_mouseover");
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        HideHelp();
    }

    /// <summary>
    /// Any running fade is killed before hiding, so it cannot keep changing alpha on the hidden
    /// tooltip.
    /// </summary>
    private static void HideHelp()
    {
        if (LevelPowerUpBar.instance.Help.gameObject.activeSelf)
        {
            DOTween.Kill(LevelPowerUpBar.instance.Help);
            LevelPowerUpBar.instance.Help.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The unlock form is closed before the upgrade form opens for this slot.
    /// </summary>
    public void Upgrade()
    {
        if (LevelInterface.instance.formPowerUpUnlocked.gameObject.activeSelf)
        {
            LevelInterface.instance.formPowerUpUnlocked.Close();
        }

        LevelInterface.instance.formUpgradePowerUp.Show(this);
    }
}
