/*
 * Enemy death effect: intDeath sets the sprite to opaque white, waits one second, then fades its
 * alpha from 1 to 0 over five seconds and deactivates the object.
 */
using UnityEngine;
using System.Collections;

public class Death : MonoBehaviour {

	public void intDeath () {
        this.transform.GetComponent<SpriteRenderer>().color = Color.white;
        Invoke("death", 1f);
	}
    void death()
    {
        StartCoroutine(fly(5f));
    }
    IEnumerator fly(float time)
    {

        float i = 1f;
        // With time 5 the rate is 0.2 per second, so alpha reaches 0 after 5 seconds of frame
        // time.
        float rate = 1 / time;

        while (i > 0)
        {
            i -= Time.deltaTime * rate;
            Color color = this.transform.GetComponent<SpriteRenderer>().color;
            color.a = i;
            this.transform.GetComponent<SpriteRenderer>().color = color;

            yield return 0;
        }
        this.gameObject.SetActive(false);
    }
    
}
