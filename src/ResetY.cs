/*
 * Each physics step sets the local Y rotation to zero and keeps X and Z.
 */
using UnityEngine;
public class ResetY : MonoBehaviour
{
    private void FixedUpdate()
    {
        transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, 0, transform.localEulerAngles.z);
    }
}
