/*
 * Each frame aims tempArrow at target, then rolls this object about Z by 180 minus the arrow's
 * local yaw; for example, a yaw of 30 gives 150.
 */
using UnityEngine;
public class PointToTarget : MonoBehaviour 
{


	public Transform target;
	public Transform Truck;
	public GameObject tempArrow;


	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () 
	{
        tempArrow.transform.LookAt(target);


        float EulerY = tempArrow.transform.localRotation.eulerAngles.y;
        EulerY = 180 - EulerY;

        transform.localRotation = Quaternion.Euler(new Vector3(0, 0, EulerY));

	} 
}
