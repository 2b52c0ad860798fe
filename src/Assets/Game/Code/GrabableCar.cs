/*
 * Records the car's starting position, hides every parking marker in all groups, then shows only
 * the group picked by the tow truck index from GameController.
 */
using UnityEngine;

public class GrabableCar : MonoBehaviour {

	public Transform carTr;
	public Rigidbody carRb;
	public float grabTime;
	public Vector3 defaultPosition;

	[System.Serializable]
	public class ParkingPositions
	{
		public GameObject[] positions;
	}

	public ParkingPositions[] parkingPositions;
	public GameObject[] goodParkingPositions;

	// Use this for initialization
	void Start () 
	{
		defaultPosition = transform.position;

		for (int i = 0; i < parkingPositions.Length; i++) 
		{
			for (int j = 0; j < parkingPositions [i].positions.Length; j++) 
			{
				parkingPositions [i].positions [j].SetActive (false);
			}
		}


		// The tow truck index must fall within parkingPositions, or this throws.
		goodParkingPositions = parkingPositions [GameController.Instance.TowTruckIndex].positions;
		for (int i = 0; i < goodParkingPositions.Length; i++) 
		{
			goodParkingPositions [i].SetActive (true);
		}
	}
}
