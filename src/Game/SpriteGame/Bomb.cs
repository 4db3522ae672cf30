/*
 * Explodes a bomb once, either when its two-second timer ends or when disable is called sooner,
 * laying a centre flame and four lines of pooled flames, then a pooled explosion effect and sound.
 * Offline the explosion runs locally; online, disable sends it by RPC to all clients, and each one
 * reads the same range from the bomb's instantiation data. The isExplode flag makes a late timer,
 * a second disable or a repeated RPC do nothing.
 */
using UnityEngine;

namespace Game.SpriteGame
{
    /// <summary>
    /// Explodes two seconds after autoDisable, or at once when a flame reaches it, laying a cross of
    /// flames up to its range.
    /// </summary>
    public class Bomb : MonoBehaviour
    {
        private bool mIsBlack;
        private bool isExplode;
        private Transform mBricks;

        void Awake()
        {
            // Bombs are grouped under a "Bombs" object only when the scene has one.
            if (GameObject.Find("Bombs") != null)
            {
                transform.parent = GameObject.Find("Bombs").transform;
            }
        }

        public void autoDisable(bool isBlack)
        {
            mIsBlack = isBlack;
            // The call is made by name, so renaming disable silently breaks the timer.
            Invoke("disable", 2f);
        }

        public void disable()
        {
            if (isExplode)
            {
                return;
            }
            // Online the owner's explosion reaches every client, as Brick.disable does.
            if (Global.mIsOffLine)
            {
                explode(mIsBlack);
            }
            else
            {
                GetComponent<PhotonView>().RPC("explode", PhotonTargets.All, mIsBlack);
            }
        }

        [PunRPC]
        void explode(bool isBlack)
        {
            if (isExplode)
            {
                return;
            }
            isExplode = true;
            // Stops the pending timed disable when the bomb goes off early.
            CancelInvoke();
            // initLine checks brick positions against this, so it must be set before the lines are
            // laid.
            mBricks = GameObject.Find("Bricks").transform;
            bool isMine = Global.mIsOffLine || GetComponent<PhotonView>().isMine;
            // Online the range travels with the bomb as its first instantiation value.
            int range = Global.rangeFlame;
            if (!Global.mIsOffLine)
            {
                // The first instantiation value is cast to int, so it must hold one. A range of 2
                // gives at most nine flames: the centre plus two each way.
                range = (int)GetComponent<PhotonView>().instantiationData[0];
            }

            Vector3 pos = transform.position;
            initFlame(pos, isMine, isBlack);
            initLine(pos, Vector3.right, range, isMine, isBlack);
            initLine(pos, Vector3.left, range, isMine, isBlack);
            initLine(pos, Vector3.up, range, isMine, isBlack);
            initLine(pos, Vector3.down, range, isMine, isBlack);

            GameObject go = ObjectPoolerManager.Instance.BombExplosionPooler.GetPooledObject();
            go.transform.position = pos;
            go.SetActive(true);
            AudioManager.Instance.PlayExplosion();

            // Only the player's own bombs count against his limit.
            if (isMine && !isBlack)
            {
                // Frees one of the owner's bomb slots; black bombs never took one.
                Global.bombCurrent--;
            }
            if (Global.mIsOffLine)
            {
                Destroy(gameObject);
            }
            else if (isMine)
            {
                // Only the owner removes the networked object; other clients just hide their copy.
                PhotonNetwork.Destroy(gameObject);
            }
            else
            {
                gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Walls and trees stop the line before their cell; a brick takes the last flame.
        /// </summary>
        void initLine(Vector3 pos, Vector3 dir, int range, bool isMine, bool isBlack)
        {
            // With range 3 and a wall two cells right, only the cell one to the right gets a
            // flame. A brick one cell away gets a flame and ends the line.
            for (int i = 1; i <= range; i++)
            {
                Vector3 p = pos + dir * i;
                if (ValriroUtil.isHasPos(ObjectPoolerManager.Instance.WallPooler.PooledObjects, p)
                    || ValriroUtil.isHasPos(ObjectPoolerManager.Instance.TreePooler.PooledObjects, p))
                {
                    break;
                }
                initFlame(p, isMine, isBlack);
                if (ValriroUtil.isHasPos(mBricks.GetComponentsInChildren<Transform>(), p))
                {
                    break;
                }
            }
        }

        void initFlame(Vector3 pos, bool isMine, bool isBlack)
        {
            GameObject flame = ObjectPoolerManager.Instance.ExplosionPooler.GetPooledObject();
            flame.transform.position = pos;
            flame.GetComponent<Explosion>().mIsBlack = isBlack;
            flame.GetComponent<Flame>().setBomb(isMine, isBlack);
            flame.SetActive(true);
        }
    }
}
