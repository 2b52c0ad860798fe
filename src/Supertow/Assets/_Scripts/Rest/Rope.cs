/*
 * Each frame turns toward target and sets the local Z scale to the distance times
 * lengthMultiplier; for example, 4 units × 0.5 gives 2.
 */
using UnityEngine;

public class Rope : MonoBehaviour {

    private Transform tr;
    public Transform target;
    public float lengthMultiplier;
    private float dist;

    void Start () {
        tr = transform;
	}
	
	void Update () {
        tr.LookAt(target);
        dist = Vector3.Magnitude(tr.position - target.position);
        tr.localScale = new Vector3(1f, 1f, dist * lengthMultiplier);
    }
}
