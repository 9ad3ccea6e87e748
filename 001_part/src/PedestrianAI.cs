/*
 * Walks a pedestrian from one Waypoint to the next, each reached through the target transform.
 * Start picks a random travel direction and, if no target is set, heads for the nearest object
 * tagged CivilianWaypoint; a pedestrian with waitingForCab set only plays its "heytaxi" clip. Each
 * Update checks for arrival. At a Waypoint, FindWaypoint picks a random neighbour and hands it to
 * MoveToTarget, which restarts walking. While isMoving is set, the pedestrian turns toward target
 * and moves forward through CharacterController.SimpleMove.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
[AddComponentMenu("Bluefin Studio/AI/Pedestrian AI")]
public class PedestrianAI : MonoBehaviour
{
    public bool isMoving;
    public bool arrived;
    public Transform target;
    public float speed;
    public bool reverse;
    private bool pathFinished;
    private PedestrianManager pedestrianManager;
    private CharacterController controller;
    public bool waitingForCab;
    public PedestrianAI() {
        // Default walking speed; SimpleMove takes it in units per second along the pedestrian's
        // forward axis.
        this.speed = 1.1f;
    }
    public void Start() {
        pedestrianManager = Global.pedestrianManager;
        controller = ( CharacterController ) gameObject.transform.GetComponent( typeof( CharacterController ) );
        if (!waitingForCab) {
            float randomReverse;
            // A float in 0 to 1 compared with 0.5, so about half the pedestrians start walking
            // toward previous waypoints.
            randomReverse = UnityEngine.Random.Range( 0, 1f );
            if (randomReverse > 0.5f)
                reverse = true;
            if (!(bool)target)
                FindNearestWaypoint();
        }
        else {
            // The Animation indexer yields null for a missing clip, so the clip is played only
            // when it exists.
            if ((bool)gameObject.animation[ "heytaxi" ])
                gameObject.animation.Play( "heytaxi" );
        }
    }
    public void Update() {
        PedestrianAI self_;
        self_ = this;
        if (!(bool)target)
            return;
        // Waypoint targets lead on to further waypoints; any other target is a final stop.
        if ((bool)(( Waypoint ) target.GetComponent( typeof( Waypoint ) ))) {
            Waypoint wp;
            float distance;
            wp = ( Waypoint ) target.GetComponent( typeof( Waypoint ) );
            distance = Vector3.Distance( gameObject.transform.position, target.position );
            // Arrival stops the walk, but a successful FindWaypoint calls MoveToTarget in the same
            // frame, so walking resumes at once. If FindWaypoint fails on a null entry, target is
            // unchanged and the pick is retried next frame.
            if (distance < wp.range) {
                isMoving = false;
                arrived = true;
                gameObject.animation.Stop();
                self_.FindWaypoint();
            }
        }
        else {
            // Checking arrived stops the animation only once instead of every frame.
            if ((Vector3.Distance( gameObject.transform.position, target.position ) < 0.1f) && !arrived) {
                gameObject.animation.Stop();
                isMoving = false;
                arrived = true;
            }
        }
        if (isMoving) {
            self_.LookAtTarget();
            controller.SimpleMove( gameObject.transform.forward * speed );
        }
    }
    public void MoveToTarget( Transform t ) {
        isMoving = true;
        arrived = false;
        target = t;
        gameObject.animation.Play( "walk" );
    }
    private void LookAtTarget() {
        Vector3 lookDirection;
        Vector3 diffAngle;
        lookDirection = target.position;
        // Levelling the target height with the pedestrian's height makes the turn a pure yaw.
        lookDirection.y = gameObject.transform.position.y;
        diffAngle = lookDirection - gameObject.transform.position;
        // Turns gradually: at 60 fps the blend fraction is 10/60 ≈ 0.17 of the gap each frame.
        lookDirection = Vector3.Lerp( gameObject.transform.forward, diffAngle.normalized, Time.deltaTime * 10 );
        // If forward and the target direction nearly cancel (a U-turn), the blend would keep the
        // old heading, so snap straight to the target.
        if ((gameObject.transform.forward + diffAngle.normalized).magnitude < 0.1f)
            lookDirection = diffAngle.normalized;
        gameObject.transform.LookAt( gameObject.transform.position + lookDirection );
    }
    /// <summary>
    /// Chooses the next waypoint in the current direction and flips the direction at a dead end.
    /// For example, walking forward with no nextWaypoints switches reverse on and uses
    /// prevWaypoints. With no neighbours either way, target becomes null and Update stops doing
    /// anything. A null entry at the random index returns false without trying the others.
    /// </summary>
    private bool FindWaypoint() {
        Waypoint tempWayPoint;
        tempWayPoint = ( Waypoint ) target.transform.GetComponent( typeof( Waypoint ) );
        GameObject[] wps;
        wps = null;
        if (reverse) {
            wps = tempWayPoint.prevWaypoints;
            if (wps.Length == 0) {
                reverse = false;
                wps = tempWayPoint.nextWaypoints;
            }
        }
        else {
            wps = tempWayPoint.nextWaypoints;
            if (wps.Length == 0) {
                reverse = true;
                wps = tempWayPoint.prevWaypoints;
            }
        }
        if (wps.Length == 0) {
            target = null;
        }
        else {
            int randomWp;
            int i;
            randomWp = UnityEngine.Random.Range( 0, wps.Length );
            i = 0;
            foreach (GameObject waypoint in wps) {
                if (i == randomWp || i == wps.Length) {
                    if ((waypoint != null)) {
                        MoveToTarget( waypoint.transform );
                        return true;
                    }
                }
                ++i;
            }
        }
        return false;
    }
    /// <summary>
    /// Only waypoints closer than 10000 units can be chosen. The local target hides the field, so
    /// the field is set only through MoveToTarget.
    /// </summary>
    public bool FindNearestWaypoint() {
        GameObject[] wps;
        float distance;
        GameObject target;
        wps = null;
        wps = GameObject.FindGameObjectsWithTag( "CivilianWaypoint" );
        distance = 10000;
        target = null;
        foreach (GameObject wp in wps) {
            float tempDistance;
            tempDistance = Vector3.Distance( gameObject.transform.position, wp.transform.position );
            if (tempDistance < distance) {
                target = wp.gameObject;
                distance = tempDistance;
            }
        }
        if ((bool)target) {
            MoveToTarget( target.transform );
            return true;
        }
        return false;
    }
    public void Main() {
    }
}
