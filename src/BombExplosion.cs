/*
 * On each enable, moves every child piece to the centre, pushes it in a random direction with a
 * force factor of 500 to 1000, and deactivates the object one second later.
 */
using UnityEngine;
using Game.SpriteGame;

public class BombExplosion : MonoBehaviour {

	void OnEnable () {
        Transform temp;

        for(int i= 0; i<this.transform.childCount;i++)
        {
            temp = transform.GetChild(i);
            temp.position = transform.position;
            Vector2 dir = new Vector2(Random.Range(-1f, 1f), Random.Range(-1f, 1f));
            temp.GetComponent<Rigidbody2D>().AddForce(dir*Random.Range(500f,1000f));
        }
        Invoke("remove", 1f);
	}
    void remove()
    {
        gameObject.SetActive(false);
    }	
}
