using UnityEngine;

/// <summary>
/// The jointed body whose ends carry SosiskaCollider. Parts run from top to bottom, each with a
/// FixedJoint.
/// </summary>
public class Controller : MonoBehaviour
{
    public static Controller Instance;
    public Rigidbody Main;
    public Rigidbody[] Parts;

    private void Awake()
    {
        Instance = this;
        // A new body starts unstuck.
        SosiskaCollider.used = false;
        SosiskaCollider.TopLast = false;
        SosiskaCollider.IsPrikleeno = false;
    }

    public void FreezeMain()
    {
        Main.velocity = Vector3.zero;
        Main.angularVelocity = Vector3.zero;
    }

    public void JointsFromTop()
    {
        for (int i = 0; i < Parts.Length; i++)
        {
            Parts[i].GetComponent<FixedJoint>().connectedBody = i == 0 ? null : Parts[i - 1];
        }
    }

    public void JointsFromDown()
    {
        for (int i = 0; i < Parts.Length; i++)
        {
            Parts[i].GetComponent<FixedJoint>().connectedBody = i == Parts.Length - 1 ? null : Parts[i + 1];
        }
    }
}
