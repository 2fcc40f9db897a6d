/*
 * DisableMe moves the objects of all MyColliders to layer 15, and a coroutine moves them back to
 * layer 14 three seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Verevka : MonoBehaviour
{
    public BoxCollider[] MyColliders;

    public void DisableMe()
    {
        foreach (var item in MyColliders)
        {
            item.gameObject.layer = 15;
        }
        StartCoroutine(Reset());
    }
    IEnumerator Reset()
    {
        yield return new WaitForSeconds(3);
        foreach (var item in MyColliders)
        {
            item.gameObject.layer = 14;
        }
    }
}
