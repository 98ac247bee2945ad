using DG.Tweening;
using TMPro;
using UnityEngine;

public class BoxDialogEnding : MonoBehaviour 
{
	public TextMeshProUGUI label;

    // Use this for initialization
    void Start () 
	{
		// Runs once on Start, revealing the whole text over two seconds with eased speed at both
		// ends.
		label.maxVisibleCharacters = 0; // how many characters should TextMeshPro display?
		
		DOTween.To(()=> label.maxVisibleCharacters, 
		           x=> label.maxVisibleCharacters = x, 
		           label.text.Length, // last character to display
		           2f).SetEase(Ease.InOutSine); // duration of the effect
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
}
