/*
 * Registers itself with Global while it exists and, at load, leaves exactly one mission object
 * active: the one whose MissionController has the current mission ID, or else the first.
 */
using System;
using Boo.Lang.Runtime;

[System.Serializable]
[UnityEngine.AddComponentMenu("Bluefield Studio/Gamelogic/Level Controller")]
public class LevelController : UnityEngine.MonoBehaviour
  {
  public UnityEngine.GameObject[] missionObjects;
  private UnityEngine.GameObject activeMission;
  public UnityEngine.GameObject[] roadSideCollisions;
  public virtual void Awake()
    {
    if (typeof(Global) != null)
      Global.SetLevelController((LevelController) ((UnityEngine.Component) 
                                                   this).gameObject.GetComponent(typeof(LevelController)));
    if (missionObjects.Length == 0)
      return;
    int index = 0;
    for (int length = missionObjects.Length; index < length; ++index)
    {
      // All missions are deactivated, the match included, and the chosen one is switched back on
      // after the loop; with duplicate IDs the last match wins.
      if (((MissionController)missionObjects[index].GetComponent(typeof(MissionController))).missionID == Global.GetCurrentMission())
          this.activeMission = this.missionObjects[index];
      if (this.missionObjects[index] != null)
          missionObjects[index].SetActiveRecursively(false);
    }
    if (!(bool) this.activeMission && (bool) this.missionObjects[0])
        this.activeMission = this.missionObjects[0];
    this.activeMission.SetActiveRecursively(true);
    }

  public virtual void OnDestroy()
    {
    if (typeof(Global) != null)
      Global.SetLevelController((LevelController) null);
    }
  }
