/*
 * Measures intervals with Unity's Time.realtimeSinceStartup. check measures from the start mark
 * without moving it, while stopAndLog logs the interval and restarts from the stop mark.
 */
using System;
using UnityEngine;

namespace ni.time
{
    public class TimeWatcher
    {
        private String myName;
        private float myTimeStart = 0;
        private float myTimeStop = 0;
        private float myTimeDiff = 0;

        public TimeWatcher(String name)
        {
            myName = name;
        }

        public void start()
        {
            myTimeStart = Time.realtimeSinceStartup;
        }

        public float getElapsed()
        {
            return myTimeDiff;
        }

        public float check()
        {
            myTimeStop = Time.realtimeSinceStartup;
            myTimeDiff = myTimeStop - myTimeStart;

            return myTimeDiff;
        }

        public float stopAndLog(String message)
        {
            myTimeStop = Time.realtimeSinceStartup;
            myTimeDiff = myTimeStop - myTimeStart;
            Debug.Log(myName + " : " + message + " : " + myTimeDiff);

            // Because the mark moves, calls return lap times: start at 5.0, then stopAndLog at 5.5
            // returns 0.5, and another at 5.8 returns 0.3.
            myTimeStart = myTimeStop;

            return myTimeDiff;
        }
    }
}
