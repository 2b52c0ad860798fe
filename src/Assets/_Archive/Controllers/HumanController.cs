/*
 * Moves a pedestrian between waypoints from TrafficManager with a NavMeshAgent and feeds the
 * agent's desired speed to the Animator every frame. Start picks a random cruising speed and keeps
 * it in speed, so a fear period can raise the agent's speed and later restore it. Hit picks a
 * death animation from the impact velocity, hands the body to physics and starts DeathCoroutine.
 * That coroutine waits for the body to settle, freezes it, turns off its colliders and sinks it
 * until the object is destroyed.
 */
using Managers;
using System.Collections;
using UnityEngine;
using UnityEngine.AI;

[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(Animator))]
[RequireComponent(typeof(NavMeshAgent))]
public class HumanController : MonoBehaviour
{
    float fearTimer;
    float speed; //Для того чтобы не возвращать ему высокую скорость после страха
    [SerializeField] private float moveSpeedMin = 2f;
    [SerializeField] private float moveSpeedMax = 4f;
    Animator animator;
    NavMeshAgent nav;
    Rigidbody rigid;

    private void Awake()
    {
        animator = GetComponentInChildren<Animator>();
        rigid = GetComponent<Rigidbody>();
        nav = GetComponent<NavMeshAgent>();
    }

    void Start()
    {
        nav.enabled = true;
        nav.SetDestination(NewDestination());
        speed = Random.Range(moveSpeedMin, moveSpeedMax);
        nav.speed = speed;
        animator.SetFloat("Speed", 0);
    }

    void Update()
    {
        animator.SetFloat("Speed", nav.desiredVelocity.magnitude);
        // Once a path has been computed and is partial or invalid, the current destination is
        // kept; a new waypoint is requested only when a path exists and the agent is within
        // stopping distance.
        if (!nav.pathPending && (nav.pathStatus == NavMeshPathStatus.PathPartial || nav.pathStatus == NavMeshPathStatus.PathInvalid))
        {
        }
        else if (nav.hasPath && nav.remainingDistance <= nav.stoppingDistance)
            nav.SetDestination(NewDestination());

        //fear
        if (fearTimer > 0)
        {
            // While fearTimer is positive the agent runs at 5; after it expires, the stored
            // cruising speed comes back.
            fearTimer -= Time.deltaTime;
            nav.speed = 5f;
        }
        else
            nav.speed = speed;
    }

    IEnumerator DeathCoroutine()
    {
        nav.enabled = false;
        yield return new WaitForSeconds(1f);
        float maxDelayTime = Time.time + 5f;
        // Polls once a second until the body has nearly stopped (speed below about 0.22, since
        // 0.22² ≈ 0.05) or five seconds have passed.
        while (rigid.velocity.sqrMagnitude > 0.05f && maxDelayTime > Time.time)
            yield return new WaitForSeconds(1f);
        rigid.isKinematic = true;
        foreach (Collider col in GetComponentsInChildren<Collider>())
            col.enabled = false;
        yield return new WaitForSeconds(4f);
        // The object is destroyed three seconds from here, and the loop below sinks it 0.3 units
        // per second until then, about 0.9 units in all.
        Destroy(this.gameObject, 3f);
        while (true)
        {
            yield return new WaitForEndOfFrame();
            transform.position += Vector3.down * Time.deltaTime * 0.3f;
        }
    }

    Vector3 NewDestination(bool oppositeWay = false)
    {
        // Searches ahead first, or behind when oppositeWay is set, then tries the reverse
        // direction; if both fail it logs, pauses the editor and returns the current position, so
        // the agent stays put.
        var newWp = TrafficManager.Instance.GetNextHumanWaypoint(transform.position, transform.forward * (oppositeWay ? -1 : 1));
        if (newWp == null)
        {
            newWp = TrafficManager.Instance.GetNextHumanWaypoint(transform.position, -transform.forward * (oppositeWay ? -1 : 1));
        }
        if (newWp == null)
        {
            Debug.Log("Null wp", this.gameObject);
            Debug.Break();
        }
        return newWp != null ? newWp.position : transform.position;
    }

    void DeathHappened(Vector3 pos)
    {
        nav.SetDestination(NewDestination(true));
        fearTimer = 20f;
    }

    public void Hit(int damage, Vector3 velocity, bool isPlayerDamager)
    {
        // Faster than 2 units per second, e.g. velocity (0,0,3), the body is turned to face
        // against the impact for a hard backward fall; slower hits use the sign of the dot product
        // with forward to choose a forward or backward fall.
        if (velocity.magnitude > 2f)
        {
            transform.rotation = Quaternion.LookRotation(-velocity, Vector3.up);
            animator.SetTrigger("DeathBackwardHard");
        }
        else if (Vector3.Dot(velocity, transform.forward) > 0f)
        {
            animator.SetTrigger("DeathForward");
        }
        else
        {
            animator.SetTrigger("DeathBackward");
        }
        // The body is made non-kinematic before its velocity is set so the impact actually moves
        // it.
        rigid.isKinematic = false;
        rigid.velocity = velocity;
        StartCoroutine(DeathCoroutine());
    }

    

}
