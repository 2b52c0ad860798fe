/*
 * Drives a vehicle either through the player-facing RCCCarControllerV2 component or through a
 * simple waypoint-following AI that writes straight to that component's wheel colliders. Awake
 * caches the components, turns RCC off and moves the centre of mass; Activate hands control to the
 * player, and EnableAi starts the AI with a target waypoint. When neither mode is on and the body
 * is not kinematic, FixedUpdate holds the rear wheels with brake torque. While the AI is on, a
 * periodic box cast sets danger and stop flags, steering aims at the current waypoint, and a speed
 * cap picks between accelerating, coasting and braking. Trigger events advance waypoints and count
 * brake zones, and Update copies wheel collider poses onto the wheel meshes each frame.
 */
using UnityEngine;
using Managers;
using System.Collections;

namespace Controllers
{
    public class CarController : MonoBehaviour
    {
        public Transform ExitPointTransform;

        public bool IsPlayerControlling
        {
            get
            {
                return isPlayerControlling;
            }
        }

        /// <summary>
        /// Set by EnableAi and cleared by Activate; it gates the AI branch of FixedUpdate and the
        /// trigger handling.
        /// </summary>
        private bool isAiControling;
        private bool isPlayerControlling;


        private RCCCarControllerV2 rcc;
        private Rigidbody rigid;
        private AudioSource engineSoundSource;
        //AI part
        private Waypoint currentWaypoint;
        [Header("AI")]
        [SerializeField] private float maxSteerAngle = 30f;
        [SerializeField] private float maxSpeed = 15f;
        [SerializeField] private float maxBrakeZoneSpeed = 10f;
        [SerializeField] private float maxInDangerSpeed = 10f;
        /// <summary>
        /// Used when steering exceeds 15 degrees; it replaces maxSpeed outright, while the brake
        /// and danger caps below can only lower it further.
        /// </summary>
        [SerializeField] private float inMaxTurnSpeed = 3f;
        /// <summary>
        /// Serves both as the length of the box cast and as the distance under which a hit counts
        /// as danger.
        /// </summary>
        [SerializeField] private float dangerDistance = 30f;
        [SerializeField] private float stopDistance = 10f;
        [SerializeField] private float raycastDelay = 1f;
        /// <summary>
        /// A counter rather than a flag, so overlapping brake-zone triggers each add one on enter
        /// and remove one on exit; the cap applies while it is above zero.
        /// </summary>
        private int isBrakeZone;
        private bool isDangerZone;
        private bool isStopZone;
        /// <summary>
        /// Starts at 0, so the first AI step casts at once.
        /// </summary>
        private float nextRaycastTime;

        [SerializeField] private int damageOnCollision = 10;
        [SerializeField] private float removeAfterDestroyDelay = 20f;
        [SerializeField] private float explodeAfterBurnDelayMin = 2f;
        [SerializeField] private float explodeAfterBurnDelayMax = 5f;
        [SerializeField] private GameObject exhaust;

        [SerializeField] private float damageOnDestroy = 40f;
        [SerializeField] private float damageRadiusOnDestroy = 10f;
        [SerializeField] private float impulseOnDestroy = 15f;
        [SerializeField] private GameObject explodePrefab;
        [SerializeField] private GameObject firePrefab;
        [SerializeField] private Material destroyedMaterial;

        /// <summary>
        /// The car starts with RCC disabled, so it takes no player input until Activate. A child
        /// named "COM" must exist; otherwise Find returns null and the next access throws.
        /// </summary>
        void Awake()
        {
            rcc = GetComponent<RCCCarControllerV2>();
            rigid = GetComponent<Rigidbody>();
            rcc.enabled = false;
            rigid.centerOfMass = transform.Find("COM").transform.localPosition;
        }

        void Start()
        {
            exhaust.SetActive(false);
        }

