/*
 * Destroys its game object destroyDelay seconds after it starts.
 */
using UnityEngine;


public class Explode : MonoBehaviour
{
    [SerializeField] private string soundName = "Explosion";

    [SerializeField] private float soundRange = 100f;

    [SerializeField] private float destroyDelay = 1f;

    // Use this for initialization
    void Start()
    {
        Destroy(gameObject, destroyDelay);
    }
}
