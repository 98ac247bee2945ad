/*
 * Pooled sprite that, on each spawn, resets to white and unit scale, picks a random sideways speed
 * and upward speed, and pulses its scale. After 0.5 s it drifts, speeds up vertically by AccelY
 * per second, fades, and despawns itself to the BoardItems pool at zero alpha.
 */
using DG.Tweening;
using UnityEngine;
using PathologicalGames;

public class FallSprite : MonoBehaviour {

    public float SpeedX;

    public float SpeedY;

    public float AccelY = 1f;

    public float TickTime;

    public tk2dSprite sprite;

    void Awake()
    {
        sprite = gameObject.GetComponent<tk2dSprite>();
    }

    void OnSpawned()
    {
        sprite.color = Color.white;

        gameObject.transform.localScale = Vector3.one;
        SpeedX = Random.Range(-150, 150);
        SpeedY = Random.Range(220f, 330f);

        transform.DOScale(new Vector3(0.7f, 0.7f, 0.7f), 0.3f).SetEase(Ease.InSine);
        transform.DOScale(new Vector3(1.1f, 1.1f, 1.1f), 0.5f).SetEase(Ease.OutSine).SetDelay(0.3f);
        TickTime = 0;
    }

    void Update()
    {
        TickTime += Time.deltaTime;

        if (TickTime > 0.5f)
        {
            SpeedY += AccelY * Time.deltaTime;

            transform.Translate(SpeedX * Time.deltaTime, SpeedY * Time.deltaTime, 0);
            // Alpha drops by deltaTime/(6a), so the fade speeds up as it goes: 1/6 per second at
            // alpha 1, 1/3 at 0.5. The clamp keeps alpha from rising or going below zero.
            sprite.color = new Color(1, 1, 1, Mathf.Clamp(sprite.color.a - (Time.deltaTime / (6 * sprite.color.a)), 0, sprite.color.a));

            if (sprite.color.a <= 0)
            {
                PoolManager.Pools["BoardItems"].Despawn(transform);
            }
        }

    }
}
