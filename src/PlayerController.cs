/*
 * Turns a mouse or touch swipe into a throw of a two-rigidbody player. Pressing shows an aim line
 * from the body that is free to move. Releasing unsticks every Velcro and pushes _rbBot along the
 * swipe, or _rbTop when _rbBot carries a FixedJoint. swapsAwailable allows two throws until a
 * Velcro sets it back to 2 on sticking, and the second throw uses half power.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour
{
    public static PlayerController Instance;
    public float throwPower = 550;
    public bool mousePressed;
    public Vector3 mouseStartPosition;
    public Vector3 mouseEndPosition;
    public Vector3 heading;
    public float distance;
    public Vector3 direction;
    public Rigidbody _rbTop;
    public Rigidbody _rbBot;
    public int swapsAwailable = 2;

    TrailRenderer[] trails;
    LineRenderer swapLine;
    void Start()
    {
        Instance = this;
        trails = GetComponentsInChildren<TrailRenderer>();
        // Expects at least two TrailRenderers among the children; both start off, and FixedUpdate
        // turns them on at speed.
        trails[0].emitting = false;
        trails[1].emitting = false;
        swapLine = this.GetComponent<LineRenderer>();
        swapLine.enabled = false;
    }
    void Update()
    {
        // No input is read before the game starts or after both throws are used.
        if (GameController.Instance.gameStarted && swapsAwailable > 0)
        {
            if (Input.GetMouseButtonDown(0))
            {
                swapLine.enabled = true;
                mousePressed = true;
                Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                mouseStartPosition = ray.origin;
            }
            if (Input.GetMouseButtonUp(0) && mousePressed)
            {
                Velcro[] velcros = FindObjectsOfType<Velcro>();
                foreach (var velcro in velcros)
                {
                    velcro.Reset();
                }

                Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                mouseEndPosition = ray.origin;
                mouseEndPosition -= Camera.main.transform.position;
                mouseStartPosition -= Camera.main.transform.position;
                float swipeLength = Vector3.Distance(mouseEndPosition, mouseStartPosition);
                // Swipe length is clamped to 10–50: a 5-unit swipe counts as 10 and an 80-unit
                // swipe as 50.
                if (swipeLength > 50)
                {
                    swipeLength = 50;
                }
                if (swipeLength <= 10)
                {
                    swipeLength = 10;
                }
                heading = mouseEndPosition - mouseStartPosition;
                distance = heading.magnitude;
                // A zero-length swipe gives a zero direction and so no force.
                direction = distance > 0 ? heading / distance : Vector3.zero;
                Vector2 Direction = new Vector2(direction.x, direction.y);
                // Force is the unit direction times length times throwPower, halved on the last
                // throw: a 20-unit swipe with 2 throws left gives 20 × 550 = 11000, and with 1
                // left it gives 5500.
                Vector3 swapPower = Direction * (swipeLength * (swapsAwailable == 1 ? throwPower / 2 : throwPower));
                // Unity defers Destroy to the end of the frame, so a joint removed by Reset above
                // is still found here, and the check reflects how the player was stuck before
                // release.
                if (_rbBot.GetComponent<FixedJoint>() == null)
                {
                    _rbBot.AddForce(swapPower);
                }
                else
                {
                    _rbTop.AddForce(swapPower);
                }
                MenuController.Instance.DisableInGameSwipe();
                MenuController.Instance.DisableInGameShop();
                mousePressed = false;
                swapsAwailable--;
                swapLine.enabled = false;
            }
        }
    }

    void FixedUpdate()
    {
        // Trails emit only while _rbBot's horizontal speed exceeds 12 in either direction.
        if (_rbBot.velocity.x > 12 || _rbBot.velocity.x < -12)
        {
            trails[0].emitting = true;
            trails[1].emitting = true;
        }
        else
        {
            trails[0].emitting = false;
            trails[1].emitting = false;
        }
        if (mousePressed)
        {
            Vector3 aim = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            aim.z = 0f;
            aim.x -= 25;
            aim.y -= 25;
            Vector3 startPos;
            if (_rbBot.GetComponent<FixedJoint>() == null)
            {
                startPos = _rbBot.transform.position;
            }
            else
            {
                startPos = _rbTop.transform.position;
            }
            Vector3 Position;
            Vector3 newVect = (aim - startPos).normalized;
            float maxDis = 20;
            if (Vector3.Distance(startPos, aim) > maxDis)
            {
                Position = (newVect * maxDis) + startPos;
            }
            else
            {
                Position = aim;
            }
            swapLine.SetPosition(0, startPos);
            swapLine.SetPosition(1, Position);
        }
    }
}