        void FixedUpdate()
        {
            // Parked state: no AI, no player, not kinematic. The rear wheels get 1000 brake torque
            // so the car does not roll, and the return skips the AI path.
            if (!isAiControling && !rigid.isKinematic && !rcc.enabled)
            {
                rcc.RearRightWheelCollider.brakeTorque = 1000;
                rcc.RearLeftWheelCollider.brakeTorque = 1000;
                return;
            }

            // Player driving is handled by RCC, so nothing more is done here.
            if (!isAiControling)
            {
                return;
            }

            //Raycast logic for car detection
            if (nextRaycastTime < Time.time)
            {
                // Casting is throttled to once every raycastDelay seconds, and the danger and stop
                // flags keep their values between casts.
                Raycast();
                nextRaycastTime = Time.time + raycastDelay;
            }
            //SteerHelper
            var wpPos = currentWaypoint.transform.position - transform.position;
            // Vector3.Angle is unsigned (0 to 180), so it is capped here. For example, a waypoint
            // 50 degrees off gives 30.
            float steerAngle = Mathf.Min(Vector3.Angle(transform.forward, wpPos), maxSteerAngle);
            // A negative dot product with the car's right means the waypoint lies to the left, so
            // the steer becomes negative.
            if (Vector3.Dot(transform.right, wpPos) < 0)
            {
                steerAngle *= -1f;
            }

            Steer(steerAngle);

            //SpeedController
            float maxSqrSpeed = maxSpeed * maxSpeed;
            float sqrSpeed = rigid.velocity.sqrMagnitude;
            // On a sharp turn with inMaxTurnSpeed 3, the cap becomes 9.
            if (Mathf.Abs(steerAngle) > 15)
            {
                maxSqrSpeed = inMaxTurnSpeed * inMaxTurnSpeed;
            }
            // Mathf.Min keeps the tightest of the active caps.
            if (isBrakeZone > 0)
            {
                maxSqrSpeed = Mathf.Min(maxSqrSpeed, maxBrakeZoneSpeed*maxBrakeZoneSpeed);
            }
            if (isDangerZone)
            {
                maxSqrSpeed = Mathf.Min(maxSqrSpeed, maxInDangerSpeed*maxInDangerSpeed);
            }
            if (isStopZone)
            {
                // With a zero cap, any motion falls into the braking branch with extreme set, so
                // the brakes apply at full strength at once.
                maxSqrSpeed = 0;
            }
            // This is a hysteresis band on squared speed. With cap 225 the car accelerates below
            // 180 (about 13.4 units/s), brakes above 270 (about 16.4), and coasts in between.
            if (sqrSpeed < maxSqrSpeed*0.8f)
            {
                // Brakes are released instantly while driving forward.
                Accelerate(rcc.engineTorque);
                Brake(0,true);
            }
            else if (sqrSpeed > maxSqrSpeed*1.2f)
            {
                Accelerate(0f);
                // Outside a stop zone the brake torque eases in; inside one it is applied
                // immediately.
                Brake(rcc.brake,isStopZone);
            }
            else
            {
				// Coasting: motor torque fades toward zero and the brakes stay off.
				Accelerate(0f);
                Brake(0,true);
            }
        }

        void Update()
        {
            // Runs in every mode, so player, AI and parked cars all show their wheels in the right
            // place.
            ApplyVisual();
        }

        /// <summary>
        /// Each front wheel snaps to the target when within 5 degrees. Otherwise it moves a
        /// fraction fixedDeltaTime*3 of the gap per physics step; at a 0.02 s step that is 6
        /// percent.
        /// </summary>
        private void Steer(float angle)
        {
            rcc.FrontLeftWheelCollider.steerAngle = Mathf.Abs(rcc.FrontLeftWheelCollider.steerAngle - angle) < 5f ?
                angle
                : Mathf.Lerp(rcc.FrontLeftWheelCollider.steerAngle, angle, Time.fixedDeltaTime * 3);
            rcc.FrontRightWheelCollider.steerAngle = Mathf.Abs(rcc.FrontRightWheelCollider.steerAngle - angle) < 5f ?
                angle
                : Mathf.Lerp(rcc.FrontRightWheelCollider.steerAngle, angle, Time.fixedDeltaTime * 3);
        }

