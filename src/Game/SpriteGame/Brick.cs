/*
 * Breakable brick tile. Awake moves it under the "Bricks" object when one exists, and Start picks
 * its sprite from the map state. disable, called when a flame hits it, first shows a pooled
 * upgrade of type UpgradeState when that is above 0. Offline it then destroys the brick. Online it
 * sends masterDisable to all clients; the master client destroys the networked brick and may spawn
 * a networked upgrade, while other clients only deactivate their copy.
 */
using UnityEngine;
using Game.SpriteGame;

namespace Game.SpriteGame
{
    public class Brick : MonoBehaviour
    {
        public int UpgradeState;
        public Sprite go2, go3, go4;

        private void Awake()
        {
            if (GameObject.Find("Bricks") != null)
            {
                transform.parent = GameObject.Find("Bricks").transform;
            }
        }

        private void Start()
        {
            // Map states 1 to 3 choose go2 to go4; any other value keeps the prefab's sprite.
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

        public void disable()
        {

            if(UpgradeState>0)
            {
                GameObject go = ObjectPoolerManager.Instance.UpgradePooler.GetPooledObject();
                go.transform.position = transform.position;
                go.SetActive(true);
                // The state is set only when the Animator is active and enabled; otherwise the
                // upgrade keeps whatever state its Animator already has.
                if (go.GetComponent<Animator>().isActiveAndEnabled)
                {
                    go.GetComponent<Animator>().SetInteger("State", UpgradeState);
                }
                
            }	
            if (Global.mIsOffLine)
            {
                Destroy(this.gameObject);
            }
            else
            {
                this.GetComponent<PhotonView>().RPC("masterDisable", PhotonTargets.All);
            }
        }
        [PunRPC]
        void masterDisable()
        {
            if (PhotonNetwork.isMasterClient)
            {
                PhotonNetwork.Destroy(this.gameObject);
                // Random.Range with ints excludes the upper bound, so 0..3 gives a one-in-four
                // chance, and Range(1, 4) picks type 1, 2 or 3.
                if (Random.Range(0, 4) == 1)
                {
                    GameObject go = ObjectPoolerManager.Instance.UpgradePooler.GetPooledNetWorkObject(false, "Upgrade");
                    go.transform.position = transform.position;
                    if (go.GetComponent<Animator>().isActiveAndEnabled)
                    {
                        go.GetComponent<Animator>().SetInteger("State", Random.Range(1, 4));
                    }
                }
            }
            else
            {
                this.gameObject.SetActive(false);
            }
        }


    }

}
