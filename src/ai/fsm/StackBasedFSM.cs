using System.Collections.Generic;
using UnityEngine;

namespace ni.ai.fsm
{
	/// <summary>
	/// Each state is a function called on every update. Only the top of the stack runs.
	/// </summary>
	public class StackBasedFSM {

		public delegate void StateFunction();

		private Stack<StateFunction> stack;

		public StackBasedFSM()
		{
			stack = new Stack<StateFunction>();
		}

		public void update()
		{
			StateFunction state = getCurrentState();
			if (state != null) {
				state();
			}
		}

		/// <summary>
		/// Pops current state.
		/// </summary>
		/// <returns>Poped state</returns>
		public StateFunction popState()
		{
			// Throws InvalidOperationException when the stack is empty.
			return stack.Pop();
		}

		/// <summary>
		/// Pushes specified state with checking 'It cannot be twice in a row'.
		/// </summary>
		/// <param name="state">New state</param>
		public void pushState(StateFunction state)
		{
			// Delegate equality compares target and method, so an equivalent new delegate also
			// counts as a duplicate.
			if (getCurrentState() != state) {
				stack.Push(state);
			}
		}

		/// <summary>
		/// Gets the current state.
		/// </summary>
		/// <returns>Current state</returns>
		public StateFunction getCurrentState() 
		{
			return (stack.Count > 0) ? stack.Peek() : null;
		}

		/// <summary>
		/// Pops current state and pushes a new state.
		/// </summary>
		/// <param name="state">New state</param>
		public void replaceState(StateFunction state)
		{
			this.popState();
			this.pushState(state);
		}

	}



}
