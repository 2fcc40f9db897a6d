/*
 * Whenever any collider enters its trigger, adds a random 3 to 9 coins (Range excludes 10) to the
 * round total and to the saved Moneys, updates the HUD and destroys itself.
 */
using UnityEngine;

public class Moneta : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        int rnd = UnityEngine.Random.Range(3, 10);
        GameController.Instance.moneysFromLastGame += rnd;
        PlayerPrefs.SetInt("Moneys", PlayerPrefs.GetInt("Moneys") + rnd);
        MenuController.Instance.UpdateMoneysIngame();
        Destroy(this.gameObject);
    }
}
