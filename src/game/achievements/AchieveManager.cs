using System.Collections.Generic;
using ni.game.gameresources.events;
using ni.serialization;
using ni.utils.str;

namespace ni.game.achievements
{
    /// <summary>
    /// The achievements of Config/&lt;name&gt; ({"achieves":[...]}, each an Achieve), their
    /// completion for the current player (profile keys "&lt;name&gt;_&lt;id&gt;"), their triggers
    /// while a level is played, and the queue of newly completed ones waiting to be shown.
    /// save runs on the async thread, so the shared state is locked.
    /// </summary>
    public static class AchieveManager
    {
        private static readonly object myLock = new object();

        private static List<Achieve> myAchieves = new List<Achieve>();
        private static List<Achieve> myListening = new List<Achieve>();
        /// <summary>
        /// Completed while listening; their triggers stop on the next tick, outside the event
        /// dispatch that completed them.
        /// </summary>
        private static List<Achieve> myToStopListening = new List<Achieve>();
        private static Queue<Achieve> myShowQueue = new Queue<Achieve>();

        /// <summary>
        /// Replaces the achievements with those of the config; none is completed or listening.
        /// </summary>
        public static void loadConfig(string name)
        {
            JsonSerializer config = JsonSerializer.createFromTextFile(Str.create("Config/" + name), true);
            lock (myLock)
            {
                stopListen();
                myAchieves.Clear();
                myShowQueue.Clear();
                JsonSerializer.Array achieves = config.getArray("achieves");
                for (int i = 0; achieves != null && i < achieves.size(); i++)
                {
                    Achieve achieve = new Achieve(Core.logicManager);
                    achieve.unSerialize(achieves.getItem(i));
                    myAchieves.Add(achieve);
                }
            }
        }

        /// <summary>
        /// Sets every achievement's completion as the current player saved it and empties the show
        /// queue.
        /// </summary>
        public static void reset(string name)
        {
            lock (myLock)
            {
                myShowQueue.Clear();
                foreach (Achieve achieve in myAchieves)
                {
                    achieve.setCompleted(Core.userProfile.getBool(getProfileKey(name, achieve)));
                }
            }
        }

        /// <summary>
        /// Writes every achievement's completion to the current player's profile and saves it.
        /// </summary>
        public static void save(string name)
        {
            lock (myLock)
            {
                foreach (Achieve achieve in myAchieves)
                {
                    Core.userProfile.setBool(getProfileKey(name, achieve), achieve.getCompleted());
                }
            }
            Core.userProfile.save();
        }

        /// <summary>
        /// Starts the triggers of the achievements not completed yet.
        /// </summary>
        public static void startListen()
        {
            lock (myLock)
            {
                foreach (Achieve achieve in myAchieves)
                {
                    if (!achieve.getCompleted() && !myListening.Contains(achieve))
                    {
                        achieve.startListen();
                        myListening.Add(achieve);
                    }
                }
            }
        }

        public static void stopListen()
        {
            lock (myLock)
            {
                foreach (Achieve achieve in myListening)
                {
                    achieve.stopListen();
                }
                myListening.Clear();
                myToStopListening.Clear();
            }
        }

        public static void _tick()
        {
            lock (myLock)
            {
                foreach (Achieve achieve in myToStopListening)
                {
                    if (myListening.Remove(achieve))
                    {
                        achieve.stopListen();
                    }
                }
                myToStopListening.Clear();
            }
        }

        /// <summary>
        /// A newly completed achievement joins the show queue, and the "showAchieveWindow" action
        /// has the popup show it; an unknown id is logged.
        /// </summary>
        public static void setAchieveCompleted(string id, bool isCompleted)
        {
            lock (myLock)
            {
                Achieve achieve = getAchieve(id);
                if (achieve == null)
                {
                    log.w("yellow", "AchieveManager", "Unknown achievement: " + id);
                    return;
                }
                if (achieve.getCompleted() == isCompleted)
                {
                    return;
                }

                achieve.setCompleted(isCompleted);
                if (!isCompleted)
                {
                    return;
                }
                log.i("green", "AchieveManager", "Achievement completed: " + id);
                myToStopListening.Add(achieve);
                myShowQueue.Enqueue(achieve);
            }
            Core.eventRouter.fireEvent(new ActionEvent("showAchieveWindow"));
        }

        public static bool isShowQueueEmpty()
        {
            lock (myLock)
            {
                return myShowQueue.Count == 0;
            }
        }

        /// <summary>
        /// Takes the next achievement to show from the queue; null when it is empty.
        /// </summary>
        public static Achieve getAchieveToShow()
        {
            lock (myLock)
            {
                return myShowQueue.Count == 0 ? null : myShowQueue.Dequeue();
            }
        }

        public static Achieve getAchieve(string id)
        {
            lock (myLock)
            {
                return myAchieves.Find(achieve => achieve.getId() == id);
            }
        }

        public static int getAchievesCount()
        {
            lock (myLock)
            {
                return myAchieves.Count;
            }
        }

        public static int getCompletedAchievesCount()
        {
            lock (myLock)
            {
                return myAchieves.FindAll(achieve => achieve.getCompleted()).Count;
            }
        }

        private static string getProfileKey(string name, Achieve achieve)
        {
            return name + "_" + achieve.getId();
        }
    }
}
