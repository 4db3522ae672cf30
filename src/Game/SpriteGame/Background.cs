/*
 * Leaves a footprint each time the player's collider exits one of these background tiles: it plays
 * the walk sound, takes a footprint from the pool, places it under the player and turns it by the
 * player's stateMove.
 */
using Game.SpriteGame;
using UnityEngine;

namespace Game.SpriteGame
{
    public class Background : MonoBehaviour {

        void OnTriggerExit2D(Collider2D col)
        {
            if (col.transform.tag.Equals("Player"))
            {
                AudioManager.Instance.PlayWalk();
                // pos first holds the print's position and is then reused for its rotation angles.
                Vector3 pos = Vector3.zero;
                GameObject foot = ObjectPoolerManager.Instance.FootPooler.GetPooledObject();
                foot.SetActive(true);
                pos = col.transform.position;
                // Drops the print 0.25 units below the player's position.
                pos.y -= 0.25f;
                foot.transform.position = pos;

                // Turns the print to match the move direction; standing still leaves it upright.
                switch (col.GetComponent<MainPlayer>().stateMove)
                {
                    // stateMove 1 gives -90 degrees, 2 gives 90 and 4 gives 180; 3 and any other
                    // value give 0.
                    case 1:
                        pos = new Vector3(0, 0, -90);
                        break;
                    case 2:
                        pos = new Vector3(0, 0, 90);
                        break;
                    case 3:
                    default:
                        pos = new Vector3(0, 0, 0);
                        break;
                    case 4:
                        pos = new Vector3(0, 0, 180);
                        break;
                }
                foot.transform.eulerAngles = pos;
            }
        }
    }
}
