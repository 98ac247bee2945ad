/*
 * While enabled, moves every board token whose type is PowerUp01 or later, with all its
 * descendants, onto the UIGlobal layer. It moves them back to the Board layer when disabled. It
 * also places its own panel at y 220 or -220, based on Y.
 */
using UnityEngine;

public class HelpBonusPowerUp : MonoBehaviour {

    public float Y;
    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnEnable()
    {
        foreach (Token t in Board.board.TokenList)
        {
            // This relies on the enum order: PowerUp01 and every value after it count as special
            // pieces.
            if (t.Info.TipoToken >= TipoToken.PowerUp01)
            {
                t.gameObject.layer = LayerMask.NameToLayer("UIGlobal");
               
                foreach (Transform child in t.transform.GetComponentsInChildren<Transform>())
                {
                    child.gameObject.layer = LayerMask.NameToLayer("UIGlobal");
                    // The token's own transform is visited too. Y ends up as the local y of the
                    // last transform visited, and keeps its old value when no token matches.
                    Y = child.localPosition.y;
                }
            }
        }

        GetComponent<RectTransform>().anchoredPosition = Y < 500 ? new Vector2(27.0f, 220.0f)  : new Vector2(27.0f, -220.0f);
    }
    void OnDisable()
    {
        foreach (Token t in Board.board.TokenList)
        {
            if (t.Info.TipoToken >= TipoToken.PowerUp01)
            {
                t.gameObject.layer = LayerMask.NameToLayer("Board");
                foreach (Transform child in t.transform.GetComponentsInChildren<Transform>())
                {
                    child.gameObject.layer = LayerMask.NameToLayer("Board");
                }
            }
        }
    }
}
