/*
 * Serves as the root component of a loaded level, rebuilding its layers, triggers and timing
 * values from a JSON serializer. It writes back the name, triggers and start conditions before the
 * base class's scene data. Loading clears existing children, creates the three layers through
 * prepareStructure, and lets the base class fill them and read scenarios and properties. It then
 * starts the triggers, computes the star times, and calls onCreated last, only when asked.
 * createLevelObject puts the component on a new "LevelObjects" GameObject and keeps it in a static
 * field that getLevelObject returns.
 */
using ni.events;
using ni.game.gameresources.events;
using ni.game.logic;
using ni.game.tutorial;
using ni.serialization;
using ni.utils.calc;
using ni.utils.math;
using ni.utils.str;
using UnityEngine;

namespace ni.game.based {
    public class LevelObject : SceneBaseObject {

        private int myLevelNum;
        private string myLevelName;
        private float myLevelMaxTime;
        private float myLevel3StarsTime;
        /// <summary>
        /// Spacing between layer depths: the layers sit at 0, -1 and -2 times this value, so the
        /// default 0.2 gives 0, -0.2 and -0.4.
        /// </summary>
        protected float myScaleForZ = 0.2f;
        
        /// <summary>
        /// Set by callers; while false, losing application focus can pause the game.
        /// </summary>
        private bool myCompleted = false;

        private Trigger[] myTriggers;
        /// <summary>
        /// Start conditions; during loading, each entry read from the file is announced as a
        /// ResourceSetEvent.
        /// </summary>
        private VariablesList myStartValues;
        /// <summary>
        /// Serializer of the most recent load, kept for getSerializer.
        /// </summary>
        private JsonSerializer mySerializer;

        public Trigger[] getTriggers() {
            return myTriggers;
        }

        /// <summary>
        /// Moves the three layers to the new spacing at once; the layers must already exist.
        /// </summary>
        public void setScaleForZ(float scaleForZ)
        {
            myScaleForZ = scaleForZ;

            myBackground.gameObject.transform.localPosition = new Vector3(0,0,0 * myScaleForZ);
            myGridground.gameObject.transform.localPosition = new Vector3(0,0,-1f * myScaleForZ);
            myForeground.gameObject.transform.localPosition = new Vector3(0,0,-2f * myScaleForZ);
        }

        public void setCompleted(bool isCompleted) {
            myCompleted = isCompleted;
        }

        public bool isCompleted() {
            return myCompleted;
        }

        /// <summary>
        /// Triggers and start conditions are written only when present; the level number isn't
        /// written, since LevelManager derives it from the path.
        /// </summary>
        public override void serialize(JsonSerializer serializer)
        {
            serializer.add("levelName", myLevelName);

            if(myTriggers != null) {
                JsonSerializer.Array arr = serializer.addArray("triggers");
                for(int i = 0; i < myTriggers.Length; i++) {
                    var trigger = myTriggers[i];
                    trigger.serialize(arr.addItem());
                }
            }

            if (myStartValues != null)
            {
                JsonSerializer startValuesSerializer = serializer.addObject("startConditions");
                myStartValues.serialize(startValuesSerializer);
            }

            base.serialize(serializer);
        }

        public int getLevelNum()
        {
            return myLevelNum;
        }

        public void setLevelNum(int num)
        {
            myLevelNum = num;
        }

        public string getLevelName()
        {
            return myLevelName;
        }

        public void setLevelName(string name) {
            myLevelName = name;
        }

        public float getLevelMaxTime() {
            return myLevelMaxTime;
        }

        public float getLevel3StarsTime() {
            return myLevel3StarsTime;
        }

        public JsonSerializer getSerializer()
        {
            return mySerializer;
        }

        protected override void onSetActive(bool isActive)
        {
            base.onSetActive(isActive);

            Core.eventRouter.fireEvent(new LevelSetActiveEvent(this, isActive));
        }

        /// <summary>
        /// Unity focus callback: on losing focus outside editor mode, if the level isn't completed
        /// and the tutorial-active variable is 0 or less, a PAUSE_GAME action fires.
        /// </summary>
        void OnApplicationFocus(bool hasFocus)
        {
            if (Core.EDITOR_MODE)
            {
                return;
            }

            if (!hasFocus && !isCompleted() && TypeConvert.asInt(Core.logicManager.getVariableValue(TutorialManager.strIsTutorialActive)) <= 0)
            {
                Core.eventRouter.fireEvent(new ActionEvent("PAUSE_GAME"));
            }
        }

        /// <summary>
        /// Expects myTriggers to be non-null; every load assigns it, even if only an empty array.
        /// </summary>
        private void stopTriggers() {
            for (int i = 0; i < myTriggers.Length; i++) {
                myTriggers[i].stopListen();
            }
        }

