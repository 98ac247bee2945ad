/*
 * Out-of-moves dialog offering ten extra moves for 500 coins. Buy either spends the coins, closes
 * the dialog and adds the moves over time, or flashes a need-more-coins message.
 */
using DarkTonic;
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class formOutOfMoves : MonoBehaviour
{
    public RectTransform btBuy;
    public RectTransform Coin;
    public RectTransform NeedMoreCoins;

    void Start()
    {

    }

    void Update()
    {

    }

    public void Buy()
    {
        // Verifica se o jogador tem a quantidade de coins
        if (Main.main.player.SaveData.Coin >= 500)
        {
            // Faz a animação de uso dos coins e retirar do saldo do jogador
            CoinUse.Spawn(500, btBuy.transform.position);
            Main.main.player.SaveData.Coin -= 500;
            MasterAudio.PlaySound("sfx_use_coin");
            MasterAudio.PlaySound("sfx-coins");
            // Started on Main.main rather than this component, so the coroutine is not tied to
            // this dialog's object, which is closed on the next line.
            Main.main.StartCoroutine(Plus10Moves());
            Dialogs.CloseDialog(gameObject);
            Board.board.Statistics.BoughtExtraMoves = true;
        }
        else
        {
            // Mostra a mensagem de falta de coins
            GetComponentInChildren<Button>().interactable = false;
            // The button stays disabled for the whole message: the message grows in over 0.5 s,
            // stays until 1 s, shrinks out by 1.5 s, and only then are the coin and button
            // restored.
            Coin.transform.DOScale(new Vector3(0, 0, 1), 0.2f);
            MasterAudio.PlaySound("sfx-needmorecoins");
            NeedMoreCoins.transform.localScale = new Vector3(0, 0, 1);
            NeedMoreCoins.gameObject.SetActive(true);
            NeedMoreCoins.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack);
            NeedMoreCoins.transform.DOScale(new Vector3(0, 0, 1), 0.5f).SetDelay(1).SetEase(Ease.InBack).OnComplete(() =>
            {
                NeedMoreCoins.gameObject.SetActive(false);
                Coin.transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack);
                GetComponentInChildren<Button>().interactable = true;
            });
        }

    }

    private System.Collections.IEnumerator Plus10Moves()
    {
        // Play resumes after half a second, then the limit rises by one every 0.1 s, ten times,
        // about one second in all.
        yield return new WaitForSeconds(0.5f);
        LevelInterface.instance.Playing = true;
        for (int i = 1; i <= 10; i++)
        {
            Board.board.Info.MovementsLimit++;
            MasterAudio.PlaySound("sfx-results-number-increase");
            yield return new WaitForSeconds(0.1f);
        }
    }
}
