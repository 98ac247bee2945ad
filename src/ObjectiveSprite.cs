/*
 * A sprite tied to a level objective. SetDestino sets the tk2d sprite and the target, then pops
 * the sprite to 1.1 scale, shrinks it and spins it two turns. Update fades it over 1.25 s, and
 * Completed then raises the objective's completed count and despawns it. The count rises when the
 * fade ends, not when the tweens do.
 */
using UnityEngine;
using DG.Tweening;
using PathologicalGames;

public class ObjectiveSprite : MonoBehaviour
{
    public LevelObjective Destino;

    public Vector3 OriginalPosition;

    public float Lerp;
    private tk2dSprite sprite;

	void Start ()
    {
		
	}

    public void Awake()
    {
        
    }

    void Update ()
    {

        // The fade advances 0.8 per second, so it reaches 1 after 1.25 s.
        Lerp += Time.deltaTime * 0.8f;
        sprite.color = Color.Lerp (Color.white, new Color32 (255, 255, 255, 0), Lerp);

        if (Lerp >= 1)
        {
            Completed();
        }
    }

    public void SetDestino (LevelObjective destino, string _sprite)
    {
        OriginalPosition = gameObject.transform.position;

        sprite = gameObject.GetComponent<tk2dSprite>();
        sprite.SetSprite(_sprite);

        Destino = destino;


        gameObject.transform.localScale = Vector3.one;
        
        Lerp = 0;

        transform.DOScale(new Vector3(1.1f, 1.1f, 1.1f), 0.4f).SetEase(Ease.InOutBack);
        transform.DOScale(new Vector3(0, 0, 1), 0.3f).SetDelay(0.4f);
        transform.DOLocalRotate(new Vector3(0, 0, 720), 0.3f, RotateMode.FastBeyond360).SetDelay(0.4f).SetRelative();
    }

    void Completed ()
    {
        // Completed adds one to QtdeCompleted before the despawn.
        Destino.Objective.QtdeCompleted ++;
        PoolManager.Pools["BoardItems"].Despawn (transform);
    }
}
