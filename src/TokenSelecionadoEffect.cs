/*
 * Pulses the sprite's scale between 1.0 and 1.1 at one unit per second, so each half-cycle takes
 * 0.1 s. Aumenta tells whether the scale is currently growing.
 */
using UnityEngine;

public class TokenSelecionadoEffect:MonoBehaviour {

    bool Aumenta;

    float scale;
    tk2dSprite sprite;

	// Use this for initialization
	void Start () {
        sprite = gameObject.GetComponent<tk2dSprite>();
        // Aumenta starts false, so the scale first shrinks from this starting value down to 1.0
        // before the pulse begins.
        scale = sprite.scale.x;

	}
	
	// Update is called once per frame
	void Update () {

        if (Aumenta)
        {
            scale += Time.deltaTime;
            if (scale > 1.1f)
            {
                scale = 1.1f;
                Aumenta = false;
            }
            sprite.scale = new Vector3(scale, scale, scale);
        }
        else
        {
            scale -= Time.deltaTime;
            if (scale < 1.0f)
            {
                scale = 1.0f;
                Aumenta = true;
            }
            sprite.scale = new Vector3(scale, scale, scale);
        }

       
	}
}
