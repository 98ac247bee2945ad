/*
 * A flying gold or metal chip. SetDestino picks the sprite and a random drift, spin and peak
 * height. Each frame, Update accelerates the chip upward until it passes YMax, then slows it down,
 * while fading it out. After about five seconds the chip returns to the pool. Update needs sprite,
 * which only SetDestino assigns.
 */
using UnityEngine;
using DG.Tweening;
using PathologicalGames;

public class GoldTokenFound : MonoBehaviour
{
    public LevelObjective Destino;

    public Vector3 OriginalPosition;

    public float Lerp;
    private SpriteRenderer sprite;

    private float RandomPosition;
    private float Accel;

    private float YMax;
    private bool PullDown;

    private float XRot;
    private float YRot;

    public Sprite Gold;
    public Sprite Metal;

	void Start ()
    {
		
	}

    public void Awake()
    {
        
    }

    void Update ()
    {
        // The fade advances 0.2 per second, so it reaches 1 after five seconds.
        Lerp += Time.deltaTime * 0.2f;
        sprite.color = Color.Lerp(Color.white, new Color32(255, 255, 255, 0), Lerp);

        if (Lerp >= 1)
        {
            Completed();
        }

        // The sideways drift is RandomPosition × 5 units per second, so a value of 40 gives 200.
        transform.position = new Vector3(transform.position.x + (RandomPosition * Time.deltaTime * 5), transform.position.y + (Accel * Time.deltaTime), transform.position.z);
        transform.Rotate(XRot * Time.deltaTime, YRot * Time.deltaTime, 0);

        if (!PullDown)
        {
            // While PullDown is false, Accel grows by 2200 per second.
            Accel += 550 * Time.deltaTime * 4;
        }

        // After the first pass above YMax, PullDown stays true. Accel then falls by 2720 per
        // second while the chip is above YMax and holds steady below it.
        if (transform.position.y > YMax)
        {
            PullDown = true;
            Accel -= 680 * Time.deltaTime * 4;
        }
    }

    public void SetDestino (bool _metal)
    {
        OriginalPosition = gameObject.transform.position;

        sprite = gameObject.GetComponent<SpriteRenderer>();
        sprite.sprite = _metal ? Metal : this.Gold;

        gameObject.transform.localScale = Vector3.one * 100;
        
        Lerp = 0;
        
        RandomPosition = UnityEngine.Random.Range(-40, 40);
        XRot = UnityEngine.Random.Range(-150, 150);
        YRot = UnityEngine.Random.Range(-150, 150);
        PullDown = false;
        YMax = transform.position.y +UnityEngine.Random.Range(50,150);
        Accel = 0;

        // Update runs once right away, so the first step and fade apply immediately.
        Update();
    }

    void Completed ()
    {
        PoolManager.Pools["BoardItems"].Despawn(transform);
    }
}
