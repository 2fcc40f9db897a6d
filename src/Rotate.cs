/*
 * Each physics step adds speed degrees to the local Z rotation; at a 0.02 s step, a speed of 1
 * gives 50° per second.
 */
using UnityEngine;

public class Rotate : MonoBehaviour
{
    public float speed = 1;
    private void FixedUpdate()
    {
        transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y, transform.localEulerAngles.z + speed);
    }
}
