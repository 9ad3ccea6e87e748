/*
 * Drives a Vehicle along a chain of Waypoint objects as a state machine over enumVehicleAIStatus.
 * Each Update advances the status. Only in Moving are the steering, throttle and brake planned by
 * NavigateTowardsWaypoint passed to the Vehicle; every other status cuts throttle and brakes.
 * IsPathBlocked scans the vehicle manager's vehicles plus the player on a timer. It either marks
 * the path blocked or lowers maxSpeed to follow a slower vehicle ahead. Waypoints come from the
 * manager's nearest one, then random successors, and each sets maxSpeed to the waypoint speed
 * ±10%.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
[AddComponentMenu("Bluefin Studio/AI/Vehicle AI")]
public class VehicleAI : MonoBehaviour
{
    private Vehicle vehicleScript;
    public enumVehicleAIStatus status;
    public GameObject waypoint;
    public float maxSpeed;
    public TrafficLight trafficLight;
    public bool pathBlocked;
    public GameObject blockingVehicle;
    /// <summary>
    /// Vehicles farther than this from us are ignored by the obstacle scan, and successor waypoints
    /// farther than this are not checked.
    /// </summary>
    public float obstacleCheckRange;
    /// <summary>
    /// A moving vehicle ahead and inside this distance blocks the path instead of being followed.
    /// </summary>
    public float obstacleMinRange;
    /// <summary>
    /// Fallback path clearance used when the other vehicle has no usable collider size.
    /// </summary>
    public float obstacleMinDistanceFromPath;
    /// <summary>
    /// Overwritten for each vehicle scanned, so between scans it holds whatever the last vehicle
    /// set.
    /// </summary>
    public float minDistanceFromPath;
    public float obstacleCheckTime;
    /// <summary>
    /// Time.fixedTime at or after which IsPathBlocked may rescan; before that it returns the cached
    /// pathBlocked.
    /// </summary>
    private float obstacleCheckTimer;
    /// <summary>
    /// The plan is kept between calls, so Update keeps applying it while planningDelay holds off
    /// replanning.
    /// </summary>
    private float plannedThrottle;
    private bool plannedBraking;
    private float plannedSteering;
    private float planningDelay;
    public VehicleAI() {
        this.obstacleCheckRange = 20.0f;
        this.obstacleMinRange = 3.0f;
        this.obstacleMinDistanceFromPath = 3.0f;
        this.obstacleCheckTime = 0.2f;
    }
    public void Start() {
        vehicleScript = ( Vehicle ) transform.GetComponent( typeof( Vehicle ) );
        if ((bool)Global.GetVehicleManager())
            Global.GetVehicleManager().RegisterVehicle( gameObject );
        // A random first scan time spreads the scans of many vehicles over the interval: with 0.2
        // s, the first scan falls 0 to 0.2 s after Start.
        obstacleCheckTimer = Time.fixedTime + UnityEngine.Random.Range( 0f, obstacleCheckTime );
    }
    public void Update() {
        if (status == enumVehicleAIStatus.Idle) {
            if ((bool)waypoint)
                status = enumVehicleAIStatus.Moving;
            else
                FindNearestWaypoint();
        }
        else {
            if (status == enumVehicleAIStatus.Moving) {
                // Light status 1 switches to AtRedLight, but the rest of this branch still runs
                // that frame. A blocked path overwrites the status with PathBlocked; otherwise
                // navigation still plans and may set PathFinished.
                if ((bool)trafficLight && (trafficLight.GetStatus() == 1))
                    status = enumVehicleAIStatus.AtRedLight;
                if (!IsPathBlocked())
                    NavigateTowardsWaypoint();
                else
                    status = enumVehicleAIStatus.PathBlocked;
            }
            else {
                if (status == enumVehicleAIStatus.PathBlocked) {
                    if (!IsPathBlocked())
                        status = enumVehicleAIStatus.Moving;
                }
                else {
                    if (status == enumVehicleAIStatus.AtRedLight) {
                        // A light that is gone or reports status 2 or 3 lets the vehicle move
                        // again.
                        if ((!(bool)trafficLight || (trafficLight.GetStatus() == 2)) || (trafficLight.GetStatus() == 3))
                            status = enumVehicleAIStatus.Moving;
                    }
                    else {
                        // Crashed is never left here; the vehicle just keeps braking.
                        if (status == enumVehicleAIStatus.Crashed) {
                        }
                        else {
                            // The status stays PathFinished, so RemoveVehicle is called again on
                            // every Update until the object is gone. Any unlisted status resets to
                            // Idle.
                            if (status == enumVehicleAIStatus.PathFinished)
                                Global.GetVehicleManager().RemoveVehicle( gameObject );
                            else
                                status = enumVehicleAIStatus.Idle;
                        }
                    }
                }
            }
        }
        if (status == enumVehicleAIStatus.Moving) {
            vehicleScript.SetSteer( plannedSteering );
            vehicleScript.SetThrottle( plannedThrottle );
            vehicleScript.SetBrake( plannedBraking );
        }
        else {
            vehicleScript.SetThrottle( 0 );
            vehicleScript.SetBrake( true );
        }
    }
    public bool IsPathBlocked() {
        VehicleAI self_;
        bool output;
        bool flag;
        bool following;
        Vector3 idealHeading;
        Vector3 nextHeading;
        Vector3 headingToVehicle;
        Vector3 vehicleSize;
        UnityScript.Lang.Array vehicles;
        self_ = this;
        // Between scans the cached answer is returned unchanged.
        if (!(obstacleCheckTimer <= Time.fixedTime))
            return pathBlocked;
        // Without a vehicle manager the path counts as blocked until a later scan finds one.
        if (!(bool)Global.GetVehicleManager()) {
            obstacleCheckTimer = Time.fixedTime + obstacleCheckTime;
            pathBlocked = true;
            return pathBlocked;
        }
        output = false;
        flag = false;
        following = false;
        idealHeading = (waypoint.transform.position - transform.position).normalized;
        headingToVehicle = Vector3.zero;
        vehicleSize = Vector3.zero;
        vehicles = Global.GetVehicleManager().GetAllVehicles();
        vehicles.Push( Global.GetPlayer() );
        foreach (GameObject vehicle in vehicles) {
            flag = false;
            if (vehicle==gameObject||!vehicle) {
            }
            else {
                if (!(Vector3.Distance( gameObject.transform.position, vehicle.transform.position ) > obstacleCheckRange)) {
                    // Clearance comes from the other vehicle's collider size, blended by how
                    // aligned it is with our heading. For a 2 wide and 4.5 long vehicle, parallel
                    // (dot 1) gives 2 × 1.15 = 2.3; side-on (dot 0) gives 4.5 × 1.15 ≈ 5.2. A zero
                    // size keeps the previous clearance.
                    if ((bool)(( MeshCollider ) vehicle.GetComponent( typeof( MeshCollider ) )) || (bool)(( BoxCollider ) vehicle.GetComponent( typeof( BoxCollider ) ))) {
                        if ((bool)(( MeshCollider ) vehicle.GetComponent( typeof( MeshCollider ) ))) {
                            vehicleSize = ((( MeshCollider ) vehicle.GetComponent( typeof( MeshCollider ) )).sharedMesh.bounds.size);
                        }
                        else {
                            vehicleSize = ((( BoxCollider ) vehicle.GetComponent( typeof( BoxCollider ) )).size);
                        }
                        if (!(vehicleSize.magnitude <= 0))
                            minDistanceFromPath = Mathf.Lerp( vehicleSize.z, vehicleSize.x, Mathf.Abs( Vector3.Dot( vehicle.transform.forward, idealHeading ) ) ) * 1.15f;
                    }
                    else
                        minDistanceFromPath = obstacleMinDistanceFromPath;
                    // First tests the segment from us to the current waypoint, then the segments
                    // from that waypoint to each successor in range.
                    if (self_.DistanceFromLine( transform.position, waypoint.transform.position, vehicle.transform.position ) < minDistanceFromPath)
                        flag = true;
                    else {
                        foreach (GameObject nextWp in (( Waypoint ) waypoint.GetComponent( typeof( Waypoint ) )).nextWaypoints) {
                            if ((bool)nextWp && !(Vector3.Distance( nextWp.transform.position, transform.position ) > obstacleCheckRange)) {
                                nextHeading = (nextWp.transform.position - waypoint.transform.position).normalized;
                                // The successor test uses half the width plus the length scaled by
                                // crossing angle. For 2 × 4.5, crossing side-on needs 1 + 4.5 =
                                // 5.5, and aligned needs only 1. Box colliders use the fallback
                                // here.
                                if ((bool)(( MeshCollider ) vehicle.GetComponent( typeof( MeshCollider ) )) && !(vehicleSize.magnitude <= 0))
                                    minDistanceFromPath = vehicleSize.x / 2 + Mathf.Lerp( vehicleSize.z, 0, Mathf.Abs( Vector3.Dot( vehicle.transform.forward, nextHeading ) ) );
                                else
                                    minDistanceFromPath = obstacleMinDistanceFromPath;
                                if (self_.DistanceFromLine( waypoint.transform.position, nextWp.transform.position, vehicle.transform.position ) < minDistanceFromPath) {
                                    flag = true;
                                    break;
                                }
                            }
                        }
                    }
                    if (flag) {
                        headingToVehicle = (vehicle.transform.position - transform.position).normalized;
                        idealHeading = (waypoint.transform.position - transform.position).normalized;
                        // A vehicle behind us, or more than about 41° off our heading to the
                        // waypoint (dot below 0.75), is ignored.
                        if (Vector3.Dot( headingToVehicle, transform.forward ) < 0 || !(Vector3.Dot( headingToVehicle, idealHeading ) >= 0.75f))
                            continue;
                        // A vehicle ahead that moves faster than 1 and away from us (velocity dot
                        // above 0.3), beyond obstacleMinRange, is followed rather than blocking.
                        // We cap at 90% of its speed when it is slower than the waypoint speed.
                        // Otherwise control falls through to blocking.
                        if (!((( Vehicle ) vehicle.GetComponent( typeof( Vehicle ) )).currentSpeed <= 1.0f))
                            if (!(Vector3.Dot( headingToVehicle, vehicle.rigidbody.velocity.normalized ) <= 0.3f) && !(Vector3.Distance( transform.position, vehicle.transform.position ) <= obstacleMinRange)) {
                                if (!((( Vehicle ) vehicle.GetComponent( typeof( Vehicle ) )).currentSpeed >= (( Waypoint ) waypoint.GetComponent( typeof( Waypoint ) )).speed)) {
                                    maxSpeed = ((( Vehicle ) vehicle.GetComponent( typeof( Vehicle ) )).currentSpeed * 0.9f);
                                }
                                else
                                    maxSpeed = (( Waypoint ) waypoint.GetComponent( typeof( Waypoint ) )).speed;
                                following = true;
                                continue;
                            }
                    }
                    else {
                        // A vehicle off the path restores the waypoint speed, which also undoes a
                        // following limit from an earlier check, but not one set in this check.
                        if (!following && maxSpeed != (( Waypoint ) waypoint.GetComponent( typeof( Waypoint ) )).speed)
                            maxSpeed = (( Waypoint ) waypoint.GetComponent( typeof( Waypoint ) )).speed;
                        continue;
                    }
                    // The first blocking vehicle ends the scan.
                    blockingVehicle = vehicle;
                    output = true;
                    break;
                }
            }
        }
        // The result is cached and the next scan is scheduled obstacleCheckTime later.
        obstacleCheckTimer = Time.fixedTime + obstacleCheckTime;
        pathBlocked = output;
        return output;
    }
    public void NavigateTowardsWaypoint() {
        bool isReversing;
        // Always true, so the comparisons below simply test whether the waypoint is marked
        // reverse.
        isReversing = true;
        Waypoint waypointComponent;
        Vector3 dirVector;
        float tempAngle;
        waypointComponent = ( Waypoint ) waypoint.GetComponent( typeof( Waypoint ) );
        // Inside the waypoint's range we advance; having no valid successor ends the path.
        if (Vector3.Distance( transform.position, waypoint.transform.position ) < waypointComponent.range) {
            if (!FindNextWaypoint())
                status = enumVehicleAIStatus.PathFinished;
        }
        else {
            // Until planningDelay passes, the previous plan stays in force.
            if (!(Time.fixedTime >= planningDelay))
                return;
            // The waypoint is taken in local space and flattened after normalizing, so x is the
            // sideways share used as steering.
            dirVector = transform.InverseTransformPoint( waypoint.transform.position ).normalized;
            dirVector.y = 0;
            tempAngle = Vector3.Angle( Vector3.forward, dirVector );
            // For a reverse waypoint the angle is measured from straight behind.
            if (waypointComponent.reverse == isReversing)
                tempAngle = 180 - tempAngle;
            // A target within the steer ratio is driven at, with replanning after 0.05 s. Outside
            // it the vehicle backs up with opposite steering for 1 s. For example, if the ratio
            // were 30, a target 90° to the side would trigger backing up.
            if (tempAngle < vehicleScript.currentSteerRatio) {
                plannedSteering = dirVector.x;
                plannedThrottle = 1.0f;
                planningDelay = Time.fixedTime + 0.05f;
            }
            else {
                plannedSteering = -dirVector.x;
                plannedThrottle = -1.0f;
                planningDelay = Time.fixedTime + 1.0f;
            }
            if (waypointComponent.reverse == isReversing)
                plannedThrottle *= -1.0f;
            // Above speed 10, moving against the planned direction (velocity below -0.1 while
            // throttling forward, or above 0.1 while throttling back) brakes first.
            if (!(vehicleScript.currentSpeed <= 10.0f) && (!(vehicleScript.currentVelocity >= -0.1f) && plannedThrottle > 0 || !(vehicleScript.currentVelocity <= 0.1f) && plannedThrottle < 0)) {
                plannedBraking = true;
            }
            else
                plannedBraking = false;
            // Over maxSpeed the car coasts, and over 125% it brakes. With maxSpeed 20, it coasts
            // at 22 and brakes at 26.
            if (!plannedBraking && !(vehicleScript.currentSpeed <= maxSpeed)) {
                plannedThrottle = 0;
                if (!(vehicleScript.currentSpeed <= maxSpeed * 1.25f))
                    plannedBraking = true;
            }
        }
    }
    public void CheckRedLight() {
    }
    /// <summary>
    /// Returns quietly without a manager, so the status stays Idle and Update retries next frame.
    /// Only waypoints nearer than 10000 count. The speed jitter of ±10% turns a speed of 20 into
    /// something between 18 and 22.
    /// </summary>
    public void FindNearestWaypoint() {
        float closestDistance;
        GameObject closestWaypoint;
        closestDistance = 10000;
        closestWaypoint = null;
        if (!(bool)Global.GetVehicleManager())
            return;
        foreach (GameObject wp in Global.GetVehicleManager().GetWaypoints()) {
            float distance;
            distance = Vector3.Distance( transform.position, wp.transform.position );
            if (!(distance >= closestDistance)) {
                closestWaypoint = wp.gameObject;
                closestDistance = distance;
            }
        }
        if ((bool)closestWaypoint) {
            waypoint = closestWaypoint;
            maxSpeed = (( Waypoint ) waypoint.GetComponent( typeof( Waypoint ) )).speed;
            maxSpeed += UnityEngine.Random.Range( -(maxSpeed / 10), maxSpeed / 10 );
        }
    }
    /// <summary>
    /// Picks a random successor. Zero successors, a missing Waypoint or a null entry at the chosen
    /// index returns false, which NavigateTowardsWaypoint turns into PathFinished.
    /// </summary>
    public bool FindNextWaypoint() {
        Waypoint tempWaypoint;
        int totalWaypoints;
        int randomWp;
        if ((Waypoint) waypoint.GetComponent( typeof( Waypoint ) )!=null) {
            tempWaypoint = ( Waypoint ) waypoint.GetComponent( typeof( Waypoint ) );
            totalWaypoints = tempWaypoint.nextWaypoints.Length;
            randomWp = UnityEngine.Random.Range( 0, totalWaypoints );
            if (totalWaypoints == 0)
                return false;
            else {
                int i;
                i = 0;
                foreach (GameObject nextWaypoint in tempWaypoint.nextWaypoints) {
                    if (i == randomWp || i == totalWaypoints) {
                        if ((nextWaypoint != null)) {
                            waypoint = nextWaypoint;
                            maxSpeed = (( Waypoint ) waypoint.GetComponent( typeof( Waypoint ) )).speed;
                            maxSpeed += UnityEngine.Random.Range( -(maxSpeed / 10), maxSpeed / 10 );
                            return true;
                        }
                        return false;
                    }
                    ++i;
                }
                return false;
            }
        }
        return false;
    }
    /// <summary>
    /// Distance from vPoint to segment vA–vB. With A=(0,0,0), B=(10,0,0) and P=(5,3,0), P lies
    /// beside the segment and the distance is 3. With P=(12,1,0) the angle at B exceeds 90°, so the
    /// distance to B, √5 ≈ 2.24, is used.
    /// </summary>
    private float DistanceFromLine( Vector3 vA, Vector3 vB, Vector3 vPoint ) {
        Vector3 vVector1;
        Vector3 vVector2;
        float angleAB;
        Vector3 vClosestPoint;
        vVector1 = (vPoint - vA).normalized;
        vVector2 = (vPoint - vB).normalized;
        angleAB = Vector3.Angle( vVector1, vB - vA );
        vClosestPoint = Vector3.Project( vPoint - vA, vB - vA ) + vA;
        // Within 90 degrees of the segment at both ends the point lies beside it, so the
        // perpendicular distance is used; otherwise it is beyond an end, and the nearer endpoint
        // counts.
        if (angleAB <= 90.0f && Vector3.Angle( vVector2, vA - vB ) <= 90.0f) {
            return Vector3.Distance( vClosestPoint, vPoint );
        }
        if (Vector3.Distance( vPoint, vA ) < Vector3.Distance( vPoint, vB ))
            return Vector3.Distance( vA, vPoint );
        return Vector3.Distance( vB, vPoint );
    }
    /// <summary>
    /// Update reads this light while Moving and AtRedLight; a null light never holds the vehicle.
    /// </summary>
    public void SetTrafficLight( TrafficLight tl ) {
        trafficLight = tl;
    }
    public void Main() {
    }
}
