/*
 * Points this object to its owning Verevka, which Velcro looks up on contact.
 */
using UnityEngine;

public class VerevkaPart : MonoBehaviour
{
    public Verevka myVerevka;
}
