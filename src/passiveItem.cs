/*
 * Drives the scene's physics pieces that are not tapped directly. One ItemType per instance picks
 * which branch of each Unity callback runs. Start registers certain pieces in slots on
 * Mediate.instance, which TouchItem and the ball's collision branch later read back to act on
 * pieces they do not own. Update moves arrows, pins wheel children in place, and starts a one-off
 * iTween swing on the two boards when their rotate flag is raised, either by a mouse press or by a
 * TouchItem switch. OnCollisionEnter2D carries the chain reactions: arrows and balls break ice,
 * launch bats, scatter lids, damage enemies and play sounds through Audio.instance.
 */
using UnityEngine;

public class PassiveItem : MonoBehaviour
{
    /// <summary>
    /// Only the arrow branch of Update reads this, as local x units per second; a negative value
    /// moves the arrow left.
    /// </summary>
    [SerializeField] private float speed;
    /// <summary>
    /// Raise to swing a rotateRightWood once; Update clears it as the tween starts. Every left
    /// mouse press raises it again on every instance.
    /// </summary>
    public bool rotate1;
    /// <summary>
    /// Same as rotate1, for a rotateLefttWood.
    /// </summary>
    public bool rotate2;
    /// <summary>
    /// When a polaxe touches an Enemy, this renderer is given polaxeSprite; a null renderer skips
    /// that swap.
    /// </summary>
    public SpriteRenderer polaxeSpr;
    public Sprite polaxeSprite;
    public enum ItemType
    {
        arrow,              //箭
        ball,               //小球
        passiveWheelChild,  //车轮子
        passiveWheelChild1, //车轮子
        attackWood1,        //x型机关
        attackWood2,        //x型机关
        attackWood3,        //x型机关
        rotateRightWood,    //摆动板
        rotateLefttWood,    //摆动板
        gai1,               //盖子
        gai2,
        gai3,
        gai4,
        gai5,
        gai6,
        bat,                //板
        pushBall,           //推球
        objectWithSpringJoint,//弹性物体，机关关闭要取消
        rotateUp,           //箱子
        polaxe,              //斧头
        specialBall
    }
    /// <summary>
    /// Selects the branch taken in Start, Update and OnCollisionEnter2D. A specialBall changes this
    /// to ball after its first enemy hit.
    /// </summary>
    public ItemType _ItemType;
    private void Start()
    {
        // Wood1 runs now, Wood2 after 1 s and Wood3 after 2 s. Each releases only its own
        // attackWood type, so the three X pieces drop one second apart. Every instance schedules
        // these calls, whatever its type.
        Wood1();
        Invoke("Wood2", 1f);
        Invoke("Wood3", 2);

        // The gai cases fill fixed slots: gai1 to gai3 go to Mediate.instance.gai1[0..2] and gai4
        // to gai6 go to gai2[0..2], so both arrays need at least three entries. With no Mediate
        // instance the piece is simply not registered.
        switch (_ItemType)
        {
            case ItemType.rotateLefttWood:
                if (Mediate.instance == null) return;
                Mediate.instance.leftRotateObj = gameObject;
                break;
            case ItemType.rotateRightWood:
                if (Mediate.instance == null) return;
                Mediate.instance.rightRotateObj = gameObject;
                break;
            case ItemType.gai1:
                if (Mediate.instance == null) return;
                Mediate.instance.gai1[0] = gameObject;
                break;
            case ItemType.gai2:
                if (Mediate.instance == null) return;
                Mediate.instance.gai1[1] = gameObject;
                break;
            case ItemType.gai3:
                if (Mediate.instance == null) return;
                Mediate.instance.gai1[2] = gameObject;
                break;
            case ItemType.gai4:
                if (Mediate.instance == null) return;
                Mediate.instance.gai2[0] = gameObject;
                break;
            case ItemType.gai5:
                if (Mediate.instance == null) return;
                Mediate.instance.gai2[1] = gameObject;
                break;
            case ItemType.gai6:
                if (Mediate.instance == null) return;
                Mediate.instance.gai2[2] = gameObject;
                break;
            case ItemType.pushBall:
                if (Mediate.instance == null) return;
                Mediate.instance.pushBall = gameObject;
                break;
            case ItemType.objectWithSpringJoint:
                if (Mediate.instance == null) return;
                Mediate.instance.objSpringJoint = gameObject;
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// Clearing isKinematic hands the body to the physics engine, so from then on gravity and
    /// collisions move it.
    /// </summary>
    void Wood1()
    {
        if (_ItemType == ItemType.attackWood1)
        {
            GetComponent<Rigidbody2D>().isKinematic = false;
        }
    }
    void Wood2()
    {
        if (_ItemType == ItemType.attackWood2)
        {
            GetComponent<Rigidbody2D>().isKinematic = false;
        }
    }
    void Wood3()
    {
        if (_ItemType == ItemType.attackWood3)
        {
            GetComponent<Rigidbody2D>().isKinematic = false;
        }
    }
    /// <summary>
    /// Latch for the pushbat2 branch. It is set on the first contact, so the registered pushBall is
    /// pushed only once per ball.
    /// </summary>
    bool canAddForce;
    /// <summary>
    /// Cleared when an arrow hits a wall, which stops it from advancing.
    /// </summary>
    bool move = true;
    void Update()
    {
        switch (_ItemType)
        {
            case ItemType.arrow:
                if (move)
                {
                    // Scaled by frame time, so the rate does not depend on frame rate. For
                    // example, speed 5 at 0.02 s per frame adds 0.1 to local x.
                    transform.localPosition = new Vector3(transform.localPosition.x + speed * Time.deltaTime, transform.localPosition.y, transform.localPosition.z);
                }
                break;
            case ItemType.passiveWheelChild:
                // Runs every frame. Rotation is reset and a world y is set, but the final
                // localPosition assignment decides where the child ends up: at its parent's origin
                // with no rotation.
                transform.eulerAngles = Vector3.zero;
                transform.position = new Vector3(transform.position.x, -3.5f, 0);
                transform.localPosition = Vector3.zero;
                break;
            case ItemType.passiveWheelChild1:
                // Same as above, except the child is held 1.85 local units along its parent's x
                // axis.
                transform.eulerAngles = Vector3.zero;
                transform.position = new Vector3(transform.position.x, -3.7f, 0);
                transform.localPosition = new Vector3(1.85f, 0, 0);
                break;
            case ItemType.rotateRightWood:
                // The flag is cleared before the tween starts, so the swing begins once per
                // raising rather than every frame.
                if (rotate1)
                {
                    rotate1 = false;
                    iTween.RotateTo(gameObject, iTween.Hash("rotation", new Vector3(0, 0, -34.25f), "time", 1.5f, "easeType", iTween.EaseType.easeOutElastic));
                }
                break;
            case ItemType.rotateLefttWood:
                if (rotate2)
                {
                    rotate2 = false;
                    iTween.RotateTo(gameObject, iTween.Hash("rotation", new Vector3(0, 0, 280), "time", 0.5f, "easeType", iTween.EaseType.linear));
                }
                break;
            default:
                break;
        }
        // A left press anywhere raises both flags on every PassiveItem, but only the two board
        // types act on them. This check runs after the switch, so the flags are consumed on the
        // next frame.
        if (Input.GetMouseButtonDown(0))
        {
            rotate1 = true;
            rotate2 = true;
        }
    }

    private void OnCollisionEnter2D(Collision2D col)
    {
        switch (_ItemType)
        {
            case ItemType.arrow:
                // An arrow stops on a wall, breaks ice with its own sound, or knocks a ball back
                // left and slightly up. The hit sound then plays for any contact, unless
                // Audio.instance is missing.
                if (col.gameObject.tag == "wall")
                {
                    move = false;
                }
                else if (col.gameObject.tag == "iceroad")
                {
                    if (Audio.instance == null) return;
                    Audio.instance.source.PlayOneShot(Audio.instance.iceCrash);
                    col.gameObject.SetActive(false);
                }
                else if (col.gameObject.tag == "ball")
                {
                    col.gameObject.GetComponent<Rigidbody2D>().AddForce(new Vector2(-500f, 50f));
                }
                if (Audio.instance == null) return;
                Audio.instance.source.PlayOneShot(Audio.instance.arrowHit);
                break;
            // Every return in this branch leaves the whole handler. A missing Audio.instance after
            // an enemy hit therefore also skips the tag checks below.
            case ItemType.ball:
                // canGetHit works as a latch. It is set before Damage, so an enemy is killed and
                // voiced only once however often it is touched.
                if (col.gameObject.GetComponent<Enemy>() != null && !col.gameObject.GetComponent<Enemy>().canGetHit)
                {
                    col.gameObject.GetComponent<Enemy>().canGetHit = true;
                    col.gameObject.GetComponent<Enemy>().Damage();
                    if (Audio.instance == null) return;
                    Audio.instance.source.PlayOneShot(Audio.instance.zbDead[Random.Range(0, Audio.instance.zbDead.Length)]);
                }
                // Breaking ice starts the poleaxe swing through TouchItem.poleaxeStartAttack and
                // freezes the bridge one second later. Without Mediate.instance neither step
                // happens.
                if (col.gameObject.tag == "iceroad")
                {
                    col.gameObject.SetActive(false);
                    if (Mediate.instance == null) return;
                    if (Mediate.instance.polaxe != null)
                    {
                        Mediate.instance.polaxe.GetComponent<TouchItem>().poleaxeStartAttack = true;

                    }
                    if (Mediate.instance.bridge != null)
                    {
                        Invoke("SetBridgeStatic", 1f);
                    }
                }
                else if (col.gameObject.tag == "pushbat")
                {
                    pushBat = col.gameObject;
                    // Only a push bat to the right of the ball is launched, up and to the right,
                    // and it is destroyed 0.1 s later. pushBat keeps it for DestroyPushBat, so
                    // another bat hit within that time replaces the stored target.
                    if (transform.position.x < col.gameObject.transform.position.x)
                    {
                        Rigidbody2D rig = col.gameObject.GetComponent<Rigidbody2D>();
                        rig.isKinematic = false;
                        rig.AddForce(new Vector2(500, 1000));
                        Invoke("DestroyPushBat", 0.1f);
                    }

                }
                else if (col.gameObject.tag == "pushback")
                {
                    // Pushes the ball back to the left on every contact with this surface.
                    gameObject.GetComponent<Rigidbody2D>().AddForce(new Vector2(-100, gameObject.GetComponent<Rigidbody2D>().velocity.y));
                }
                else if (col.gameObject.tag == "pushbat1")
                {
                    // Kicks this ball right and up on every contact.
                    gameObject.GetComponent<Rigidbody2D>().AddForce(new Vector2(500, 225));
                }
                else if (col.gameObject.tag == "rotateiceroad")
                {
                    if (Mediate.instance == null) return;
                    // Frees each registered lid from its parent and gives it a Rigidbody2D if it
                    // has none. It then throws the lid toward the side it leans: z in (180, 360)
                    // gets x from -700 to -501, and z in (0, 180) gets x from 500 to 699, both
                    // with y from 200 to 399. A lid at exactly 0 or 180 degrees gets a body but no
                    // push. A lid that already had a body is only unparented.
                    for (int i = 0; i < Mediate.instance.gai1.Length; i++)
                    {
                        Mediate.instance.gai1[i].transform.SetParent(null);
                        if (Mediate.instance.gai1[i].GetComponent<Rigidbody2D>() == null)
                        {
                            Mediate.instance.gai1[i].AddComponent<Rigidbody2D>();

                            if (Mediate.instance.gai1[i].transform.eulerAngles.z > 180 && Mediate.instance.gai1[i].transform.eulerAngles.z < 360)
                            {
                                Mediate.instance.gai1[i].GetComponent<Rigidbody2D>().AddForce(new Vector2(Random.Range(-700, -500), Random.Range(200, 400)));
                                continue;
                            }
                            if (Mediate.instance.gai1[i].transform.eulerAngles.z > 0 && Mediate.instance.gai1[i].transform.eulerAngles.z < 180)
                            {
                                Mediate.instance.gai1[i].GetComponent<Rigidbody2D>().AddForce(new Vector2(Random.Range(500, 700), Random.Range(200, 400)));
                            }
                        }
                    }
                    // Same treatment for the second set of three lids.
                    for (int i = 0; i < Mediate.instance.gai2.Length; i++)
                    {
                        Mediate.instance.gai2[i].transform.SetParent(null);
                        if (Mediate.instance.gai2[i].GetComponent<Rigidbody2D>() == null)
                        {
                            Mediate.instance.gai2[i].AddComponent<Rigidbody2D>();
                            if (Mediate.instance.gai2[i].transform.eulerAngles.z > 180 && Mediate.instance.gai2[i].transform.eulerAngles.z < 360)
                            {                               
                                Mediate.instance.gai2[i].GetComponent<Rigidbody2D>().AddForce(new Vector2(Random.Range(-700, -500), Random.Range(200, 400)));
                                continue;
                            }
                            if (Mediate.instance.gai2[i].transform.eulerAngles.z > 0 && Mediate.instance.gai2[i].transform.eulerAngles.z < 180)
                            {                                
                                Mediate.instance.gai2[i].GetComponent<Rigidbody2D>().AddForce(new Vector2(Random.Range(500, 700), Random.Range(200, 400)));
                            }
                        }
                    }
                }
                else if (col.gameObject.tag == "pushbat2")
                {
                    if (Mediate.instance == null) return;
                    if (!canAddForce)
                    {
                        canAddForce = true;
                        // Pushes the registered pushBall, not this ball.
                        Mediate.instance.pushBall.GetComponent<Rigidbody2D>().AddForce(new Vector2(250, 350));
                    }
                }
                break;
            case ItemType.bat:
                if (col.gameObject.tag == "wall")
                {
                    // A bat that hits a wall deactivates the wall, not itself.
                    col.gameObject.SetActive(false);
                }
                break;
            case ItemType.rotateUp:
                if (col.gameObject.tag == "wall")
                {
                    // Turning the motor off lets the hinge swing freely once the box reaches a
                    // wall.
                    GetComponent<HingeJoint2D>().useMotor = false;
                }
                break;
            case ItemType.polaxe:
                // Uses the same canGetHit latch as the ball, so an enemy is damaged only once. The
                // sprite swap runs on every enemy contact, hit or not, but is skipped when
                // Audio.instance is missing on a first hit.
                if (col.gameObject.GetComponent<Enemy>() != null)
                {
                    if (!col.gameObject.GetComponent<Enemy>().canGetHit)
                    {
                        col.gameObject.GetComponent<Enemy>().canGetHit = true;
                        col.gameObject.GetComponent<Enemy>().Damage();
                        if (Audio.instance == null) return;
                        Audio.instance.source.PlayOneShot(Audio.instance.zbDead[Random.Range(0, Audio.instance.zbDead.Length)]);
                    }
                    if (polaxeSpr == null) return;
                    polaxeSpr.sprite = polaxeSprite;

                }
                break;
            case ItemType.specialBall:
                // No latch here: the first enemy touched is damaged directly, then this piece
                // becomes a plain ball, so later hits go through the latched ball branch.
                if (col.gameObject.GetComponent<Enemy>() != null)
                {
                    col.gameObject.GetComponent<Enemy>().Damage();
                    _ItemType = ItemType.ball;
                    if (Audio.instance == null) return;
                    Audio.instance.source.PlayOneShot(Audio.instance.zbDead[Random.Range(0, Audio.instance.zbDead.Length)]);
                }
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// Last push bat struck from its left side. DestroyPushBat destroys it and clears the
    /// reference, so a repeat call does nothing.
    /// </summary>
    GameObject pushBat;
    void DestroyPushBat()
    {
        if (pushBat != null)
        {
            Destroy(pushBat);
            pushBat = null;
        }
    }
    /// <summary>
    /// Freezes the bridge in place. Mediate.instance and its bridge must still exist one second
    /// after the ball broke the ice.
    /// </summary>
    void SetBridgeStatic()
    {
        Mediate.instance.bridge.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezePosition | RigidbodyConstraints2D.FreezeRotation;
    }

}
