/*
 * Holds a car model, a car color and a MyTube reference as Inspector data.
 */
using UnityEngine;

public class CriminalStats : MonoBehaviour
{

    public string CarModel;
    public string CarColor;

    public GameObject MyTube;

    void Start()
    {
        
    }

    void Update()
    {

    }
}
