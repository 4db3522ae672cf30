/*
 * Shows the level map: four campaign pages of 12 levels, drawn on the children of pnMap. On page
 * n, child i is level i + 1 + n × 12, and its unlock state and stars come from the Map entries and
 * MaxLevel in PlayerPrefs. changeCampagn repaints the page for the current mMapState (sprite,
 * stars and pop-in animation) and runs on start and after each page step. A level opens the Main
 * scene only if it has a star record or is the current MaxLevel.
 */
using System.Collections;
using Game.Model;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
namespace Game.Screen
{
    public class Menu : MonoBehaviour
    {
        public Text txtStar;
        public GameObject pnMap;
        public Sprite sCampagn1;
        public Sprite sCampagn2;
        public Sprite sCampagn3;
        public Sprite sCampagn4;
        /// <summary>
        /// Page index from 0 to 3, starting on the page that holds MaxLevel.
        /// </summary>
        private int mMapState;
        /// <summary>
        /// The running pop-in animation, kept so a page change can stop it before starting another.
        /// </summary>
        private Coroutine mAniMap;

        // Use this for initialization
        void Start()
        {
            txtStar.text = PlayerPrefs.GetInt(GameConstants.star) + string.Empty;
            mMapState = (PlayerPrefs.GetInt("MaxLevel")-1) / 12;
            changeCampagn();
            Ads.showBanner();
        }

        void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                StartCoroutine(changePage("Home"));
            }
        }

        public void clickPlay(int level)
        {
            // level is the position within the page; for example, level 3 on page 1 is map 15.
            // Play starts only if that map has a star record or equals MaxLevel, so taps on locked
            // levels do nothing.
            int oldstate = PlayerPrefs.GetInt("Map" + (level + mMapState * 12));
            if (oldstate != 0 || PlayerPrefs.GetInt("MaxLevel") == (level + mMapState * 12))
            {
                Global.map = level + mMapState * 12;
                Global.mMapState = mMapState;
                StartCoroutine(changePage("Main"));
            }
        }

        // back home
        public void clickBack()
        {
            StartCoroutine(changePage("Home"));
        }

        // store
        public void clickStore()
        {
            StartCoroutine(changePage("Store"));
        }

        public void clickPre()
        {
            // Steps back one page, wrapping from 0 to 3; clickNext steps forward and wraps from 3
            // to 0.
            AudioManager.Instance.PlayClick();
            mMapState--;
            if (mMapState < 0)
            {
                mMapState = 3;
            }
            changeCampagn();
        }

        public void clickNext()
        {
            AudioManager.Instance.PlayClick();
            mMapState++;
            if (mMapState > 3)
            {
                mMapState = 0;
            }
            changeCampagn();
        }

        void changeCampagn()
        {
            // Gives every level button the page's sprite, then refreshes the stars and restarts
            // the animation. The sprite would be null if mMapState were outside 0 to 3.
            Sprite get = null;
            switch (mMapState)
            {
                case 0:
                    get = sCampagn1;
                    break;
                case 1:
                    get = sCampagn2;
                    break;
                case 2:
                    get = sCampagn3;
                    break;
                case 3:
                    get = sCampagn4;
                    break;
            }
            for (int i = 0; i < pnMap.transform.childCount; i++)
            {
                pnMap.transform.GetChild(i).GetComponent<Image>().sprite = get;
            }
            setStar();
            if (mAniMap != null)
            {
                StopCoroutine(mAniMap);
            }
            mAniMap = StartCoroutine(aniMap());
        }

        IEnumerator aniMap()
        {
            // Shrinks every button to zero, then grows them one at a time. Each grows by deltaTime
            // × 15 per frame, taking about a fifteenth of a second, then snaps to full size and
            // plays a touch sound before the next one starts.
            int i = 0;
            while (i < pnMap.transform.childCount)
            {
                pnMap.transform.GetChild(i).localScale = Vector3.zero;
                i++;
            }
            float rate = 15f;
            float ii = 0;
            Vector3 scale = Vector3.zero;
            int j = 0;
            while (j < pnMap.transform.childCount)
            {
                ii = 0;
                while (ii < 1)
                {
                    ii += Time.deltaTime * rate;
                    scale = pnMap.transform.GetChild(j).localScale;
                    scale.x = ii;
                    scale.y = ii;
                    pnMap.transform.GetChild(j).localScale = scale;
                    yield return 0;
                }
                AudioManager.Instance.PlayTouch();
                pnMap.transform.GetChild(j).localScale = Vector3.one;
                j++;
            }
        }

        // set map
        void setStar()
        {
            // A level with no record is white if it is the current MaxLevel and gray if it is
            // locked, with its three star icons hidden. A recorded level is white with all three
            // icons shown; for example, a record of 2 gives yellow, yellow, gray.
            int oldstate;
            int mindex = PlayerPrefs.GetInt("MaxLevel");
            for (int i = 0; i < pnMap.transform.childCount; i++)
            {
                Transform cr = pnMap.transform.GetChild(i);
                oldstate = PlayerPrefs.GetInt("Map" + (i + 1 + mMapState * 12));

                if (oldstate == 0)
                {
                    //current level
                    if (mindex == (i + 1 + mMapState * 12))
                    {
                        cr.GetComponent<Image>().color = Color.white;
                    }
                    else
                    {
                        cr.GetComponent<Image>().color = Color.gray;
                    }
                    //star button
                    cr.GetChild(0).gameObject.SetActive(false);
                    cr.GetChild(1).gameObject.SetActive(false);
                    cr.GetChild(2).gameObject.SetActive(false);
                }
                else
                {
                    cr.GetComponent<Image>().color = Color.white;
                    cr.GetChild(0).gameObject.SetActive(true);
                    cr.GetChild(1).gameObject.SetActive(true);
                    cr.GetChild(2).gameObject.SetActive(true);
                    // Icons past the level's stars go back to gray.
                    if (oldstate > 0)
                    {
                        cr.GetChild(0).GetComponent<Image>().color = Color.yellow;
                        cr.GetChild(1).GetComponent<Image>().color = oldstate > 1 ? Color.yellow : Color.gray;
                        cr.GetChild(2).GetComponent<Image>().color = oldstate > 2 ? Color.yellow : Color.gray;
                    }
                }
            }
        }

        IEnumerator changePage(string name)
        {
            // Plays a click, waits half a second, then loads the scene locally.
            AudioManager.Instance.PlayClick();
            yield return new WaitForSeconds(0.5f);
            SceneManager.LoadScene(name);
        }
    }
}
