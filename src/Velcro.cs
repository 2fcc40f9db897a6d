/*
 * Makes an object stick to the first body it hits that isn't tagged "NotVelcro": it adds a
 * FixedJoint to that body's Rigidbody and disables its own SphereCollider. The static canCollision
 * is shared by all Velcros, so one sticking blocks every other until Reset, called by
 * PlayerController on release, allows sticking again after 0.15 s. Sticking also gives the player
 * two throws again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Velcro : MonoBehaviour
{
    public static bool canCollision = true;
    public bool jointed;
    private void OnCollisionEnter(Collision collision)
    {

        //Check if Collid object is velcro
        if (collision.collider.tag != "NotVelcro" && canCollision)
        {
            if (collision.collider.tag == "Verevka")
            {
                // A part tagged "Verevka" makes its Verevka move its colliders to another layer
                // for three seconds.
                collision.collider.gameObject.GetComponent<VerevkaPart>().myVerevka.DisableMe();
            }
            this.GetComponent<SphereCollider>().enabled = false;
            //Add Fixed Joint
            FixedJoint fx = this.gameObject.AddComponent<FixedJoint>();
            fx.connectedBody = collision.collider.gameObject.GetComponent<Rigidbody>();
            if (collision.collider.tag == "Verevka")
            {
                fx.connectedMassScale = 10;
                fx.massScale = 10;
            }
            if (collision.collider.tag == "skateboard")
            {
                this.GetComponent<Rigidbody>().velocity = Vector3.zero;
            }
            canCollision = false;
            PlayerController.Instance.swapsAwailable = 2;
            jointed = true;
        }
    }
    public void Reset()
    {
        Destroy(this.GetComponent<FixedJoint>());
        this.GetComponent<SphereCollider>().enabled = true;
        jointed = false;
        StartCoroutine(VelcroDelay());
    }
    IEnumerator VelcroDelay()
    {
        // No Velcro can stick during this 0.15 s window after release.
        yield return new WaitForSeconds(0.15f);
        canCollision = true;
    }
}
