/*
 * Applies each tappable piece's reaction, chosen by the ItemType of the object under the pointer
 * rather than of the scanning instance. Start begins the robe's sway and registers the poleaxe and
 * bridge in Mediate.instance for PassiveItem to reach. Update maps the pointer to world space and
 * point-tests there. It then drops, fires, frees joints, sets wheel speeds or raises a PassiveItem
 * board's rotate flag. No button is checked, so the pointer resting over a piece is enough.
 */
using UnityEngine;

/// <summary>
/// Tap-activated piece. Every instance raycasts at the pointer each frame, so a target under the
/// pointer is handled by every TouchItem in the scene. isHit and canShoot are kept on the target;
/// rig belongs to the scanning instance.
/// </summary>
public class TouchItem : MonoBehaviour
{
    public enum ItemType
    {
        robe,   //斗篷
        achery, //弓射
        poleaxe,    //斧头
        realPendulum,   //摆动物体
        rightWheel, //轮子
        leftWheel,
        carWheel,
        bridge,//桥
        specialRightWheel,
        leftSwitch,//摆动板开关
        rightSwitch,
    }
    public ItemType _ItemType;
    private void Start()
    {
        switch (_ItemType)
        {
            case ItemType.robe:
                Move1();
                break;
            case ItemType.poleaxe:
                if (Mediate.instance == null) return;
                Mediate.instance.polaxe = gameObject;
                break;
            case ItemType.bridge:
                if (Mediate.instance == null) return;
                Mediate.instance.bridge = gameObject;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Once the robe is hit, this stops its sway: Move1 and Move2 return early, so the current
    /// tween finishes and no new one starts.
    /// </summary>
    bool isHit;
    /// <summary>
    /// Latch so an archer fires only once.
    /// </summary>
    bool canShoot;
    [HideInInspector]
    public bool poleaxeStartAttack;
    /// <summary>
    /// Overwritten with the wheel's body on each frame the pointer is over a wheel.
    /// </summary>
    public Rigidbody2D rig;
    /// <summary>
    /// Move1 and Move2 call each other through oncomplete, swaying between 70 and 110 degrees, one
    /// second each way.
    /// </summary>
    void Move1()
    {
        if (isHit) return;
        iTween.RotateTo(gameObject, iTween.Hash("rotation", new Vector3(0, 0, 70), "time", 1, "easeType", iTween.EaseType.linear, "oncomplete", "Move2"));
    }
    void Move2()
    {
        if (isHit) return;
        iTween.RotateTo(gameObject, iTween.Hash("rotation", new Vector3(0, 0, 110), "time", 1, "easeType", iTween.EaseType.linear, "oncomplete", "Move1"));
    }
    /// <summary>
    /// Move3 and Move4 swing between 45 and -45 degrees in an endless oncomplete loop that no flag
    /// stops.
    /// </summary>
    void Move3()
    {
        iTween.RotateTo(gameObject, iTween.Hash("rotation", new Vector3(0, 0, 45), "time", 1, "easeType", iTween.EaseType.linear, "oncomplete", "Move4"));
    }
    void Move4()
    {
        iTween.RotateTo(gameObject, iTween.Hash("rotation", new Vector3(0, 0, -45), "time", 1, "easeType", iTween.EaseType.linear, "oncomplete", "Move3"));
    }
    void Update()
    {
        // Requires a camera tagged as main.
        Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        {
            // A zero direction makes this a point test that returns the collider at the pointer,
            // if there is one.
            RaycastHit2D hit = Physics2D.Raycast(mousePos, Vector2.zero);//有碰撞体的对象就会被检测到
            if (hit != null && hit.collider != null && hit.collider.gameObject.GetComponent<TouchItem>() != null)
            {
                switch (hit.collider.gameObject.GetComponent<TouchItem>()._ItemType)
                {
                    case ItemType.robe:
                        if (!hit.collider.gameObject.GetComponent<TouchItem>().isHit)
                        {
                            hit.collider.gameObject.GetComponent<TouchItem>().isHit = true;
                            // Turning on gravity for the first child lets it fall. The robe must
                            // have a child with a Rigidbody2D.
                            hit.collider.gameObject.transform.GetChild(0).gameObject.GetComponent<Rigidbody2D>().gravityScale = 1;
                        }
                        break;
                    case ItemType.achery:
                        if (!hit.collider.gameObject.GetComponent<TouchItem>().canShoot)
                        {
                            hit.collider.gameObject.GetComponent<TouchItem>().canShoot = true;
                            // Enabling the first child's PassiveItem starts its Update, so an
                            // arrow child begins flying. Its collider is switched on too if it was
                            // off.
                            hit.collider.gameObject.transform.GetChild(0).gameObject.GetComponent<PassiveItem>().enabled = true;
                            if (!hit.collider.gameObject.transform.GetChild(0).gameObject.GetComponent<BoxCollider2D>().enabled)
                            {
                                hit.collider.gameObject.transform.GetChild(0).gameObject.GetComponent<BoxCollider2D>().enabled = true;
                            }
                        }
                        break;
                    case ItemType.poleaxe:
                        break;
                    case ItemType.realPendulum:
                        // Detaches and frees the pendulum, disables both joints on the registered
                        // spring object, then deactivates the pendulum.
                        if (hit.collider.gameObject.GetComponent<HingeJoint2D>() != null)
                        {
                            hit.collider.gameObject.GetComponent<HingeJoint2D>().connectedBody = null;
                            hit.collider.gameObject.GetComponent<HingeJoint2D>().enabled = false;
                        }
                        hit.collider.gameObject.GetComponent<Rigidbody2D>().isKinematic = false;
                        if (Mediate.instance != null && Mediate.instance.objSpringJoint != null)
                        {
                            Mediate.instance.objSpringJoint.GetComponent<SpringJoint2D>().enabled = false;
                            Mediate.instance.objSpringJoint.GetComponent<HingeJoint2D>().enabled = false;
                        }
                        hit.collider.gameObject.SetActive(false);
                        break;
                    case ItemType.rightWheel:
                        rig = hit.collider.gameObject.GetComponent<Rigidbody2D>();
                        if (rig != null)
                        {
                            // Lerp with t = 0.15 yields a fixed speed: 10 + 15 × 0.15 = 12.25.
                            // Vertical velocity is kept.
                            float speed = Mathf.Lerp(10, 25, 0.15f);
                            rig.velocity = new Vector2(speed, rig.velocity.y);
                        }
                        break;
                    case ItemType.leftWheel:
                        rig = hit.collider.gameObject.GetComponent<Rigidbody2D>();
                        if (rig != null)
                        {
                            // -2 + (-8) × 0.15 = -3.2, so the wheel rolls left.
                            float speed = Mathf.Lerp(-2, -10, 0.15f);
                            rig.velocity = new Vector2(speed, rig.velocity.y);
                        }
                        break;
                    case ItemType.carWheel:
                        break;
                    case ItemType.bridge:
                        break;
                    case ItemType.specialRightWheel:
                        rig = hit.collider.gameObject.GetComponent<Rigidbody2D>();
                        if (rig != null)
                        {
                            // 2 + 18 × 0.15 = 4.7.
                            float speed = Mathf.Lerp(2, 20, 0.15f);
                            rig.velocity = new Vector2(speed, rig.velocity.y);
                        }
                        break;
                    case ItemType.leftSwitch:
                        // Raising rotate2 on the registered left board makes its Update start the
                        // swing. The switch is then deactivated, so it fires once.
                        if (Mediate.instance == null) return;
                        Mediate.instance.leftRotateObj.GetComponent<PassiveItem>().rotate2 = true;
                        hit.collider.gameObject.SetActive(false);
                        break;
                    case ItemType.rightSwitch:
                        if (Mediate.instance == null) return;
                        Mediate.instance.rightRotateObj.GetComponent<PassiveItem>().rotate1 = true;
                        hit.collider.gameObject.SetActive(false);
                        break;
                    default:
                        break;

                }
            }
        }
        // PassiveItem sets this when a ball breaks ice. Clearing it here starts Move3 only once.
        if (poleaxeStartAttack)
        {
            poleaxeStartAttack = false;
            Move3();
        }
    }
}
