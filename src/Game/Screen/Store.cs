using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Game.Screen
{
    /// <summary>
    /// Star store: sells the packs of Global.SKU through the billing stand-in.
    /// </summary>
    public class Store : MonoBehaviour
    {
        public Text txtStar;

        void Start()
        {
            txtStar.text = PlayerPrefs.GetInt(GameConstants.star) + string.Empty;
        }

        void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                clickBack();
            }
        }

        /// <summary>
        /// Buys Global.SKU[i]. Paid, the pack gives the number after the SKU's last '.' times 100
        /// stars: ".20" gives 2000. Unpaid, nothing changes.
        /// </summary>
        public void clickBuy(int i)
        {
            string sku = Global.SKU[i];
            Billing.purchase(sku, (bool paid) =>
            {
                if (paid)
                {
                    int stars = int.Parse(sku.Substring(sku.LastIndexOf('.') + 1)) * 100;
                    PlayerPrefs.SetInt(GameConstants.star, PlayerPrefs.GetInt(GameConstants.star) + stars);
                    txtStar.text = PlayerPrefs.GetInt(GameConstants.star) + string.Empty;
                    AudioManager.Instance.PlayScore();
                }
                else
                {
                    AudioManager.Instance.PlayError();
                }
            });
        }

        // back to the campaign map
        public void clickBack()
        {
            StartCoroutine(changePage("Menu"));
        }

        IEnumerator changePage(string name)
        {
            AudioManager.Instance.PlayClick();
            yield return new WaitForSeconds(0.5f);
            SceneManager.LoadScene(name);
        }
    }
}
