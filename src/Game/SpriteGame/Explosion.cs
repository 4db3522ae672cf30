/*
 * Pooled explosion that styles itself on each enable and deactivates one second later. mIsBlack
 * must be set before SetActive(true): true draws it black at sorting order 0, false draws it white
 * at order 1. When an Animator is present its state is reset to 0.
 */
using UnityEngine;

namespace Game.SpriteGame
{
    public class Explosion : MonoBehaviour
    {

        public bool mIsBlack;
        void OnEnable()
        {

            if (GetComponent<Animator>() != null)
            {
                GetComponent<Animator>().SetInteger("State", 0);
            }
            if (mIsBlack)
            {
                GetComponent<SpriteRenderer>().color = Color.black;
                GetComponent<SpriteRenderer>().sortingOrder=0;
            }
            else
            {
                GetComponent<SpriteRenderer>().color = Color.white;
                GetComponent<SpriteRenderer>().sortingOrder=1;
            }
            Invoke("disable", 1f);
        }

        void disable()
        {
            this.gameObject.SetActive(false);
        }

    }
}
