/*
 * Shows a number that eases toward the latest value given to SetValue. A DOTween tween moves
 * CurrentValue over AnimTime seconds, and the label prints that value rounded on every fixed step.
 */
using UnityEngine;
using DG.Tweening;

using TMPro;

public class AnimatedValue : MonoBehaviour {

	public TextMeshProUGUI label;
	public float AnimTime = 1;
	public Ease Easing = Ease.OutSine;

	[Header("Runtime")]
	public float Value;
	public float CurrentValue;

    public Tweener AnimationTweener;

    public bool Started;

	// Use this for initialization
	void Start () {
		
	}

    void FixedUpdate() {
        label.text = Mathf.RoundToInt(CurrentValue).ToString();
    }
	
	public void SetValue(float _Value) {

		// On the first call the animation starts from whatever Value already held, such as an
		// inspector value, rather than from zero.
		if (!Started) {
			CurrentValue = Value;
			Started = true;
		}

		if ( Value != _Value ) {
		    Value = _Value;

            AnimationTweener.Kill();

            // If the tween had already reached the new target, no new tween is made and the number
            // stays where it is.
            if ( CurrentValue != Value ) {
                AnimationTweener = DOTween.To( () => CurrentValue, x => CurrentValue = x, Value, AnimTime ).SetEase( Easing );
            }
		}

		label.text = Mathf.RoundToInt(CurrentValue).ToString();
	}
}
