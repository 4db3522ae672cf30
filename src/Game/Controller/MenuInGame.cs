/*
 * Drives the in-game overlay: the pause, result and dialog panels, the star balance kept in
 * PlayerPrefs, and leaving the match. Match outcomes arrive through setResult, win and showDialog.
 * setResult sends a death to lose, which offers a 200-star revive through clickSaveMe, and sends a
 * clear to finish, which scores one to three stars and a star reward. Shop buttons spend stars
 * through subStar to raise Global bomb, flame and speed values. Global.statePlayer is shared with
 * other scripts and decides which results and revives apply, and every scene change goes through
 * changePage.
 */
using System.Collections;
using Game.Model;
using Game.View;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
namespace Game.Controller
{
    public class MenuInGame : MonoBehaviour
    {
        /// <summary>
        /// Its first child holds, in order, the message Text, the OK Button and the Cancel Button,
        /// and showDialog finds them by index.
        /// </summary>
        public GameObject pnDialog;
        public GameObject pnPause;
        /// <summary>
        /// Result panel. setResult toggles its children by index (0, 1, 5, 6, 7). While it is
        /// visible, clickPause does nothing and clickQuit hides it instead of leaving.
        /// </summary>
        public GameObject pnResult;
        /// <summary>
        /// Shows this match's score as kills/deaths, written by updateExp.
        /// </summary>
        public Text txtEnemy;
        /// <summary>
        /// Shown on btnPause: ic_pause while playing, ic_Play while the pause panel is open.
        /// </summary>
        public Sprite ic_pause;
        public Sprite ic_Play;
        public GameObject btnPause;
        public Text txtStar;
        public Text txtStatus;
        /// <summary>
        /// Shows either the stars just earned or the revive offer, and finish and lose each set the
        /// font size that suits their text.
        /// </summary>
        public Text txtPlusStar;
        /// <summary>
        /// Result star icons: black means unearned, and finish turns one white per star earned.
        /// </summary>
        public Image Star1;
        public Image Star2;
        public Image Star3;
        /// <summary>
        /// All three stars start black, so finish only has to whiten the ones earned.
        /// </summary>
        void Start()
        {
            Star1.color = Color.black;
            Star2.color = Color.black;
            Star3.color = Color.black;
            Ads.hideBanner();
        }

