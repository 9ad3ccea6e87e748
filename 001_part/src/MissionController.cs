/*
 * Runs one mission as a sequence of objectives, activating them in order and completing the level
 * when the last one finishes. Awake registers the controller with Global, and Start shows the
 * translated start message and activates the first objective. Update polls the active objective's
 * isCompleted flag. LevelCompleted turns the elapsed time into a star rating and score bonus,
 * saves the result through Global, and hands it to the in-game GUI.
 */
using System;
using Boo.Lang.Runtime;

[System.Serializable]
[UnityEngine.AddComponentMenu("Bluefield Studio/Gamelogic/Mission Controller")]
public class MissionController : UnityEngine.MonoBehaviour
  {
  public int missionID;
  public int activeObjectiveID;
  public Objective activeObjective;
  public Objective[] objectives;
  public UnityEngine.Transform startPosition;
  public string startMessageHeader = "[PLACEHOLDER]";
  public string startMessageBody = "[PLACEHOLDER]";
  public bool levelCompleted;
  private float levelStartTime;
  public float levelCompletedTime;
  public float levelTime3Stars = 60f;
  public float levelTime2Stars = 90f;
  public float levelTime1Star = 120f;
  public UnityEngine.GUISkin AdvertSkin;
  public virtual void Awake()
    {
    Global.SetMissionController(((MissionController) ((UnityEngine.Component) this).gameObject.GetComponent(typeof(MissionController))));
    }

  public virtual void Start()
    {
    // Resets progress, then activates the first objective; with no objectives nothing is ever
    // activated and Update never completes the level.
    this.activeObjectiveID = 0;
    this.levelCompleted = false;
    ((InGameGUI) UnityEngine.Camera.main.GetComponent(typeof(InGameGUI))).ShowStartMessage(Language.Get(this.startMessageHeader), Language.Get(this.startMessageBody));
    if (this.objectives.Length <= 0)
      return;
    this.activeObjective = this.objectives[this.activeObjectiveID];
    if (!((UnityEngine.Object) this.activeObjective != (UnityEngine.Object) null))
      return;
    this.activeObjective.Activate();
    }

  public virtual void Update()
    {
    bool completed = true;
    // Waits until the active objective reports completion.
    if (this.objectives.Length == 0 || (UnityEngine.Object) this.activeObjective == (UnityEngine.Object) null || this.activeObjective.isCompleted != completed)
      return;
    // The levelCompleted flag makes the completion run only once, even though the last objective
    // stays completed on every later frame.
    if (this.activeObjectiveID + 1 == this.objectives.Length && !this.levelCompleted)
      this.LevelCompleted();
    else if (!this.levelCompleted)
      this.ObjectiveCompleted();
    }

  public virtual void OnDestroy()
    {
    if (typeof(Global) != null)
      Global.SetMissionController((MissionController) null);
    }

  public virtual void StartLevelTimer()
    {
    // The level time is measured from this call; without it levelStartTime stays 0 and the time
    // counts from the start of the game clock.
    this.levelStartTime = UnityEngine.Time.fixedTime;
    }

  public virtual void ObjectiveCompleted()
    {
    ++this.activeObjectiveID;
    this.activeObjective = this.objectives[this.activeObjectiveID];
    this.activeObjective.Activate();
    ((InGameGUI) UnityEngine.Camera.main.GetComponent(typeof(InGameGUI))).ObjectiveCompleted(this.activeObjective.objectiveText);
    }

  public virtual void LevelCompleted()
    {
    this.levelCompleted = true;
    this.levelCompletedTime = UnityEngine.Time.fixedTime - this.levelStartTime;
    int reachedStarStatus = Global.LEVEL_STATUS_NO_STARS;
    // Thresholds are checked from fastest to slowest: with the defaults 60, 90 and 120, finishing
    // in 75 seconds gives 2 stars and 40 points.
    if ((double) this.levelCompletedTime <= (double) this.levelTime3Stars)
    {
      reachedStarStatus = Global.LEVEL_STATUS_3_STARS;
      GlobalVars.score += 60;
    }
    else if ((double) this.levelCompletedTime <= (double) this.levelTime2Stars)
    {
      reachedStarStatus = Global.LEVEL_STATUS_2_STARS;
      GlobalVars.score += 40;
    }
    else if ((double) this.levelCompletedTime <= (double) this.levelTime1Star)
    {
      reachedStarStatus = Global.LEVEL_STATUS_1_STAR;
      GlobalVars.score += 20;
    }
    // The elapsed seconds are also added to the score and truncated: 75.6 seconds after the
    // 40-point bonus adds 115 in total.
    GlobalVars.score = (int) ((double) GlobalVars.score + (double) this.levelCompletedTime);
    // The previous record is read before MissionCompleted stores this run, so the GUI can compare
    // the two.
    float missionRecord = Global.GetMissionRecord(Global.GetCurrentMission());
    Global.MissionCompleted(Global.GetCurrentMission(), reachedStarStatus, this.levelCompletedTime);
    ((InGameGUI) UnityEngine.Camera.main.GetComponent(typeof(InGameGUI))).LevelCompleted(reachedStarStatus, missionRecord, this.levelCompletedTime);
    Global.SetCarDamage(((PlayerControls) Global.GetPlayer().GetComponent(typeof(PlayerControls))).damagePercentage);
    }

  private void OnScoreSubmitted(bool success)
    {
    if (success)
      UnityEngine.Debug.Log((object) "Scores Submitted");
    else
      UnityEngine.Debug.Log((object) "FAIWUUL");
    }
  }
