/*
 * At Start, activates one MusicSources object chosen at random; integer Random.Range never returns
 * Length itself.
 */
using UnityEngine;

public class MusicManager : MonoBehaviour {

    public GameObject[] MusicSources;
    public GameObject musicSource;
	void Start () 
	{
        musicSource = MusicSources[Random.Range(0, MusicSources.Length)];        
        musicSource.SetActive(true);
	}
}
