/*
 * Shows a sprite loaded by resource path or given directly, saves and restores it through JSON,
 * and can tint it while hovered. setHoverable adds a BoxCollider sized to the current sprite and
 * registers it for hover; the hover handlers then reapply the stored material settings, and
 * setMaterialSettings swaps in myHoverMaterialSettings while the pointer is over the sprite. The
 * first setMaterialSettings call allocates a per-object tinted material, which destruction frees.
 * Whether the collider is enabled is kept in myIsColliderEnabled, so the choice survives while no
 * collider exists and is applied once one is set. On load the sprite is set before onCreated runs,
 * because setHoverable needs the sprite size.
 */
using ni.resources;
using UnityEngine;
using ni.utils.material;
using ni.utils.str;
using ni.io.file;
using ni.fonts;
using ni.serialization;
using ni.utils.debug;

namespace ni.game.based
{
    public class SpriteObject : DisplayObject
    {
        private SpriteRenderer myRenderer;
		
		/// <summary>
		/// Default hover look: a color offset taken from SystemConstants with a zero alpha offset,
		/// and a multiplier color parsed from a hex constant.
		/// </summary>
		private MaterialSettings myHoverMaterialSettings = new MaterialSettings(
			new Vector4(
			SystemConstants.HoverColorOffsetRed, 
			SystemConstants.HoverColorOffsetGreen, 
			SystemConstants.HoverColorOffsetBlue, 
			0
			),
			StringUtils.fromHex(SystemConstants.HoverColorMultiplier)
		);

        /// <summary>
        /// Set to true on the first update; every later onUpdateEvent returns right after the base
        /// call.
        /// </summary>
        private bool bAnimated;
        /// <summary>
        /// Last path given to setSprite(Str), saved as "file"; it stays null when a Sprite object
        /// is set directly.
        /// </summary>
        public Str myPath;
        private bool myIsHoverable;
        private bool myIsHover;
		private Collider myCollider;
        private bool myIsColliderEnabled;
        /// <summary>
        /// True only after setMaterialSettings has allocated this object's own material, so
        /// onDestroyEvent frees only a material it allocated.
        /// </summary>
        private bool myHasOwnMaterial;
        
        protected SpriteObject() : base()
        { 
        }
        
		public void setHoverMaterialSettings(MaterialSettings hoverMaterialSettings)
		{
			myHoverMaterialSettings = hoverMaterialSettings;
		}
		
        public SpriteRenderer getRenderer()
        {
            if(myRenderer == null)
            {
                // Cached on first success; the as-cast yields null when the renderer is missing or
                // is not a SpriteRenderer, and callers that need one then add it.
                myRenderer = gameObject.GetComponent<Renderer>() as SpriteRenderer;
            }
            
            return myRenderer;
        }
        
        public override void serialize( JsonSerializer serializer )
        {
            base.serialize(serializer);
            
            // Written only when true; loading defaults to false, so leaving the key out gives the
            // same result.
            if(myIsHoverable)
            {
                serializer.add("isHoverable", myIsHoverable);
            }
            
            // Always written; loading defaults to true when the key is missing.
            serializer.add("isColliderEnabled", isColliderEnabled());

            if(myPath != null)
            {
                serializer.add("file", myPath);
            }
        }
        
        protected override void _unSerializeImpl(JsonSerializer serializer, bool callOnCreate)
        {
            // The base is told not to call onCreated, so onCreated runs once at the end, after the
            // sprite is set.
            base._unSerializeImpl(serializer, false);
            
            myIsHoverable = serializer.getBool("isHoverable", false);
            // Before any collider exists this only stores the flag; setCollider or setHoverable
            // applies it later.
            setColliderEnabled(serializer.getBool("isColliderEnabled", true));
            
            myPath = serializer.getStr("file");

            // A null or empty path keeps whatever sprite the renderer already shows.
            if(!Str.isNullOrEmpty(myPath))
            {
                setSprite(myPath);
            }

            if(callOnCreate)
            {
                onCreated();
            }
        }

        protected void setColliderEnabled(bool state)
        {
            myIsColliderEnabled = state;
            if(myCollider != null)
            {
                myCollider.enabled = state;
            }
        }
        
        protected bool isColliderEnabled()
        {
            // A live collider's enabled state takes precedence over the stored flag. Example: the
            // flag is true but the collider was disabled directly, so the result is false.
            var result = myIsColliderEnabled;
            if (myCollider != null)
            {
                result = myCollider.enabled;
            }
            
            return result;
        }
        
        protected override void onCreated()
        {
            base.onCreated();
            
            setHoverable(myIsHoverable);
        }

        protected override void onUpdateEvent()
        {
            base.onUpdateEvent();
            
            if(bAnimated)
            {
                return;
            }
            
            bAnimated = true;
        }
        
        protected override void onDestroyEvent()
        {
            if(myHasOwnMaterial)
            {
                // Only a material this object allocated is freed; one assigned from elsewhere is
                // left alone.
                MaterialUtils.freeMaterialComplexTint(getMaterial());
            }
        }
        
