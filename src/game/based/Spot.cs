/*
 * Draws a flat-colored circle spot whose color is picked by type, and turns left clicks and drags
 * on it into callbacks. onCreated must run before setFrame because it fills the per-type UV sample
 * points and sets up a quarter-alpha tinted material on the spot texture. setup must also run
 * first, since it builds the 12-segment circle mesh that setFrame recolors, and it can add the
 * collider. A click fires myClickDelegate only when the press and the release both land on this
 * spot's hover collider and no drag cancelled it in between. Destruction frees the material and
 * mesh allocated here.
 */
using ni.utils.mesh;
using ni.@async;
using ni.events;
using ni.game.logic;
using ni.game.spots;
using ni.ui.dragdrop;
using ni.utils.material;
using ni.utils.str;
using UnityEngine;

namespace ni.game.based
{
    public class Spot : BaseObject
    {
        /// <summary>
        /// Public so callers can read it directly; setDDListeners fills its start, drag and stop
        /// delegates, and enableDD toggles it.
        /// </summary>
        public DragDropHelper DDHelper = new DragDropHelper();

        private Mesh myMesh;
        
        /// <summary>
        /// Sets both the length of uvPoints and the UV step, so a valid type index runs from 0 to
        /// TYPES_COUNT - 1.
        /// </summary>
        private const int TYPES_COUNT = 5;
        
        private Vector2[] uvPoints;
        
        private MeshCollider myCollider;

        public int myType;
        
        public VoidDelegate myClickDelegate;
        
		public SpotNode mySpotData;
		
        private static readonly Str str_Textures_temp_spots = Str.create("Textures/temp/spots");
        
		private Renderer myRenderer;
		private Material myMaterial;
		
        public Spot() : base()
        {
        }
        
        public void setDDListeners(VoidDelegate startDD, DragDropHelper.DragDelegate dragDD, VoidDelegate stopDD)
        {
            DDHelper.myStartDragDelegate = startDD;
            DDHelper.myDragDelegate = dragDD;
            DDHelper.myStopDragDelegate = stopDD;
        }
        
        public void enableDD(bool enableDragDrop)
        {
            DDHelper.Enabled = enableDragDrop;
        }
        
        protected override void onCreated()
        {
            // Spreads the types evenly over the texture width. With 5 types the step is 0.2, so
            // the sample points are u = 0.02, 0.22, 0.42, 0.62 and 0.82.
            var uvStep = (float)(1.0 / TYPES_COUNT);
            
            uvPoints = new Vector2[TYPES_COUNT];
            
            for(var i = 0; i<uvPoints.Length; i++)
            {
                var u = uvStep * i;
                
                // v = 0.5 samples the middle row of the texture; only u changes between types.
                uvPoints[i] = new Vector2(u+0.02f, 0.5f);
            }
            
			var res = Core.resourceManager.getResource<Texture>(str_Textures_temp_spots);
			
			myRenderer = addComponent<MeshRenderer>();
			
			myMaterial = MaterialUtils.allocMaterialComplexTint("spot");
			
			myMaterial.mainTexture = res.resObject;
			myMaterial.color = new UnityEngine.Color(1, 1, 1, 0.25f);
			
			myRenderer.material = myMaterial;
			
            // Set last, after the material is in place on the renderer.
            useAlphaWithCollider = true;
        }
        
        public void setAlpha(float alpha)
        {
            // Only the alpha channel changes; the RGB tint already on the material is kept.
            Renderer rend = GetComponent<MeshRenderer>();
            var col = rend.material.color;
            col.a = alpha;
            rend.material.color = col;
        }
        
        public void setup(float radius, bool createAndRegisterCollider=true)
        {
            // The mesh must exist before setType or setFrame, which read its vertex count.
            myMesh = MeshUtils.createCircleMesh(12, radius);
            
            var meshFilter = addComponent<MeshFilter>();
            
            meshFilter.mesh = myMesh;
            
            if(createAndRegisterCollider)
            {
                addCollider();
            }
        }
        
        
        
        public void addCollider()
        {
            // An existing collider is reused, so calling addCollider again after removeCollider
            // does not add a second MeshCollider; removeCollider only clears the hover
            // registration and updates and leaves the component in place.
            if (myCollider == null)
            {
                myCollider = addComponent<MeshCollider>();
            }
            
            registerForUpdates();
            registerHoverCollider(myCollider);
        }
        
        public void setHue(float hue)
        {
			// Switches this renderer's material to the HSLA shader; only the hue component of the
			// adjustment comes from the argument.
			myRenderer.material.shader = MaterialUtils.shaderHSLA;
			
            myRenderer.material.SetVector("_HSLAAdjust", new Vector4(hue, 0.5f, 1, 1));
        }
        
        public void removeCollider()
        {
            clearHoverCollider();
            unRegisterForUpdates();
        }
        
        public int getType()
        {
            return myType;
        }
        
        public void setType(int index)
        {
            myType = index;
            setFrame(index);
        }
        
        public void setFrame(int index)
        {
            // Every vertex gets the same UV, so the whole circle shows the one texture point for
            // that type. Example: index 2 gives every vertex (0.42, 0.5).
            int vertex_num = myMesh.vertices.Length;
            var uv = new Vector2[vertex_num];
            for (int i = 0; i < vertex_num; i++)
            {
                // No range check: an index outside 0 to TYPES_COUNT - 1 throws
                // IndexOutOfRangeException.
                uv[i] = uvPoints[index];
            }
            myMesh.uv = uv;
        }
        
        protected override void onStopDrag()
        {
            DDHelper.stopDrag();
            }
        
        protected override void onDrag( Vector3 delta, Vector3 mouse )
        {
			// When the helper reports a drag, the pending press is dropped, so releasing after a
			// drag fires no click.
			if(DDHelper.drag(transform.position, delta, mouse))
			{
				myWasDown = false;
			}
        }
        
		/// <summary>
		/// True between a left press on this spot's own collider and the next release or drag.
		/// </summary>
		private bool myWasDown;
		
        protected override void onMouseDown(bool isRButton = false)
        {
			if(isRButton)
			{
				return;
			}
			
            // The press is ignored if another collider is on top at the pointer.
            if( Core.windowManager.getTopCollision().collider != getHoverCollider() )
            {
                return;
            }
            
            myWasDown = true;
        }
        
        protected override void onMouseUp( bool isRButton = false )
        {
			if(isRButton)
			{
				return;
			}
			
			// The flag is copied and cleared before the collider check, so a release that lands
			// elsewhere still resets it.
			var wasDown = myWasDown;
			
			myWasDown = false;
			
            if( Core.windowManager.getTopCollision().collider != getHoverCollider() )
            {
                return;
            }
            
            if(wasDown && myClickDelegate != null)
            {
                myClickDelegate();
            }
        }
        
        protected override void onDestroyEvent()
        {
			// Frees the material from onCreated and the mesh from setup.
			MaterialUtils.freeMaterialComplexTint(myMaterial);
            MeshUtils.freeMesh( myMesh );
        }
    }
}
