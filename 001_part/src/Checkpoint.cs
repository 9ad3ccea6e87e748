/*
 * Marks a checkpoint as reached once the player's vehicle meets the condition for its type. The
 * types are entering the trigger area, standing still for a set time, parking aligned with a
 * target marker, or parking and then completing a passenger pick-up or drop-off. While the
 * checkpoint is active and not yet reached, Update calls one handler per type each frame. Each
 * handler only sets reached and isActive, and the owner polls CheckpointReached. Activate and
 * Deactivate switch isActive together with the target and ground markers.
 */
using System;
using System.Collections;
using Boo.Lang.Runtime;

[System.Serializable]
[UnityEngine.AddComponentMenu("Bluefield Studio/Gamelogic/Checkpoint")]
public class Checkpoint : UnityEngine.MonoBehaviour
  {
  /// <summary>
  /// Selects which handler Update runs each frame; a value outside the five handled cases only logs
  /// an error, every frame.
  /// </summary>
  public checkpointType type;
  private TriggerArea triggerArea;
  private InGameGUI ingameGUI;
  private UnityEngine.GameObject vehicle;
  public bool isActive;
  public bool reached;
  /// <summary>
  /// Seconds the vehicle must stay still inside the area for the progress-bar type; zero completes
  /// the checkpoint as soon as the vehicle is slow enough.
  /// </summary>
  public float progressDuration = 5F;
  private bool progressStarted;
  /// <summary>
  /// Holds an absolute Time.fixedTime deadline, not the time remaining; it is reset to 0 whenever
  /// progress is cancelled or finished.
  /// </summary>
  private float progressTimer;
  /// <summary>
  /// False while the vehicle still has to be parked at the target marker; set to true once it is
  /// parked, which switches the passenger handlers to their passenger phase.
  /// </summary>
  private bool passengerCanMove;
  public UnityEngine.GameObject targetPositionMarker;
  public UnityEngine.GameObject groundMarker;
  public UnityEngine.GameObject passenger;
  private bool passengerAnimPlaying;
  /// <summary>
  /// Both limits are strict upper bounds: the vehicle must be closer than targetMinDistance and its
  /// forward direction less than targetMinAngle degrees from the marker's forward direction.
  /// </summary>
  public float targetMinAngle = 10F;
  public float targetMinDistance = 1F;
  /// <summary>
  /// Hides both markers at load so they only appear after Activate.
  /// </summary>
  public virtual void Awake()
    {
    if ((UnityEngine.Object) this.targetPositionMarker && this.targetPositionMarker.active)
        {
        this.targetPositionMarker.SetActiveRecursively(false);
        }

    if ((UnityEngine.Object) this.groundMarker && this.groundMarker.active)
        {
        this.groundMarker.SetActiveRecursively(false);
        }
    }

  public virtual void Start()
    {
    // Every handler reads triggerArea.isPlayerInside, so the checkpoint needs a TriggerArea on the
    // same transform; a missing one is only logged here.
    this.triggerArea = ((TriggerArea) ((UnityEngine.Component) this).transform.GetComponent(typeof(TriggerArea)));
    if (!(bool) this.triggerArea)
        {
        UnityEngine.Debug.Log((object) RuntimeServices.op_Addition(RuntimeServices.op_Addition("ERROR! Checkpoint \'"
                                                                                              , this.transform.name)
                                                                  , "\' has no trigger area!"));
        }

    this.ingameGUI = ((InGameGUI) UnityEngine.Camera.main.GetComponent(typeof(InGameGUI)));
    this.vehicle = UnityEngine.GameObject.FindGameObjectWithTag("Player");
    }

  public virtual void Update()
    {
    // Looked up again every frame until an object tagged Player exists.
    if (!(bool) this.vehicle)
        {
        this.vehicle = UnityEngine.GameObject.FindGameObjectWithTag("Player");
        }

    // A reached or inactive checkpoint does no work at all, so setting either flag stops all
    // handlers.
    if (this.reached || !this.isActive)
      return;
    checkpointType currentType = this.type;
    // The drop-off handler is a coroutine and a new one is started on every frame the checkpoint
    // is active; its own flag changes are what stop this.
    if (currentType == checkpointType.Normal)
        this.NormalCheckpoint();
    else if (currentType == checkpointType.NormalWithProgressbar)
        this.NormalWithProgressbar();
    else if (currentType == checkpointType.PassengerPickup)
        this.PassengerPickup();
    else if (currentType == checkpointType.PassengerDropOff)
        this.StartCoroutine_Auto(this.PassengerDropoff());
    else if (currentType == checkpointType.PrecisionParking)
        this.PrecisionParking();
    else
        UnityEngine.Debug.Log((object) RuntimeServices.op_Addition(RuntimeServices.op_Addition("ERROR! Checkpoint \'"
                                                                                              , this.transform.name)
                                                                  , "\' has no valid type!"));
    }

  public virtual void NormalCheckpoint()
    {
    // Reached on the first frame the player is inside the area; no speed or alignment is checked.
    if (!this.triggerArea.isPlayerInside)
      return;
    this.reached = true;
    this.isActive = false;
    }

  public virtual void NormalWithProgressbar()
    {
    if (this.triggerArea.isPlayerInside)
    {
      // Speed below 1 in either direction counts as stopped; the first stopped frame starts the
      // countdown, and later frames fall into the final branch while the vehicle stays stopped.
      if (!this.progressStarted && (double) UnityEngine.Mathf.Abs((float) ((Vehicle) this.vehicle
                                                                                     .GetComponent(typeof(Vehicle)))
                                                                 .currentSpeed) < 1.0)
      {
        // With progressDuration 0, the checkpoint completes immediately instead of starting a
        // countdown.
        if ((double) this.progressDuration != 0.0)
        {
          this.progressStarted = true;
          // Example: stopping at fixedTime 12 with duration 5 sets the deadline to 17.
          this.progressTimer = UnityEngine.Time.fixedTime + this.progressDuration;
          this.ingameGUI.ShowProgressBar(true);
        }
        else
        {
          this.ingameGUI.ShowStopVehicle(false);
          this.reached = true;
          this.isActive = false;
        }
      }
      else if ((double) UnityEngine.Mathf.Abs((float) ((Vehicle) this.vehicle
                                                                .GetComponent(typeof(Vehicle)))
                                                .currentSpeed) > 1.0)
      {
        // Moving faster than 1 cancels the countdown entirely, so the full duration must be waited
        // again after the next stop.
        this.progressStarted = false;
        this.progressTimer = 0.0f;
        this.ingameGUI.ShowProgressBar(false);
        this.ingameGUI.ShowStopVehicle(true);
      }
      else
      {
        this.ingameGUI.ShowStopVehicle(false);
        // Fraction of the wait already done: with deadline 17 and duration 5, at time 14 this
        // gives 1 - 3/5 = 0.4.
        this.ingameGUI.UpdateProgressBar(1f - ((float) this.progressTimer - UnityEngine.Time.fixedTime)
                                         / this.progressDuration);
        // Completes on the first frame after the deadline, and hides the bar.
        if ((double) this.progressTimer < (double) UnityEngine.Time.fixedTime)
        {
          this.reached = true;
          this.isActive = false;
          this.progressStarted = false;
          this.progressTimer = 0.0f;
          this.ingameGUI.ShowProgressBar(false);
        }
      }
    }
    else
    {
      // Leaving the area hides the stop prompt and cancels any countdown in progress.
      this.ingameGUI.ShowStopVehicle(false);
      if (!this.progressStarted)
        return;
      this.progressStarted = false;
      this.progressTimer = 0.0f;
      this.ingameGUI.ShowProgressBar(false);
    }
    }

  public virtual void PassengerPickup()
    {
    // Both phases need the player inside the area: first park aligned with the marker, then let
    // the passenger walk over and board.
    if (!this.triggerArea.isPlayerInside)
      return;
    if (this.passengerCanMove)
    {
      PedestrianAI pedestrianAi = (PedestrianAI) this.passenger.GetComponent(typeof(PedestrianAI));
      // The passenger first walks to the vehicle's animation start point; MoveToTarget is called
      // only while it is neither moving nor arrived.
      if (!pedestrianAi.isMoving && !pedestrianAi.arrived)
          pedestrianAi.MoveToTarget(((Passengers) this.vehicle.GetComponent(typeof(Passengers))).passengerAnimStartPoint);
      else if (pedestrianAi.arrived)
      {
          // animStarted keeps the boarding coroutine from being started more than once.
          if (!((Passengers)this.vehicle.GetComponent(typeof(Passengers))).animStarted)
              this.StartCoroutine_Auto(((Passengers)this.vehicle.GetComponent(typeof(Passengers))).GetInCab(this.passenger));
        else if (((Passengers) this.vehicle.GetComponent(typeof(Passengers))).animFinished)
        {
          // Once boarding has finished, the Passengers state is reset and driving is enabled
          // again.
          this.reached = true;
          this.isActive = false;
          ((Passengers) this.vehicle.GetComponent(typeof(Passengers))).Reset();
          ((PlayerControls) this.vehicle.GetComponent(typeof(PlayerControls))).EnableControls(true);
        }
      }
    }
    else
    {
      // Alignment compares the vehicle with the target marker, not with the trigger area; when not
      // aligned, no stop prompt is shown.
      float distance = UnityEngine.Vector3.Distance(this.targetPositionMarker.transform.position, this.vehicle.transform.position);
      float angle = UnityEngine.Vector3.Angle(this.vehicle.transform.forward, this.targetPositionMarker.transform.forward);
      if ((double) distance < (double) this.targetMinDistance && (double) angle < (double) this.targetMinAngle)
      {
        // Aligned but still moving shows the stop prompt; stopped disables driving so the vehicle
        // stays put during boarding.
        if ((double) UnityEngine.Mathf
                      .Abs(((Vehicle)this.vehicle.GetComponent(typeof(Vehicle)))
                          .currentSpeed) < 1.0)
        {
          ((PlayerControls) this.vehicle.GetComponent(typeof(PlayerControls))).EnableControls(false);
          this.passengerCanMove = true;
          this.ingameGUI.ShowStopVehicle(false);
          if (this.targetPositionMarker.active)
              this.targetPositionMarker.SetActiveRecursively(false);

        }
        else
          this.ingameGUI.ShowStopVehicle(true);
      }
      else
        this.ingameGUI.ShowStopVehicle(false);
    }
    }

  public virtual IEnumerator PassengerDropoff()
    {
    // Runs as a coroutine started from Update; most calls end without waiting, so each frame's
    // instance finishes at once unless the exit animation has ended.
    if (!this.triggerArea.isPlayerInside)
      yield break;
    if (this.passengerCanMove)
    {
      // GetEveryoneOut is started only while Passengers reports no animation started, so later
      // frames skip this branch.
      if (!((Passengers) this.vehicle.GetComponent(typeof(Passengers))).animStarted)
      {
          this.StartCoroutine_Auto(((Passengers)this.vehicle.GetComponent(typeof(Passengers))).GetEveryoneOut());
        if ((UnityEngine.Object) this.targetPositionMarker && this.targetPositionMarker.active)
            this.targetPositionMarker.SetActiveRecursively(false);
      }
      else if (((Passengers) this.vehicle.GetComponent(typeof(Passengers))).animFinished)
      {
        // The checkpoint stops being active before the wait, so Update starts no further drop-off
        // coroutines while this one waits.
        this.isActive = false;
        yield return (object) new UnityEngine.WaitForSeconds(1f);
        // reached is set only after the one-second wait, so the owner sees the checkpoint as
        // reached a second after the passengers are out.
        this.reached = true;
        this.isActive = false;
        ((Passengers) this.vehicle.GetComponent(typeof(Passengers))).Reset();
        ((PlayerControls) this.vehicle.GetComponent(typeof(PlayerControls))).EnableControls(true);
        yield return (object) new UnityEngine.WaitForSeconds(1f);
      }
    }
    else
    {
      // Same parking phase as pick-up: aligned and nearly stopped disables driving and starts the
      // passenger phase.
      float distance = UnityEngine.Vector3.Distance(this.targetPositionMarker.transform.position, this.vehicle.transform.position);
      float angle = UnityEngine.Vector3.Angle(this.vehicle.transform.forward, this.targetPositionMarker.transform.forward);
      if ((double) distance < (double) this.targetMinDistance && (double) angle < (double) this.targetMinAngle)
      {
        if ((double) UnityEngine.Mathf
                      .Abs(((Vehicle) this.vehicle.GetComponent(typeof(Vehicle)))
                          .currentSpeed) < 1.0)
        {
          ((PlayerControls) this.vehicle.GetComponent(typeof(PlayerControls))).EnableControls(false);
          this.passengerCanMove = true;
          this.ingameGUI.ShowStopVehicle(false);
          if (this.targetPositionMarker.active)
              this.targetPositionMarker.SetActiveRecursively(false);
        }
        else
          this.ingameGUI.ShowStopVehicle(true);
      }
      else
        this.ingameGUI.ShowStopVehicle(false);
    }
    }

  public virtual void PrecisionParking()
    {
    if (!this.triggerArea.isPlayerInside)
      return;
    // Reached only when the vehicle is inside the area, aligned with the marker within both limits
    // and nearly stopped.
    float distance = UnityEngine.Vector3.Distance(this.targetPositionMarker.transform.position, this.vehicle.transform.position);
    float angle = UnityEngine.Vector3.Angle(this.vehicle.transform.forward, this.targetPositionMarker.transform.forward);
    if ((double) distance < (double) this.targetMinDistance && (double) angle < (double) this.targetMinAngle)
    {
      if ((double) UnityEngine.Mathf.Abs((float) ((Vehicle) this.vehicle
                                                             .GetComponent(typeof(Vehicle))).currentSpeed) < 1.0)
      {
        this.reached = true;
        this.isActive = false;
        this.ingameGUI.ShowStopVehicle(false);
      }
      else
        this.ingameGUI.ShowStopVehicle(true);
    }
    else
      this.ingameGUI.ShowStopVehicle(false);
    }

  /// <summary>
  /// Polled each frame by Objective to decide when to move on.
  /// </summary>
  public virtual bool CheckpointReached()
    {
    return this.reached;
    }

  /// <summary>
  /// Turns the checkpoint on and shows any assigned markers that are hidden; unassigned markers are
  /// skipped.
  /// </summary>
  public virtual void Activate()
    {
    this.isActive = true;
    if ((UnityEngine.Object) this.targetPositionMarker && !this.targetPositionMarker.active)
        this.targetPositionMarker.SetActiveRecursively(true);
    if ((UnityEngine.Object) this.groundMarker && !this.groundMarker.active)
        this.groundMarker.SetActiveRecursively(true);
    }

  /// <summary>
  /// Turns the checkpoint off without touching reached, and hides any shown markers.
  /// </summary>
  public virtual void Deactivate()
    {
    this.isActive = false;
    if ((UnityEngine.Object) this.targetPositionMarker && this.targetPositionMarker.active)
        this.targetPositionMarker.SetActiveRecursively(false);
    if ((UnityEngine.Object) this.groundMarker && this.groundMarker.active)
        this.groundMarker.SetActiveRecursively(false);
    }
  }