        public void removeSprite()
        {
            var spriteRenderer = getRenderer();
            if(spriteRenderer == null)
            {
                // A renderer is added if absent, so the object ends with an empty SpriteRenderer
                // in either case.
                spriteRenderer = addComponent<SpriteRenderer>();
            }

            spriteRenderer.sprite = null;
        }
        
        public void setSprite(Sprite sprite)
        {
            // The argument is checked with Guard.NullArgument before any renderer is looked up or
            // added.
            Guard.NullArgument(sprite, "Sprite parameter is null");
            
            var spriteRenderer = getRenderer();
            if(spriteRenderer == null)
            {
                spriteRenderer = addComponent<SpriteRenderer>();
            }

            spriteRenderer.sprite = sprite;
        }
        
        public void setSprite(Str pathName, bool isCommon = false)
        {
            // The path is kept even if loading fails, so serialize still writes it.
            myPath = pathName;
            
            Resource<Sprite> resource;
            // isCommon picks the common resource lookup instead of the regular one.
            if(isCommon)
            {
                resource = Core.resourceManager.getCommonResource<Sprite>(pathName);
            }
            else
            {
                resource = Core.resourceManager.getResource<Sprite>(pathName);
            }
            
            // A missing resource or empty resource only logs a warning and leaves the current
            // sprite as it is.
            if(resource != null && resource.resObject != null)
            {
                setSprite(resource.resObject);
            }
            else
            {
                Debug.LogWarning("Cannot find sprite resource: " + pathName);
            }
        }
        
        public Vector2 getSize()
        {
            // World-unit size from the sprite bounds; a renderer with a sprite must already be
            // set, or this throws NullReferenceException.
            return getRenderer().sprite.bounds.size;
        }
        
        public Vector2 getSizeInPixels()
        {
            var s = getRenderer().sprite;

            // Pixel size comes from the sprite's rect, not from its scaled bounds.
            return s.rect.size;
        }

        protected override void setMaterialSettings(MaterialSettings settings)
        {
            // The requested settings are stored before the hover substitution, so the hover
            // handlers can pass myCurrentMaterialSettings back in and restore the normal look.
            myCurrentMaterialSettings.myColor = settings.myColor;
            myCurrentMaterialSettings.myColorOffset = settings.myColorOffset;
			
			if(myIsHover)
			{
				settings = myHoverMaterialSettings;
			}
			
            try
            {
                // The material is allocated lazily on first use and named after this object.
                if(!myHasOwnMaterial)
                {
                    var ownMaterial = MaterialUtils.allocMaterialComplexTint("spriteObject: "+name);
                    
                    setMaterial(ownMaterial);
                    
                    myHasOwnMaterial = true;
                }
                
                getMaterial().SetVector("_CustomColorOffset", settings.myColorOffset);
                getMaterial().SetColor("_Color", settings.myColor);
            }
            catch (MissingReferenceException ex)
            {
                throw ex;
            }
        }

        public void setHoverable( bool isHoverable )
        {
            myIsHoverable = isHoverable;

            if(isHoverable)
            {
                // The box is sized from getSize, so a sprite must be set first; its depth is 0.
                myCollider = gameObject.GetOrCreate<BoxCollider>();
                setColliderSize(getSize().x, getSize().y);
                setColliderEnabled(myIsColliderEnabled);
                
                // Updates are registered only when the collider ends up enabled.
                if(isColliderEnabled())
                {
                    registerForUpdates();
                }
            }
            else
            {
                // Only the reference is dropped; a BoxCollider added earlier stays on the
                // GameObject.
                myCollider = null;
            }
            
            registerHoverCollider(myCollider);
        }
        
        public Collider getCollider()
        {
            return myCollider;
        }
        
        public void setCollider(Collider collider)
        {
            myCollider = collider;
            // Reapplies the stored enabled flag to the newly given collider.
            setColliderEnabled(myIsColliderEnabled);
        }
        
        protected virtual void setColliderSize(float width, float height)
        {
            // Assumes a BoxCollider; any other collider type makes the cast null and the next line
            // throws.
            var boxCollider = myCollider as BoxCollider;
            boxCollider.size = new Vector3(width, height, 0);
        }
        
        public virtual float getColliderWidth()
        {
            // Same BoxCollider assumption as setColliderSize.
            return (myCollider as BoxCollider).size.x;
        }
        
        public virtual float getColliderHeight()
        {
            return (myCollider as BoxCollider).size.y;
        }
        
        protected override void onHoverEnter()
        {
            // The flag is set even when the object is not hoverable, so any later
            // setMaterialSettings call still uses the hover settings until the pointer leaves.
            myIsHover = true;
            
            if( myIsHoverable )
            {
                setMaterialSettings(myCurrentMaterialSettings);
            }
        }

        protected override void onHoverLeave()
        {
            myIsHover = false;
            
            if( myIsHoverable )
            {
                setMaterialSettings(myCurrentMaterialSettings);
            }
        }
    }
}
