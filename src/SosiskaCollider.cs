/*
 * On collision, while the shared static IsPrikleeno is false, asks Controller for joints from the
 * top or the bottom and records in TopLast which part hit. If that part differs from the last one,
 * or nothing has hit yet, it first calls FreezeMain, makes this body kinematic and sets
 * IsPrikleeno, which nothing in this class clears.
 */
using UnityEngine;

public class SosiskaCollider : MonoBehaviour
{
    public bool TopPart;
    public static bool used;
    public static bool TopLast;
    public static bool IsPrikleeno = false;

    private void OnCollisionEnter(Collision collision)
    {
        if (!IsPrikleeno)
        {
            if ((TopPart && !TopLast) || (!TopPart && TopLast) || !used)
            {
                used = true;
                Controller.Instance.FreezeMain();
                transform.GetComponent<Rigidbody>().isKinematic = true;
                IsPrikleeno = true;
            }
            if (TopPart)
            {
                Controller.Instance.JointsFromTop();
                TopLast = true;
            }
            else
            {
                Controller.Instance.JointsFromDown();
                TopLast = false;
            }
        }
    }
}
