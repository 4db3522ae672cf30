/*
 * Builds an offline match: it turns off the network manager, has ImportMap load the offline map,
 * and then assigns upgrades to randomly chosen bricks. initBonus reads the brick pool as it stands
 * after initOffLine, so that order must be kept.
 */
using UnityEngine;
using Game.SpriteGame;
using System.Collections.Generic;

namespace Game.Controller
{
    public class InitMap : MonoBehaviour
    {
        // Use this for initialization
        void Start()
        {
            intMap();
        }

        void intMap()
        {
            if (Global.mIsOffLine)
            {
                GetComponent<NetworkManager>().enabled = false;
                GetComponent<ImportMap>().initOffLine();
                initBonus();
            }
        }

        void initBonus()
        {
            // Gives UpgradeState[j] to the j-th chosen brick in ascending index order. Bricks that
            // are not chosen keep their existing UpgradeState.
            List<int> ints = GetRandoms(Global.UpgradeState.Length);

            for (int i = 0; i < ObjectPoolerManager.Instance.BrickPooler.PooledObjects.Count; i++)
            {
                for (int j = 0; j < ints.Count; j++)
                {
                    if (ints[j] == i)
                    {
                        ObjectPoolerManager.Instance.BrickPooler.PooledObjects[i].GetComponent<Brick>().UpgradeState = Global.UpgradeState[j];
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Selection sampling: walks indices from 0 and takes index n with chance num/randMax, the
        /// picks still needed over the indices left, so the chosen indices are distinct and
        /// ascending. With 5 bricks and a count of 2, index 0 is taken when Random.Range(0, 5)
        /// returns 0 or 1. Once num equals randMax, every remaining index is taken; a count of 0
        /// returns an empty list.
        /// </summary>
        private List<int> GetRandoms(int count)
        {
            int max = ObjectPoolerManager.Instance.BrickPooler.PooledObjects.Count;
            if (count > max)
            {
                count = max;
            }
            int num = count;
            int randMax = max;

            int n = 0;
            List<int> result = new List<int>();

            while (num > 0)
            {
                if (Random.Range(0, randMax) < num)
                {
                    result.Add(n);
                    num--;
                }
                n++;
                randMax--;
            }
            return result;
        }
    }

}
