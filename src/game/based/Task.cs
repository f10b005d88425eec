/*
 * Tracks whether a named objective is complete by watching trigger events. init stores the name
 * and starting state, starts listening, and adds a destroy handler that stops listening. Only
 * events whose action is "levelTask." plus the task name are handled; their sub-condition is
 * checked, and the delegate is called only when the result differs from the stored state.
 */
using ni.events;
using ni.game.logic;
using UnityEngine;

namespace ni.game.based
{
    public class Task : BaseObject
    {
        /// <summary>
        /// Receives the new completion state after each change.
        /// </summary>
        public delegate void OnChangeStateDelegate(bool isTaskComplete);
        
		private string myName;
		private bool myIsComplete;
		
		/// <summary>
		/// Kept so stopListening can remove the subscription; null means not listening.
		/// </summary>
		private IListenerHolder myTriggerEventListenerHolder;
		
		private OnChangeStateDelegate myOnChangeStateDelegate;
		
        #region --- Initialization -------------------------------------------------------------------------

        public Task():base()
        {
        }

		public void init(string taskName, bool isComplete=false)
		{
			myName = taskName;
			myIsComplete = isComplete;
			
			startListening();

			addDestroyHandler( new HookHandler( ()=>{
				stopListening();
			} ));
		}

        #endregion

        #region --- Access & Modifiers ---------------------------------------------------------------------
		
        public void startListening()
        {
            myTriggerEventListenerHolder = this.listenEvents<TriggerEvent>( 
			delegate(TriggerEvent evt) 
			{
				// Example: a task named "collectKeys" reacts only to the action
				// "levelTask.collectKeys".
				if(evt.TRIGGER_ACTION == "levelTask."+getName())
				{
					var bb = evt.TRIGGER_SUB_CONDITION.check();
					
					// Убираем мигание задачи - состояние меняется 1 раб при отработке эффекта триггера
					if(bb != myIsComplete)
					{
						myIsComplete = bb;
						
						if(myOnChangeStateDelegate != null)
						{
							myOnChangeStateDelegate(myIsComplete);
						}
					}
				}
			}, false);
        }
		
		public void setOnChangeStateDelegate(OnChangeStateDelegate changeStateDelegate)
		{
			myOnChangeStateDelegate = changeStateDelegate;
		}
		
        public void stopListening()
        {
			if(myTriggerEventListenerHolder != null)
			{
				myTriggerEventListenerHolder.unlisten();
				// Cleared so a second stopListening call does nothing.
				myTriggerEventListenerHolder = null;
			}
        }
        
        public bool isComplete()
		{
			return myIsComplete;
		}
		
		public string getName()
		{
			return myName;
		}
		
		public string getLocalizedName()
		{
			// Wraps the name in percent signs, e.g. "collectKeys" becomes "%collectKeys%".
			return "%"+getName()+"%";
		}
        #endregion
    }
}