        /// <summary>
        /// Motor torque eases toward the target by fixedDeltaTime*2 of the gap per step, on the
        /// wheels chosen by RCC's drive type. Any type other than FWD or RWD splits the target, so
        /// each of the four wheels gets half.
        /// </summary>
        private void Accelerate(float motor)
        {
            if (rcc._wheelTypeChoise == RCCCarControllerV2.WheelType.FWD)
            {
                rcc.FrontLeftWheelCollider.motorTorque = Mathf.Lerp(rcc.FrontLeftWheelCollider.motorTorque, motor,
                    Time.fixedDeltaTime * 2);
                rcc.FrontRightWheelCollider.motorTorque = Mathf.Lerp(rcc.FrontRightWheelCollider.motorTorque, motor,
                    Time.fixedDeltaTime * 2);
            }
            else if (rcc._wheelTypeChoise == RCCCarControllerV2.WheelType.RWD)
            {
                rcc.RearLeftWheelCollider.motorTorque = Mathf.Lerp(rcc.RearLeftWheelCollider.motorTorque, motor,
                    Time.fixedDeltaTime * 2);

                rcc.RearRightWheelCollider.motorTorque = Mathf.Lerp(rcc.RearRightWheelCollider.motorTorque, motor,
                    Time.fixedDeltaTime * 2);
            }
            else
            {
                rcc.RearLeftWheelCollider.motorTorque = Mathf.Lerp(rcc.RearLeftWheelCollider.motorTorque, motor * 0.5f,
                    Time.fixedDeltaTime * 2);

                rcc.RearRightWheelCollider.motorTorque = Mathf.Lerp(rcc.RearRightWheelCollider.motorTorque, motor * 0.5f,
                    Time.fixedDeltaTime * 2);

                rcc.FrontLeftWheelCollider.motorTorque = Mathf.Lerp(rcc.FrontLeftWheelCollider.motorTorque, motor * 0.5f,
                    Time.fixedDeltaTime * 2);

                rcc.FrontRightWheelCollider.motorTorque = Mathf.Lerp(rcc.FrontRightWheelCollider.motorTorque, motor * 0.5f,
                    Time.fixedDeltaTime * 2);
            }
        }

        /// <summary>
        /// With extreme set, all four wheels take the given torque directly. Otherwise each eases
        /// toward it by fixedDeltaTime*5 of the gap per step.
        /// </summary>
        private void Brake(float brake, bool extreme)
        {
            
            rcc.FrontLeftWheelCollider.brakeTorque = extreme ?
                brake
                : Mathf.Lerp(rcc.FrontLeftWheelCollider.brakeTorque, brake, Time.fixedDeltaTime * 5);
            rcc.FrontRightWheelCollider.brakeTorque = extreme ?
                brake
                : Mathf.Lerp(rcc.FrontRightWheelCollider.brakeTorque, brake, Time.fixedDeltaTime * 5);

            rcc.RearLeftWheelCollider.brakeTorque = extreme ?
                brake
                : Mathf.Lerp(rcc.RearLeftWheelCollider.brakeTorque, brake, Time.fixedDeltaTime * 5);
            rcc.RearRightWheelCollider.brakeTorque = extreme ?
                brake
                : Mathf.Lerp(rcc.RearRightWheelCollider.brakeTorque, brake, Time.fixedDeltaTime * 5);
        }

        /// <summary>
        /// GetWorldPose returns each collider's simulated wheel position and rotation, including
        /// suspension and spin, which are copied onto the matching mesh transforms.
        /// </summary>
        private void ApplyVisual()
        {
            Vector3 position;
            Quaternion rotation;
            rcc.FrontLeftWheelCollider.GetWorldPose(out position,out rotation);
            rcc.FrontLeftWheelTransform.position = position;
            rcc.FrontLeftWheelTransform.rotation = rotation;
            rcc.FrontRightWheelCollider.GetWorldPose(out position,out rotation);
            rcc.FrontRightWheelTransform.position = position;
            rcc.FrontRightWheelTransform.rotation = rotation;
            rcc.RearLeftWheelCollider.GetWorldPose(out position,out rotation);
            rcc.RearLeftWheelTransform.position = position;
            rcc.RearLeftWheelTransform.rotation = rotation;
            rcc.RearRightWheelCollider.GetWorldPose(out position,out rotation);
            rcc.RearRightWheelTransform.position = position;
            rcc.RearRightWheelTransform.rotation = rotation;
        }

