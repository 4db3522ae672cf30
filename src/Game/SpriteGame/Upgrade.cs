/*
 * Pickup that grants a power-up chosen by its Animator "State" when the player touches it. Start
 * puts it under the "Upgrades" object, and each enable schedules removal after 15 seconds. On
 * contact setUpgrade applies the effect; every state but 7 is then reset to 0 and removed with the
 * score sound. State 7 ends the round only when no enemies remain. Removal destroys it offline, or
 * online asks all clients to run disableUpgrade, where the master destroys it and others
 * deactivate their copy.
 */
using UnityEngine;
using Game.SpriteGame;
using Game.Controller;


namespace Game.SpriteGame
{
    public class Upgrade : MonoBehaviour {

	    // Use this for initialization
	    void Start () {
		    transform.parent=GameObject.Find("Upgrades").transform;
	    }
	
	    void OnEnable () {
	
		    CancelInvoke();
		    Invoke("diable", 15f);
	    }

	    // Update is called once per frame
	    void Update () {
	
	    }

	    void OnTriggerEnter2D(Collider2D col)
  	    {
		    if (col.transform.tag.Equals("Player"))
		    {
			    // The state is read before it is reset to 0, so the effect matches the pickup that
			    // was touched.
			    int state = gameObject. GetComponent<Animator>().GetInteger("State");
			    setUpgrade(state,col.gameObject);
			    if(state != 7)
			    {
                    gameObject.GetComponent<Animator>().SetInteger("State", 0);
				    this.diable();
                    AudioManager.Instance.PlayScore();
			    }
			
		    }
	
	    }
	    void setUpgrade(int state,GameObject go)
	    {
		    switch(state)
		    {
		    case 1:
			    Global.bombLimit+=1;
			    break;
		    case 2:
			    Global.rangeFlame+=1;
			    break;
		    case 3:
			    // Speed stops growing at 7; a pickup at 6 raises it to 7, and later ones do
			    // nothing.
			    if(Global.playerSpeed<7)
			    {
				    Global.playerSpeed+=1;
			    }

				    break;
		    case 4:
			    // Sets rather than adds, so a second pickup restarts ghost time at 30 instead of
			    // stacking.
			    go.GetComponent<MainPlayer>().timeGhost = 30;
				    break;
		    case 5:
			    go.GetComponent<MainPlayer>().defense.SetActive(true);
			    // The shield turns off after 30 seconds; a new pickup restarts that timer because
			    // Circle.disable cancels the pending one.
			    go.GetComponent<MainPlayer>().defense.GetComponent<Circle>().disable(30);
				    break;
		    case 6: 
			    Global.time+=30;
				    break;
		    case 7:
			    stateWin();
			    break;
		    }
	    }
	    private void stateWin()
	    {
		    if(Global.curEnemy==0)
		    {
			    Global.statePlayer=2;
			    GameObject.Find("Script").GetComponent<MenuInGame>().setResult(false);
		    }
	    }
	    void diable()
	    {
		    CancelInvoke();
		    if(Global.mIsOffLine)
		    {
			    // Offline, a state-7 pickup is never destroyed here, so neither the timer nor a
			    // touch removes it.
			    if(gameObject.GetComponent<Animator>().GetInteger("State")!=7)
			    {
				    Destroy( this.gameObject);
			    }

		    }
		    else
		    {
			    this.GetComponent<PhotonView>().RPC("disableUpgrade", PhotonTargets.All);
		    }
	    }

        [PunRPC]
	    void disableUpgrade()
	    {
		    if (PhotonNetwork.isMasterClient)
            {
                PhotonNetwork.Destroy(this.gameObject);
            }
            else
            {
                this.gameObject.SetActive(false);
            }
	    }

    }
}
