/*
 * Each time the object is enabled, reveals the label's text one character at a time over half a
 * second.
 */
using UnityEngine;
using DG.Tweening;
using TMPro;

public class IngredientNameEffect : MonoBehaviour {
    
    public TextMeshProUGUI label;

    void Start()
    {

    }

    void OnEnable()
    {
        label.maxVisibleCharacters = 0;
        DOTween.To(() => { return label.maxVisibleCharacters; }, x => label.maxVisibleCharacters = x, label.text.Length, 0.5f).SetEase(Ease.InOutSine);
    }

    // Update is called once per frame
    void Update () {
	
	}
}
