/*
 * Starts and runs a match. Start resets the shared Global values and the camera, fills the
 * counters, starts background music and the countdown, lays the background tiles, and arms the
 * online win check five seconds later. Each frame, Update lets the player drag the camera while
 * statePlayer is 1 or 10, and online it checks whether at most one player is left. The countdown
 * coroutine lowers Global.time once a second and ends the match for the player when it reaches
 * zero.
 */
using UnityEngine.UI;
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Game.Controller
{
    public class Init : MonoBehaviour
    {
        public Text txtTime;
        public Text txtEnemy;
        public Text txtStar;
        public AudioSource bgSound;

        public static Init Instance { get; set; }

        Vector2 mPreMouse;
        public Transform mPlayers;
        /// <summary>
        /// Stays false until setCheckWin runs through Invoke five seconds after Start, so Update's
        /// online result check is held back until then.
        /// </summary>
        bool isCheckwin;

        void Awake()
        {
            Instance = this;
        }

        void setCheckWin()
        {
            isCheckwin = true;
        }

        void Start()
        {
       
            // FirstInit runs before startCountDown because it loads Global.time from
            // Global.totalTime.
            FirstInit();
            isCheckwin = false;

            String totalEnemyStr = Global.totalEnemy + string.Empty;
            String curEnemyStr = Global.curEnemy + string.Empty;
            // Counts below 10 get a leading zero, so 7 out of 12 reads 07/12.
            if(Global.totalEnemy < 10)
            {
                totalEnemyStr = "0" + Global.totalEnemy;
            }
            if(Global.curEnemy < 10)
            {
                curEnemyStr = "0" + Global.curEnemy;
            }

            txtEnemy.text = curEnemyStr + "/" + totalEnemyStr;

            txtStar.text = PlayerPrefs.GetInt(GameConstants.star) + string.Empty;
            // GetInt returns 0 for an unsaved key, so music plays unless MusicMusic was stored as
            // a nonzero value.
            if (PlayerPrefs.GetInt("MusicMusic") == 0)
            {
                bgSound.Play();
            }

            startCountDown();
            initBG();
            // Invoke finds setCheckWin by its name string, so renaming the method stops the check
            // from ever being armed.
            Invoke("setCheckWin", 5);
        }



        void initBG()
        {
            // Tile counts include both bound tiles: BottomBG.x 0 and TopBG.x 14 give 15 columns.
            // The float difference is truncated before 1 is added.
            int x = (int)(Global.TopBG.x - Global.BottomBG.x) + 1;
            int y = (int)(Global.TopBG.y - Global.BottomBG.y) + 1;

            // Fills the grid column by column from the top-left corner. It moves down one unit per
            // tile and resets y at each new column.
            Vector2 pos = new Vector2(Global.BottomBG.x, Global.TopBG.y);

            for (int i = 0; i < x; i++)
            {
                for (int j = 0; j < y; j++)
                {
                    GameObject go = ObjectPoolerManager.Instance.BGPooler.GetPooledObject();
                    go.SetActive(true);
                    go.transform.position = pos;
                    pos.y -= 1;
                }
                pos.x += 1;
                pos.y = Global.TopBG.y;
            }
        }


        void FirstInit()
        {
            Global.camY = Camera.main.orthographicSize;
            // camY is half the view height (the orthographic size), and camX is half the view
            // width.
            Global.camX = Global.camY * Camera.main.aspect;

            Application.targetFrameRate = 60;

            Global.rangeFlame = 1;
            Global.bombLimit = 2;

            Global.playerSpeed = 2.5f;
            Global.bombCurrent = 0;

            Global.time = Global.totalTime;
            Global.curDeath = 0;
            Global.curKill = 0;


            Vector3 camPos = Camera.main.transform.position;
            // Places the camera so its left edge lies at BottomBG.x - 0.5, the left edge of the
            // leftmost one-unit tile.
            camPos.x = Global.BottomBG.x + (Global.camX - .5f);
            Camera.main.transform.position = camPos;

            Global.statePlayer = 0;

            // Map states other than 1 to 3 keep the camera's current background colour.
            switch (Global.mMapState)
            {
                case 1:
                    Camera.main.backgroundColor = new Color(0.82f, 0.95f, 0.96f);
                    break;
                case 2:
                    Camera.main.backgroundColor = new Color(0.96f, 0.82f, 0.96f);
                    break;
                case 3:
                    Camera.main.backgroundColor = new Color(0.8f, 0.8f, 0.8f);
                    break;
            }
        }

        public void startCountDown()
        {
            StartCoroutine(countDown());
        }

        IEnumerator countDown()
        {
            // Decrements before displaying, so a total of 125 shows 02:04 at once. The last label,
            // 00:00, stays for one second before the loop exits.
            while (Global.time > 0)
            {
                Global.time--;

                float minutes = Mathf.Floor((int)Global.time / 60);
                float seconds = Mathf.RoundToInt((int)Global.time % 60);



                String minuteStr = minutes + string.Empty;
                String secondStr = seconds + string.Empty;
                if (minutes < 10)
                {
                    minuteStr = "0" + minutes;
                }
                if (seconds < 10)
                {
                    secondStr = "0" + Mathf.RoundToInt(seconds);
                }
                txtTime.text = minuteStr + ":" + secondStr;

                yield return new WaitForSeconds(1);
            }

            // Reached only when time runs out, and acts only while the match is still played.
            // Offline, the first player is killed directly; online, the lose dialog is shown.
            if (Global.time <= 0 && (Global.mIsOffLine ? Global.statePlayer == 0 : Global.statePlayer != 100))
            {
                Global.statePlayer = 1;
                if (Global.mIsOffLine)
                {
                    GameObject go = ObjectPoolerManager.Instance.DeathPooler.GetPooledObject();
                    go.SetActive(true);
                    go.GetComponent<Death>().intDeath();
                    GameObject player = GameObject.Find("Players").transform.GetChild(0).gameObject;
                    go.transform.position = player.transform.position;
                    Destroy(player);
                }
                else
                {
                    GetComponent<MenuInGame>().showDialog(1);
                }

            }
        }

        void Update()
        {
            if (Global.statePlayer == 10 || Global.statePlayer == 1)
            {
                moveCamera();
            }

            // Runs online only, after the five-second delay, once one or no player object remains
            // and statePlayer is not 100.
            if (!Global.mIsOffLine && isCheckwin && mPlayers.childCount <= 1 && Global.statePlayer != 100)
            {
                checkResult(mPlayers);
            }
        }

        void moveCamera()
        {
            if (Input.GetMouseButtonDown(0))
            {
                mPreMouse = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            }
            else if (Input.GetMouseButton(0))
            {
                Vector2 mPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                float changeX = mPos.x - mPreMouse.x; // right : > 0, left : < 0

                Vector3 camPos = Camera.main.transform.position;
                camPos.x += changeX;

                // Moves only for a drag of more than 0.2 units whose resulting position keeps both
                // camera edges inside the tile grid's outer edges. The camera then slides toward
                // the drag at a fixed 10 units per second, not by the drag distance.
                if (Math.Abs(changeX) > 0.2f
                    && camPos.x < (Global.TopBG.x - Global.camX + 0.5f)
                    && camPos.x > (Global.BottomBG.x + Global.camX - 0.5f))
                {
                    if (changeX < 0)
                    {
                        Camera.main.transform.Translate(Vector3.left * 10f * Time.deltaTime);
                    }
                    else
                    {
                        Camera.main.transform.Translate(Vector3.right * 10f * Time.deltaTime);
                    }

                    // mPreMouse advances only after a move, so small drags add up until they pass
                    // 0.2.
                    mPreMouse = mPos;
                }
            }
        }

        /// <summary>
        /// If one player remains, code 3 is sent only when that object is this client's own
        /// (PhotonView.isMine) and its sprite is not tinted black. If no player remains, code 4 is
        /// sent.
        /// </summary>
        void checkResult(Transform fPlayers)
        {
            if (fPlayers.childCount == 1)
            {
                if (!fPlayers.GetChild(0).GetComponent<SpriteRenderer>().color.Equals(Color.black) && fPlayers.GetChild(0).GetComponent<PhotonView>().isMine)
                {
                    GameObject.Find("Script").GetComponent<MenuInGame>().win(3);
                }

            }
            else if (fPlayers.childCount == 0)
            {
                GameObject.Find("Script").GetComponent<MenuInGame>().win(4);

            }
        }
    }
}
