/*
 * Drives level and window transitions. Each load first stops gameplay tweens and jobs, can fade
 * the shade window in, and fires LevelUnLoadedEvent. It then queues a job that unloads every
 * tracked scene, creates a fresh scene and builds the level or window into it. myScenes lists the
 * scenes this manager knows of so unloadAllScenes can release them, and myStates records each
 * loaded path. The shade window is built lazily, and one tween at a time animates its tint;
 * myFading gates both fades and myShadingOut marks a running unshading.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using ni.algo.collection;
using ni.camera;
using ni.events;
using ni.io.file;
using ni.serialization;
using ni.tween;
using ni.tween.ease;
using ni.ui;
using ni.utils.calc;
using ni.utils.math;
using ni.utils.str;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace ni.game.based
{
    public class LevelManager 
    {
        /// <summary>
        /// Created on first use by getShadeWindow; other members reach it only through that method,
        /// so myTint exists before any tween touches it.
        /// </summary>
        private UIWindowBaseObject myShadeWindow;
        private VellaLioOtherTintShader2 myTint;
        /// <summary>
        /// False by default; until fadingOn is called, both fades skip their animation and
        /// createShadingTween runs its callback at once.
        /// </summary>
        private bool myFading;
        private int sceneCounter;
        private Tween myShadingTween;
        /// <summary>
        /// True from the start of an unshading fade until its completion delegate runs; it blocks a
        /// second unshading and freezes the shading tween's tint updates.
        /// </summary>
        private bool myShadingOut;
        List<Scene> myScenes = new List<Scene>();

        /// <summary>
        /// Type that __system_loadLevel instantiates through LevelObject.createLevelObject;
        /// setLevelObjectType swaps in a subclass.
        /// </summary>
        System.Type myLevelObjectType = typeof(LevelObject);

        /// <summary>
        /// Paths pushed by loadWindow and __system_loadLevel, bounded by the 100 given to
        /// FiniteStack.
        /// </summary>
        private FiniteStack<Str> myStates = new FiniteStack<Str>(100);

        public LevelManager()
        {
            log.i("blue", "core", "LevelManager is up");
            // Scenes already open at construction are recorded, so the first unloadAllScenes
            // releases them too.
            for(int i = 0; i < SceneManager.sceneCount; i++)
            {
                Scene ss = SceneManager.GetSceneAt(i);
                log.i("blue", "LevelManager", "Active scene: " + ss.name);
                myScenes.Add(ss);
            }
        }

        /// <summary>
        /// Returns whatever myStates.peekPrev yields from the pushed level and window paths.
        /// </summary>
        public Str getPreviousStatePath() {
            return myStates.peekPrev();
        }

        public void setLevelObjectType(System.Type levelObjectType) {
            myLevelObjectType = levelObjectType;
        }

        public void fadingOn() {
            myFading = true;
        }

        public UIWindowBaseObject getShadeWindow()
        {
            if (myShadeWindow == null)
            {
                myShadeWindow = BaseObject.createObject<UIWindowBaseObject>(null, true);
                myShadeWindow.name = "ShadeWindow";
                // The window's content is an offscreen camera texture; its size fields are
                // assigned before _onCreated is invoked explicitly, and the camera is configured
                // only after that call.
                OffscreenCameraTexture offscreen = BaseObject.createObject<OffscreenCameraTexture>(null, true);
                myShadeWindow.addChild(offscreen);

                offscreen.myTextureSizeX = 200;
                offscreen.myTextureSizeY = 200;
                offscreen._onCreated();
                // A mask of -1 enables every layer; the four excludeLayer calls below then remove
                // the named layers from it.
                offscreen.getCamera().cullingMask = -1;
                // The tint starts black at half intensity; the fades overwrite _Intensity, and
                // updateShader applies each change.
                myTint = offscreen.gameObject.AddComponent<VellaLioOtherTintShader2>();
                myTint._Tint = Color.black;
                myTint._Intensity = 0.5f;
                myTint.updateShader();
                CameraUtils.excludeLayer(offscreen.getCamera(), "Offscreen");
                CameraUtils.excludeLayer(offscreen.getCamera(), "Offscreen1");
                CameraUtils.excludeLayer(offscreen.getCamera(), "CompoundButton");
                CameraUtils.excludeLayer(offscreen.getCamera(), "SlideArea");
                // Kept hidden and parked until a fade activates it.
                myShadeWindow.setActive(false);
                Core.park(myShadeWindow.transform);
            }

            return myShadeWindow;
        }

        public void unloadAllScenes() {

            Core.windowManager.removeAllWindows();
            // The outgoing root object is renamed because the scene unloading below is
            // asynchronous; a GameObject.Find("LevelObjects") made before it finishes then can't
            // match the old object.
            GameObject levelObjects = GameObject.Find("LevelObjects");
            if (levelObjects != null) {
                levelObjects.name = string.Empty;
            }

            foreach (Scene scene in myScenes) {
                log.i("yellow", "LevelManager", "Unload scene: " + scene.name);
                // Each call only starts an unload; the list is cleared and resources freed right
                // after, without waiting for the unloads to finish.
                SceneManager.UnloadSceneAsync(scene);
            }

            myScenes.Clear();
            Core.resourceManager.freeResources();
        }

        public string sceneName() {
            // Each call yields a new name: "scene1", then "scene2", and so on.
            return "scene" + (++sceneCounter);
        }

        /// <summary>
        /// The new scene becomes the active one, so GameObjects created afterwards go into it, and
        /// it is tracked for the next unloadAllScenes.
        /// </summary>
        public Scene createScene(string sceneName) {
            Scene scene = SceneManager.CreateScene(sceneName);
            SceneManager.SetActiveScene(scene);
            myScenes.Add(scene);
            log.i("blue", "LevelManager", "Scene transfered to: " + sceneName);
            return scene;
        }

        public void loadScene(string sceneName)
        {
            // Single mode replaces all open scenes; the loaded scene is then looked up by name and
            // tracked.
            SceneManager.LoadScene(sceneName, LoadSceneMode.Single);
            myScenes.Add(SceneManager.GetSceneByName(sceneName));
            log.i("blue", "LevelManager", "Scene loaded: " + sceneName);
        }

        public void loadSceneAsync(string sceneName, int timeoutInMilliSeconds) {
            // The unload and load run inside a job queued with the given timeout, not during this
            // call.
            Core.jobProcessor.queueJob(timeoutInMilliSeconds, () => {
                Core.levelManager.unloadAllScenes();
                this.loadScene(sceneName);
            }, "Transfer Scene : " + sceneName);
        }


        public static int getLevelNumFromPath(string path) {
            // Every digit in the path is kept and concatenated, so "Levels/level12" gives "12" and
            // then the number 12.
            string s = Regex.Replace(path, "[^0-9]", string.Empty);
            int num = 0;
            NIMathUtils.TryParse(s, out num);
            return num;
        }

        /// <summary>
        /// Destroys the current fade tween, if any, and forgets it, so at most one fade tween is
        /// held.
        /// </summary>
        private void destroyTween() {
            if (myShadingTween != null) {
                myShadingTween.destroy();
                myShadingTween = null;
            }
        }

        /// <summary>
        /// Fades the shade in, tint intensity 0 to 1 over 0.5 s with a linear ease, and runs
        /// tweenCompleted when done; the shade window is activated and centred even when fading is
        /// off.
        /// </summary>
        public void createShadingTween(TweenCompleted tweenCompleted = null)
        {
            getShadeWindow().setActive(true);
            getShadeWindow().transform.localPosition = Vector3.zero;


            destroyTween();
            // Without fading, no tween is made and the callback runs synchronously.
            if (!myFading) {
                if (tweenCompleted != null) {
                    tweenCompleted();
                }
                return;
            }

            // The tint is reset to clear only when no unshading is running; during one, it stays
            // where it is.
            if (!myShadingOut)
            {
                myTint._Intensity = 0f;
                myTint.updateShader();
            }

            myShadingTween = new Tween(0.5f, 0f, 1, EaseLinear.easeNone,
                delegate(object value)
                {
                    // While myShadingOut is set, this tween leaves the tint untouched and only its
                    // completion callback has an effect.
                    if (myShadingOut)
                    {
                        return;
                    }

                    myTint._Intensity = (float)value;
                    myTint.updateShader();
                });

            // The callback runs before destroyTween; the loaders pass callbacks that start the
            // level or window transfer.
            myShadingTween.setTweenCompletedDelegate(delegate()
            {
                if (tweenCompleted != null) {
                    tweenCompleted();
                }

                destroyTween();
            });

            TweenEngine.addTween(myShadingTween);
        }

        /// <summary>
        /// Fades the shade out from full tint to none over shadingTime with an exponential ease-in,
        /// then hides the window.
        /// </summary>
        public void createUnshadingTween(float shadingTime = 0.5f)
        {
            if (myShadingOut) {
                return;
            }

            // The flag is set before the fading check and cleared again when fading is off, so
            // nothing stays marked.
            myShadingOut = true;
            if (!myFading) {
                myShadingOut = false;
                return;
            }

            getShadeWindow().setActive(true);
            myTint._Intensity = 1f;
            myTint.updateShader();
            getShadeWindow().transform.localPosition = Vector3.zero;

            destroyTween();
            myShadingTween = new Tween(shadingTime, 1f, 0f, EaseExponential.easeIn,
                delegate(object value)
                {
                    myTint._Intensity = (float)value;
                    myTint.updateShader();
                });

            // Completion hides the shade and clears myShadingOut, which allows the next unshading.
            myShadingTween.setTweenCompletedDelegate(delegate()
            {
                destroyTween();
                getShadeWindow().setActive(false);
                myShadingOut = false;
            });

            TweenEngine.addTween(myShadingTween);
        }

        /// <summary>
        /// LevelUnLoadedEvent fires at once, while the scene swap waits for the queued job.
        /// </summary>
        private void _loadLevelAsync(Str levelPath, int timeoutInMilliSeconds, bool directFile) {
            Core.eventRouter.fireEvent(new LevelUnLoadedEvent());

            Core.jobProcessor.queueJob(timeoutInMilliSeconds, () =>
            {
                // Inside the job: hide the shade, drop every tracked scene, then make and activate
                // a new scene before building the level, so the level's objects land in that
                // scene.
                getShadeWindow().setActive(false);
                Core.levelManager.unloadAllScenes();
                createScene(sceneName());
                __system_loadLevel(levelPath, directFile);
            }, "Load level : " + levelPath);
        }

        /// <summary>
        /// Gameplay tweens and jobs are stopped first so none keep running across the transfer;
        /// with shading, the transfer starts only when the fade-in completes.
        /// </summary>
        public void loadLevelAsync(Str levelPath, int timeoutInMilliSeconds, bool withShading = true, bool directFile = false)
        {
            TweenEngine.destroyGameplayTweens();
            Core.gameplayProcessor.cancelAllJobs();

            if (withShading)
            {
                createShadingTween(delegate()
                {
                    _loadLevelAsync(levelPath, timeoutInMilliSeconds, directFile);
                });
            }
            else
            {
                _loadLevelAsync(levelPath, timeoutInMilliSeconds, directFile);
            }
            
        }

         /// <summary>
         /// Follows the same sequence as loadLevelAsync but always shades and ends in loadWindow; T
         /// is the component type the window is created as.
         /// </summary>
         public void loadWindowAsync<T>(Str windowPath, int timeoutInMilliSeconds, bool loadFromFile = true) where T : UIWindowBaseObject {
            TweenEngine.destroyGameplayTweens();
            Core.gameplayProcessor.cancelAllJobs();

            createShadingTween(delegate() {

                Core.eventRouter.fireEvent(new LevelUnLoadedEvent());

                Core.jobProcessor.queueJob(timeoutInMilliSeconds, () =>
                {
                    getShadeWindow().setActive(false);
                    Core.levelManager.unloadAllScenes();
                    this.createScene(this.sceneName());
                    loadWindow<T>(windowPath, loadFromFile);
                }, "Load window : " + windowPath);

            });
         }

        /// <summary>
        /// The window takes the name "LevelObjects", the same name createLevelObject gives a level
        /// root, so unloadAllScenes renames whichever of the two is current.
        /// </summary>
        private T loadWindow<T>(Str windowPath, bool loadFromFile = true) where T : UIWindowBaseObject
        {
            myStates.push(windowPath);

            UIWindowBaseObject window = Core.windowManager.addWindowAsComponent(windowPath, typeof(T));
            window.name = "LevelObjects";

            // With loadFromFile false, the window keeps only what addWindowAsComponent gave it.
            if (loadFromFile) {
                window.loadFromFile(windowPath); 
            }
            
            // A Z of 900 matches the depth given to loaded levels.
            window.transform.SetZ(900f);
            Core.windowManager.addWindow(window, WindowType.Main);

            log.i("blue", "LevelManager", "Window loaded: " + windowPath);
            Core.eventRouter.fireEvent(new UIWindowLoadedEvent(windowPath, window));

            return window as T;
        }

       
        /// <summary>
        /// Builds a level synchronously in the active scene. The steps run in this order: reset
        /// variable defaults, create the object, load the file, run the post-load steps, register
        /// it as the main window, then fire LevelLoadedEvent.
        /// </summary>
        public LevelObject __system_loadLevel(Str levelPath, bool directFile) {
            myStates.push(levelPath);

            // Every logic variable returns to its default before loading, so values from the
            // previous level don't carry over.
            List<CalcVarBase> vars = Core.logicManager.getVariables();
            for(int i = 0; i < vars.Count; i++) {
                CalcVarBase var = vars[i];
                var.setDefaultValue();
            }
            LevelObject levelObject = LevelObject.createLevelObject(myLevelObjectType);
            // The level number comes from the path's digits and is set before loading, so
            // LevelObject can fall back to it as the level name.
            levelObject.setLevelNum(getLevelNumFromPath(levelPath.String));

            Core.eventRouter.fireEvent(new LevelPreLoadEvent());

            // A failed load is passed to the error manager and not rethrown; the level is still
            // placed, announced and returned with whatever did load.
            try {
                if (directFile) {
                    levelObject.loadFromDirectFile(levelPath);
                } else {
                    levelObject.loadFromFile(levelPath);
                }
            } catch(Exception exc) {
                Core.errorManager.registerException(exc);
            }
            
            levelObject.transform.SetZ(900f);
            // With a scale of 150, the background, grid and foreground layers sit at z 0, -150 and
            // -300.
            levelObject.setScaleForZ(150);
            levelObject.onLoaded();

            log.i("blue", "LevelManager", "Level loaded: " + levelPath);

            // Variables returned for "clearAfterLevelLoading" are reset a second time, after
            // loading and onLoaded, which discards values they took during the load.
            vars = Core.logicManager.getVariables(Str.create("clearAfterLevelLoading"));
            for(int i = 0; i < vars.Count; i++) {
                CalcVarBase var = vars[i];
                var.setDefaultValue();
            }
            
            Core.windowManager.addWindow(levelObject, WindowType.Main);
            Core.eventRouter.fireEvent(new LevelLoadedEvent(levelObject));
            
            return levelObject;
        }

        /// <summary>
        /// A path containing "Windows" (case-sensitive) loads as a plain UIWindowBaseObject window
        /// read from file; any other path loads as a level with shading.
        /// </summary>
        public void loadLevelOrWindow(Str startLevel, int timeout = 0) {
            
            if (startLevel.String.IndexOf("Windows") != -1)
            {
                loadWindowAsync<UIWindowBaseObject>(startLevel, timeout);
            }
            else
            {
                loadLevelAsync(startLevel, timeout);
            }
        }

        
    }
}
