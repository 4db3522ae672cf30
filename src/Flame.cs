/*
 * Handles what one flame of a bomb blast touches. setBomb must be called first to record whether
 * the bomb is the local player's and whether it is black. An owned flame sets off bombs it
 * touches, and on a brick it spawns a white pooled brick explosion, breaks the brick and
 * deactivates itself. Any flame starts the death of a player whose first child is inactive. A
 * non-black flame removes an enemy, shows a pooled death effect and updates the enemy counter
 * text.
 */
using UnityEngine;
using UnityEngine.UI;
using Game.SpriteGame;

public class Flame : MonoBehaviour {

    private bool mIsMine,mIsBlack;

    public void setBomb(bool isMine, bool isBlack)
    {
        mIsBlack = isBlack;
        mIsMine = isMine;
        // Offline, every flame counts as the local player's own, so it can break bricks and set
        // off bombs.
        if (Global.mIsOffLine)
        {
            mIsMine = true;
        }
    }
    void Update()
    {
     
    }
    void disable()
    {
        this.gameObject.SetActive(false);
    }

    void OnTriggerEnter2D(Collider2D col)
    {

        if (col.transform.tag.Equals("Bomb")&&mIsMine)
        {
            col.GetComponent<Bomb>().disable();
        }
        else if (col.transform.tag.Equals("Brick")&&mIsMine)
        {
            GameObject temp=ObjectPoolerManager.Instance.BrickExplosionPooler.GetPooledObject();
            temp.GetComponent<Explosion>().mIsBlack = false;
            temp.SetActive(true);
		    temp.transform.position=this.transform.position;
		
		    col.GetComponent<Brick>().disable();
		    this.disable();
        
        }
        // A player whose first child object is active is not harmed by the flame.
        if (col.transform.tag.Equals("Player") &&(!col.transform.GetChild(0).gameObject.activeSelf ))
        {
            col.GetComponent<MainPlayer>().prepareToDeath();
            AudioManager.Instance.PlayDeath();
        }
        if (col.transform.tag.Equals("Enemy")&&(!mIsBlack))
        {
            Global.curEnemy-=1;
            string totalText=Global.totalEnemy+string.Empty;
            string curText = Global.curEnemy + string.Empty;
            // Counts below 10 get a leading zero, so 5 of 12 reads "05/12".
            if(Global.totalEnemy<10)
            {
                totalText="0"+Global.totalEnemy;
            }
            if(Global.curEnemy <10)
            {
                curText = "0" + Global.curEnemy;
            }

            GameObject.Find("txtEnemy").GetComponent<Text>().text =curText+"/"+totalText;
            GameObject die=ObjectPoolerManager.Instance.DeathPooler.GetPooledObject();
        die.SetActive(true);
        die.GetComponent<Death>().intDeath();
        die.transform.position = this.transform.position;
        col.gameObject.SetActive(false);
            AudioManager.Instance.PlayEnemyDie();
            
        }

    }
}
