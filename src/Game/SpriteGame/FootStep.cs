/*
 * Pooled footprint that deactivates itself three seconds after each enable.
 */
using UnityEngine;

namespace Game.SpriteGame
{
    public class FootStep : MonoBehaviour {

	void OnEnable ()
    {
        Invoke("disable", 3);
	}

    void disable()
    {
        CancelInvoke();
        this.gameObject.SetActive(false);
        
    }
	
	
	}
}
