/*
 * Shows up to six token images for the strings in Board.board.Info.AvailableTokens. Slot n is
 * shown only when the list has at least n entries and is hidden otherwise, and entries past the
 * sixth are ignored. UpdateToken activates a slot and gives it the sprite from TokenSprites whose
 * name equals the token string. The class is not a MonoBehaviour, so Update runs only when
 * something calls it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class BoardEditorLevelTokens
{
    public Image Token1;
    public Image Token2;
    public Image Token3;
    public Image Token4;
    public Image Token5;
    public Image Token6;
    public List<Sprite> TokenSprites = new List<Sprite>();

    public void Update()
    {
        if (Board.board.Info.AvailableTokens.Count >= 1)
        {
            UpdateToken(Token1, Board.board.Info.AvailableTokens[0]);
        }
        else
        {
            Token1.gameObject.SetActive(false);
        }
         if (Board.board.Info.AvailableTokens.Count >= 2)
        {
            UpdateToken(Token2, Board.board.Info.AvailableTokens[1]);
        }
        else
        {
            Token2.gameObject.SetActive(false);
        }
        if (Board.board.Info.AvailableTokens.Count >= 3)
        {
            UpdateToken(Token3, Board.board.Info.AvailableTokens[2]);
        }
        else
        {
            Token3.gameObject.SetActive(false);
        }
        if (Board.board.Info.AvailableTokens.Count >= 4)
        {
            UpdateToken(Token4, Board.board.Info.AvailableTokens[3]);
        }
        else
        {
            Token4.gameObject.SetActive(false);
        }
        if (Board.board.Info.AvailableTokens.Count >= 5)
        {
            UpdateToken(Token5, Board.board.Info.AvailableTokens[4]);
        }
        else
        {
            Token5.gameObject.SetActive(false);
        }
        if (Board.board.Info.AvailableTokens.Count >= 6)
        {
            UpdateToken(Token6, Board.board.Info.AvailableTokens[5]);
        }
        else
        {
            Token6.gameObject.SetActive(false);
        }

    }

    /// <summary>
    /// The first sprite with a matching name wins. If no name matches, the image is still shown but
    /// keeps whatever sprite it already had.
    /// </summary>
    void UpdateToken(Image token, string _token)
    {
        token.gameObject.SetActive(true);
        foreach (Sprite sprite in TokenSprites)
        {
            if (sprite.name == _token)
            {
                token.sprite = sprite;
                break;
            }
        }
    }
}
