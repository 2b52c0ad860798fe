/*
 * Loses the game when a Player- or Car-tagged collider enters.
 */
using UnityEngine;

public class WaterTrigger : MonoBehaviour
{
    void OnTriggerEnter(Collider col)
    {
        if (col.CompareTag("Player") || col.CompareTag("Car"))
        {
            GameController.Instance.Lose("water");
        }
    }
}
