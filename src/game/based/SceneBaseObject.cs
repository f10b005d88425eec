/*
 * Serves as the base for level-like scene objects that hold three display layers, named dialogs,
 * foreword and afterword comics, scripts and property values, and maps them to and from JSON.
 * Writing puts the properties, the layers and a "scenarios" array into one object. Reading sorts
 * each scenario into a dialog, comics or script by its name and type, then fills the layers, which
 * must exist beforehand. save writes that JSON to a text file, and load and loadFromFile read it
 * back through unSerialize.
 */
using System;
using System.Collections.Generic;
using ni.game.briefings;
using ni.io.file;
using ni.manuscript;
using ni.serialization;
using ni.ui;
using ni.utils.calc;
using ni.utils.str;
using UnityEngine;

namespace ni.game.based {

    public abstract class SceneBaseObject : BaseObject, ILevelObject {
        protected DisplayObject myBackground;
        protected DisplayObject myGridground;
        protected DisplayObject myForeground;
        
        /// <summary>
        /// Keyed by scenario name; addDialog keeps one dialog per name.
        /// </summary>
        protected Dictionary<string, Dialog> myDialogs = new Dictionary<string, Dialog>();
        protected Comics myForewordComics;
        protected Comics myAfterwordComics;

        protected List<Manuscript> myScripts = new List<Manuscript>();

        /// <summary>
        /// Created on first use by the accessors or by loading, so getPropertyValue and the others
        /// never see it null.
        /// </summary>
        private VariablesList myPropertyValues;
        
        protected SceneBaseObject() {

        }

        public DisplayObject getBackgroundLayer() {
            return myBackground;
        }

        public DisplayObject getGridLayer() {
            return myGridground;
        }

        public DisplayObject getForegroundLayer() {
            return myForeground;
        }

        /// <summary>
        /// Returns null for an unknown name.
        /// </summary>
        public Dialog getDialog(string name) {
            if(myDialogs.ContainsKey(name)) {
                return myDialogs[name];
            }

            return null;
        }

        /// <summary>
        /// A duplicate name is logged as an error, and the later dialog replaces the earlier one.
        /// </summary>
        private void addDialog(string dialogName, Dialog dialog) {
            if(!myDialogs.ContainsKey(dialogName)) {
                myDialogs.Add(dialogName, dialog);
            } else {
                Debug.LogError("Duplicate dialog name found: " + dialogName);
                myDialogs[dialogName] = dialog;
            }
        }

        public Comics getAfterwordComics() {
            return myAfterwordComics;
        }

        public void setAfterwordComics(Comics afterword) {
            myAfterwordComics = afterword;
        }

        public Comics getForewordComics() {
            return myForewordComics;
        }

        public void setForewordComics(Comics foreword) {
            myForewordComics = foreword;
        }

        public void addScript(Manuscript script) {
            myScripts.Add(script);
        }

        /// <summary>
        /// Writes the output of serialize, including the fields a LevelObject override adds before
        /// calling this base.
        /// </summary>
        public void save(string path) {
            JsonSerializer serializer = new JsonSerializer();
            serialize(serializer);
            TextFile file = new TextFile(path);
            file.write(serializer.serialize());
        }

        public virtual void load(string path) {
            loadFromFile(Str.create(path));
        }

        /// <summary>
        /// Both loaders end in unSerialize; they differ only in how the serializer is built from
        /// the path.
        /// </summary>
        public void loadFromFile(Str path)
        {
            JsonSerializer serializer = JsonSerializer.createFromTextFile(path, true);
            unSerialize(serializer);
        }

        public void loadFromDirectFile(Str path)
        {
            JsonSerializer serializer = JsonSerializer.create(path.String, false);
            unSerialize(serializer);
        }

        public virtual void prepareForEditor(int xSize, int ySize) {
        }


        public void addBackgroundElement() {
            SpriteObject so = createObject<SpriteObject>();
            myBackground.addChild(so);
            so.transform.localPosition = Vector3.zero;
        }

        public void addGridgroundElement() {
            SpriteObject so = createObject<SpriteObject>();
            myGridground.addChild(so);
            so.transform.localPosition = Vector3.zero;
        }

        public void addForegroundElement() {
            SpriteObject so = createObject<SpriteObject>();
            myForeground.addChild(so);
            so.transform.localPosition = Vector3.zero;
        }

