/*
 * Moves one grid-walking enemy and kills the player on contact. mState picks both the speed and
 * the collision rule: state 1 turns at random when it bumps into something, states 2, 3 and 5
 * bounce off obstacles and may take side openings while crossing background tiles, and states 4
 * and 6 do the same but treat only trees as obstacles. States 3 and 6 also drop bombs on a timer.
 * Collision handlers only choose mVec or schedule a turn in stateChange and curBGPos; Update moves
 * along mVec every frame and applies a scheduled turn once the enemy reaches that tile's centre.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Game.SpriteGame;

namespace Game.Controller
{
    public class Enemy : MonoBehaviour
    {
        /// <summary>
        /// Behaviour selector read in Start, so it must be set before the enemy's first frame. It
        /// indexes GameConstants.enemy_speed and enemy_state2, picks the handler in
        /// OnTriggerEnter2D and is written to the animator's State parameter.
        /// </summary>
        public int mState;
        float speed;
        /// <summary>
        /// Unit direction of travel. Only the four axis vectors or their negations are ever
        /// assigned, and every Equals comparison below relies on that.
        /// </summary>
        Vector2 mVec;
        Animator mAni;

        /// <summary>
        /// Pending turn: 0 means none, 1 down, 2 up, 3 right and 4 left, as applied in changePos.
        /// </summary>
        int stateChange;
        /// <summary>
        /// Centre of the background tile where the pending turn must happen; Update measures the
        /// enemy's position against it.
        /// </summary>
        Vector3 curBGPos;

        /// <summary>
        /// Parents of the bombs and bricks, found by name in Start. Their children are scanned to
        /// test whether a cell is occupied.
        /// </summary>
        Transform mBombs;
        Transform mBricks;

        void Start()
        {
            mBombs = GameObject.Find("Bombs").transform;
            mBricks = GameObject.Find("Bricks").transform;
            mAni = GetComponent<Animator>();
            mAni.SetInteger("State", mState);

            speed = GameConstants.enemy_speed[mState];
            // The table value is divided by 50 to get world units per second, since Update scales
            // by Time.deltaTime. For example, a table speed of 100 gives 2 units per second.
            speed = speed / 50;

            stateChange = 0;

            mVec = Vector2.right;
            // Only states 3 and 6 lay bombs, and state4 loops for as long as the object stays
            // active.
            if (mState == 3 || mState == 6)
            {
                StartCoroutine(state4());
            }
        }

        void Update()
        {
            // Every handler that sets mVec to left also rotates the object -180 degrees around y,
            // which flips its local x axis. Translating by -mVec in local space therefore still
            // moves the object left in world space.
            if (mVec.Equals(Vector2.left))
            {
                transform.Translate(-mVec * Time.deltaTime * speed);
            }
            else
            {
                transform.Translate(mVec * Time.deltaTime * speed);
            }

            if (stateChange != 0)
            {
                Vector3 curPos = transform.position;
                // Turns once both coordinates are within 0.15 of the recorded tile centre,
                // comparing absolute values. For example, x 3.42 against a tile at 3.5 differs by
                // 0.08 and passes.
                if (Mathf.Abs(Mathf.Abs(curPos.x) - Mathf.Abs(curBGPos.x)) < .15f && Mathf.Abs(Mathf.Abs(curPos.y) - Mathf.Abs(curBGPos.y)) < .15f)
                {
                    changePos();
                }
            }

        }


        #region Collision

        void OnTriggerEnter2D(Collider2D col)
        {
            if (col.transform.tag.Equals("Player"))
            {
                // Contact is fatal only while the player's first child is inactive. With that
                // child active the enemy does nothing, and it also skips its own obstacle
                // handling.
                if (!col.transform.GetChild(0).gameObject.activeSelf)
                {
                    GameObject go = ObjectPoolerManager.Instance.DeathPooler.GetPooledObject();
                    go.SetActive(true);
                    go.GetComponent<Death>().intDeath();
                    go.transform.position = transform.position;
                    // Setting statePlayer to 1 enables Init's camera dragging and keeps Init's
                    // offline timeout from killing the player a second time.
                    Global.statePlayer = 1;
                    Destroy(col.gameObject);
                    AudioManager.Instance.PlayDeath();
                }
                return;
            }
            // States 2, 3 and 5 share state2, and states 4 and 6 share state3. State 0 and any
            // other value ignore all non-player contacts.
            switch (mState)
            {
                case 1: state1(col.transform); break;
                case 2: state2(col.transform); break;
                case 3: state2(col.transform); break;
                case 4: state3(col.transform); break;
                case 5: state2(col.transform); break;
                case 6: state3(col.transform); break;
                default: break;
            }
        }

        /// <summary>
        /// Random-turn rule for state 1, run on each contact with a bomb, brick, wall or tree.
        /// Background tiles and any other tags are ignored.
        /// </summary>
        void state1(Transform col)
        {
            if (col.tag.Equals("Bomb")
                || col.tag.Equals("Brick")
                || col.tag.Equals("Wall")
                || col.tag.Equals("Tree"))
            {
                Vector2 pos = transform.position;

                // Snaps to the centre of the current cell, with cells centred on half units. The
                // cast truncates toward zero, so 2.3 becomes 2.5 and -2.3 becomes -2.5, while an
                // exact 2.0 has no positive fraction and goes to 1.5.
                int posXInt = (int)pos.x;
                float posXDiv = pos.x - posXInt;
                if (posXDiv > 0)
                {
                    pos.x = posXInt + 0.5f;
                }
                else
                {
                    pos.x = posXInt - 0.5f;
                }

                int posYInt = (int)pos.y;
                float posYDiv = pos.y - posYInt;
                if (posYDiv > 0)
                {
                    pos.y = posYInt + 0.5f;
                }
                else
                {
                    pos.y = posYInt - 0.5f;
                }

                transform.position = pos;

                Vector3 rotation = Vector3.zero;

                // The integer Random.Range excludes its upper bound, so rd is 0, 1 or 2. Each
                // value has an equal chance: try one perpendicular side, try the other, or
                // reverse.
                int rd = Random.Range(0, 3);
                if (mVec.Equals(Vector2.right) || mVec.Equals(Vector2.left))
                {
                    switch (rd)
                    {
                        case 0:
                            // Probes the cell one unit above the snapped centre. If a wall, brick,
                            // tree or bomb sits there, the enemy reverses instead of turning.
                            pos.y += 1;
                            if (!ValriroUtil.isHasPos(ObjectPoolerManager.Instance.WallPooler.PooledObjects, pos)
                                && !ValriroUtil.isHasPos(mBricks.GetComponentsInChildren<Transform>(), pos)
                                && !ValriroUtil.isHasPos(ObjectPoolerManager.Instance.TreePooler.PooledObjects, pos)
                                && !ValriroUtil.isHasPos(mBombs.GetComponentsInChildren<Transform>(), pos))
                            {
                                mVec = Vector2.up;
                            }
                            else
                            {
                                mVec = -mVec;
                            }

                            break;
                        case 1:
                            pos.y -= 1;
                            if (!ValriroUtil.isHasPos(ObjectPoolerManager.Instance.WallPooler.PooledObjects, pos)
                                && !ValriroUtil.isHasPos(mBricks.GetComponentsInChildren<Transform>(), pos)
                                && !ValriroUtil.isHasPos(ObjectPoolerManager.Instance.TreePooler.PooledObjects, pos)
                                && !ValriroUtil.isHasPos(mBombs.GetComponentsInChildren<Transform>(), pos))
                            {
                                mVec = Vector2.down;
                            }
                            else
                            {
                                mVec = -mVec;
                            }

                            break;
                        case 2:
                            mVec = -mVec; break;
                    }
                }
                else if (mVec.Equals(Vector2.up) || mVec.Equals(Vector2.down))
                {
                    // Vertical travel mirrors the horizontal case, probing right for 0 and left
                    // for 1.
                    switch (rd)
                    {
                        case 0:
                            pos.x += 1;
                            if (!ValriroUtil.isHasPos(ObjectPoolerManager.Instance.WallPooler.PooledObjects, pos)
                                && !ValriroUtil.isHasPos(mBricks.GetComponentsInChildren<Transform>(), pos)
                                && !ValriroUtil.isHasPos(ObjectPoolerManager.Instance.TreePooler.PooledObjects, pos)
                                && !ValriroUtil.isHasPos(mBombs.GetComponentsInChildren<Transform>(), pos))
                            {
                                mVec = Vector2.right;
                            }
                            else
                            {
                                mVec = -mVec;
                            }

                            break;
                        case 1:
                            pos.x -= 1;
                            if (!ValriroUtil.isHasPos(ObjectPoolerManager.Instance.WallPooler.PooledObjects, pos)
                                && !ValriroUtil.isHasPos(mBricks.GetComponentsInChildren<Transform>(), pos)
                                && !ValriroUtil.isHasPos(ObjectPoolerManager.Instance.TreePooler.PooledObjects, pos)
                                && !ValriroUtil.isHasPos(mBombs.GetComponentsInChildren<Transform>(), pos))
                            {
                                mVec = Vector2.left;
                            }
                            else
                            {
                                mVec = -mVec;
                            }

                            break;
                        case 2:
                            mVec = -mVec; break;
                    }
                }

                // The rotation starts from zero each time, so only a final leftward heading keeps
                // the -180 flip that Update relies on.
                if (mVec.Equals(Vector2.left))
                {
                    rotation.y = -180f;
                }
                transform.eulerAngles = rotation;
            }
        }

        /// <summary>
        /// Bounce rule for states 2, 3 and 5: obstacles reverse the enemy, and background tiles may
        /// schedule a turn into a free side cell.
        /// </summary>
        void state2(Transform col)
        {
            if (col.tag.Equals("Bomb")
                || col.tag.Equals("Brick")
                || col.tag.Equals("Wall")
                || col.tag.Equals("Tree"))
            {
                // Snapping first puts the enemy on the cell next to the obstacle, so the offsets
                // below land on cell centres.
                defaultPos();
                Vector3 rotation = Vector3.zero;
                Vector3 onewallPos = col.transform.position;

                if (mVec.Equals(Vector2.right))
                {
                    mVec = Vector2.left;
                    rotation.y = -180f;

                    // Two cells back from the obstacle is the cell on the enemy's far side, the
                    // one it is about to move into. For example, hitting a wall at x 5.5 while
                    // going right leaves the enemy at 4.5 and probes 3.5.
                    onewallPos.x -= 2;

                }
                else if (mVec.Equals(Vector2.left))
                {
                    mVec = Vector2.right;
                    onewallPos.x += 2;
                }
                else if (mVec.Equals(Vector2.up))
                {
                    mVec = Vector2.down;
                    onewallPos.y -= 2;
                }
                else if (mVec.Equals(Vector2.down))
                {
                    mVec = Vector2.up;
                    onewallPos.y += 2;
                }

                // If that cell also holds a wall, brick or tree (bombs are not checked here), the
                // enemy is blocked both ways on this axis. It then turns up from horizontal travel
                // or right from vertical travel, with the flip cleared.
                if (ValriroUtil.isHasPos(ObjectPoolerManager.Instance.WallPooler.PooledObjects, onewallPos)
                                || ValriroUtil.isHasPos(mBricks.GetComponentsInChildren<Transform>(), onewallPos)
                                || ValriroUtil.isHasPos(ObjectPoolerManager.Instance.TreePooler.PooledObjects, onewallPos))
                {
                    rotation.y = 0;
                    if (mVec.Equals(Vector2.right) || mVec.Equals(Vector2.left))
                    {
                        mVec = Vector2.up;
                    }
                    else if (mVec.Equals(Vector2.up) || mVec.Equals(Vector2.down))
                    {
                        mVec = Vector2.right;
                    }
                }

                transform.eulerAngles = rotation;
            }
            else if (col.transform.tag.Equals("BG"))
            {
                Vector3 bgpos = col.position;

                if (mVec.Equals(Vector2.left) || mVec.Equals(Vector2.right))
                {
                    if (Random.Range(0, GameConstants.enemy_state2[mState]) == 0)
                    {
                        int count = 0;
                        // side starts at code 1 (down) and becomes 2 (up) if the upper cell is
                        // free, so with exactly one free cell it names that cell. With no free
                        // cell, stateChange is left as it was.
                        int side = 1;
                        bgpos.y += 1;
                        if (!ValriroUtil.isHasPos(ObjectPoolerManager.Instance.WallPooler.PooledObjects, bgpos)
                            && !ValriroUtil.isHasPos(mBricks.GetComponentsInChildren<Transform>(), bgpos)
                            && !ValriroUtil.isHasPos(ObjectPoolerManager.Instance.TreePooler.PooledObjects, bgpos))
                        {
                            count++;
                            side = 2;
                        }

                        // Subtracting two moves the probe from the upper neighbour to the lower
                        // one.
                        bgpos.y -= 2;
                        if (!ValriroUtil.isHasPos(ObjectPoolerManager.Instance.WallPooler.PooledObjects, bgpos)
                            && !ValriroUtil.isHasPos(mBricks.GetComponentsInChildren<Transform>(), bgpos)
                            && !ValriroUtil.isHasPos(ObjectPoolerManager.Instance.TreePooler.PooledObjects, bgpos))
                        {
                            count++;
                        }

                        // With one opening it turns into it; only with two openings is the direction
                        // random.
                        if (count == 1)
                        {
                            stateChange = side;
                        }
                        else if (count == 2)
                        {
                            if (Random.Range(0, 2) == 0)
                            {
                                stateChange = 2;
                            }
                            else
                            {
                                stateChange = 1;
                            }
                        }
                    }
                }
                else if (mVec.Equals(Vector2.up) || mVec.Equals(Vector2.down))
                {
                    if (Random.Range(0, GameConstants.enemy_state2[mState]) == 0)
                    {
                        int count = 0;
                        // Same scheme on the x axis: side defaults to 4 (left) and becomes 3
                        // (right) when the right-hand cell is free.
                        int side = 4;
                        bgpos.x += 1;
                        if (!ValriroUtil.isHasPos(ObjectPoolerManager.Instance.WallPooler.PooledObjects, bgpos)
                            && !ValriroUtil.isHasPos(mBricks.GetComponentsInChildren<Transform>(), bgpos)
                            && !ValriroUtil.isHasPos(ObjectPoolerManager.Instance.TreePooler.PooledObjects, bgpos))
                        {
                            count++;
                            side = 3;
                        }

                        bgpos.x -= 2;
                        if (!ValriroUtil.isHasPos(ObjectPoolerManager.Instance.WallPooler.PooledObjects, bgpos)
                            && !ValriroUtil.isHasPos(mBricks.GetComponentsInChildren<Transform>(), bgpos)
                            && !ValriroUtil.isHasPos(ObjectPoolerManager.Instance.TreePooler.PooledObjects, bgpos))
                        {
                            count++;
                        }

                        if (count == 1)
                        {
                            stateChange = side;
                        }
                        else if (count == 2)
                        {
                            if (Random.Range(0, 2) == 0)
                            {
                                stateChange = 4;
                            }
                            else
                            {
                                stateChange = 3;
                            }
                        }
                    }
                }

                // Records this tile's centre whenever a turn is pending after the checks, and
                // Update applies the turn when the enemy reaches it.
                if (stateChange != 0)
                {
                    curBGPos = col.position;
                }
            }
        }

        /// <summary>
        /// Rule for states 4 and 6. It works like state2, but only trees count, both as obstacles
        /// and when probing side cells, so contacts with bombs, bricks and walls cause no turn.
        /// There is also no boxed-in check after reversing.
        /// </summary>
        void state3(Transform col)
        {

            if (col.tag.Equals("Tree"))
            {
                defaultPos();
                Vector3 rotation = Vector3.zero;

                if (mVec.Equals(Vector2.right))
                {
                    mVec = Vector2.left;
                    rotation.y = -180;
                }
                else if (mVec.Equals(Vector2.left))
                {
                    mVec = Vector2.right;
                }
                else if (mVec.Equals(Vector2.up))
                {
                    mVec = Vector2.down;
                }
                else if (mVec.Equals(Vector2.down))
                {
                    mVec = Vector2.up;
                }

                transform.eulerAngles = rotation;
            }
            else if (col.transform.tag.Equals("BG"))
            {
                Vector3 bgpos = col.position;

                if (mVec.Equals(Vector2.left) || mVec.Equals(Vector2.right))
                {
                    if (Random.Range(0, GameConstants.enemy_state2[mState]) == 0)
                    {
                        int count = 0;
                        int side = 1;
                        bgpos.y += 1;
                        if (!ValriroUtil.isHasPos(ObjectPoolerManager.Instance.TreePooler.PooledObjects, bgpos))
                        {
                            count++;
                            side = 2;
                        }

                        bgpos.y -= 2;
                        if (!ValriroUtil.isHasPos(ObjectPoolerManager.Instance.TreePooler.PooledObjects, bgpos))
                        {
                            count++;
                        }

                        if (count == 1)
                        {
                            stateChange = side;
                        }
                        else if (count == 2)
                        {
                            if (Random.Range(0, 2) == 0)
                            {
                                stateChange = 2;
                            }
                            else
                            {
                                stateChange = 1;
                            }
                        }
                    }
                }
                else if (mVec.Equals(Vector2.up) || mVec.Equals(Vector2.down))
                {
                    if (Random.Range(0, GameConstants.enemy_state2[mState]) == 0)
                    {

                        int count = 0;
                        int side = 4;
                        bgpos.x += 1;
                        if (!ValriroUtil.isHasPos(ObjectPoolerManager.Instance.TreePooler.PooledObjects, bgpos))
                        {
                            count++;
                            side = 3;
                        }

                        bgpos.x -= 2;
                        if (!ValriroUtil.isHasPos(ObjectPoolerManager.Instance.TreePooler.PooledObjects, bgpos))
                        {
                            count++;
                        }

                        if (count == 1)
                        {
                            stateChange = side;
                        }
                        else if (count == 2)
                        {
                            if (Random.Range(0, 2) == 0)
                            {
                                stateChange = 4;
                            }
                            else
                            {
                                stateChange = 3;
                            }
                        }
                    }
                }

                if (stateChange != 0)
                {
                    curBGPos = col.position;
                }
            }
        }

        /// <summary>
        /// Bomb-laying loop for states 3 and 6. Every 3 seconds for state 6, and every 6 seconds
        /// otherwise, it drops a bomb on the current cell. It skips the drop if a bomb, wall or
        /// brick is already there; trees are not checked.
        /// </summary>
        IEnumerator state4()
        {
            while (gameObject.activeSelf)
            {
                if (mState == 6)
                {
                    yield return new WaitForSeconds(3);
                }
                else
                {
                    yield return new WaitForSeconds(6);
                }


                Vector2 pos = transform.position;

                int posXInt = (int)pos.x;
                float posXDiv = pos.x - posXInt;
                if (posXDiv > 0)
                {
                    pos.x = posXInt + 0.5f;
                }
                else
                {
                    pos.x = posXInt - 0.5f;
                }

                int posYInt = (int)pos.y;
                float posYDiv = pos.y - posYInt;
                if (posYDiv > 0)
                {
                    pos.y = posYInt + 0.5f;
                }
                else
                {
                    pos.y = posYInt - 0.5f;
                }

                if (!ValriroUtil.isHasPos(mBombs.GetComponentsInChildren<Transform>(), pos)
                     && !ValriroUtil.isHasPos(ObjectPoolerManager.Instance.WallPooler.PooledObjects, pos)
                     && !ValriroUtil.isHasPos(mBricks.GetComponentsInChildren<Transform>(), pos))
                {
                    // Loads the prefab named bomb from Resources and instantiates a new copy each
                    // time, rather than taking one from a pool.
                    GameObject go = (GameObject)Instantiate(Resources.Load<GameObject>("bomb"));
                    go.GetComponent<Bomb>().autoDisable(true);
                    go.transform.position = pos;
                }
            }
        }

        /// <summary>
        /// Moves the enemy to its cell centre, using the same rounding as state1.
        /// </summary>
        void defaultPos()
        {
            Vector2 pos = transform.position;

            int posXInt = (int)pos.x;
            float posXDiv = pos.x - posXInt;
            if (posXDiv > 0)
            {
                pos.x = posXInt + 0.5f;
            }
            else
            {
                pos.x = posXInt - 0.5f;
            }

            int posYInt = (int)pos.y;
            float posYDiv = pos.y - posYInt;
            if (posYDiv > 0)
            {
                pos.y = posYInt + 0.5f;
            }
            else
            {
                pos.y = posYInt - 0.5f;
            }

            transform.position = pos;
        }

        /// <summary>
        /// Rounds the same way as defaultPos but only returns the centre, with z 0 from the Vector2
        /// conversion, and leaves the enemy where it is.
        /// </summary>
        Vector3 getDefaultPos()
        {
            Vector2 pos = transform.position;

            int posXInt = (int)pos.x;
            float posXDiv = pos.x - posXInt;
            if (posXDiv > 0)
            {
                pos.x = posXInt + 0.5f;
            }
            else
            {
                pos.x = posXInt - 0.5f;
            }

            int posYInt = (int)pos.y;
            float posYDiv = pos.y - posYInt;
            if (posYDiv > 0)
            {
                pos.y = posYInt + 0.5f;
            }
            else
            {
                pos.y = posYInt - 0.5f;
            }

            return pos;
        }

        /// <summary>
        /// Snaps to the tile centre, sets mVec from the pending code, and rebuilds the rotation so
        /// that only code 4 (left) carries the -180 flip.
        /// </summary>
        void changePos()
        {
            defaultPos();
            Vector3 rotation = Vector3.zero;

            switch (stateChange)
            {
                case 1: mVec = Vector2.down;
                    break;
                case 2: mVec = Vector2.up;
                    break;
                case 3: mVec = Vector2.right;
                    break;
                case 4:
                    {
                        mVec = Vector2.left;
                        rotation.y = -180;
                        break;
                    }
            }

            transform.eulerAngles = rotation;
            // Clearing both values stops Update from turning again at the same tile.
            stateChange = 0;
            curBGPos = Vector3.zero;
        }
        #endregion
    }
}
