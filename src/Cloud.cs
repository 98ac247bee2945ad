/*
 * Moves the object along its local x axis at Speed units per second, and snaps it back to world x
 * LeftX, keeping y and z, whenever its world x passes RightX.
 */
using UnityEngine;

public class Cloud : MonoBehaviour {

    public tk2dSprite sprite;


    public int LeftX;
    public int RightX;

    public float Speed = 100;

	// Use this for initialization
	void Start () {
        sprite = gameObject.GetComponent<tk2dSprite>();
	}
	
	// Update is called once per frame
	void Update () {

        transform.Translate(new Vector3(Speed*Time.deltaTime, 0, 0));
        if (transform.position.x > RightX)
        {
            transform.position = new Vector3(LeftX, transform.position.y, transform.position.z);
        }
	}
}