        /// <summary>
        /// Order matters here: children are destroyed and layers rebuilt before the base class
        /// reads layer data into them, and onCreated waits until triggers and timings exist.
        /// </summary>
        protected override void _unSerializeImpl(JsonSerializer serializer, bool callOnCreate)
        {
            mySerializer = serializer;

            myLevelName = serializer.getString("levelName", string.Empty);
            // A missing or empty name falls back to the level number, for example "12" when
            // LevelManager set 12 from the path.
            if (string.IsNullOrEmpty(myLevelName))
            {
                myLevelName = myLevelNum.ToString();
            }


            JsonSerializer startConditions = serializer.getObject("startConditions");
            if (startConditions != null)
            {
                myStartValues = new VariablesList();
                myStartValues.unSerialize(startConditions);
                myStartValues.forEach(delegate(Variable variable)
                {
                    Core.eventRouter.fireEvent(new ResourceSetEvent(Str.create(variable.getName()), variable.getValue()));
                });
            }

            // Walks from the last child down because DestroyImmediate removes each child at once,
            // which would shift the later indices.
            for (int i = transform.childCount - 1; i >= 0; i--)
            {
                Transform child = transform.GetChild(i);
                DestroyImmediate(child.gameObject);
            }

            prepareStructure(serializer);
            // Passes false so the base class doesn't call onCreated before triggers and timings
            // are set.
            base._unSerializeImpl(serializer, false);

            // Triggers start listening at once. A level loaded again stops its earlier ones; on the
            // first load, a handler is added that stops them when the level is destroyed.
            if (myTriggers != null) {
                stopTriggers();
            } else {
                addDestroyHandler(delegate() {
                    stopTriggers();
                });
            }

            JsonSerializer.Array triggersArray = serializer.getArray("triggers");
            if (triggersArray != null) {
                // Triggers are built in file order, and each starts listening as soon as it is
                // read.
                myTriggers = new Trigger[triggersArray.size()];
                for(int i = 0; i < myTriggers.Length; i++) {
                    var trigger = new Trigger(Core.logicManager);
                    trigger.unSerialize(triggersArray.getItem(i));
                    myTriggers[i] = trigger;
                    trigger.startListen();
                }

            } else {
                // An empty array when no triggers are stored keeps stopTriggers usable.
                myTriggers = new Trigger[0];
            }
            
            // The level's own "3stars.level.time" property wins; without it, the logic manager's
            // default for that variable is used.
            myLevel3StarsTime = getPropertyValue("3stars.level.time") == null
                ? TypeConvert.asFloat(Core.logicManager.getVariableDefaultValue(Str.create("3stars.level.time")))
                : TypeConvert.asFloat(getPropertyValue("3stars.level.time"));

            myLevel3StarsTime *= SystemConstants.ThreeStarsLevelTimeMul;
            // The maximum adds the two-star and one-star ratios to one: a 60 s three-star time
            // with ratios 0.5 and 0.25 gives 1.75 × 60 = 105 s.
            myLevelMaxTime = (SystemConstants.TwoStarsTimeRatio + SystemConstants.OneStarTimeRatio + 1) * myLevel3StarsTime;

            // Layer depths are set again from myScaleForZ after the base class has loaded the
            // layer data.
            myBackground.gameObject.transform.localPosition = new Vector3(0, 0, 0 * myScaleForZ);
            myGridground.gameObject.transform.localPosition = new Vector3(0, 0, -1f * myScaleForZ);
            myForeground.gameObject.transform.localPosition = new Vector3(0, 0, -2f * myScaleForZ);

            if (callOnCreate)
            {
                onCreated();
            }
        }
        
        /// <summary>
        /// Creates the background, grid and foreground DisplayObject children at their depths;
        /// overrides can build a different structure.
        /// </summary>
        protected virtual void prepareStructure(JsonSerializer serializer) {
            myBackground = BaseObject.createObject<DisplayObject>();
            myBackground.gameObject.name = "background";
            this.addChild(myBackground);
            myBackground.gameObject.transform.localPosition = new Vector3(0,0,0 * myScaleForZ);

            myGridground = BaseObject.createObject<DisplayObject>();
            myGridground.gameObject.name = "gridground";
            this.addChild(myGridground);
            myGridground.gameObject.transform.localPosition = new Vector3(0, 0, -1f * myScaleForZ);

            
            myForeground = BaseObject.createObject<DisplayObject>();
            myForeground.gameObject.name = "foreground";
            this.addChild(myForeground);
            myForeground.gameObject.transform.localPosition = new Vector3(0, 0, -2f * myScaleForZ);

        }

        /// <summary>
        /// Empty hook that LevelManager calls after loading and depth setup, before the level is
        /// registered as a window.
        /// </summary>
        public virtual void onLoaded() {

        }

        public void setStartValue(string key, System.IComparable value)
        {
            if (myStartValues == null) {
                myStartValues = new VariablesList();
            }

            myStartValues.addVariable(new Variable(key, value));
        }

        /// <summary>
        /// Creates an empty list when none exists, so a missing key yields whatever VariablesList
        /// returns for it.
        /// </summary>
        public object getStartValue(string key)
        {
            if (myStartValues == null)
            {
                myStartValues = new VariablesList();
            }

            return myStartValues.getVariableValue(key); 
        }

        /// <summary>
        /// These statics hold the last created level; each createLevelObject call replaces them.
        /// </summary>
        private static GameObject levelObjects;
        private static LevelObject levelObject;
    
        public static LevelObject getLevelObject() {
            if (levelObject != null) {
                return levelObject;
            }
            return null;
        }

        /// <summary>
        /// A component type that isn't a LevelObject makes the as-cast, and so the result, null.
        /// </summary>
        public static LevelObject createLevelObject(System.Type levelObjectType)
        {
            levelObjects = new GameObject("LevelObjects");
            levelObject = levelObjects.AddComponent(levelObjectType) as LevelObject;

            return levelObject;
        }
    }
}
