/*
 * Keeps a static clock that _system_setTime advances with the current time. From it the class
 * derives a frame delta, the real elapsed time, and a gameplay time that stops growing while
 * paused. setPause switches the pause state and fires GameplayPauseEvent only when the state
 * changes.
 */
using UnityEngine;
using ni.events;

namespace ni.time
{
    public class TimeManager
    {
        private static float myDeltaTime;
        private static float myRealtimeSinceStartup;
        private static float myRealtimeSinceStartupForGameplay;
        private static bool myPaused;

        public TimeManager()
        {
            
        }

		/// <summary>
		/// Sets only the baseline, with no delta, so the next _system_setTime measures from this
		/// value.
		/// </summary>
		public static void _system_resetTime( float realtimeSinceStartup ) {
			myRealtimeSinceStartup = realtimeSinceStartup;
		}

		public static void _system_setTime( float realtimeSinceStartup ) {
			// For example, a stored 10.0 and a new 10.016 give a delta of 0.016 and store 10.016.
			// The gameplay clock also gains 0.016 unless paused.
			myDeltaTime = realtimeSinceStartup - myRealtimeSinceStartup;
			myRealtimeSinceStartup += myDeltaTime;
			if(!myPaused) myRealtimeSinceStartupForGameplay += myDeltaTime;
		}

        public static float deltaTime
        {
            get { return myDeltaTime; }
        }

        public static float deltaTimeForGameplay
        {
            get
            {
                // While paused, gameplay sees a zero delta even though the real delta keeps
                // updating.
                if (myPaused) return 0f;
                return myDeltaTime;
            }
        }

        public static float realtimeSinceStartup
        {
            get { return myRealtimeSinceStartup; }
        }

        public static float realtimeSinceStartupForGameplay
        {
            get { return myRealtimeSinceStartupForGameplay; }
        }

        public static void setPause(bool isPaused)
        {
            if (myPaused != isPaused)
            {
                myPaused = isPaused;
                Core.eventRouter.fireEvent<GameplayPauseEvent>(new GameplayPauseEvent(myPaused));
            }
        }

        public static bool isPaused
        {
            get { return myPaused; }
        }

        /// <summary>
        /// Defaults to the gameplay delta, unlike getRealtimeSinceStartup, which defaults to real
        /// time.
        /// </summary>
        public static float getDeltaTime(bool isGameplay = true)
        {
            if (isGameplay)
            {
                return deltaTimeForGameplay;
            }

            return deltaTime;
        }

        public static float getRealtimeSinceStartup(bool isGameplay = false)
        {
            if (isGameplay)
            {
                return realtimeSinceStartupForGameplay;
            }

            return realtimeSinceStartup;
        }
    }

    public class GameplayPauseEvent : AbstractEvent
    {
        public bool myPaused;

        public GameplayPauseEvent(bool isPaused)
        {
            myPaused = isPaused;
        }
    }
}
