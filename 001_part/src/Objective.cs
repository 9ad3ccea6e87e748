/*
 * Tracks one objective made of an ordered list of checkpoint objects, only one of which is shown
 * and active at a time. Activate shows the first checkpoint, adds it to the minimap and starts an
 * optional time limit. Update then polls the active checkpoint each frame and advances through
 * SetNextObject until the last one is reached. ObjectiveCompleted then sets isCompleted for the
 * mission controller to pick up.
 */
using System;
using Boo.Lang.Runtime;

[System.Serializable]
[UnityEngine.AddComponentMenu("Bluefield Studio/Gamelogic/Single Objective")]
public class Objective : UnityEngine.MonoBehaviour
{
    public bool isActive;
    public bool isCompleted;
    public string objectiveText;
    public UnityEngine.GameObject[] objectList;
    public UnityEngine.GameObject activeObject;
    public int activeObjectID;
    public bool hasTimeLimit;
    public float timeLimit = 600f;
    /// <summary>
    /// Holds the absolute Time.fixedTime deadline, set by Activate as now plus timeLimit.
    /// </summary>
    public float timer;
    public Minimap minimap;
    private InGameGUI ingameGUI;
    private UnityEngine.GameObject vehicle;
    private bool timeEnded;
    public virtual void Awake()
    {
    // Hides every listed object at load so that only the active one is shown later.
    foreach (UnityEngine.GameObject gameObject in this.objectList)
        gameObject.SetActiveRecursively(false);
    }

  public virtual void Start()
    {
    this.activeObjectID = 0;
    if (!this.ingameGUI)
        this.ingameGUI = (InGameGUI) UnityEngine.Camera.main.GetComponent(typeof (InGameGUI));
    if (this.vehicle)
      return;
    this.vehicle = this.ingameGUI.vehicle;
    }

  public virtual void Update()
    {
    bool reachedValue = true;
    if (!this.isActive || this.objectList.Length == 0)
      return;
    // Advances only when the active object has a Checkpoint that reports reached; that object
    // leaves the minimap before the next is chosen.
    if ((bool) this.activeObject && this.activeObject.GetComponent(typeof(Checkpoint)) && ((Checkpoint) this.activeObject.GetComponent(typeof(Checkpoint))).CheckpointReached() == reachedValue)
        {
        if ((bool) this.minimap)
            this.minimap.RemoveGameObject(this.activeObject);
        if (this.activeObjectID + 1 == this.objectList.Length)
          this.ObjectiveCompleted();
        else
          this.SetNextObject();
        }
    // Once the deadline has passed, the timeout message is shown a single time, guarded by
    // timeEnded; the objective itself carries on.
    if (!this.hasTimeLimit || (double) this.timer >= (double) UnityEngine.Time.fixedTime || this.timeEnded)
      return;
    this.ingameGUI.ErrorMessage(enumErrorMessageType.TimeOut);
    this.timeEnded = true;
    }

  public virtual void Activate()
    {
    if (!this.ingameGUI)
        this.ingameGUI = (InGameGUI) UnityEngine.Camera.main.GetComponent(typeof (InGameGUI));
    this.minimap = Global.GetMinimap();
    // An empty list leaves the objective inactive and never completed.
    if (this.objectList.Length == 0)
        return;
    this.isActive = true;
    this.isCompleted = false;
    this.activeObjectID = 0;
    this.activeObject = this.objectList[this.activeObjectID];
    this.activeObject.SetActiveRecursively(true);
    ((Checkpoint) this.activeObject.GetComponent(typeof(Checkpoint))).Activate();
    if ((bool)this.minimap)
    {
      // The last object in the list gets the flag icon, the others the green one; a one-item list
      // shows the flag at once.
      if (this.activeObjectID + 1 == this.objectList.Length)
          this.minimap.AddGameObject(this.activeObject, Global.MINIMAP_ICON_FLAG);
      else
          this.minimap.AddGameObject(this.activeObject, Global.MINIMAP_ICON_GREEN);
    }
    // A child named Marker, if present, has its renderer enabled while its object is active.
    if ((bool) this.activeObject.transform.Find("Marker"))
        this.activeObject.transform.Find("Marker").renderer.enabled = true;
    this.ingameGUI.SetObjectiveText(Language.Get(this.objectiveText));
      if (this.hasTimeLimit)
          this.timer = this.timeLimit + UnityEngine.Time.fixedTime;
    this.ingameGUI.SetActiveObjective(this);
    }

  public virtual void SetNextObject()
    {
    // Does nothing on the last object, which is handled by ObjectiveCompleted instead.
    if (this.activeObjectID + 1 == this.objectList.Length)
      return;
    if ((bool) this.activeObject.transform.Find("Marker"))
        this.activeObject.transform.Find("Marker").renderer.enabled = false;
    ((Checkpoint) this.activeObject.GetComponent(typeof(Checkpoint))).Deactivate();
    ++this.activeObjectID;
    this.activeObject = this.objectList[this.activeObjectID];
    this.activeObject.SetActiveRecursively(true);
    ((Checkpoint) this.activeObject.GetComponent(typeof(Checkpoint))).Activate();
    if (this.activeObjectID + 1 == this.objectList.Length)
    {
      if ((bool) this.minimap)
          this.minimap.AddGameObject(this.activeObject, Global.MINIMAP_ICON_FLAG);
      this.ingameGUI.CheckpointReached();
    }
    else
    {
      if ((bool) this.minimap)
          this.minimap.AddGameObject(this.activeObject, Global.MINIMAP_ICON_GREEN);
      this.ingameGUI.CheckpointReached();
    }
    if ((bool) this.activeObject.transform.Find("Marker"))
        this.activeObject.transform.Find("Marker").renderer.enabled = true;
    }

  public virtual void ObjectiveCompleted()
    {
    this.activeObject.SetActiveRecursively(false);
    ((Checkpoint) this.activeObject.GetComponent(typeof(Checkpoint))).Deactivate();
    if ((bool) this.minimap)
        this.minimap.RemoveGameObject(this.activeObject);
    // isCompleted is what MissionController polls to move to the next objective or finish the
    // level.
    this.isCompleted = true;
    this.isActive = false;
    }
  }
