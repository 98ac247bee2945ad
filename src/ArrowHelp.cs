using DG.Tweening;
using UnityEngine;

public class ArrowHelp : MonoBehaviour
{
    [Header("Editor")]
    public Vector2 Offset;

    public Tweener Arrow;

    // Built on each enable, as OnDisable kills it.
    private void OnEnable()
    {
        // Moves by Offset from the current anchored position and back, forever, one second each
        // way.
        Arrow = GetComponent<RectTransform>().DOAnchorPos(Offset, 1f)
            .SetRelative()
            .SetLoops(-1, LoopType.Yoyo)
            .SetEase(Ease.InOutSine);
    }

    public void OnDisable()
    {
        // Kills the yoyo tween so it does not keep driving a disabled transform; OnEnable builds it
        // again from where the arrow is then put.
        DOTween.Kill(Arrow);
    }

    // Update is called once per frame
    private void Update()
    {
    }
}
