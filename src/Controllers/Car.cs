/*
 * Drives a traffic car along a graph of WP waypoints with a NavMeshAgent, using BotType to set its
 * arrival threshold, acceleration, turning and speed in Start. Update runs a timer that about
 * three times a second checks the distance to the camera transform from Traffic and, when the car
 * is too far, spawns a replacement and destroys this car. On the same tick next_wp moves a
 * non-police car to a random successor waypoint once it is close enough. Trigger contacts reduce
 * health.
 */
using UnityEngine;
using UnityEngine.AI;

public class Car : MonoBehaviour
{
	public Transform current_wp;
	public Car.BotType botType;
	public NavMeshAgent agent;

	public bool inBrakeZone = false;

	private Transform tr;

	public float meleeRange = 3f;
	public float rotationSpeed = 10f;
	Vector3 direction;

	public int i;
	public float speedRotation;
	public float speedMove = 0.1f;
	public GameObject car;
	public Vector3 target;
	public Vector3 target2;
	public int health;
	float distance;
	float lifeDistance = 40f;
	public bool cop;
	public AudioSource migalka_sound;
	public GameObject migalka_red;
	public GameObject migalka_blue;
	private int migalka_t;
	private bool oneshot;

	public GameObject prefab;
	public bool spawncop;
	public float tt;

	/// <summary>
	/// Arrival thresholds chosen in Start: the first for Civil, the second for Criminal, the third
	/// for Police.
	/// </summary>
	float[] RemainingDistanceLimits = new float[]{4, 8, 6};

	float RemainingDistanceLimit;

	float ChaseTimer;

	void Start () {
		if (current_wp == null)
			current_wp = FindObjectOfType <WP> ().transform;
		agent = GetComponent<NavMeshAgent> ();
		agent.enabled = false;
		agent.enabled = true;
		agent.updateRotation = true;
		tr = this.transform;
		// An area mask of zero lets the agent walk on no NavMesh area, so the car is removed.
		if (agent.areaMask == 0) {
			Destroy (this.gameObject);
		}

		if (botType == BotType.Civil) {
			RemainingDistanceLimit = RemainingDistanceLimits [0];
			agent.acceleration = 40;
		} 
		else if (botType == BotType.Criminal) {
			RemainingDistanceLimit = RemainingDistanceLimits [1];
			agent.acceleration = 80;
			agent.angularSpeed = 200;
			agent.speed = 20;
		}

		else if (botType == BotType.Police) {
			RemainingDistanceLimit = RemainingDistanceLimits [2];
			agent.acceleration = 100;
			agent.angularSpeed = 180;
			agent.speed = 14;
		}
	}

	void OnTriggerEnter(Collider other)
	{
		// A trigger named "collider" costs 3 health; one tagged "car" costs 60 and subtracts the
		// other body's velocity from this agent's velocity.
		if (other.name == "collider") {
			health = health - 3;
		}
		if (other.tag == "car") {
			health = health - 60;

			agent.velocity = agent.velocity - other.transform.GetComponent<Rigidbody> ().velocity;
		}
	}

	void CloserWP()
	{
		GameObject[] allWPs = GameObject.FindGameObjectsWithTag("WP");
		// If no waypoint is closer than this starting distance, current_wp stays unchanged and the
		// agent heads to it again.
		float closerDistance = 9990;
		for (int i = 0; i < allWPs.Length; i++)
		{
			if (Vector3.Distance(allWPs[i].transform.position, gameObject.transform.position)< closerDistance)
			{
				closerDistance = Vector3.Distance(allWPs[i].transform.position, gameObject.transform.position);
				current_wp = allWPs[i].transform;
			}
		}
		agent.SetDestination(current_wp.position);
	}

	
	bool IsInMeleeRangeOf(Transform target)
	{	
		float distance = Vector3.Distance(transform.position, target.position);		
		return distance < meleeRange;		
	}

	void MoveTowards(Transform target)
	{		
		agent.SetDestination(target.position);		
	}
		
	void RotateTowards(Transform target)
	{		
		Vector3 dirToAi = (target.position - transform.position).normalized;		
		Quaternion lookRotation = Quaternion.LookRotation(dirToAi );		
		// Slerp moves a fraction of the remaining angle each frame; at 60 fps with rotationSpeed
		// 10, that is about one sixth.
		transform.rotation = Quaternion.Slerp(transform.rotation,lookRotation, Time.deltaTime * rotationSpeed);
	}

	void FixedUpdate()
	{
		migalka_t++;
	}

	void next_wp()
	{
		if (botType == BotType.Police) {
			agent.speed = 9f;
		} else {
			// Random.Range with int bounds excludes the maximum, so the index always falls within
			// next_wps.
			if (agent.isActiveAndEnabled &&  agent.remainingDistance < RemainingDistanceLimit && current_wp.GetComponent<WP> ().next_wps.Count > 0) {
				int randomCount = Random.Range (0, current_wp.GetComponent<WP> ().next_wps.Count);
				Transform rand_wp = current_wp.GetComponent<WP> ().next_wps [randomCount].transform;
				current_wp = rand_wp;
				agent.SetDestination (current_wp.position);
			}

			// Criminal cars keep the speed of 20 set in Start; other cars drive at 4 in a brake
			// zone and 8 elsewhere.
			if (botType != BotType.Criminal) {
				if (inBrakeZone) {
					agent.speed = 4f;
				} else {
					agent.speed = 8f;
				}
			}
		}
	}

	Transform Player
    {
        get
        {
            return Traffic.instance.CamTrans;
        }
    }

	void CheckIfTooFar()
    {
        Vector2 posToPlayer;
        Vector3 myPos = transform.position;
        // Only x and z count; the 50000 limit on the squared distance is about 223.6 units.
        posToPlayer = new Vector2(myPos.x - Player.position.x, transform.position.z - Player.position.z);
        if (posToPlayer.sqrMagnitude > 50000)
        {
            Traffic.instance.SpawnRandomNPC();
            Destroy(gameObject);
        }
    }


    void Update()
    {
		ChaseTimer += Time.deltaTime;
		distance = direction.magnitude;
        if (ChaseTimer > 0.32f)
        {
            CheckIfTooFar();
            next_wp();
            ChaseTimer = 0;
        }
	}


	public enum BotType{
		Civil,
		Criminal,
		Police
	}
}
