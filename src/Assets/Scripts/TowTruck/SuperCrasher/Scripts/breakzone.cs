/*
 * Sets inBrakeZone on any Car that enters this trigger and clears it again when the Car leaves.
 */
using UnityEngine;

public class breakzone : MonoBehaviour {
	void OnTriggerEnter(Collider coll){
		if(coll.GetComponent<Car>()){	coll.GetComponent<Car>().inBrakeZone = true;}
	}
	
	void OnTriggerExit(Collider coll){
		if(coll.GetComponent<Car>()){	coll.GetComponent<Car>().inBrakeZone = false;}
	}
}
