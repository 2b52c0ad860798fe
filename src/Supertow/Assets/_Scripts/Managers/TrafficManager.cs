/*
 * Spawns and culls ambient traffic around the player: moving cars on waypoints, parked cars on
 * park places, and pedestrians on human waypoints. Start copies the children of three containers
 * into lists and then runs four endless coroutines. One reorders the lists with comparers built
 * from the player position, one spawns at most one of each kind per tick while under its cap, one
 * empties the recently used waypoint lists, and one destroys distant cars. The spawn scans stop at
 * the first point beyond their maximum distance, so they treat the lists as ordered nearest-first.
 */
using System.Collections;
using System.Collections.Generic;
using Controllers;
using UnityEngine;

namespace Managers
{
    using Random = UnityEngine.Random;

    public class TrafficManager : MonoBehaviour
    {
        /// <summary>
        /// Filled by the Instance getter on first access; it stays null until something reads
        /// Instance.
        /// </summary>
        private static TrafficManager instance;

        [SerializeField] private Transform parkPlacesContainer;
        [SerializeField] private Transform waypointsContainer;
        [SerializeField] private Transform humanWaypointsContainer;
        [SerializeField] private GameObject[] carPrefabs;
        [SerializeField] private GameObject[] humanPrefabs;

        private Transform playerTransform;
        private Transform carsParentTransform;
        private Transform humansParentTransform;

        [SerializeField] private int maxMovingCars = 20;
        [SerializeField] private int maxParkedCars = 20;
        [SerializeField] private int maxHumans = 20;
        /// <summary>
        /// A car can spawn only at a point strictly farther than spawnDistanceMin and no farther
        /// than spawnDistanceMax. Both distances are compared squared.
        /// </summary>
        [SerializeField] private float spawnDistanceMin = 200f;
        [SerializeField] private float spawnDistanceMax = 200f;
        [SerializeField] private float spawnHumanDistanceMin = 100f;
        [SerializeField] private float spawnHumanDistanceMax = 200f;
        /// <summary>
        /// Cars farther than this from the player are destroyed. GetNextHumanWaypoint also uses it,
        /// accepting targets up to √2 times this distance (about 707 with 500).
        /// </summary>
        [SerializeField] private float destroyDistance = 500f;

        /// <summary>
        /// These are the intervals in seconds for the four coroutines that Start launches.
        /// </summary>
        [Header("Debug")]
        [SerializeField] private float sortDelay = 3f;
        [SerializeField] private float spawnDelay = 1f;
        [SerializeField] private float clearRecentlyListDelay = 5f;
        [SerializeField] private float checkDistanceDelay = 3f;

        /// <summary>
        /// These point lists are filled once in Start and reordered every sortDelay seconds. The
        /// spawn scans depend on that order.
        /// </summary>
        private readonly List<Transform> parkPlaces = new List<Transform>();
        private readonly List<Waypoint> waypoints = new List<Waypoint>();
        private readonly List<Transform> humanWaypoints = new List<Transform>();
        private readonly List<CarController> cars = new List<CarController>();
        private readonly List<CarController> carsParked = new List<CarController>();
        /// <summary>
        /// Holds the waypoints used for a spawn since the last clear. The spawn scans skip them for
        /// at most clearRecentlyListDelay seconds.
        /// </summary>
        private readonly List<Waypoint> recentlySpawnedWaypoints = new List<Waypoint>();
        private readonly List<Transform> recentlyHumanWaypoints = new List<Transform>();

        /// <summary>
        /// Searches the scene on first use and caches the result. If no TrafficManager exists it
        /// returns null and searches again on the next call.
        /// </summary>
        public static TrafficManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindObjectOfType<TrafficManager>();
                }

