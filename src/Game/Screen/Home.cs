/*
 * Runs the title screen. It records the camera extents in Global, seeds first-run progress,
 * mirrors the sound and music switches stored in PlayerPrefs, and sends the player to the offline
 * game, the online room list or the level map. Offline entry points set Global.mIsOffLine to true
 * and the online one sets it to false, for later scenes to read. The rank button signs in through
 * Google Play Games and reports lifetime wins minus losses to the leaderboard.
 */
using Game.Model;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Game.Screen
{
    public class Home : MonoBehaviour
    {
        /// <summary>
        /// Leaderboard id: the package name with a .star suffix.
        /// </summary>
        private string leaderboardID = Global.PACKAGE_NAME + ".star";

        public GameObject btnSound;
        public GameObject btnMusic;
        public Sprite sSoundOn;
        public Sprite sSoundOff;
        public Sprite sMusicOn;
        public Sprite sMusicOff;
        public GameObject txtGuild;

        void Awake()
        {
            Global.sRegionName = "...";
            // camY is the orthographic size, the half-height of the view in world units, and camX
            // is the half-width; size 5 at a 16:9 aspect gives camX ≈ 8.89.
            Global.camY = Camera.main.orthographicSize;
            Global.camX = Global.camY * Camera.main.aspect;
            Ads.showBanner();
        }

        /// <summary>
        /// Opens one of three external pages for state 1 to 3; any other value does nothing.
        /// </summary>
        public void clickWeb(int state)
        {
            switch (state)
            {
                case 1:
                    Application.OpenURL("https://social.example/profile");
                    break;
                case 2:
                    Application.OpenURL("https://video.example/channel");
                    break;
                case 3:
                    Application.OpenURL("https://store.example/developer");
                    break;
            }
        }

        void Start()
        {
            // First run: level 1 is the current level, unless the prefs already hold one.
            if (PlayerPrefs.GetInt(GameConstants.isFirst) == 0)
            {
                PlayerPrefs.SetInt(GameConstants.isFirst, 1);
                if (PlayerPrefs.GetInt("MaxLevel") == 0)
                {
                    PlayerPrefs.SetInt("MaxLevel", 1);
                }
            }
            // The switch prefs hold 0 for on and 1 for off, and any other value leaves the button
            // sprite as set in the scene.
            if (PlayerPrefs.GetInt("MusicSound") == 0)
            {
                btnSound.GetComponent<Image>().sprite = sSoundOn;
            }
            else if (PlayerPrefs.GetInt("MusicSound") == 1)
            {
                btnSound.GetComponent<Image>().sprite = sSoundOff;
            }

            if (PlayerPrefs.GetInt("MusicMusic") == 0)
            {
                btnMusic.GetComponent<Image>().sprite = sMusicOn;
            }
            else if (PlayerPrefs.GetInt("MusicMusic") == 1)
            {
                btnMusic.GetComponent<Image>().sprite = sMusicOff;
            }
        }

        //
        // CLICK
        //
        public void clickPlay()
        {
            // Offline play starts at the highest unlocked level, whose page of 12 is (MaxLevel -
            // 1) / 12. Integer division puts MaxLevel 12 on page 0 and 13 on page 1.
            Global.mIsOffLine = true;
            Global.map = PlayerPrefs.GetInt("MaxLevel");
            Global.mMapState = (PlayerPrefs.GetInt("MaxLevel") - 1) / 12;
            StartCoroutine(changePage("Main"));
        }

        public void clickOnLinePlay()
        {
            Global.mIsOffLine = false;
            StartCoroutine(changePage("RoomList"));
        }

        public void clickMap()
        {
            Global.mIsOffLine = true;
            StartCoroutine(changePage("Menu"));
        }

        public void clickRate()
        {
            AudioManager.Instance.PlayClick();
                Application.OpenURL("market://details?id=com.valriro.bomberman");
        }

        /// <summary>
        /// Activates the Play Games platform, signs in, then reports KEY_PLAYER_WIN minus
        /// KEY_PLAYER_LOSE; for example, 12 wins and 5 losses give 7. The leaderboard opens once
        /// the report call returns, whether or not it succeeded.
        /// </summary>
        public void clickRank()
        {
            AudioManager.Instance.PlayClick();
            GooglePlayGames.PlayGamesPlatform.Activate();
            Social.localUser.Authenticate((bool success) =>
            {
                if (success)
                {
                    int totall = PlayerPrefs.GetInt(Global.KEY_PLAYER_WIN) - PlayerPrefs.GetInt(Global.KEY_PLAYER_LOSE);
                    Social.ReportScore(totall, leaderboardID, success2 =>
                    {
                        ((GooglePlayGames.PlayGamesPlatform)Social.Active).ShowLeaderboardUI();
                    });
                }
            });
        }

        /// <summary>
        /// Makes the same report as clickRank, but opens the leaderboard UI only when the report
        /// succeeded.
        /// </summary>
        void ProcessAuthentication(bool success)
        {
            if (success)
            {
                int totall = PlayerPrefs.GetInt(Global.KEY_PLAYER_WIN) - PlayerPrefs.GetInt(Global.KEY_PLAYER_LOSE);
                Social.ReportScore(totall, leaderboardID, success2 =>
                {
                    if (success2) Social.ShowLeaderboardUI();
                });
            }
        }

        /// <summary>
        /// Flips MusicSound between 0 and 1 and swaps the icon to match; clickMusic does the same
        /// for MusicMusic.
        /// </summary>
        public void clickSound()
        {
            AudioManager.Instance.PlayClick();
            if (PlayerPrefs.GetInt("MusicSound") == 0)
            {
                PlayerPrefs.SetInt("MusicSound", 1);
                btnSound.GetComponent<Image>().sprite = sSoundOff;
            }
            else if (PlayerPrefs.GetInt("MusicSound") == 1)
            {
                PlayerPrefs.SetInt("MusicSound", 0);
                btnSound.GetComponent<Image>().sprite = sSoundOn;
            }
        }

        public void clickMusic()
        {
            AudioManager.Instance.PlayClick();
            if (PlayerPrefs.GetInt("MusicMusic") == 0)
            {
                PlayerPrefs.SetInt("MusicMusic", 1);
                btnMusic.GetComponent<Image>().sprite = sMusicOff;
            }
            else if (PlayerPrefs.GetInt("MusicMusic") == 1)
            {
                PlayerPrefs.SetInt("MusicMusic", 0);
                btnMusic.GetComponent<Image>().sprite = sMusicOn;
            }
        }

        void Update()
        {
            // Escape on the title screen quits the application.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                AudioManager.Instance.PlayClick();
                Application.Quit();
            }
        }

        /// <summary>
        /// Plays a click, waits half a second, then loads the scene locally.
        /// </summary>
        IEnumerator changePage(string name)
        {
            AudioManager.Instance.PlayClick();
            yield return new WaitForSeconds(0.5f);
            SceneManager.LoadScene(name);
        }
    }
}
