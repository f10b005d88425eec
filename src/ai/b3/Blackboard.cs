/*
 * Runs a behaviour tree for one entity across repeated calls to think, keeping the nodes still in
 * progress on an explicit stack of StackEntry records. Each node keeps its per-run state in the
 * entry returned by getCurrentNode. Composite nodes push a child's entry before calling it and pop
 * the entry once the child finishes. When a call returns Running, the stack stays in place, so the
 * next think resumes at the top entry and hands it the finished child's result. The blackboard
 * also stores bool and float variables and forwards string signals to one registered delegate.
 */
using System;
using System.Collections.Generic;

using ni.llc;
using ni.ee;
using ni.utils.debug;
using ni.utils.str;

namespace ni.ai.b3 {

	public class Blackboard {

		public delegate void SignalDelegate(string signal);

		/// <summary>
		/// Scratch state for one node activation. A fresh entry is created on each push, so its
		/// fields start at null or 0, and nodes read zero as "not started yet".
		/// </summary>
		public class StackEntry {
			public List<Node> myNodes;
			public int myInt;
			public float myFloat;
			public Node myNode;
			/// <summary>
			/// Задает или считывает текущую ноду, исполняемую в стеке вызовов текущей задачи
			/// </summary>
			public Node node;
		}

		private Entity myEntity;
		private IEnvironment myEnvironment;


		/// <summary>
		/// Корневая нода
		/// </summary>
		private Node myRootTask;

		/// <summary>
		/// Делегат для пересылки сигналов на верхние уровни
		/// </summary>
		private SignalDelegate mySignalDelegate;

		/// <summary>
		/// A flag set to true is stored as membership and false removes it, so a name never set
		/// reads as false.
		/// </summary>
		private HashSet<Str> myBoolVariables = new HashSet<Str>();
		private Dictionary<Str,float> myFloatsVariables = new Dictionary<Str,float>();

		private Stack<StackEntry> myCallStack = new Stack<StackEntry>();

		private StackEntry myCurrentStackEntry;

		private bool myWillReset;

		/// <summary>
		/// Turned off by setRootTask when the root changes during a tick, so the resume loop in
		/// _think stops and no further entries of the old tree are popped.
		/// </summary>
		private bool myRootTaskValid = true;

		public Blackboard(Entity entity, IEnvironment environment = null) {
			myEntity = entity;
			myEnvironment = environment;
			
		}

		public void setSignalDelegate (SignalDelegate signalDelegate){
			mySignalDelegate = signalDelegate;
		}

		public void fireSignal (string signal){
			if (mySignalDelegate != null) {
				mySignalDelegate(signal);
			}
		}

		public Node getRootTask() {
			return myRootTask;
		}

		public void setRootTask(Node rootTask) {

			Guard.NullArgument (rootTask, "rootTask");

			myWillReset = true;

			myRootTask = rootTask;
			myRootTaskValid = false;
		}

		public void pushStackEntry(Node node) {

			StackEntry entry = new StackEntry();
			entry.node = node;

			myCallStack.Push(entry);
			myCurrentStackEntry = entry;
		}

		public StackEntry popStackEntry(Node node) {

			StackEntry result = myCallStack.Pop();

			if (result.node != node) {
                UnityEngine.Debug.LogError("There is bug");
			}

			if (myCallStack.Count > 0) {
				myCurrentStackEntry = myCallStack.Peek();
			} else {
				myCurrentStackEntry = null;
			}
		
			return result;
		}

		public StackEntry getCurrentNode() {
			return myCurrentStackEntry;
		}

		public NodeResult think() {
			myRootTaskValid = true;
			Node taskBeforeThink = myRootTask;
			NodeResult result = _think();
			// The root was swapped during this tick, so any entries left on the stack belong to
			// the old tree; clearing them makes the next tick start the new root from scratch.
			if (taskBeforeThink != myRootTask) {
				myCallStack.Clear();
			}

			return result;
		}
			

		public NodeResult _think() {

			if (myWillReset) {
				myCallStack.Clear();
				myWillReset = false;
			}

			NodeResult subresult = NodeResult.Running;
			bool wasRunningBefore = myCallStack.Count > 0;

			// Resume path: the top entry's node is called with the result of the child just popped
			// (Running on the first pass), so a composite continues from where it stopped.
			while (myCallStack.Count > 0 && myRootTaskValid) {

				myCurrentStackEntry = myCallStack.Peek();

				subresult = myCurrentStackEntry.node.doJob(myEntity, this, subresult);
				if (subresult == NodeResult.Running) {
					return NodeResult.Running;
				}

				myCallStack.Pop();
				if (myCallStack.Count > 0) {
					myCurrentStackEntry = myCallStack.Peek();
				} else {
					myCurrentStackEntry = null;
				}
			}


			// The previous run was unwound on this call, so Running is returned and the root is
			// restarted only on the next call.
			if (wasRunningBefore) {
				return NodeResult.Running;
			}				


			pushStackEntry(myRootTask);

			NodeResult result = myRootTask.doJob(myEntity, this, NodeResult.Running);

			if (result != NodeResult.Running && myRootTaskValid) {
				popStackEntry(myRootTask);
			}

			return result;
			
		}


		public Entity getEntity() {
			return myEntity;
		}

		public IEnvironment getEnvironment() {
			return myEnvironment;
		}

		public virtual void reset() {
			myWillReset = true;
			myBoolVariables.Clear();
			myFloatsVariables.Clear();
		}


		public void setBoolVar(Str name, bool value) {
			if (value) {
				myBoolVariables.Add(name);
			} else {
				myBoolVariables.Remove(name	);
			}			
		}

		public bool getBoolVar(Str name) {
			return myBoolVariables.Contains(name);
		}

		public void setFloatVar(Str name, float value) {
			myFloatsVariables[name] = value;			
		}

		public float getFloatVar(Str name) {

			float result;
			// An unknown name yields 0, because TryGetValue sets the out value to its default.
			myFloatsVariables.TryGetValue(name, out result);
			return result;
		}


	}
}