                return instance;
            }
        }

        private void Start()
        {
            // Needs an object tagged Player when Start runs. Otherwise FindGameObjectWithTag
            // returns null and reading .transform throws.
            playerTransform = GameObject.FindGameObjectWithTag("Player").transform;

            //Create containers for cars and humans
            carsParentTransform = new GameObject("CarsTraffic").transform;
            carsParentTransform.SetParent(transform);
            humansParentTransform = new GameObject("HumansTraffic").transform;
            humansParentTransform.SetParent(transform);

            //Parked cars
            for (int i = 0; i < parkPlacesContainer.childCount; i++)
            {
                parkPlaces.Add(parkPlacesContainer.GetChild(i));
            }

            //Waypoints
            for (int i = 0; i < waypointsContainer.childCount; i++)
            {
                // A child without a Waypoint component adds null to the list, because GetComponent
                // returns null for a missing component.
                waypoints.Add(waypointsContainer.GetChild(i).GetComponent<Waypoint>());
            }

            //Human waypoints
            for (int i = 0; i < humanWaypointsContainer.childCount; i++)
            {
                humanWaypoints.Add(humanWaypointsContainer.GetChild(i));
            }

            //Start cycles
            StartCoroutine(SortCoroutine());
            StartCoroutine(SpawnCoroutine());
            StartCoroutine(ClearRecentlySpawnWaypointsListCoroutine());
            StartCoroutine(RemoveFarObjectsCoroutine());
        }

        private IEnumerator SortCoroutine()
        {
            while (true)
            {
                // The comparers capture the player position at this moment. As the player moves,
                // the order goes stale until the next pass sortDelay seconds later.
                waypoints.Sort(new WaypointsDistanceComparer(playerTransform.position));
                parkPlaces.Sort(new DistanceComparer(playerTransform.position));
                humanWaypoints.Sort(new DistanceComparer(playerTransform.position));

                yield return new WaitForSeconds(sortDelay);
            }
        }

        private IEnumerator SpawnCoroutine()
        {
            while (true)
            {
                // Each tick spawns at most one moving car, one parked car and one human. Reaching
                // 20 moving cars therefore takes at least 20 ticks, or 20 seconds with spawnDelay
                // 1.
                if (cars.Count < maxMovingCars)
                {
                    SpawnMovingCar();
                }

                if (carsParked.Count < maxParkedCars)
                {
                    SpawnParkedCar();
                }
                // Humans are capped by the child count of their container, since no list tracks
                // them.
                if (humansParentTransform.childCount < maxHumans) SpawnHuman();

                yield return new WaitForSeconds(spawnDelay);
            }
        }

        private IEnumerator ClearRecentlySpawnWaypointsListCoroutine()
        {
            while (true)
            {
                // The wait comes before the clear, so a waypoint stays blocked for at most
                // clearRecentlyListDelay seconds, and less if it was added late in the cycle.
                yield return new WaitForSeconds(clearRecentlyListDelay);

                recentlySpawnedWaypoints.Clear();
                recentlyHumanWaypoints.Clear();
            }
        }

        private IEnumerator RemoveFarObjectsCoroutine()
        {
            while (true)
            {
                // Iterates backwards so that RemoveAt does not shift entries not yet checked. Only
                // cars are culled in this loop and the next.
                for (int i = cars.Count - 1; i >= 0; i--)
                {
                    Vector3 dist = cars[i].transform.position - playerTransform.position;
                    // The squared comparison avoids a square root; with destroyDistance 500, a car
                    // is removed beyond 250000 squared units.
                    if (dist.sqrMagnitude > destroyDistance * destroyDistance)
                    {
                        Destroy(cars[i].gameObject);
                        cars.RemoveAt(i);
                    }
                }

                for (int i = carsParked.Count - 1; i >= 0; i--)
                {
                    if ((carsParked[i].transform.position - playerTransform.position).sqrMagnitude > destroyDistance * destroyDistance)
                    {
                        Destroy(carsParked[i].gameObject);
                        carsParked.RemoveAt(i);
                    }
                }

                yield return new WaitForSeconds(checkDistanceDelay);
            }
        }

        /// <summary>
        /// Returns a random human waypoint that lies ahead of pos along dir (positive dot product),
        /// farther than √10 (about 3.16) units and within √2 × destroyDistance. It returns null if
        /// none qualify. The whole list is scanned, so the sort order does not affect the result.
        /// </summary>
        public Transform GetNextHumanWaypoint(Vector3 pos, Vector3 dir)
        {
            List<Transform> transforms = new List<Transform>();

            for (int i = 0; i < humanWaypoints.Count; i++)
            {
                float sqrDist = Vector3.SqrMagnitude(pos - humanWaypoints[i].transform.position);
                if (sqrDist > 10 && sqrDist < 2 * destroyDistance * destroyDistance && Vector3.Dot(dir, humanWaypoints[i].transform.position - pos) > 0)
                {
                    transforms.Add(humanWaypoints[i]);
                }
            }

            if (transforms.Count < 1)
            {
                return null;
            }

            return transforms[Random.Range(0, transforms.Count)];
        }

        private void SpawnMovingCar()
        {
            // Walks the waypoints in list order. Recently used ones are skipped, the first one
            // beyond spawnDistanceMax ends the search, and ones inside spawnDistanceMin are passed
            // over. The first waypoint in the ring with no Car or Human collider within 30 units
            // gets the car.
            for (int i = 0; i < waypoints.Count; i++)
            {
                if (recentlySpawnedWaypoints.Contains(waypoints[i]))
                {
                    continue;
                }

                float sqrDist = (waypoints[i].transform.position - playerTransform.position).sqrMagnitude;
                if (sqrDist > spawnDistanceMax * spawnDistanceMax)
                {
                    // Returning instead of continuing assumes every later waypoint is farther
                    // still, which holds only while the list is ordered nearest-first.
                    return;
                }

                if (sqrDist > spawnDistanceMin * spawnDistanceMin)
                {
                    Collider[] colliders = Physics.OverlapSphere(waypoints[i].transform.position, 30, LayerMask.GetMask("Car", "Human"));
                    if (colliders.Length > 0)
                    {
                        continue;
                    }

                    // The car is placed one unit above the waypoint and faced toward a random
                    // neighbor. That neighbor is also the waypoint passed to EnableAi.
                    GameObject car = Instantiate(carPrefabs[Random.Range(0, carPrefabs.Length)],
                        waypoints[i].transform.position + Vector3.up, Quaternion.identity);
                    car.transform.SetParent(carsParentTransform);

                    Waypoint nextWp = waypoints[i].GetRandomNeighbor();
                    car.transform.LookAt(nextWp.transform);

                    CarController carController = car.GetComponent<CarController>();
                    carController.EnableAi(true, nextWp);

                    // Recording the waypoint and the car ends the search, so one call spawns at
                    // most one moving car.
                    recentlySpawnedWaypoints.Add(waypoints[i]);
                    cars.Add(carController);
                    return;
                }
            }
        }

        /// <summary>
        /// Runs the same ring scan over park places, but with a 15-unit clearance and no recently
        /// used list, so only the overlap test keeps cars from stacking. The car gets
        /// EnableAi(false, null) and joins carsParked.
        /// </summary>
        private void SpawnParkedCar()
        {
            for (int i = 0; i < parkPlaces.Count; i++)
            {
                float sqrDist = (parkPlaces[i].transform.position - playerTransform.position).sqrMagnitude;
                if (sqrDist > spawnDistanceMax * spawnDistanceMax)
                {
                    return;
                }

                if (sqrDist > spawnDistanceMin * spawnDistanceMin)
                {
                    Collider[] colliders = Physics.OverlapSphere(parkPlaces[i].transform.position, 15, LayerMask.GetMask("Car", "Human"));
                    if (colliders.Length > 0)
                    {
                        continue;
                    }

                    GameObject car = Instantiate(carPrefabs[Random.Range(0, carPrefabs.Length)],
                        parkPlaces[i].transform.position + Vector3.up, Quaternion.identity);
                    car.transform.SetParent(carsParentTransform);

                    CarController carController = car.GetComponent<CarController>();
                    carController.EnableAi(false, null);

                    carsParked.Add(carController);
                    return;
                }
            }
        }

        /// <summary>
        /// Uses its own distance ring and a 10-unit clearance, and gives the human a random yaw.
        /// The human joins no list, so only the container child count and recentlyHumanWaypoints
        /// account for it.
        /// </summary>
        private void SpawnHuman()
        {
            for (int i = 0; i < humanWaypoints.Count; i++)
            {
                if (recentlyHumanWaypoints.Contains(humanWaypoints[i]))
                {
                    continue;
                }

                float sqrDist = (humanWaypoints[i].transform.position - playerTransform.position).sqrMagnitude;
                if (sqrDist > spawnHumanDistanceMax * spawnHumanDistanceMax)
                {
                    return;
                }

                if (sqrDist > spawnHumanDistanceMin * spawnHumanDistanceMin)
                {
                    Collider[] colliders = Physics.OverlapSphere(humanWaypoints[i].transform.position, 10, LayerMask.GetMask("Car", "Human"));
                    if (colliders.Length > 0)
                    {
                        continue;
                    }

                    GameObject human = Instantiate(humanPrefabs[Random.Range(0, humanPrefabs.Length)],
                        humanWaypoints[i].transform.position + Vector3.up, Quaternion.Euler(0f, Random.Range(0f, 360f), 0f));
                    human.transform.SetParent(humansParentTransform);

                    recentlyHumanWaypoints.Add(humanWaypoints[i]);
                    return;
                }
            }
        }

        /// <summary>
        /// Creates a random human prefab at the given pose without parenting it to
        /// humansParentTransform, so it does not count toward maxHumans.
        /// </summary>
        public void SpawnDeadHuman(Vector3 position, Quaternion rotation)
        {
            GameObject human = Instantiate(humanPrefabs[Random.Range(0, humanPrefabs.Length)], position, rotation);
        }

        /// <summary>
        /// Returns true only for cars still in the moving list; cars moved by MakeCarParked or
        /// culled return false.
        /// </summary>
        public bool IsHumanInCar(CarController car)
        {
            return cars.Contains(car);
        }

        /// <summary>
        /// Moves a car from the moving list to the parked list, freeing a moving slot and taking a
        /// parked one. Remove does nothing if the car is absent, and the Contains check keeps
        /// carsParked free of duplicates.
        /// </summary>
        public void MakeCarParked(CarController car)
        {
            cars.Remove(car);

            if (!carsParked.Contains(car))
            {
                carsParked.Add(car);
            }
        }
    }
}