        private void Raycast()
        {
            Ray ray = new Ray(transform.position,transform.forward);
            // Sweeps a box with half-extents 0.75, 1, 0.75 forward along the car's rotation, up to
            // dangerDistance. The inverted mask excludes the Ground and Ignore Raycast layers.
            var hits = Physics.BoxCastAll(transform.position,new Vector3(0.75f,1f,0.75f),transform.forward,transform.rotation,dangerDistance,~LayerMask.GetMask("Ground","Ignore Raycast"));
            // Both flags are reset each cast, so a clear road lifts the slowdown at the next cast.
            isDangerZone = false;
            isStopZone = false;
            foreach(var hit in hits)
            {
                float sqr_dst = Vector3.SqrMagnitude(hit.point-transform.position);
                // With the defaults 30 and 10, a hit 20 units away only caps speed at
                // maxInDangerSpeed, while one 8 units away also sets the stop cap.
                if (sqr_dst < dangerDistance*dangerDistance)
                {
                    isDangerZone = true;
                }
                if (sqr_dst < stopDistance*stopDistance)
                {
                    isStopZone = true;
                }
            }
        }

        #region EVENTS

        private void OnTriggerEnter(Collider other)
        {
            // Only the trigger of the current target waypoint advances the route, and the next
            // target is a random neighbour of it. Other waypoints' triggers are ignored.
            if (isAiControling)
            {
                var waypoint = other.GetComponent<Waypoint>();
                if (waypoint != null && currentWaypoint == waypoint)
                {
                    currentWaypoint = waypoint.GetRandomNeighbor();
                }

                if (other.CompareTag("BrakeZone"))
                {
                    isBrakeZone++;
                }
            }

            if (rigid.velocity.magnitude < 2f)
                return;
        }

        private void OnTriggerExit(Collider other)
        {
            if (isAiControling)
            {
                if (other.CompareTag("BrakeZone"))
                {
                    isBrakeZone--;
                    // Clamped to zero because an exit can be counted without its enter. For
                    // example, if EnableAi is called while inside a zone, the enter happened while
                    // the AI was off.
                    if (isBrakeZone < 0)
                        isBrakeZone = 0;
                }
            }
        }

        #endregion

        #region METHODS

        public void Activate(bool activate)
        {
            // Taking or releasing player control always turns the AI off.
            isAiControling = false;
            rcc.enabled = activate;
            isPlayerControlling = activate;

            // KillOrStartEngine is called only when the engine's running state differs from the
            // requested one.
            if (rcc.engineRunning != activate)
                rcc.KillOrStartEngine();
        }

        public void EnableAi(bool enable, Waypoint nextWp)
        {
            // Passing true with a null waypoint makes the next FixedUpdate fail, because the
            // steering reads the waypoint.
            isAiControling = enable;
            currentWaypoint = nextWp;
            // This only nudges the motor torque one step toward zero; FixedUpdate takes over from
            // there.
            Accelerate(0f);
            if (engineSoundSource != null)
            {
                Destroy(engineSoundSource);
            }
        }

        public void Hit(int damage, Vector3 velocity, bool isPlayerDamager)
        {
            // Adds the given velocity change straight to the rigidbody.
            rigid.velocity += velocity;
        }

        /// <summary>
        /// Stops the AI and spawns fire as a child of the car. After a random delay in
        /// [explodeAfterBurnDelayMin, explodeAfterBurnDelayMax] it hides the parent objects of the
        /// front-right wheel collider and the front-right wheel mesh, swaps the first child
        /// MeshRenderer's material, and schedules removal. With a 3 s delay and the default 20, the
        /// fire and the car are both removed at 23 s.
        /// </summary>
        IEnumerator DestroyCoroutine()
        {
            EnableAi(false, null);
            float explodeDelay = Random.Range(explodeAfterBurnDelayMin, explodeAfterBurnDelayMax);
            Destroy(Instantiate(firePrefab,transform.position,Quaternion.identity,transform),removeAfterDestroyDelay+explodeDelay);
            yield return new WaitForSeconds(explodeDelay);
            rcc.FrontRightWheelCollider.transform.parent.gameObject.SetActive(false);
            rcc.FrontRightWheelTransform.parent.gameObject.SetActive(false);
            GetComponentInChildren<MeshRenderer>().sharedMaterial = destroyedMaterial;
            Destroy(gameObject, removeAfterDestroyDelay);
        }

        #endregion

        void OnDestroy()
        {
        }
    }
}
