/*
 * Builds behaviour trees for a worker unit and registers them with AIEngine under four keys: idle,
 * runToWork, runToBase and returnToBaseSwitch. Each tree ends in a SetB3 node that names one of
 * these same keys. This links the trees into a loop: idle leads to runToWork, then to
 * returnToBaseSwitch, then to runToBase, and from there back to runToWork or on to idle.
 */
using ni;
using ni.utils.math;
using ni.utils.str;
using UnityEngine;
namespace dracula.ai {
 public class DraculaAI {
  public DraculaAI() {
  }
  /// <summary>
  /// These Str values are created once and shared by every node. They serve as variable names,
  /// animation names and tree keys.
  /// </summary>
  static readonly Str str_IsRunningToWork = Str.create("IsRunningToWork");
  static readonly Str str_idle0 = Str.create("idle0");
  static readonly Str str_returnToBaseSwitch = Str.create("returnToBaseSwitch");
  static readonly Str str_runToBase = Str.create("runToBase");
  static readonly Str str_runToWork = Str.create("runToWork");
  static readonly Str str_idle = Str.create("idle");
  public static void initAI() {
   // The sequence only passes while the IsRunningToWork flag is set and the unit is at its place.
   // It then plays idle0 and clears the flag, so on later ticks it fails at its first node.
   ni.ai.b3.Node arriveAtWork = new ni.ai.b3.Sequence("runToWork", new ni.ai.b3.Node[]{new ni.ai.b3.nodes.IfBoolVar(str_IsRunningToWork), new ni.ee.ai.IfAtPlace(), new ni.ai.b3.nodes.SetAnimation(str_idle0), new ni.ai.b3.nodes.SetBoolVar(str_IsRunningToWork, false)});
   ni.ai.b3.Node workCancelled = new ni.ai.b3.Sequence("runToBase", new ni.ai.b3.Node[]{new ni.ee.ai.IfWorkCancelled(), new ni.ai.b3.nodes.SetB3(ni.ai.b3.AIEngine.myLookupTable, str_returnToBaseSwitch)});
   ni.ai.b3.Node rotateBandit = new ni.ai.b3.Sequence("rotateBandit", new ni.ai.b3.Node[]{new ni.ee.ai.UnitWorkNode()});
   ni.ai.b3.Node banditWorking = new ni.ai.b3.Sequence("banditWorkingNow", new ni.ai.b3.Node[]{arriveAtWork, rotateBandit, new ni.ai.b3.nodes.SetB3(ni.ai.b3.AIEngine.myLookupTable, str_returnToBaseSwitch)});
   // workCancelled is tried first, so a cancellation takes priority over work progress.
   ni.ai.b3.Node runToWorkTree = new ni.ai.b3.Selector("", new ni.ai.b3.Node[]{workCancelled, banditWorking});
   ni.ai.b3.Node returnToBaseTree = new ni.ai.b3.Sequence("", new ni.ai.b3.Node[]{new ni.ee.ai.ReturnToBaseNode(), new ni.ai.b3.nodes.SetB3(ni.ai.b3.AIEngine.myLookupTable, str_runToBase)});
   ni.ai.b3.Node takeWork = new ni.ai.b3.Sequence("", new ni.ai.b3.Node[]{new ni.ee.ai.IfThereIsWork(), new ni.ee.ai.GetWork(), new ni.ai.b3.nodes.SetB3(ni.ai.b3.AIEngine.myLookupTable, str_runToWork)});
   ni.ai.b3.Node parkAtBase = new ni.ai.b3.Sequence("runToBase", new ni.ai.b3.Node[]{new ni.ee.ai.IfAtPlace(), new ni.ai.b3.nodes.SetAnimation(str_idle0), new ni.ee.ai.ParkAtBaseNode(), new ni.ai.b3.nodes.SetB3(ni.ai.b3.AIEngine.myLookupTable, str_idle)});
   // The selector takes new work on the way back if there is any. Otherwise it parks once the unit
   // is at its place and switches to idle.
   ni.ai.b3.Node runToBaseTree = new ni.ai.b3.Selector("qwe", new ni.ai.b3.Node[]{takeWork, parkAtBase});
   ni.ai.b3.AIEngine.addBTree(str_returnToBaseSwitch, returnToBaseTree);
   ni.ai.b3.AIEngine.addBTree(str_runToWork, runToWorkTree);
   ni.ai.b3.AIEngine.addBTree(str_runToBase, runToBaseTree);
   // idle reuses the same takeWork instance that runToBaseTree holds.
   ni.ai.b3.AIEngine.addBTree(str_idle, takeWork);
  }
 }
}