        /// <summary>
        /// Children get the event first, and the base handling runs only when none of them reports
        /// it handled.
        /// </summary>
        public override bool dispatchEvent(WindowEvent _event) {
            if (dispatchEventInChildren(_event)) {
                return true;
            }
            return base.dispatchEvent(_event);
        }

        /// <summary>
        /// The layers are always written and must exist.
        /// </summary>
        public override void serialize(JsonSerializer serializer)
        {
            if (myPropertyValues != null)
            {
                JsonSerializer properties = serializer.addObject("properties");

                myPropertyValues.serialize(properties);
            }


            JsonSerializer background = serializer.addObject("background");
            myBackground.serialize(background);

            JsonSerializer gridground = serializer.addObject("gridground");
            myGridground.serialize(gridground);

            JsonSerializer foreground = serializer.addObject("foreground");
            myForeground.serialize(foreground);

            // Scenarios are written when at least one comics, dialog or script exists.
            if (myDialogs.Count > 0 || myScripts.Count > 0 || myForewordComics != null || myAfterwordComics != null)
            {
                JsonSerializer.Array eventWords = serializer.addArray("scenarios");

                if (myForewordComics != null)
                {
                    myForewordComics.serialize(eventWords.addItem());
                }

                if (myAfterwordComics != null)
                {
                    myAfterwordComics.serialize(eventWords.addItem());
                }


                // Dialogs are written in the dictionary's key order; reading identifies them by
                // name and type, not by position.
                string[] keys = new string[myDialogs.Keys.Count];
                myDialogs.Keys.CopyTo(keys, 0);
                for (int i = 0; i < keys.Length; i++)
                {
                    myDialogs[keys[i]].serialize(eventWords.addItem());
                }

                // Scripts keep their list order.
                for (int i = 0; i < myScripts.Count; i++)
                {
                    Manuscript script = myScripts[i];
                    script.serialize(eventWords.addItem());
                }
            }
        }

        protected override void _unSerializeImpl(JsonSerializer serializer, bool callOnCreate)
        {
            JsonSerializer.Array scenarios = serializer.getArray("scenarios");
            if (scenarios != null) {
                for(int i = 0; i < scenarios.size(); i++) {
                    JsonSerializer scenario = scenarios.getItem(i);
                    
                    string name = scenario.getString("name", string.Empty);
                    string type = scenario.getString("type", string.Empty);

                    // A scenario counts as a dialog by the name forewordDialog or afterwordDialog,
                    // or by type "dialog"; the two comics names are checked next, and anything
                    // else goes to ManuscriptEngine as a script.
                    if(name == "forewordDialog" || name == "afterwordDialog" || type == "dialog") {
                        Dialog dialog = new Dialog(null);
                        dialog.unSerialize(scenario);
                        addDialog(name, dialog);
                    } else if(name == "forewordComics") {
                        myForewordComics = new Comics();
                        myForewordComics.unSerialize(scenario);
                    } else if(name == "afterwordComics") {
                        myAfterwordComics = new Comics();
                        myAfterwordComics.unSerialize(scenario);
                    } else {
                        Manuscript s = ManuscriptEngine.loadScript(scenario);
                        myScripts.Add(s);
                    }
                }
            }

            JsonSerializer propertiesSerializer = serializer.getObject("properties");
            if (propertiesSerializer != null)
            {
                myPropertyValues = new VariablesList();
                myPropertyValues.unSerialize(propertiesSerializer);
            }

            // The layer objects must already exist, which LevelObject.prepareStructure ensures
            // before this runs.
            myBackground.unSerialize(serializer.getObject("background"));
            myGridground.unSerialize(serializer.getObject("gridground"));
            myForeground.unSerialize(serializer.getObject("foreground"));

            if (callOnCreate)
            {
                onCreated();
            }
        }

        /// <summary>
        /// Creates the list on first use, then adds the key and value as a Variable.
        /// </summary>
        public void setPropertyValue(string key, IComparable value)
        {
            if (myPropertyValues == null) {
                myPropertyValues = new VariablesList();
            }

            myPropertyValues.addVariable(new Variable(key, value));
        }

        public object getPropertyValue(string key)
        {
            if (myPropertyValues == null)
            {
                myPropertyValues = new VariablesList();
            }

            return myPropertyValues.getVariableValue(key); 
        }

        /// <summary>
        /// Creates an empty list when none exists, then returns the list from getVariablesList.
        /// </summary>
        public List<Variable> getProperties()
        {
            if (myPropertyValues == null)
            {
                myPropertyValues = new VariablesList();
            }

            return myPropertyValues.getVariablesList();
        }
    }
}
