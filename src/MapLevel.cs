/*
 * Drives one level button on the map. At runtime Start reads the saved LevelInfo to show stars and
 * pick the sprite, and the button for the current saved level pulses and becomes the shared
 * ActiveMapLevelButton. Click rejects locked levels, moves the pulse to this button and saves its
 * level as current; clicking the already current level calls Map.instance.Play. Hovering shakes
 * any button except the active one, and in edit mode Update names the object after Level.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DarkTonic.MasterAudio;

[ExecuteInEditMode]
public class MapLevel : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    /// <summary>
    /// Shared by every button: the one whose tweens Click stops before this button takes its place.
    /// </summary>
    public static MapLevel ActiveMapLevelButton;

    [Header("Config")]
    public Sprite SpriteDisabled;
    public Sprite SpriteSelected;
    public Sprite SpriteFinished;
    public GameObject Star1;
    public GameObject Star2;
    public GameObject Star3;

    public Image LevelSprite;

    [Header("Info")]
    public int Level;

    [Header("Runtime")]
    public LevelInfo LevelInfo;
    public Tweener Shake;

    void Start ()
    {
        if (!Application.isPlaying)
            return;

        LevelInfo = Main.main.player.SaveData.LevelInfo (Level);
        Star1.gameObject.SetActive (LevelInfo.Completed);
        Star2.gameObject.SetActive (LevelInfo.Stars >= 2);
        Star3.gameObject.SetActive (LevelInfo.Stars >= 3);

        if (LevelInfo.Completed)
            LevelSprite.sprite = SpriteFinished;

        // Checked after the finished test, so the unlocked level's sprite wins.
        if (Main.main.player.SaveData.UnlockedLevel == Level)
            LevelSprite.sprite = SpriteSelected;

        if (Main.main.player.SaveData.Level == Level)
        {
            ActiveMapLevelButton = this;

            transform.DOScale (Vector3.one * 1.1f, .5f).SetLoops (-1, LoopType.Yoyo).SetEase (Ease.InOutSine);
        }
    }

    void Update ()
    {
        if (Application.isEditor && !Application.isPlaying)
            name = "MapLevel" + Level;
    }

    public void Click ()
    {
        if (Main.main.player.SaveData.UnlockedLevel < Level)
        {
            MasterAudio.PlaySound ("sfx-levellocked");
            transform.DOScale (new Vector3 (.9f, .9f, .9f), .1f).SetLoops (2, LoopType.Yoyo);
            return;
        }

        // Kill stops the previous button's pulse and shake without completing them.
        if (ActiveMapLevelButton != null)
            DOTween.Kill (ActiveMapLevelButton.transform);

        ActiveMapLevelButton = this;

        transform.DOScale (new Vector3 (.9f, .9f, .9f), .1f).SetLoops (2, LoopType.Yoyo).OnComplete (() =>
        {
            transform.DOScale (Vector3.one * 1.1f, .5f).SetLoops (-1, LoopType.Yoyo).SetEase (Ease.InOutSine);

        });
        MasterAudio.PlaySound ("sfx-levelselect");
        Map.instance.labelLevel.transform.localScale = Vector3.one;
        Map.instance.labelLevel.transform.DOScale (Vector3.one, .5f).SetEase (Ease.OutBounce);
        // Compared before Level is saved below, so only a second click on the current level calls
        // Play.
        if (Main.main.player.SaveData.Level == Level)
        {
            Map.instance.Play ();
        }

        Main.main.player.SaveData.Level = Level;
    }

    public void OnPointerEnter (PointerEventData eventData)
    {
        // The tween is kept in Shake so OnPointerExit can stop it.
        if (ActiveMapLevelButton != this)
            Shake = transform.DOShakePosition (.5f, 2, 30, 90).SetLoops (-1, LoopType.Yoyo);
    }

    public void OnPointerExit (PointerEventData eventData)
    {
        // The shake loops endlessly, which Kill (true) cannot complete, so it is rewound to where it
        // started; the active button and one never entered have no shake.
        if (Shake == null)
            return;
        Shake.Rewind ();
        Shake.Kill ();
        Shake = null;
    }
}
