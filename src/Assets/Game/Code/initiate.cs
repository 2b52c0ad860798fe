/*
 * Creates one instance of each assigned prefab during Awake.
 */
using UnityEngine;

public class initiate : MonoBehaviour
{
	public GameObject[] prefab;

	void Awake()
	{
		for (int i = 0; i < prefab.Length; i++) 
		{
			Instantiate (prefab [i]);
		}
	}
}
