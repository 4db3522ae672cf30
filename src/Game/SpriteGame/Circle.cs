/*
 * Spins the object 2 degrees clockwise per frame. disable deactivates it after the given delay,
 * and calling disable again cancels the pending deactivation and restarts the timer.
 */
using UnityEngine;

namespace Game.SpriteGame
{
    public class Circle : MonoBehaviour
    {

        // Update is called once per frame
        void Update()
        {
            Vector3 euler = transform.eulerAngles;
            euler.z -= 2;
            transform.eulerAngles=euler;
        }

        public void disable(float time)
        {
            CancelInvoke();
            Invoke("InvokeDisable", time);
           
        }
        void InvokeDisable()
        {
            this.gameObject.SetActive(false);
        }
      
    }
}
