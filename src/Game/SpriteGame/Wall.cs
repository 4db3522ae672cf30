/*
 * Sets the wall's sprite at Start from Global.mMapState: 1, 2 and 3 pick go2, go3 and go4, and any
 * other value keeps the sprite it already has.
 */
using UnityEngine;

namespace Game.SpriteGame
{
    public class Wall : MonoBehaviour {

        public Sprite go2, go3, go4;

        void Start()
        {
            switch (Global.mMapState)
            {
                case 1:
                    GetComponent<SpriteRenderer>().sprite = go2;
                    break;
                case 2:
                    GetComponent<SpriteRenderer>().sprite = go3;
                    break;
                case 3:
                    GetComponent<SpriteRenderer>().sprite = go4;
                    break;
            }
        }
    }
}
