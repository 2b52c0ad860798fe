/*
 * Spawns civilian traffic cars at waypoints near the main camera but outside its central view.
 * SpawnRandomNPC draws random waypoints until one passes the distance and view tests, then
 * instantiates a random prefab there as a civil bot. If every draw fails, the miss is counted in
 * lostCars, and Update retries one spawn per second until the count reaches zero.
 */
using UnityEngine;

public class Traffic : MonoBehaviour
{
    private static Traffic _instance;
    /// <summary>
    /// Found by a scene search on first read, so no assignment is needed; it returns null if no
    /// Traffic exists.
    /// </summary>
    public static Traffic instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<Traffic>();
            }

            return _instance;
        }
    }

    private GameObject NPC;
    public GameObject[] CriminalPrefab;
    public WP[] wp;
    private bool doesNotSpawnedYet;
    private int infinityBreaker;
    private int lostCars;
    private float Timer;

    private Transform camTrans;
    public Transform CamTrans
    {
        get
        {
            if (camTrans == null)
                camTrans = Camera.main.transform;

            return camTrans;
        }
    }


    // Use this for initialization
    void Start()
    {

    }
    void Update()
    {
        if (lostCars > 0)
        {
            // Timer starts at 0, so the first retry comes on the next frame after a failure; later
            // retries are one second apart.
            if (Timer < Time.time)
            {
                SpawnRandomNPC();
                lostCars--;
                Timer = Time.time + 1;
            }
        }
    }

   
    public void SpawnRandomNPC()
    {
        doesNotSpawnedYet = true;
        infinityBreaker = 0;

        while (doesNotSpawnedYet)
        {
            int wpIndex = Random.Range(0, wp.Length);
            infinityBreaker++;

           

            var posVectorNPC = new Vector2((CamTrans.position - wp[wpIndex].transform.position).x, (CamTrans.position - wp[wpIndex].transform.position).z);

            // Uses squared horizontal (x,z) distance, so height is ignored; the waypoint must be
            // between about 63.2 (sqrt 4000) and 223.6 (sqrt 50000) units away.
            if (posVectorNPC.sqrMagnitude < 50000f)
            {
                if (posVectorNPC.sqrMagnitude > 4000f)
                {
                    // A dot below 0.7 puts the waypoint more than about 45.6 degrees off the
                    // camera's forward, so cars do not pop up in plain view.
                    if (Vector3.Dot((wp[wpIndex].transform.position - CamTrans.position).normalized, CamTrans.forward) < 0.7f)
                    {
                        NPC = Instantiate(CriminalPrefab[Random.Range(0,CriminalPrefab.Length)], wp[wpIndex].transform.position, Quaternion.identity);
                        NPC.GetComponent<Car>().current_wp = wp[wpIndex].transform;
                        NPC.GetComponent<Car>().botType = Car.BotType.Civil;
                        NPC.name = "CarBotCivil";
                        NPC.tag = "CanDamage";
                        NPC.GetComponent<CriminalStats>().MyTube.SetActive(false);
                        Destroy(NPC.GetComponent<CriminalStats>());
                        doesNotSpawnedYet = false;
                    }
                }
            }

            // Gives up after 101 draws and leaves the spawn for Update to retry.
            if (infinityBreaker > 100)
            {
                Debug.Log("<color=magenta>Can't spawn car</color>");
                lostCars++;
                doesNotSpawnedYet = false;
            }
        }
    }
}
