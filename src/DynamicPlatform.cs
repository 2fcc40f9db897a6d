/*
 * Each physics step keeps only the x part of the Rigidbody's angular velocity, logging it before
 * and after.
 */
using UnityEngine;

public class DynamicPlatform : MonoBehaviour
{
    private Rigidbody myRb;

    private void Start()
    {
        myRb = GetComponent<Rigidbody>();
    }

    private void FixedUpdate()
    {
        print(myRb.angularVelocity.x + " @ " + myRb.angularVelocity.y + " @ " + myRb.angularVelocity.z);
        Vector3 temp = myRb.angularVelocity;

        // Zeroing y and z every step removes spin about those axes.
        temp.y = temp.z = 0;
        myRb.angularVelocity = temp;

        print(myRb.angularVelocity.x + " @ " + myRb.angularVelocity.y + " @ " + myRb.angularVelocity.z);
    }

}
