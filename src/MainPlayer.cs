/*
 * Drives a grid-based player character: Update reads arrow keys, Space and a touch joystick for
 * the local player, moves the transform and scrolls the camera horizontally. Bombs are dropped on
 * the centre of the player's cell, and only if no bomb, explosion, wall or brick already sits
 * there. The collision callbacks snap the player onto cell centres, sliding it round corners when
 * its path is blocked. A timed ghost mode makes the collider a trigger until the player reaches a
 * free background cell. Death runs offline, or over Photon with a ten-second dying state that
 * another player's touch can cut short.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Game.SpriteGame;
using Game.Controller;
using Photon;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Expects an Animator, a PhotonView, a CircleCollider2D and a SpriteRenderer on the same object,
/// since it fetches each with GetComponent.
/// </summary>
public class MainPlayer : MonoBehaviour
{
    // camera
    private Transform mCamera;
    // state move of player
    public int stateMove;

    //ani
    private Animator ani;

    /// <summary>
    /// On-screen joystick base, taken as the first child of the object named Main Camera; it stays
    /// hidden until a touch begins on the left part of the screen.
    /// </summary>
    private GameObject keyPad;
    /// <summary>
    /// Joystick knob, the first child of keyPad; keyPadKeep keeps it within one unit of the base on
    /// each axis.
    /// </summary>
    private Transform circlePad;

    //defense
    public GameObject defense;

    //taken ghost buff
    public float timeGhost;

    /// <summary>
    /// True for the instance the local client controls, and always true offline. If Start returns
    /// early it keeps its default false, so Update does nothing.
    /// </summary>
    private bool isPlayer;

    /// <summary>
    /// Parents whose children's positions are checked for occupancy when bombs are placed and when
    /// corner sliding is tested.
    /// </summary>
    private Transform mBombs;
    private Transform mBricks;

    // Use this for initialization
    void Start()
    {
        // Without the Players container every other field stays unset; returning here leaves
        // isPlayer false, so no input code runs on the null references.
        if (GameObject.Find("Players") == null)
        {
            return;
        }

        transform.parent = GameObject.Find("Players").transform;

        // Found by name once here, so later child searches reuse these containers instead of
        // looking them up each frame.
        mBricks = GameObject.Find("Bricks").transform;
        mBombs = GameObject.Find("Bombs").transform;


        mCamera = Camera.main.transform;

        timeGhost = 0;

        stateMove = 0;

        ani = GetComponent<Animator>();
        // Calls disable(10) on the defense object's Circle component.
        defense.GetComponent<Circle>().disable(10);

        // In an online match only the owning client's copy reacts to input.
        isPlayer = GetComponent<PhotonView>().isMine;
        if (Global.mIsOffLine)
        {
            // Offline there is no network owner, so the single player is always treated as local.
            isPlayer = true;
        }

        if (isPlayer)
        {
            keyPad = GameObject.Find("Main Camera").transform.GetChild(0).gameObject;
            circlePad = keyPad.transform.GetChild(0);
            keyPad.SetActive(false);

            // Centres the camera on the player's x, clamped so the view stays inside the
            // background. Example: with TopBG.x = 10 and camX = 4, the camera x is capped at 6.5.
            Vector3 pos = mCamera.transform.position;
            pos.x = transform.position.x;
            if (pos.x > Global.TopBG.x - Global.camX + 0.5f)
            {
                pos.x = Global.TopBG.x - Global.camX + 0.5f;
            }
            else if (pos.x < Global.BottomBG.x + Global.camX - 0.5f)
            {
                pos.x = Global.BottomBG.x + Global.camX - 0.5f;
            }
            mCamera.transform.position = pos;
        }
    }

    void Update()
    {
        if (isPlayer)
        {
            // Input is read only while statePlayer is 0; the code below uses 10 for dying and 1
            // for dead.
            if (Global.statePlayer == 0)
            {
                keyBoardMove();
                keyPadMove();
                Ghost();
            }
        }
    }

    //---------------------------------------------------------------
    public void intBomb()
    {
        // Called every frame while Space is held, so the occupancy checks below are what stop
        // several bombs from stacking in one cell.
        if (Global.statePlayer == 0)
        {
            if (Global.bombLimit > Global.bombCurrent)
            {
                Vector2 p = transform.position;
                // The cast truncates toward zero, so this snaps to the centre of the unit cell.
                // Example: x = 2.3 gives 2.5 and x = -1.3 gives -1.5, but an exact 2.0 has t = 0
                // and becomes 1.5.
                int x = (int)p.x;
                float t = p.x - x;
                if (t > 0)
                {
                    p.x = x + 0.5f;
                }
                else
                {
                    p.x = x - 0.5f;
                }
                int y = (int)p.y;
                float t2 = p.y - y;
                if (t2 > 0)
                {
                    p.y = y + 0.5f;
                }
                else
                {
                    p.y = y - 0.5f;
                }
                // The bomb is placed only when every test says the cell holds no bomb, no pooled
                // explosion, no pooled wall and no brick.
                if (!ValriroUtil.isHasPos(mBombs.GetComponentsInChildren<Transform>(), p))
                {

                    if (!ValriroUtil.isHasPos(ObjectPoolerManager.Instance.ExplosionPooler.PooledObjects, p))
                    {
                        if (!ValriroUtil.isHasPos(ObjectPoolerManager.Instance.WallPooler.PooledObjects, p))
                        {
                            if (!ValriroUtil.isHasPos(mBricks.GetComponentsInChildren<Transform>(), p))
                            {
                                // Counted before spawning, so bombLimit caps the number of bombs
                                // this player has out at once.
                                Global.bombCurrent++;
                                initBomb(p, Global.rangeFlame);
                                //sound
                                AudioManager.Instance.PlayTouchBomb();
                            }
                        }
                    }

                   
                }
            }
        }
    }

    private void initBomb(Vector2 pos, int rangeFlame)
    {
        if (Global.mIsOffLine)
        {
            // The offline path loads the prefab from Resources and does not pass rangeFlame.
            GameObject t = (GameObject)Instantiate(Resources.Load<GameObject>("bomb"), transform.position, Quaternion.identity);
            t.transform.position = pos;
            t.GetComponent<Bomb>().autoDisable(false);
        }
        else
        {
            // Online, the flame range travels as Photon instantiation data so every client builds
            // the bomb with the same range.
            object[] objs = { rangeFlame };
            GameObject t = PhotonNetwork.Instantiate("bomb", transform.position, Quaternion.identity, 0, objs);
            t.GetComponent<Bomb>().autoDisable(false);
            // The bomb is spawned at the player and then moved onto the snapped cell centre.
            t.transform.position = pos;
        }
    }

    private void keyBoardMove()
    {
        // The else-if chain moves along a single axis per frame. Right wins over Left, then Up,
        // then Down.
        if (Input.GetKey(KeyCode.RightArrow))
        {
            moveRight();
        }
        else if (Input.GetKey(KeyCode.LeftArrow))
        {
            moveLeft();
        }
        else if (Input.GetKey(KeyCode.UpArrow))
        {
            moveUp();
        }
        else if (Input.GetKey(KeyCode.DownArrow))
        {
            moveDown();
        }

        if (Input.GetKey(KeyCode.Space))
        {
            intBomb();
        }
    }

    //---------------------------------------------------------------
    private void moveRight()
    {
        changeMove(KeyCode.RightArrow);

        // Uses the shared playerSpeed scaled by frame time, so speed is in units per second.
        transform.Translate(Vector2.right * Global.playerSpeed * Time.deltaTime);

        Vector3 pos = transform.position;

        // The camera follows only once the player passes its centre, and stops at the right limit
        // used in Start. It keeps y at -0.5 and z at -10.
        if (pos.x > mCamera.position.x)
        {
            if (mCamera.position.x < Global.TopBG.x - Global.camX + 0.5f)
            {
                pos.y = -0.5f;
                pos.z = -10;
                mCamera.position = pos;
            }
        }
    }

    private void moveLeft()
    {
        changeMove(KeyCode.LeftArrow);

        // Moving along local right still goes left, because changeMove has turned the transform
        // 180 degrees about Y.
        transform.Translate(Vector2.right * Global.playerSpeed * Time.deltaTime);

        Vector3 pos = transform.position;

        if (pos.x < mCamera.position.x)
        {
            // Mirrors moveRight: the camera follows leftward until it reaches the left clamp value
            // from Start.
            if (mCamera.position.x > Global.BottomBG.x + Global.camX - 0.5f)
            {
                pos.y = -0.5f;
                pos.z = -10;
                mCamera.position = pos;
            }
        }

    }

    private void moveUp()
    {
        changeMove(KeyCode.UpArrow);

        transform.Translate(Vector2.up * Global.playerSpeed * Time.deltaTime);

    }

    private void moveDown()
    {
        changeMove(KeyCode.DownArrow);

        transform.Translate(Vector2.down * Global.playerSpeed * Time.deltaTime);

    }

    //---------------------------------------------------------------
    private void keyPadDown()
    {
        if (Input.touchCount > 0)
        {
            // Converts the first touch to world space; only touches left of camera x + 3 open the
            // joystick, which leaves the right side of the screen free.
            Vector3 pos = Camera.main.ScreenToWorldPoint(Input.touches[0].position);
            if (pos.x < Camera.main.transform.position.x + 3)
            {

                if (keyPad.activeSelf == false)
                {
                    // init circle circular
                    pos.z = 0;
                    // Base and knob start at the touch point; z is zeroed so they sit on the
                    // sprite plane instead of at the camera's depth.
                    keyPad.SetActive(true);
                    keyPad.transform.position = pos;
                    circlePad.position = pos;
                }
            }
        }

    }

    private void keyPadKeep()
    {
        if (keyPad.activeSelf)
        {
            if (Input.touchCount > 0)
            {
                Vector3 pos = Camera.main.ScreenToWorldPoint(Input.touches[0].position);
                if (pos.x < Camera.main.transform.position.x + 3)
                {

                    // The direction comes from the raw touch offset, before the knob is clamped,
                    // so dragging far past the base still counts as one direction.
                    Vector3 moveDir = pos - keyPad.transform.position;

                    pos.z = 0;

                    // Clamps the knob to within 1 unit of the base on each axis. This affects only
                    // the drawing, not the movement decision.
                    if (pos.x - keyPad.transform.position.x > 1)
                    {
                        pos.x = keyPad.transform.position.x + 1;
                    }
                    else if (pos.x - keyPad.transform.position.x < -1)
                    {
                        pos.x = keyPad.transform.position.x - 1;
                    }

                    if (pos.y - keyPad.transform.position.y > 1)
                    {
                        pos.y = keyPad.transform.position.y + 1;
                    }
                    else if (pos.y - keyPad.transform.position.y < -1)
                    {
                        pos.y = keyPad.transform.position.y - 1;
                    }

                    circlePad.position = pos;

                    // The dominant axis wins, with a dead zone of 0.25. Example: offset (0.8, 0.3)
                    // moves right; (0.1, 0.2) moves nothing and drops the player back to idle.
                    if (Mathf.Abs(moveDir.x) > Mathf.Abs(moveDir.y))
                    {
                        if (Mathf.Abs(moveDir.x) > 0.25f)
                        {
                            if (moveDir.x > 0)
                            {
                                moveRight();
                            }
                            else
                            {
                                moveLeft();
                            }
                        }

                    }
                    else if (Mathf.Abs(moveDir.y) > 0.25f)
                    {
                        if (moveDir.y > 0)
                        {
                            moveUp();
                        }
                        else
                        {
                            moveDown();
                        }
                    }
                    else if (stateMove != 0)
                    {
                        // Only the joystick resets to idle; keyboard movement leaves stateMove at
                        // its last direction.
                        stateMove = 0;
                        ani.SetInteger("State", stateMove);
                    }

                }
            }
        }
    }

    private void keyPadUp()
    {
        if (keyPad.activeSelf)
        {
            // Releasing the touch hides the joystick and returns the animator to idle if the
            // player was moving.
            keyPad.SetActive(false);
            if (stateMove != 0)
            {
                stateMove = 0;
                ani.SetInteger("State", stateMove);
            }
        }

    }

    //--------------------------------------------------------------
    private void keyPadMove()
    {
        // Uses mouse button 0 to detect press, hold and release, while the handlers read positions
        // from Input.touches and need touchCount above 0.
        if (Input.GetMouseButtonDown(0))
        {
            keyPadDown();
        }
        else if (Input.GetMouseButton(0))
        {
            keyPadKeep();
        }
        else if (Input.GetMouseButtonUp(0))
        {
            keyPadUp();
        }
    }

    //--------------------------------------------------------------

    private void changeMove(KeyCode key)
    {
        // stateMove codes: 0 idle, 1 right, 2 left, 3 up, 4 down.
        int state;
        switch (key)
        {
            case KeyCode.RightArrow:
                state = 1;
                break;
            case KeyCode.LeftArrow:
                state = 2;
                break;
            case KeyCode.UpArrow:
                state = 3;
                break;
            case KeyCode.DownArrow:
                state = 4;
                break;
            default:
                state = 0;
                break;
        }

        // Runs only on a change of direction, so holding one key does not reset the animator every
        // frame.
        if (stateMove != state)
        {
            switch (state)
            {
                case 1:
                    Vector3 euler = Vector3.zero;
                    transform.eulerAngles = euler;
                    // Animator State 1 (horizontal) or 2 (vertical) is used when starting from
                    // idle; 4 (horizontal) or 3 (vertical) when turning from another direction.
                    if (stateMove == 0)
                    {
                        ani.SetInteger("State", 1);
                    }
                    else
                    {
                        ani.SetInteger("State", 4);
                    }

                    break;
                case 2:
                    // Left is drawn by flipping the sprite 180 degrees about Y, which also flips
                    // the local axis that moveLeft translates along.
                    euler = new Vector3(0, 180, 0);
                    transform.eulerAngles = euler;
                    if (stateMove == 0)
                    {
                        ani.SetInteger("State", 1);
                    }
                    else
                    {
                        ani.SetInteger("State", 4);
                    }

                    break;
                case 3:
                    euler = Vector3.zero;
                    transform.eulerAngles = euler;
                    if (stateMove == 0)
                    {
                        ani.SetInteger("State", 2);
                    }
                    else
                    {
                        ani.SetInteger("State", 3);
                    }

                    break;
                case 4:
                    euler = Vector3.zero;
                    transform.eulerAngles = euler;
                    if (stateMove == 0)
                    {
                        ani.SetInteger("State", 2);
                    }
                    else
                    {
                        ani.SetInteger("State", 3);
                    }

                    break;
            }
            stateMove = state;
        }
    }


  

    private void OnCollisionStay2D(Collision2D col)
    {
        // Handles blocking only against bricks, walls and bombs; trees are handled in
        // OnTriggerStay2D.
        if (col.transform.tag.Equals("Brick") || col.transform.tag.Equals("Wall") || col.transform.tag.Equals("Bomb"))
        {
            bool isBlock = false;

            Vector2 tCenterPos = transform.position;

            // The same truncating snap as intBomb. t1 and t2 keep the signed fractional offsets
            // within the cell, which the sliding rules below read.
            int x1 = (int)tCenterPos.x;
            float t1 = tCenterPos.x - x1;
            if (t1 > 0)
            {
                tCenterPos.x = x1 + 0.5f;
            }
            else
            {
                tCenterPos.x = x1 - 0.5f;
            }

            int y1 = (int)tCenterPos.y;
            float t2 = tCenterPos.y - y1;
            if (t2 > 0)
            {
                tCenterPos.y = y1 + 0.5f;
            }
            else
            {
                tCenterPos.y = y1 - 0.5f;
            }

            // Tests the cell one unit ahead in the current direction. Any brick, wall or bomb
            // there marks the way as blocked.
            switch (stateMove)
            {
                case 1:
                    if (ValriroUtil.isHasPos(mBricks.GetComponentsInChildren<Transform>(), new Vector2(tCenterPos.x + 1, tCenterPos.y)))
                    {
                        isBlock = true;
                    }
                    else if (ValriroUtil.isHasPos(ObjectPoolerManager.Instance.WallPooler.PooledObjects, new Vector2(tCenterPos.x + 1, tCenterPos.y)))
                    {
                        isBlock = true;
                    }
                    else if (ValriroUtil.isHasPos(mBombs.GetComponentsInChildren<Transform>(), new Vector2(tCenterPos.x + 1, tCenterPos.y)))
                    {
                        isBlock = true;
                    }
                    break;
                case 2:
                    if (ValriroUtil.isHasPos(mBricks.GetComponentsInChildren<Transform>(), new Vector2(tCenterPos.x - 1, tCenterPos.y)))
                    {
                        isBlock = true;
                    }
                    else if (ValriroUtil.isHasPos(ObjectPoolerManager.Instance.WallPooler.PooledObjects, new Vector2(tCenterPos.x - 1, tCenterPos.y)))
                    {
                        isBlock = true;
                    }
                    else if (ValriroUtil.isHasPos(mBombs.GetComponentsInChildren<Transform>(), new Vector2(tCenterPos.x - 1, tCenterPos.y)))
                    {
                        isBlock = true;
                    }
                    break;
                case 3:
                    if (ValriroUtil.isHasPos(mBricks.GetComponentsInChildren<Transform>(), new Vector2(tCenterPos.x, tCenterPos.y + 1)))
                    {
                        isBlock = true;
                    }
                    else if (ValriroUtil.isHasPos(ObjectPoolerManager.Instance.WallPooler.PooledObjects, new Vector2(tCenterPos.x, tCenterPos.y + 1)))
                    {
                        isBlock = true;
                    }
                    else if (ValriroUtil.isHasPos(mBombs.GetComponentsInChildren<Transform>(), new Vector2(tCenterPos.x, tCenterPos.y + 1)))
                    {
                        isBlock = true;
                    }

                    break;
                case 4:
                    if (ValriroUtil.isHasPos(mBricks.GetComponentsInChildren<Transform>(), new Vector2(tCenterPos.x, tCenterPos.y - 1)))
                    {
                        isBlock = true;
                    }
                    else if (ValriroUtil.isHasPos(ObjectPoolerManager.Instance.WallPooler.PooledObjects, new Vector2(tCenterPos.x, tCenterPos.y - 1)))
                    {
                        isBlock = true;
                    }
                    else if (ValriroUtil.isHasPos(mBombs.GetComponentsInChildren<Transform>(), new Vector2(tCenterPos.x, tCenterPos.y - 1)))
                    {
                        isBlock = true;
                    }
                    break;
                default:
                    break;
            }

            if (isBlock)
            {

                // When blocked, the player slides to a neighbouring column or row only if it is
                // well off-centre. Example moving up at x = 2.7: the centre is 2.5 and t1 = 0.7 >
                // 0.6, so the target is 3.5. At x = 2.2 the target is 1.5, and between 0.3 and 0.6
                // nothing happens.
                if (stateMove == 3 || stateMove == 4)
                {
                    if (t1 > 0)
                    {
                        if (t1 > 0.6f)
                        {
                            tCenterPos.x += 1;
                        }
                        else if (t1 < 0.3f)
                        {
                            tCenterPos.x -= 1;
                        }
                        else
                        {
                            isBlock = false;
                        }
                    }
                    else
                    {
                        // For negative coordinates the thresholds are mirrored, because t1 is
                        // negative. Example: x = -1.2 gives centre -1.5 and t1 = -0.2, so the
                        // target is -0.5; x = -1.8 gives -2.5.
                        if (t1 > -0.3f)
                        {
                            tCenterPos.x += 1;
                        }
                        else if (t1 < -0.6f)
                        {
                            tCenterPos.x -= 1;
                        }
                        else
                        {
                            isBlock = false;
                        }
                    }
                }
                else if (stateMove == 1 || stateMove == 2)
                {
                    if (t2 > 0)
                    {

                        if (t2 > 0.6f)
                        {
                            tCenterPos.y += 1;
                        }
                        else if (t2 < 0.3f)
                        {
                            tCenterPos.y -= 1;
                        }
                        else
                        {
                            isBlock = false;
                        }
                    }
                    else
                    {
                        if (t2 > -0.3f)
                        {
                            tCenterPos.y += 1;
                        }
                        else if (t2 < -0.6f)
                        {
                            tCenterPos.y -= 1;
                        }
                        else
                        {
                            isBlock = false;
                        }
                    }
                }

               

                // The slide happens only if the target cell holds no bomb, brick, wall or tree.
                if ((isBlock && !ValriroUtil.isHasPos(mBombs.GetComponentsInChildren<Transform>(), tCenterPos)
                    && !ValriroUtil.isHasPos(mBricks.GetComponentsInChildren<Transform>(), tCenterPos)
                    && !ValriroUtil.isHasPos(ObjectPoolerManager.Instance.WallPooler.PooledObjects, tCenterPos)
                    && !ValriroUtil.isHasPos(ObjectPoolerManager.Instance.TreePooler.PooledObjects, tCenterPos)))
                {
                    if (stateMove == 3 || stateMove == 4)
                    {
                        // Only the axis across the movement is snapped; the position along the
                        // movement axis is kept, so the player keeps progressing.
                        tCenterPos.y = transform.position.y;
                    }
                    else if (stateMove == 1 || stateMove == 2)
                    {
                        tCenterPos.x = transform.position.x;
                    }
                    transform.position = tCenterPos;
                }
            }
        }
    }

    //------------------------------
    void OnTriggerStay2D(Collider2D col)
    {
        if (col.transform.tag.Equals("Tree"))
        {
            // While overlapping a tree trigger, the player is snapped each frame to the centre of
            // its current cell, using the same truncating rounding as elsewhere.
            Vector2 tCenterPos = transform.position;
            int x1 = (int)tCenterPos.x;
            float t1 = tCenterPos.x - x1;
            if (t1 > 0)
            {
                tCenterPos.x = x1 + 0.5f;
            }
            else
            {
                tCenterPos.x = x1 - 0.5f;
            }

            int y1 = (int)tCenterPos.y;
            float t2 = tCenterPos.y - y1;
            if (t2 > 0)
            {
                tCenterPos.y = y1 + 0.5f;
            }
            else
            {
                tCenterPos.y = y1 - 0.5f;
            }
            transform.position = tCenterPos;
        }
    }

	void OnTriggerEnter2D(Collider2D col)
	{
		// Ghost mode ends only after timeGhost has gone below zero and the player enters a
		// background tile that no bomb, brick, wall or tree occupies. This keeps the player from
		// turning solid inside an obstacle.
		if (timeGhost<0 && col.transform.tag.Equals("BG") && !ValriroUtil.isHasPos(mBombs.GetComponentsInChildren<Transform>(), col.transform.position)
			&& !ValriroUtil.isHasPos(mBricks.GetComponentsInChildren<Transform>(), col.transform.position)
			&& !ValriroUtil.isHasPos(ObjectPoolerManager.Instance.WallPooler.PooledObjects, col.transform.position)
			&& !ValriroUtil.isHasPos(ObjectPoolerManager.Instance.TreePooler.PooledObjects, col.transform.position))
		{
			GetComponent<CircleCollider2D> ().isTrigger = false;
			GetComponent<SpriteRenderer> ().color = new Color (1.0f, 1.0f, 1.0f, 1.0f);
			// Resetting to 0 stops Ghost from counting down further and keeps this branch from
			// repeating until ghost mode starts again.
			timeGhost = 0;
		}
	}

    //---------------------
    void OnCollisionEnter2D(Collision2D col)
    {
        // Only the local player's own instance acts on its touches; Global.statePlayer is his.
        if (isPlayer && col.gameObject.tag.Equals("Player"))
        {
          
            // While this player is dying, touching another player ends the dying state after 0.1 s
            // instead of the 10 s set in prepareToDeath.
            if (Global.statePlayer == 10)
            {
                StartCoroutine(disable(0.1f));
            }
            else
            {
                if(Global.statePlayer == 0)
                {
                    // A living player touching one whose animator is in the dying state 10 plays a
                    // death effect at that player and deactivates it. Online, that deactivation
                    // leads to Destroy through OnDisable.
                    if (col.gameObject.GetComponent<Animator> ().GetInteger ("State") == 10) {

						GameObject.Find ("Script").GetComponent<MenuInGame> ().updateExp (false);
						//animation
						GameObject ani = ObjectPoolerManager.Instance.DeathPooler.GetPooledObject ();
						ani.SetActive (true);
						ani.GetComponent<Death> ().intDeath ();
						ani.transform.position = col.gameObject.transform.position;
						col.gameObject.SetActive (false);
					}
                }
               
            }
        }
    }

    //-------------------------------
    void Ghost()
    {
        // timeGhost counts down seconds of ghost mode. Trigger mode and half transparency are
        // applied only when the value is exactly 30, that is, on the frame before its first
        // decrement.
        if (timeGhost > 0)
        {
            if (timeGhost==30)
            {
                GetComponent<CircleCollider2D>().isTrigger = true;
                GetComponent<SpriteRenderer>().color = new Color(1.0f, 1.0f, 1.0f, 0.5f);
            }
            timeGhost -= Time.deltaTime;
        }
    }

    public void prepareToDeath()
    {
        // Offline death is immediate: death effect, statePlayer 1 and destruction of the object.
        if (Global.mIsOffLine)
        {
            //animation
            GameObject ani = ObjectPoolerManager.Instance.DeathPooler.GetPooledObject();
            ani.SetActive(true);
            ani.GetComponent<Death>().intDeath();
            ani.transform.position = transform.position;
            // setup
            Global.statePlayer = 1;
            Destroy(gameObject);

        }
        else
        {
            if (GetComponent<PhotonView>().isMine)
            {
                // The guard against state 10 keeps a second call during the dying window from
                // repeating the lose and experience updates or starting another timer.
                if (Global.statePlayer != 10)
                {
                    GameObject.Find("Script").GetComponent<MenuInGame>().updateExp(true);
                    GameObject.Find("Script").GetComponent<MenuInGame>().lose();
                    Global.statePlayer = 10;
                    ani.SetInteger("State", 10);
                    // Sent to all clients so every copy of this player turns black while it is
                    // dying.
                    GetComponent<PhotonView>().RPC("chageColor", PhotonTargets.All, 2);

                    // If the player is still in state 10 after 10 seconds, disable finishes the
                    // death.
                    StartCoroutine(disable(10f));
                }
            }
        }
    }

    [PunRPC]
    void chageColor(int color)
    {
        // Code 2 paints the sprite black. Code 1 restores the owner's colour by finding the owner
        // in the player list and using its "color" custom property as an index into
        // Global.mPlayerColors.
        if (color == 2)
        {
            GetComponent<SpriteRenderer>().color = Color.black;
        }
        else if (color == 1)
        {
            for (int i = 0; i < PhotonNetwork.playerList.Length; i++)
            {
                if (PhotonNetwork.playerList[i].ID == GetComponent<PhotonView>().ownerId)
                {
                    GetComponent<SpriteRenderer>().color = Global.mPlayerColors[(int)PhotonNetwork.playerList[i].customProperties["color"]];
                    break;
                }
            }

        }
    }

    IEnumerator disable(float time)
    {
        // After waiting, it re-checks state 10 so the death is completed only if the player is
        // still dying.
        yield return new WaitForSeconds(time);
        if (Global.statePlayer == 10)
        {
            // lose is called here again after prepareToDeath has already called it, then state 1
            // marks the player dead before the networked object is removed.
            GameObject.Find("Script").GetComponent<MenuInGame>().lose();
            Global.statePlayer = 1;
            //animation
            GameObject ani = ObjectPoolerManager.Instance.DeathPooler.GetPooledObject();
            ani.SetActive(true);
            ani.GetComponent<Death>().intDeath();
            ani.transform.position = transform.position;
            PhotonNetwork.Destroy(gameObject);
        }
    }

    void OnDisable()
    {
        // Online, disabling the object, for example from OnCollisionEnter2D on another client,
        // destroys it; offline it is only deactivated.
        if (Global.mIsOffLine)
        {
            return;
        }
        Destroy(gameObject);
    }

    void OnDestroy()
    {
        if (Global.mIsOffLine)
        {
            // Offline destruction reports a result to the Script object's MenuInGame. The Find
            // check skips this when that object is absent.
            if (GameObject.Find("Script") != null)
            {
                GameObject.Find("Script").GetComponent<MenuInGame>().setResult(true);
            }
            return;
        }
    }

    public void saveMe()
    {
        // Removes this player's object over the network.
        PhotonNetwork.Destroy(gameObject);
    }
}
