/*
 * Defines the base animator type for mesh-based animations and a static catalogue of animation
 * definitions that builds them by name. A static constructor loads a config registry of
 * categories, suppress flags and per-sequence FPS values, then reads atlas packages for the
 * current locale and for Common into a name-to-JSON map. It also sorts the names into categories
 * and attaches part objects to their main objects. createFromResource looks a name up in that map,
 * picks an implementation class from the entry's format, fills it from JSON and applies any
 * registered patch. Each animator instance is tied to a BaseObjectHolder, which turns mouse
 * presses and releases over its hover collider into click callbacks, forwards drags to a
 * DragDropHelper and destroys the animator when it is destroyed. The rest of the class is virtual
 * members with empty or default bodies, plus tint/HSLA material helpers and bounds arithmetic.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using ni.@async;
using ni.events;
using ni.serialization;
using ni.ui.dragdrop;
using ni.ee.components;
using ni.exceptions;
using ni.game.based;
using ni.algo.collection;
using ni.io.@file;
using ni.utils.str;
using ni.utils.material;

namespace ni.animation.mesh {
    /// <summary>
    /// Virtual members here either do nothing or return null, zero or a stored field, so a subclass
    /// that does not override one gets that default; fields such as myBaseObject and myRenderer
    /// must be set before the members that dereference them are called.
    /// </summary>
    public class MeshAnimator : ISerializable
    {
        //==================== Static ====================
        public static bool isReferencesColoringEnabled = false;

        /// <summary>
        /// Invoked by createFromResource right after an animator is built for the registered name,
        /// receiving that name and the new animator.
        /// </summary>
        public delegate void MeshAnimatorPatchDelegate( Str objectName, MeshAnimator meshAnimator );

        /// <summary>
        /// Root scene object of an animator: it records which mouse button was pressed over its own
        /// hover collider and fires the matching click delegate when that button is released over
        /// the same collider.
        /// </summary>
        public class BaseObjectHolder : BaseObject
        {
            /// <summary>
            /// Left and right click callbacks; a null delegate means that click is ignored.
            /// </summary>
            public VoidDelegate myLBClickDelegate;
            public VoidDelegate myRBClickDelegate;
            /// <summary>
            /// Back-reference set by setBaseObject; the destroy handler added in onCreated
            /// dereferences it, so the holder must be linked to an animator before it is destroyed.
            /// </summary>
            public MeshAnimator myOwner;
            public DragDropHelper DDHelper = new DragDropHelper();

            /// <summary>
            /// Pending-press flags, set only by a press that hits this object's hover collider and
            /// consumed by the next release of the same button.
            /// </summary>
            private bool myLBWasDown;
            private bool myRBWasDown;

            public BaseObjectHolder()
            {
            }

            protected override void onCreated()
            {
                // Ties animator cleanup to the scene object, so destroying the holder also runs
                // MeshAnimator.destroy and frees its HSLA material.
                addDestroyHandler( new HookHandler( () =>
                {
                    myOwner.destroy();
                } ) );
            }

            protected override void onStopDrag()
            {
                // With drag-drop disabled, drag stop events are dropped before reaching the
                // helper.
                if( !DDHelper.Enabled )
                {
                    return;
                }

                DDHelper.stopDrag();
            }

            protected override void onDrag( Vector3 delta, Vector3 mouse )
            {
                if( !DDHelper.Enabled )
                {
                    return;
                }

                // When the helper reports a drag, the pending left press is cleared so the release
                // that ends the drag does not also count as a left click.
                if( DDHelper.drag( transform.position, delta, mouse ) )
                {
                    myLBWasDown = false;
                }
            }

            protected override void onMouseDown( bool isRButton = false )
            {
                // Presses are only recorded when this object's hover collider is the topmost
                // collision; a press on anything above it is ignored.
                if( Core.windowManager.getTopCollision().collider != getHoverCollider() )
                {
                    return;
                }

                if( isRButton )
                {
                    myRBWasDown = true;
                }
                else
                {
                    myLBWasDown = true;
                }
            }

            protected override void onMouseUp( bool isRButton = false )
            {
                // The flag is read and reset before the collider test, so a release away from the
                // object still cancels the pending press; otherwise a later release over the
                // object could fire a click with no new press.
                bool mouseWasDown;
                if( isRButton )
                {
                    mouseWasDown = myRBWasDown;
                    myRBWasDown = false;
                }
                else
                {
                    mouseWasDown = myLBWasDown;
                    myLBWasDown = false;
                }

                // A click needs both the press and the release over this collider. Example: left
                // press on the object, cursor moved off, release elsewhere, so the flag is cleared
                // here and nothing fires.
                if( Core.windowManager.getTopCollision().collider != getHoverCollider() )
                {
                    return;
                }

                if( mouseWasDown )
                {
                    if( isRButton )
                    {
                        if( myRBClickDelegate != null )
                        {
                            myRBClickDelegate();
                        }
                    }
                    else //------------ LB
                    {
                        if( myLBClickDelegate != null )
                        {
                            myLBClickDelegate();
                        }

                    }
                }

            }
        }
        //==================== Static ====================

        // name-data
        protected Str myName = str_noname;
        /// <summary>
        /// Placeholder name kept until setName is called, either by _createFromJson or by the
        /// caller.
        /// </summary>
        private static readonly Str str_noname = Str.create( "<noname>" );

        // runtime
        private int myCurrentCamera = 6;
        /// <summary>
        /// Starts true; play sets it and the base stop clears it.
        /// </summary>
        protected bool myPlaying = true;
        /// <summary>
        /// Returned by getSequenceLength and stays 0 unless a subclass assigns it.
        /// </summary>
        protected int mySequenceFrameCount = 0;
        protected int myIdleSequence = -1;

        //============= unity and rendering

        /**
         * Renderer.
         */
        protected MeshRenderer myRenderer;

        /**
         * Holder of the animator root game object
         */
        private BaseObjectHolder myBaseObject;

        /**
         * Index of default sequence enabled automatically
         */
        protected int myDefaultSequence = 0;

        /**
         * Object collider
         */
        protected MeshCollider myCollider;

        //============= vfx

        protected Vector4 myOriginalHSLA = new Vector4( 0, 0, 0, 1 );
        /// <summary>
        /// Records which of the two HSLA shaders setUseHSLAMultiple last put on the material.
        /// </summary>
        protected bool myUseHSLAMultiple = false;
        /// <summary>
        /// Copied from the gameplayTime argument of _createFromJson when the animator is built.
        /// </summary>
        protected bool myGameplayTime;

        //============= points operations

        protected bool myFlipX;
        protected bool myFlipY;

        protected Bounds myBounds;

        /// <summary>
        /// Animator name to its JSON definition, with "atlas" and "format" fields added at load
        /// time; filled by loadObjectsData and read by createFromResource.
        /// </summary>
        private static Dictionary<Str, JsonSerializer> myObjects = new Dictionary<Str, JsonSerializer>();
        /// <summary>
        /// Names already registered during the current loadObjectsData(locale, ...) pass, used only
        /// to log duplicates.
        /// </summary>
        private static HashSet<Str> myDuplicateCheckMap = new HashSet<Str>();
        /// <summary>
        /// Category name to the animator names filed under it; rebuilt by loadObjectsData().
        /// </summary>
        protected static Dictionary<string, List<Str>> myCategoriesMap = new Dictionary<string, List<Str>>();
        /// <summary>
        /// Per-name callbacks that createFromResource runs on each freshly built animator.
        /// </summary>
        private static HashMap<Str, MeshAnimatorPatchDelegate> myPatches = new HashMap<Str, MeshAnimatorPatchDelegate>();

        /// <summary>
        /// FPS overrides keyed "animatorName/sequenceName".
        /// </summary>
        private static Dictionary<string, int> FPS_REGISTRY = new Dictionary<string, int>();
        /// <summary>
        /// Per-animator category overrides, checked before an object's own "t" field and before the
        /// category scan in getCategory.
        /// </summary>
        private static Dictionary<string, string> CATEGORY_REGISTRY = new Dictionary<string, string>();

        /// <summary>
        /// Value treated as implied: saveRegistry skips FPS entries equal to it.
        /// </summary>
        public const int DefaultFPS = 30;
        private static readonly Str strConfigMeshAnimatorRegistry = Str.create( "Config/meshAnimatorRegistry" );

        /// <summary>
        /// Category name to suppress flag; non-suppressed categories are pre-created as empty lists
        /// by loadObjectsData().
        /// </summary>
        private static Dictionary<string, bool> CATEGORIES = new Dictionary<string, bool>();

        /// <summary>
        /// Registry first, because loadObjectsData reads CATEGORIES and CATEGORY_REGISTRY to seed
        /// and assign categories.
        /// </summary>
        static MeshAnimator()
        {
            loadRegistry();
            loadObjectsData();
        }

        public bool isFlippedX()
        {
            return myFlipX;
        }

        public bool isFlippedY()
        {
            return myFlipY;
        }

        /// <summary>
        /// Only stores the flags; the base class applies them to nothing.
        /// </summary>
        public virtual void setFlipped( bool isFlippedX, bool isFlippedY )
		{
            myFlipX = isFlippedX;
            myFlipY = isFlippedY;
		}

		public virtual void setEnabled( bool isEnabled )
		{

		}

        public virtual Str getAnimatorType()
        {
            return null;
        }


        /// <summary>
        /// new Bounds() has zero center and size, so without an override every bounds helper below
        /// returns 0 and the frame edges equal tdc.x or tdc.y.
        /// </summary>
        public virtual Bounds recalculateBounds()
        {
            myBounds = new Bounds();
            return myBounds;
        }

        public virtual Material getMaterial()
        {
            return null;
        }

        public virtual void setMaterial( Material material )
        {

        }

        public virtual void setCameraIndex( int cameraIndex )
        {

        }

        public virtual int getCameraIndex()
        {
            return myCurrentCamera;
        }

        /// <summary>
        /// Frees whatever getMaterial returns; the base getMaterial returns null.
        /// </summary>
        public virtual void destroy()
        {
            MaterialUtils.freeMaterialHSLA( getMaterial() );
        }

        //==================================================

        public void setName( Str name )
        {
            myName = name;
        }

        public Str getName()
        {
            return myName;
        }

        public virtual AutoArray<Str> getSequences()
        {
            return null;
        }

        //=============================================SEQUENCES

        public virtual Str getCurrentSequenceName()
        {
            return null;
        }

        /// <summary>
        /// The base returns 0 without switching anything.
        /// </summary>
        public virtual int setSequence( Str sequenceName, bool forceSwitching = false )
        {
            return 0;
        }

        /**
         * Set current playing sequence
         *
         * @param sequenceIndex - index of sequence to play
         * @param forceSwitching - if true, then sequence will be switched, even if it's current playing
         */
        public virtual void setSequence( int sequenceIndex, bool forceSwitching = false )
        {

        }

        public virtual int getSequenceIndex( Str sequenceName )
        {
            return 0;
        }

        public virtual int getCurrentSequenceIndex()
        {
            return 0;
        }

        //============================================
        public virtual int getCurrentSequenceFPS()
        {
            return 0;
        }

        public virtual void setCurrentSequenceFPS( int fps )
        {

        }

        public virtual void setSequenceFPS( Str sequenceName, int fps )
        {

        }

        //============================================
        public int getDefaultSequence()
        {
            return myDefaultSequence;
        }

        public void play()
        {
            myPlaying = true;
        }

        /// <summary>
        /// The base ignores endOfAnimation and only clears myPlaying.
        /// </summary>
        public virtual void stop( VoidDelegate endOfAnimation = null )
        {
            myPlaying = false;
        }

        public virtual void setEndAnimationHook( VoidDelegate endOfAnimation )
        {

        }

        public virtual void setFrame( int frameIndex )
        {

        }

        public int getSequenceLength()
        {
            return mySequenceFrameCount;
        }

        //============================================
        public virtual void update( float deltaTime, float gameplayDeltaTime )
        {

        }

        //============= click events

        public void setLBClickListener( VoidDelegate clickDelegate )
        {
            // Needs setBaseObject to have run, as myBaseObject is dereferenced directly.
            myBaseObject.myLBClickDelegate = clickDelegate;
        }

        public void setRBClickListener( VoidDelegate clickDelegate )
        {
            myBaseObject.myRBClickDelegate = clickDelegate;
        }

        //============= DD

        public void enableDD( bool enableDragDrop )
        {
            // Gates the holder's onDrag and onStopDrag forwarding.
            myBaseObject.DDHelper.Enabled = enableDragDrop;
        }

        public void setDDListeners( VoidDelegate startDD, DragDropHelper.DragDelegate dragDD, VoidDelegate stopDD )
        {
            myBaseObject.DDHelper.myStartDragDelegate = startDD;
            myBaseObject.DDHelper.myDragDelegate = dragDD;
            myBaseObject.DDHelper.myStopDragDelegate = stopDD;
        }

        public BaseObject getBaseObject()
        {
            return myBaseObject;
        }

        /// <summary>
        /// Links both directions; the holder's destroy handler relies on myOwner being set here.
        /// </summary>
        protected void setBaseObject( BaseObjectHolder baseObject )
        {
            myBaseObject = baseObject;
            myBaseObject.myOwner = this;
        }

        public void setPosition( Vector3 position )
        {
            myBaseObject.transform.position = position;
        }

        public virtual Collider getCollider()
        {
            // Reuses the MeshCollider already on the base object, adding one if absent.
            return myBaseObject.GetOrCreate<MeshCollider>();
        }

        public void addCollider()
        {
            // Runs once while myCollider is set; the registered hover collider is what the
            // holder's press and release checks compare with the topmost collision.
            if( myCollider == null )
            {
                myCollider = getCollider() as MeshCollider;
                myBaseObject.registerHoverCollider( myCollider );
                myBaseObject.registerForUpdates();
            }
        }

        public void removeCollider()
        {
            // Clearing myCollider lets a later addCollider register again.
            myBaseObject.clearHoverCollider();
			myBaseObject.unRegisterForUpdates();
			myCollider = null;
        }

        public Transform transform
        {
            get
            {
                return myBaseObject.transform;
            }
        }

        //============= static

        public static List<string> getCategories()
        {
            // A copy of the keys, so categories pre-created empty by loadObjectsData() are
            // included.
            return new List<string>( myCategoriesMap.Keys );
        }

        public static List<string> getNotEmptyCategories()
        {
            List<string> result = new List<string>();

            foreach( string category in myCategoriesMap.Keys )
            {
                // Uses the category key itself, so the lookup below always finds it.
                var categoryList = getTypesForCategory( category );
                if( categoryList != null && categoryList.Count > 0 )
                {
                    result.Add( category );
                }
            }

            return result;
        }

        public static List<Str> getTypesForCategory( string category )
        {
            // The Dictionary indexer throws KeyNotFoundException for a category that was never
            // created.
            return myCategoriesMap[category];
        }

        public static string getCategory( Str objectName )
        {
            // A registry override wins; otherwise the first category whose list holds the name is
            // returned, and string.Empty if none does.
            string objectCategory = getObjectCategoryFromRegistry( objectName );
            if( StringUtils.isValidString( objectCategory ) )
            {
                return objectCategory;
            }

            foreach( string category in myCategoriesMap.Keys )
            {
                if( myCategoriesMap[category].Contains( objectName ) )
                {
                    return category;
                }
            }

            return string.Empty;
        }

        //======================================== tint colors
        public Color getTintColor()
        {
            // Renderer.material gives this renderer its own material instance, so tint changes do
            // not touch other renderers sharing the asset.
            return myRenderer.material.color;
        }

        public void setTintColor( Color color )
        {
            myRenderer.material.color = color;
        }

        public virtual Vector4 getHSLA()
        {
            // The HSLA adjustment lives in the shader vector property "_HSLAAdjust".
            return myRenderer.material.GetVector( "_HSLAAdjust" );
        }


        public void setOriginalHSLA( Vector4 hsla )
        {
            myOriginalHSLA = hsla;
        }

        public virtual void setHSLA( Vector4 hsla )
        {
            myRenderer.material.SetVector( "_HSLAAdjust", hsla );
        }

        public virtual void resetHSLA()
        {
            // Restores the vector given to setOriginalHSLA, which defaults to (0, 0, 0, 1).
            myRenderer.material.SetVector( "_HSLAAdjust", myOriginalHSLA );
        }

        public virtual void setUseHSLAMultiple( bool useHSLAMultiple, bool forcedMode = false )
        {
            // Switches only on a real change unless forcedMode is set. The current HSLA vector is
            // read before the shader swap and written back afterwards so the adjustment carries
            // over to the new shader.
            if( useHSLAMultiple != myUseHSLAMultiple || forcedMode )
            {
                myUseHSLAMultiple = useHSLAMultiple;
                Vector4 previousHSLA = getHSLA();

                if( myUseHSLAMultiple )
                {
                    myRenderer.material.shader = MaterialUtils.shaderHSLAMultiple;
                }
                else
                {
                    myRenderer.material.shader = MaterialUtils.shaderHSLA;
                }

                setHSLA( previousHSLA );
            }
        }

        public bool isHSLAMultipleUsed()
        {
            return myUseHSLAMultiple;
        }

        /// <summary>
        /// Reference parts and sequence parts are no-ops or return null in the base class.
        /// </summary>
        public virtual void addReferencePart( Str referenceName, MeshAnimator part )
        {

        }

        public virtual void removeReferencePart( Str referenceName )
        {

        }

        public virtual MeshAnimator getReferencePart( Str referenceName )
        {
            return null;
        }

        public virtual MeshAnimator getPart( Str sequenceName )
        {
            return null;
        }

        public virtual void addPart( Str sequenceName, MeshAnimator part, Vector3 localPosition )
        {

        }

        public virtual void removePart( MeshAnimator part )
        {

        }

        public virtual void addSequencePart( Str sequenceName, Str partSequenceName, MeshAnimator part, Vector3 localPosition )
        {

        }

        public virtual MeshAnimator getShadow()
        {
            return null;
        }

        //==================== serialization ====================
        public void serialize( JsonSerializer serializer )
        {

        }

        /// <summary>
        /// Empty in the base; _unSerialize is the hook _createFromJson calls.
        /// </summary>
        public virtual void unSerialize( JsonSerializer serializer )
        {

        }

        protected virtual void _unSerialize( JsonSerializer serializer, Str specificSequence = null )
        {

        }

        public static MeshAnimator createFromJson( JsonSerializer json, bool gameplayTime, Str name = null )
        {
            return _createFromJson( json, gameplayTime, name );
        }

        protected static MeshAnimator _createFromJson( JsonSerializer json, bool gameplayTime, Str name = null, Str specificSequence = null )
        {
            MeshAnimator result;

            // The "format" field, stamped on every entry by loadObjectsData, picks the class; an
            // unknown format throws here, before the try block, so that exception reaches the
            // caller.
            string format = json.getString( "format", string.Empty );
            if( format == "meshAnimator" )
            {
                result = new MeshAnimatorImpl();
            }
            else if( format == "splineAnimator" )
            {
                result = new SplineAnimator();
            }
            else
            {
                throw new IllegalArgumentException( "Illegal animator format: " + format );
            }

            result.myGameplayTime = gameplayTime;

            // An explicit name wins over the JSON "name" field; createFromResource passes the
            // requested name, so entries built from a base object keep their own name.
            if( !Str.isNullOrEmpty( name ) )
            {
                result.setName( name );
            }
            else
            {
                result.setName( json.getStr( "name" ) );
            }

            // Any exception while reading the JSON discards the partly built animator and returns
            // an error animator instead, built without a name.
            try
            {
                result._unSerialize( json, specificSequence );
            }
            catch( Exception )
            {
                return MeshAnimatorImpl.createErrorAnimator();
            }

            return result;

        }

        public static MeshAnimator createFromResource( Str objectName, bool gameplayTime = true )
        {
            JsonSerializer resource;
            // TryGetValue leaves resource null for an unknown name, which leads to the logged
            // error animator below.
            myObjects.TryGetValue( objectName, out resource );

            if( resource == null )
            {
                Debug.LogError( "cannot create meshAnimator:" + objectName );
                return MeshAnimatorImpl.createErrorAnimator( objectName );
            }

            JsonSerializer json;
            // An entry with a "base" field is built wholly from the base object's JSON. Example:
            // "X" with base "Y" gets Y's definition, but the name "X" and X's patch.
            Str baseName = resource.getStr( "base" );
            if( !Str.isNullOrEmpty( baseName ) )
            {
                json = myObjects[baseName];
            }
            else
            {
                json = resource;
            }

            MeshAnimator result = createFromJson( json, gameplayTime, objectName );

            // The result from the patch map is checked for null before it is invoked.
            MeshAnimatorPatchDelegate patch = myPatches[objectName];
            if( patch != null )
            {
                patch( objectName, result );
            }

            return result;
        }

        //==================== patching ====================
        public static void registerMeshAnimatorPatch( Str objectName, MeshAnimatorPatchDelegate patch )
        {
            myPatches.Add( objectName, patch );
        }

        //============= registry

        public static void setFPSToRegistry( string animatorName, string sequenceName, int FPS = DefaultFPS )
        {
            // Example: animator "hero" with sequence "idle" is stored under "hero/idle".
            var itemName = animatorName + "/" + sequenceName;
            if( FPS_REGISTRY.ContainsKey( itemName ) )
            {
                FPS_REGISTRY[itemName] = FPS;
            }
            else
            {
                FPS_REGISTRY.Add( animatorName + "/" + sequenceName, FPS );
            }
        }

        public static int getFPSFromRegistry( string animatorName, string sequenceName )
        {
            string itemName = animatorName + "/" + sequenceName;

            int registryFPS;
            if( FPS_REGISTRY.TryGetValue( itemName, out registryFPS ) )
            {
                return registryFPS;
            }

            // -1 means no entry, which is distinct from any stored FPS value.
            return -1;
        }

        public static void setObjectCategoryToRegistry( string animatorName, string category )
        {
            if( CATEGORY_REGISTRY.ContainsKey( animatorName ) )
            {
                CATEGORY_REGISTRY[animatorName] = category;
            }
            else
            {
                CATEGORY_REGISTRY.Add( animatorName, category );
            }
        }

        public static void removeObjectCategoryFromRegistry( string animatorName )
        {
            if( CATEGORY_REGISTRY.ContainsKey( animatorName ) )
            {
                CATEGORY_REGISTRY.Remove( animatorName );
            }
        }

        public static string getObjectCategoryFromRegistry( Str animatorName )
        {
            string category;
            if( CATEGORY_REGISTRY.TryGetValue( animatorName.String, out category ) )
            {
                return category;
            }
            return string.Empty;
        }

        public static void loadRegistry()
        {
            // All three tables are cleared first, so loading again replaces the previous registry
            // rather than merging into it.
            FPS_REGISTRY.Clear();
            CATEGORY_REGISTRY.Clear();
            CATEGORIES.Clear();

            JsonSerializer serializer = JsonSerializer.createFromTextFile( strConfigMeshAnimatorRegistry, true );

            JsonSerializer.Array CategoryRegistry = serializer.getArray( "categoryRegistry" );
            for( int i = 0; i < CategoryRegistry.size(); i++ )
            {
                string name = CategoryRegistry.getItem( i ).getString( "name", string.Empty );
                string category = CategoryRegistry.getItem( i ).getString( "category", string.Empty );

                // Dictionary.Add throws ArgumentException if the config lists the same name twice.
                CATEGORY_REGISTRY.Add( name, category );
            }

            // Every category used by an override gets an entry that is not suppressed; the
            // "categories" array below may then set its flag.
            foreach( var category in CATEGORY_REGISTRY.Values )
            {
                if( !CATEGORIES.ContainsKey( category ) )
                    CATEGORIES.Add( category, false );
            }

            JsonSerializer.Array Categories = serializer.getArray( "categories" );
            for( int i = 0; i < Categories.size(); i++ )
            {
                string name = Categories.getItem( i ).getString( "name", string.Empty );
                bool suppress = Categories.getItem( i ).getBool( "suppress", false );

                if( CATEGORIES.ContainsKey( name ) )
                    CATEGORIES[name] = suppress;
                else
                    CATEGORIES.Add( name, suppress );
            }

            JsonSerializer.Array FPSRegistry = serializer.getArray( "FPSRegistry" );
            for( int i = 0; i < FPSRegistry.size(); i++ )
            {
                string key = FPSRegistry.getItem( i ).getString( "key", string.Empty );
                int fps = FPSRegistry.getItem( i ).getInt( "fps", 0 );
                // Keys are taken as stored, already in the "animator/sequence" form.
                FPS_REGISTRY.Add( key, fps );
            }
        }

        public static void saveRegistry()
        {
            // Writes the same three arrays loadRegistry reads. "suppress" is written only when
            // true, matching the false default used when loading. FPS entries equal to DefaultFPS
            // are dropped, so after a reload getFPSFromRegistry returns -1 for them.
            JsonSerializer serializer = new JsonSerializer();

            JsonSerializer.Array categories = serializer.addArray( "categories" );
            foreach( var kvp in CATEGORIES )
            {
                JsonSerializer item = categories.addItem();
                item.add( "name", kvp.Key );
                if( kvp.Value )
                {
                    item.add( "suppress", kvp.Value );
                }
            }

            JsonSerializer.Array categoryRegistry = serializer.addArray( "categoryRegistry" );
            foreach( var kvp in CATEGORY_REGISTRY )
            {
                JsonSerializer item = categoryRegistry.addItem();
                item.add( "name", kvp.Key );
                item.add( "category", kvp.Value );
            }

            JsonSerializer.Array FPSRegistry = serializer.addArray( "FPSRegistry" );
            foreach( var kvp in FPS_REGISTRY )
            {
                if( kvp.Value != DefaultFPS )
                {
                    JsonSerializer item = FPSRegistry.addItem();
                    item.add( "key", kvp.Key );
                    item.add( "fps", kvp.Value );
                }
            }

            string filePath = "Assets/Resources/Common/Config/meshAnimatorRegistry.txt";
            TextFile file = new TextFile( filePath );
            file.write( serializer.serialize() );
        }

        //============= hardcoded path
        public static Str strAnimationMeshAnimator = Str.create( "Animation/meshAnimator" );

        /// <summary>
        /// Reads one package: its "atlases" list names atlas files, each loaded from its path plus
        /// "MA". Atlas "animations" are registered directly. Atlas "objects" are either registered
        /// as main objects or collected into the two parallel lists for loadObjectsData() to attach
        /// to a main object later.
        /// </summary>
        public static void loadObjectsData( Str locale, List<JsonSerializer> objectsParts, List<string> nameParts )
        {
            // Cleared per call, so duplicate logging only covers names seen within one package;
            // names from an earlier call are still caught by the myObjects check below.
            myDuplicateCheckMap.Clear();

            JsonSerializer package = JsonSerializer.createFromTextFile( locale, strAnimationMeshAnimator, true );
            JsonSerializer.Array atlases = package.getArray( "atlases" );
            for( int i = 0; i < atlases.size(); i++ )
            {
                string atlasPath = atlases.getItem( i ).getString( "path", string.Empty );

                // A missing atlas is logged and skipped; the remaining atlases still load.
                JsonSerializer atlas = JsonSerializer.createFromTextFile( locale, Str.create( atlasPath + "MA" ), false );
                if( atlas == null )
                {
                    Debug.LogError( "Cannot load " + locale.String + "/" + atlasPath + "MA" );
                    continue;
                }

                JsonSerializer.Array animators = atlas.getArray( "animations" );
                if( animators != null )
                {
                    for( int j = 0; j < animators.size(); j++ )
                    {
                        JsonSerializer animator = animators.getItem( j );

                        Str animatorName = animator.getStr( "name" );
                        // Stamping atlas and format onto each entry is what lets _createFromJson
                        // choose the class.
                        animator.add( "atlas", atlasPath );
                        animator.add( "format", atlas.getString( "format", string.Empty ) );
                        // Dictionary.Add throws if an animation name is already in myObjects.
                        myObjects.Add( animatorName, animator );
                        myDuplicateCheckMap.Add( animatorName );

                        // Animations are filed under "splineAnimator" whatever the atlas format
                        // is.
                        string category = "splineAnimator";
                        List<Str> categoryList;
                        myCategoriesMap.TryGetValue( category, out categoryList );
                        if( categoryList == null )
                        {
                            categoryList = new List<Str>();
                            myCategoriesMap[category] = categoryList;
                        }

                        categoryList.Add( animatorName );
                    }
                }

                JsonSerializer.Array objects = atlas.getArray( "objects" );
                if( objects != null )
                {
                    for( int j = 0; j < objects.size(); j++ )
                    {
                        JsonSerializer foo = objects.getItem( j );
                        Str objectName = foo.getStr( "name" );

                        Str baseObject = foo.getStr( "base" );

                        // An object whose base is not in myObjects yet is skipped, so a base must
                        // be loaded earlier, in an earlier atlas, an earlier entry or an earlier
                        // call.
                        if( !Str.isNullOrEmpty( baseObject ) )
                        {
                            JsonSerializer so;

                            myObjects.TryGetValue( baseObject, out so );
                            if( so == null )
                            {
                                Debug.LogError( "Cannot read object: " + objectName + " due to cannot find base object: " + baseObject );
                                continue;
                            }
                        }

                        foo.add( "atlas", atlasPath );
                        foo.add( "format", atlas.getString( "format", string.Empty ) );

                        // A name that splits into the single part "Ico" or "Small" gets no parts,
                        // so it is registered as a main object.
                        string[] parts = StringUtils.splitByCapitals( objectName.String );
                        if (parts.Length == 1)
                        {
                            if (parts[0] == "Ico" || parts[0] == "Small")
                            {
                                parts = new string[] {};
                            }
                        }

                        if( parts.Length > 0 )
                        {
                            for( int k = 0; k < parts.Length; k++ )
                            {
                                string part = parts[k];

                                // The same JSON is appended once per part, keeping index k of
                                // objectsParts aligned with nameParts[k]; objects with parts are
                                // not added to myObjects here.
                                objectsParts.Add( foo );
                                nameParts.Add( part );

                            }

                        }
                        else
                        {
                            #region registed animators

                            // The duplicate is only logged; the ContainsKey check below decides
                            // whether it is registered.
                            if( myDuplicateCheckMap.Contains( objectName ) )
                            {
                                Debug.LogError( "duplicate name = " + objectName );
                            }

                            // The first definition of a name wins, and later ones are skipped
                            // without error.
                            if( myObjects.ContainsKey( objectName ) )
                            {
                                continue;
                            }

                            myDuplicateCheckMap.Add( objectName );
                            myObjects.Add( objectName, foo );

                            string category;
                            // A registry override takes precedence over the object's own "t"
                            // field; an object with neither goes under the empty-string category.
                            if( !CATEGORY_REGISTRY.TryGetValue( objectName.String, out category ) )
                            {
                                category = foo.getString( "t", string.Empty );
                            }

                            List<Str> categoryList;
                            myCategoriesMap.TryGetValue( category, out categoryList );
                            if( categoryList == null )
                            {
                                categoryList = new List<Str>();
                                myCategoriesMap[category] = categoryList;
                            }

                            categoryList.Add( objectName );
                            #endregion
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Clears and rebuilds the catalogue. Non-suppressed categories are pre-created empty so
        /// getCategories lists them, while a suppressed category appears only if some object is
        /// filed under it.
        /// </summary>
        public static void loadObjectsData()
        {
            myCategoriesMap.Clear();
            myObjects.Clear();

            foreach( var kvp in CATEGORIES )
            {
                if( !kvp.Value )
                    myCategoriesMap[kvp.Key] = new List<Str>();
            }

            List<JsonSerializer> objectsParts = new List<JsonSerializer>();
            List<string> nameParts = new List<string>();

            // The locale package is read before Common, and since the first definition wins, a
            // locale entry shadows a Common entry of the same name.
            loadObjectsData( Core.locale.getLocale().Locale, objectsParts, nameParts );
            loadObjectsData( Str.create( "Common" ), objectsParts, nameParts );

            // Second pass, after both packages are loaded, so a part can attach to a main object
            // from either package.
            for( int k = 0; k < objectsParts.Count; k++ )
            {
                JsonSerializer objectJson = objectsParts[k];

                string objectName = objectJson.getString( "name", string.Empty );
                int index = StringUtils.indexOfCapitalLetter( objectName, 0 );

                // The main object's name is the part object's name up to the index returned by
                // indexOfCapitalLetter.
                Str mainObjName = Str.create( objectName.Substring( 0, index ) );
                JsonSerializer mainObjSerializer;
                myObjects.TryGetValue( mainObjName, out mainObjSerializer );

                if( mainObjSerializer != null )
                {
                    // The part's JSON is nested inside the main object's definition under the part
                    // name.
                    mainObjSerializer.addObject( nameParts[k], objectJson );
                }
                else
                {
                    Debug.LogError( "Cannot find main object for part: " + nameParts[k] );
                }
            }
        }

        //======================================== custom lib
        public virtual MeshAnimator _sys_getSequencePart(Str sequenceName, Str partSequenceName)
        {
            return null;
        }

        //======================================== some functions
        public float getBoundsMaxX( TransformDataComponent tdc )
        {
            // A negative scale mirrors the box, so the opposite edge becomes the larger one.
            // Example: min.x -1, max.x 3, scaleX -2 gives max 2 here and min -6 in getBoundsMinX;
            // a scale of 0 takes the else branch and yields 0.
            if( tdc.getScaleX() > 0 )
            {
                return myBounds.max.x * tdc.getScaleX();
            }
            else
            {
                return myBounds.min.x * tdc.getScaleX();
            }
        }

        public float getBoundsMaxY( TransformDataComponent tdc )
        {
            if( tdc.getScaleY() > 0 )
            {
                return myBounds.max.y * tdc.getScaleY();
            }
            else
            {
                return myBounds.min.y * tdc.getScaleY();
            }
        }

        public float getBoundsMinX( TransformDataComponent tdc )
        {
            if( tdc.getScaleX() > 0 )
            {
                return myBounds.min.x * tdc.getScaleX();
            }
            else
            {
                return myBounds.max.x * tdc.getScaleX();
            }
        }

        public float getBoundsMinY( TransformDataComponent tdc )
        {
            if( tdc.getScaleY() > 0 )
            {
                return myBounds.min.y * tdc.getScaleY();
            }
            else
            {
                return myBounds.max.y * tdc.getScaleY();
            }
        }

        public float getFrameRightX( TransformDataComponent tdc )
        {
            return tdc.x + getBoundsMaxX( tdc );
        }

        public float getFrameLeftX( TransformDataComponent tdc )
        {
            return tdc.x + getBoundsMinX( tdc );
        }

        public float getFrameTopY( TransformDataComponent tdc )
        {
            return tdc.y + getBoundsMaxY( tdc );
        }

        public float getFrameCenterX( TransformDataComponent tdc )
        {
            float right = getBoundsMaxX( tdc );
            float left = getBoundsMinX( tdc );

            // Equal to tdc.x + (left + right) / 2. Example: left -6, right 2, tdc.x 10 gives 10 +
            // 2 - 4 = 8.
            return tdc.x + right - ( right - left ) * 0.5f;
        }

        public float getFrameCenterY( TransformDataComponent tdc )
        {
            float top = getBoundsMaxY( tdc );
            float bottom = getBoundsMinY( tdc );

            return tdc.y + top - ( top - bottom ) * 0.5f;
        }

        public float getFrameWidth( TransformDataComponent tdc )
        {
            // Always non-negative for a non-empty box, because the helpers swap edges for negative
            // scale; with the example above the width is 2 - (-6) = 8.
            return getBoundsMaxX( tdc ) - getBoundsMinX( tdc );
        }

        public float getFrameHeight( TransformDataComponent tdc )
        {
            return getBoundsMaxY( tdc ) - getBoundsMinY( tdc );
        }
    }
}
