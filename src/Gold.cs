/*
 * Pooled gold effect. Animate shows a "+Value" label that rises 100 units over 3 s, pops in, and
 * shrinks out from 2.5 s. Update despawns the object once 3 s have passed and no particles remain.
 * OnSpawned resets the label and the timer for reuse.
 */
using UnityEngine;
using DG.Tweening;
using PathologicalGames;
using TMPro;

public class Gold : MonoBehaviour
{
    public TextMeshPro Score;
	public float TickTime;

	void Start ()
    {
		
	}

    public void OnSpawned()
    {
        Score.transform.localPosition = Vector3.zero;
		TickTime = 0;
    }

    public void Animate(int Value)
    {
        Score.text = "+" + Value;
        Score.transform.localScale = new Vector3(0, 0, 1);

        Score.transform.DOLocalMoveY(100, 3);

        Score.transform.DOScale(Vector3.one, 0.5f).SetDelay(0.1f).SetEase(Ease.OutBack);
        Score.transform.DOScale(new Vector3(0, 0, 1), 0.5f).SetDelay(2.5f).SetEase(Ease.InBack);
    }

    void Update ()
    {
		TickTime += Time.deltaTime;
		// Both conditions must hold, so neither the label nor the particles are cut short.
		if (GetComponent<ParticleSystem>().particleCount <= 0 && TickTime >= 3)
		{
			PoolManager.Pools["BoardItems"].Despawn(transform);
		}
    }
}
