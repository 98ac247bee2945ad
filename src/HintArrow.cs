/*
 * Shows one hint arrow at a given position, turned toward one of four directions and bobbing along
 * that axis, fading it in and then out before it deactivates itself. Show resets the position,
 * rotation, fade clock and tween. Update drives the fade from that clock, and the static instance
 * exposes whichever arrow last ran Awake.
 */
using DG.Tweening;
using UnityEngine;

public class HintArrow : MonoBehaviour
{

    public tk2dSprite Arrow;

    public HintArrowDirection Direction;
    public float TickCount;
    public static HintArrow instance;

    void Awake()
    {
        instance = this;
    }

    // Update is called once per frame
    void Update()
    {

        // Alpha rises by deltaTime each frame while TickCount is under 5, so it reaches 1 after
        // about one second, and falls back the same way from 5 s on.
        Arrow.color = TickCount < 5 ? new Color(1, 1, 1, Mathf.Clamp(Arrow.color.a + Time.deltaTime, 0, 1)) : new Color(1, 1, 1, Mathf.Clamp(Arrow.color.a - Time.deltaTime, 0, 1));
        if (TickCount > 5)
        {
            // An exact zero test works here because the clamp pins alpha to 0 once it would go
            // negative.
            if (Arrow.color.a == 0)
            {
                gameObject.SetActive(false);
                DOTween.Kill(transform);
            }

        }

        TickCount += Time.deltaTime;

    }

    public void Show(HintArrowDirection _dir, Vector3 _position)
    {
        Direction = _dir;
        gameObject.transform.position = _position;
        gameObject.SetActive(true);
        Arrow.color = new Color(1, 1, 1, 0);
        TickCount = 0;
        // Killing this transform's tweens first stops a bob from an earlier Show stacking with the
        // new one.
        DOTween.Kill(transform);

        switch (_dir)
        {
            case HintArrowDirection.Left:
                {
                    gameObject.transform.localEulerAngles = new Vector3(0, 0, 180);
                    // Relative yoyo moves 50 units out and back, 10 loops of 1 s each, so the bob
                    // lasts about 10 s, past the fade-out.
                    transform.DOLocalMoveX(-50, 1).SetRelative().SetLoops(10, LoopType.Yoyo).SetEase(Ease.InOutSine);
                }
                break;
            case HintArrowDirection.Right:
                {
                    gameObject.transform.localEulerAngles = new Vector3(0, 0, 0);
                    transform.DOLocalMoveX(50, 1).SetRelative().SetLoops(10, LoopType.Yoyo).SetEase(Ease.InOutSine);
                }
                break;
            case HintArrowDirection.Up:
                {
                    gameObject.transform.localEulerAngles = new Vector3(0, 0, 90);
                    transform.DOLocalMoveY(50, 1).SetRelative().SetLoops(10, LoopType.Yoyo).SetEase(Ease.InOutSine);

                }
                break;
            case HintArrowDirection.Down:
                {
                    transform.DOLocalMoveY(-50, 1).SetRelative().SetLoops(10, LoopType.Yoyo).SetEase(Ease.InOutSine);
                    gameObject.transform.localEulerAngles = new Vector3(0, 0, 270);
                }
                break;
        }

    }

    /// <summary>
    /// Hide skips the fade and stops the bob at once.
    /// </summary>
    public void Hide()
    {
        DOTween.Kill(transform);
        gameObject.SetActive(false);
    }


}