        /// <summary>
        /// Escape acts as the pause button, including doing nothing while the results are shown.
        /// </summary>
        void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                clickPause();
            }
        }

        /// <summary>
        /// The state picks the message and the button actions: 1 time out, 2 disconnected, 3 win, 4
        /// everyone lost. Any other value shows the panel with its old text. If the dialog is
        /// already open the call does nothing, so a second event cannot overwrite the first
        /// message.
        /// </summary>
        public void showDialog(int state)
        {
            if (!pnDialog.activeSelf)
            {
                AudioManager.Instance.PlayError();
                var txt = pnDialog.transform.GetChild(0).GetChild(0).GetComponent<Text>();
                var btnOK = pnDialog.transform.GetChild(0).GetChild(1).GetComponent<Button>();
                var btnCancel = pnDialog.transform.GetChild(0).GetChild(2).GetComponent<Button>();
                // Old listeners are removed first, so reopening the dialog does not stack handlers
                // from an earlier state.
                btnOK.onClick.RemoveAllListeners();
                btnCancel.onClick.RemoveAllListeners();
                //cancel
                btnCancel.onClick.AddListener(() => dialogCancel(state));
                // OK
                btnOK.onClick.AddListener(() => dialogOK(state));
                switch (state)
                {
                    case 1:
                        txt.text = "Time out, back to this room ?";
                        break;
                    case 2:
                        txt.text = "You were disconnected";
                        break;
                    case 3:
                        txt.text = "YOU WIN - Kill:" + Global.curKill + " - Death:" + Global.curDeath;
                        break;
                    case 4:
                        txt.text = "ALL LOSE - Kill:" + Global.curKill + " - Death:" + Global.curDeath;
                        break;
                }
                pnDialog.SetActive(true);
            }
        }
        /// <summary>
        /// Reopening the room lets NetworkManager.Update, which loads the Room scene whenever the
        /// current room is open, pull players back. State 2 leaves the room instead, and
        /// NetworkManager.OnLeftRoom then loads RoomList.
        /// </summary>
        void dialogOK(int state)
        {
            switch (state)
            {
                case 1:
                    // After a time out, only the master client reopens the room.
                    if (PhotonNetwork.isMasterClient)
                    {
                        PhotonNetwork.room.open = true;
                    }
                    StartCoroutine(changePage("Room"));
                    break;
                case 2:
                    PhotonNetwork.LeaveRoom();
                    break;
                case 3:
                    PhotonNetwork.room.open = true;
                    StartCoroutine(changePage("Room"));
                    break;
                case 4:
                    PhotonNetwork.room.open = true;
                    StartCoroutine(changePage("Room"));
                    break;
            }
        }

        /// <summary>
        /// For a finished match, Cancel does the same as OK. For a time out or a disconnect, it
        /// leaves the room rather than returning to it.
        /// </summary>
        void dialogCancel(int state)
        {
            if (state == 3 || state == 4)
            {
                PhotonNetwork.room.open = true;
                StartCoroutine(changePage("Room"));
            }
            else
            {
                PhotonNetwork.LeaveRoom();
            }
        }

        /// <summary>
        /// Shows the result panel as a loss, with a revive offer whose 200-star price matches the
        /// cost charged in clickSaveMe.
        /// </summary>
        public void lose()
        {
            Ads.showBanner();
            pnResult.SetActive(true);
            txtStatus.text = "LOSE";
            txtPlusStar.text = "Save Me!\n(-200 stars)";
            txtPlusStar.fontSize = 16;
            AudioManager.Instance.PlayGameOver();
        }

        /// <summary>
        /// Sets statePlayer to 100 before the dialog opens. With that value, clickSaveMe refuses a
        /// revive.
        /// </summary>
        public void win(int state)
        {
            Global.statePlayer = 100;
            showDialog(state);
        }

        /// <summary>
        /// Does nothing while statePlayer is 0. A death is ignored when statePlayer is 2; otherwise
        /// it hides result children 0 and 1 and shows the loss. A clear shows children 5 to 7,
        /// hides 0 and 1, and scores the level in finish.
        /// </summary>
        public void setResult(bool isDeath)
        {
            if (Global.statePlayer != 0)
            {
                if (isDeath)
                {
                    if (Global.statePlayer != 2)
                    {
                        pnResult.transform.GetChild(0).gameObject.SetActive(false);
                        pnResult.transform.GetChild(1).gameObject.SetActive(false);
                        lose();
                    }
                }
                else
                {
                    pnResult.transform.GetChild(5).gameObject.SetActive(true);
                    pnResult.transform.GetChild(6).gameObject.SetActive(true);
                    pnResult.transform.GetChild(7).gameObject.SetActive(true);
                    pnResult.transform.GetChild(0).gameObject.SetActive(false);
                    pnResult.transform.GetChild(1).gameObject.SetActive(false);
                    finish();
                }
            }
        }

        /// <summary>
        /// Scores a cleared level from per = Global.time / Global.totalTime. The star count is 1,
        /// or 2 above 0.33, or 3 above 0.67. The reward is a star factor (1, 2 or 4) times a
        /// multiplier: 10 on a first clear, 5 on a replay above 0.33, and 1 otherwise. Example: a
        /// first clear with per 0.5 gives 2 × 10 = 20 stars and two stars lit; a replay with per
        /// 0.8 gives 4 × 5 = 20 and three stars; a replay with per 0.2 gives 1.
        /// </summary>
        void finish()
        {
            Ads.showBanner();
            Ads.showFullScreen(1);
            AudioManager.Instance.PlayVictory();
            // result
            int oldstate = PlayerPrefs.GetInt("Map" + Global.map);
            int plusvalues = 1;
            int mState = 1;
            int mutipVal = 10;
            float per = Global.time / Global.totalTime;
            // Marks the player as finished (3), a value clickSaveMe does not accept.
            Global.statePlayer = 3;
            pnResult.SetActive(true);
            txtStatus.text = "WIN";
            Star1.color = Color.white;
            // A first clear unlocks the next level by setting MaxLevel to map + 1. Map 48 never
            // does this and is scored like a replay.
            if (oldstate == 0 && Global.map != 48)
            {
                PlayerPrefs.SetInt("MaxLevel", Global.map + 1);
                mutipVal = 10;
            }
            else if (per > 0.33f)
            {
                mutipVal = 5;
                if (per > 0.67f)
                {
                    mutipVal = 5;
                }
            }
            else
            {
                mutipVal = 1;
            }
            plusvalues = 1 * mutipVal;
            if (per > 0.33f)
            {
                Star2.color = Color.white;
                plusvalues = 2 * mutipVal;
                mState = 2;
                if (per > 0.67f)
                {
                    plusvalues = 4 * mutipVal;
                    Star3.color = Color.white;
                    mState = 3;
                }
            }
            // The reward is added to the saved balance, and the label then reads the balance back
            // from PlayerPrefs.
            PlayerPrefs.SetInt(GameConstants.star, PlayerPrefs.GetInt(GameConstants.star) + plusvalues);
            txtPlusStar.text = "+" + plusvalues;
            txtPlusStar.fontSize = 30;
            txtStar.text = PlayerPrefs.GetInt(GameConstants.star) + string.Empty;
            // The map's record only rises, so a worse replay keeps the old star count.
            if (oldstate < mState)
            {
                PlayerPrefs.SetInt("Map" + Global.map, mState);
            }
        }

        //
        // C L I C K
        //
        public void clickPause()
        {
            // Toggles the pause panel together with the banner ad and the button icon. Does
            // nothing while the result panel is shown.
            AudioManager.Instance.PlayClick();
            if (!pnResult.activeSelf)
            {
                if (pnPause.activeSelf)
                {
                    Ads.hideBanner();
                    pnPause.SetActive(false);
                    btnPause.GetComponent<Image>().sprite = ic_pause;
                }
                else
                {
                    Ads.showBanner();
                    pnPause.SetActive(true);
                    btnPause.GetComponent<Image>().sprite = ic_Play;
                }
            }
        }

        /// <summary>
        /// Offline, it returns to the Menu scene. Online and connected, a first press hides the
        /// result panel and a later one leaves the room, after which NetworkManager.OnLeftRoom
        /// loads RoomList. When online but not connected, nothing happens.
        /// </summary>
        public void clickQuit()
        {
            if (Global.mIsOffLine)
            {
                StartCoroutine(changePage("Menu"));
            }
            else if (PhotonNetwork.connected)
            {
                AudioManager.Instance.PlayClick();
                if (pnResult.activeSelf)
                {
                    pnResult.SetActive(false);
                }
                else
                {
                    PhotonNetwork.LeaveRoom();
                }
            }
        }

        /// <summary>
        /// Reloads the Main scene with Global.map unchanged.
        /// </summary>
        public void clickRestart()
        {
            StartCoroutine(changePage("Main"));
        }

        /// <summary>
        /// Jumps to the highest unlocked level and its page of 12. For example, MaxLevel 25 gives
        /// map 25 and page (25 - 1) / 12 = 2.
        /// </summary>
        public void clickNext()
        {
            Global.map = PlayerPrefs.GetInt("MaxLevel");
            Global.mMapState = (PlayerPrefs.GetInt("MaxLevel") - 1) / 12;
            StartCoroutine(changePage("Main"));
        }

        /// <summary>
        /// Revives for 200 stars, and only when statePlayer is 1 or 10. With too few stars it plays
        /// the error sound and changes nothing. Online, it also needs at least two children under
        /// Players; otherwise it returns before any stars are taken. On success the result panel
        /// closes, statePlayer returns to 0 and the balance drops by 200.
        /// </summary>
        public void clickSaveMe()
        {
            if (Global.statePlayer == 1 || Global.statePlayer == 10)
            {
                int tstar = PlayerPrefs.GetInt(GameConstants.star);
                if (tstar >= 200)
                {
                    if (Global.mIsOffLine)
                    {
                        // If the clock already ran out, it restarts at 10 seconds with a new
                        // countdown, so the total after the bonus below is 130. Otherwise the
                        // 120-second bonus is added to the current time.
                        if (Global.time <= 0)
                        {
                            Global.time = 10f;
                            GetComponent<Init>().startCountDown();
                        }
                        Global.time += 120;
                        Global.statePlayer = 0;
                        GetComponent<ImportMap>().initPlayer();
                    }
                    else
                    {
                        if (GameObject.Find("Players").transform.childCount < 2)
                        {
                            AudioManager.Instance.PlayError();
                            return;
                        }
                        else
                        {
                            // Only the player this client owns (PhotonView.isMine) gets saveMe. A
                            // fresh MainPlayer is then spawned at the first start position, and an
                            // RPC tells every client to give it color 1.
                            MainPlayer[] arrPlayer = GameObject.Find("Players").GetComponentsInChildren<MainPlayer>();
                            for (int i = 0; i < arrPlayer.Length; i++)
                            {
                                if (arrPlayer[i].GetComponent<PhotonView>().isMine)
                                {
                                    arrPlayer[i].saveMe();
                                    break;
                                }
                            }
                            if (PhotonNetwork.connected)
                            {
                                GameObject go = PhotonNetwork.Instantiate("MainPlayer", Global.mPlayerPos[0], Quaternion.identity, 0);
                                go.GetComponent<PhotonView>().RPC("chageColor", PhotonTargets.All, 1);
                            }
                        }
                    }
                    Ads.hideBanner();
                    AudioManager.Instance.PlayClick();
                    tstar = tstar - 200;
                    pnResult.SetActive(false);
                    Global.statePlayer = 0;
                    PlayerPrefs.SetInt(GameConstants.star, tstar);
                    txtStar.text = tstar + string.Empty;
                }
                else
                {
                    AudioManager.Instance.PlayError();
                }
            }
        }

        /// <summary>
        /// Each shop button spends stars through subStar and raises its Global value only when the
        /// purchase went through: bombs cost 50 and flame range costs 40.
        /// </summary>
        public void clickBomb()
        {
            if (subStar(50))
            {
                Global.bombLimit += 1;
            }
        }

        public void clickFlame()
        {
            if (subStar(40))
            {
                Global.rangeFlame += 1;
            }
        }

        public void clickClock()
        {
            // The speed check comes first, and && then skips subStar, so no stars are spent once
            // speed is 7 or more.
            if (Global.playerSpeed < 7f && subStar(50))
            {
                Global.playerSpeed += 1;
            }
        }
        
        public void clickHideResult()
        {
            AudioManager.Instance.PlayClick();
            pnResult.SetActive(false);
        }

        // subtract star
        bool subStar(int values)
        {
            // Spends values stars when the saved balance covers them, saving the new balance,
            // updating the label and returning true. Otherwise it plays the error sound, leaves
            // the balance alone and returns false. Example: a balance of 45 fails a price of 50,
            // while a balance of 50 pays it and leaves 0.
            int tstar = PlayerPrefs.GetInt(GameConstants.star);
            if (tstar >= values)
            {
                AudioManager.Instance.PlayClick();
                tstar = tstar - values;
                PlayerPrefs.SetInt(GameConstants.star, tstar);
                txtStar.text = tstar + string.Empty;
                return true;
            }else
            {
                AudioManager.Instance.PlayError();
                return false;
            }
        }

        // attack
        public void updateExp(bool isDeath)
        {
            // Counts one death or kill for this match in Global, and one more lifetime loss or win
            // in PlayerPrefs. Home reports lifetime wins minus losses as the leaderboard score.
            if (isDeath)
            {
                Global.curDeath += 1;
                PlayerPrefs.SetInt(Global.KEY_PLAYER_LOSE, PlayerPrefs.GetInt(Global.KEY_PLAYER_LOSE) + 1);
            }
            else
            {
                Global.curKill += 1;
                PlayerPrefs.SetInt(Global.KEY_PLAYER_WIN, PlayerPrefs.GetInt(Global.KEY_PLAYER_WIN) + 1);
            }
            txtEnemy.text = Global.curKill + "/" + Global.curDeath;
        }

        public void clickBombAttack()
        {
            // Offline, the first MainPlayer under Players places the bomb; online, only the one
            // this client owns does. If none matches, nothing happens.
            MainPlayer[] arrPlayer = GameObject.Find("Players").GetComponentsInChildren<MainPlayer>();
            for (int i = 0; i < arrPlayer.Length; i++)
            {
                if (Global.mIsOffLine)
                {
                    arrPlayer[i].intBomb();
                    break;
                }
                else
                {
                    if (arrPlayer[i].GetComponent<PhotonView>().isMine)
                    {
                        arrPlayer[i].intBomb();
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Waits half a second first. While connected it uses Photon's LoadLevel, which with
        /// automaticallySyncScene set (see RoomListNetwork) makes other clients follow the master's
        /// load; otherwise the scene loads locally.
        /// </summary>
        IEnumerator changePage(string name)
        {
            yield return new WaitForSeconds(0.5f);
            if (PhotonNetwork.connected)
            {
                PhotonNetwork.LoadLevel(name);
            }
            else
            {
                SceneManager.LoadScene(name);
            }
        }
    }
}
