/*
 * Shows what an orthographic camera sees as a texture on a flat quad, so content on one layer can
 * be rendered off screen and then drawn inside the scene. _onCreated rebuilds everything: it
 * releases the previous mesh, material and render texture, builds a quad from the half-sizes,
 * creates the camera once, and points that camera at a new render texture that the quad's material
 * displays. onApplyModifications and unSerialize both call _onCreated, so any change to the size
 * or layer fields takes effect only after one of them runs. The camera persists across rebuilds,
 * and the destroy handler registered with it frees whatever resources are current at destruction.
 */
using STD;
using UnityEngine;
using ni.utils.array;
using ni.utils.mesh;
using ni.utils.sprite;
using ni.core;
using ni.time;
using ni.debug;
using ni.game.based;
using ni.game.based.text;
using ni.serialization;
using ni.game.gameresources;
using ni.render;
using ni.input;
using ni.utils.material;
using ni.ee.components;
using ni.ec.render;
using ni.algo.data;
using ni.game.based.editors;
using ni.utils.str;
using ni.game.gamesim.server;

using ni.game.events;
using ni.game.gamesim.server.game.server.t0.game.server.logic;
using ai.based.features.editor;
using ni.editors;
using ni.game.based.ui;
using ni.camera;
using ni.ec2;
using ni.ec2.components;
using ar = ai.reporting;
namespace ni.game.based {
    [ExecuteInEditMode]
    public class OffscreenCameraTexture : DisplayObject {
        /// <summary>
        /// Name of the only layer the camera renders; it is applied only when the camera is first
        /// created.
        /// </summary>
        public string layerName="Offscreen";
        /// <summary>
        /// Half-width of the quad in local units; the full quad spans from -mySizeX to +mySizeX.
        /// </summary>
        public float mySizeX = 12.8f;
        public float mySizeY = 5.4f;
        /// <summary>
        /// Texture pixels per local unit; with the defaults the render texture is 12.8*100 by
        /// 5.4*100, that is 1280x540.
        /// </summary>
        public float myTextureSizeX = 100;
        public float myTextureSizeY = 100;

        public ni.editors.OffscreenCameraDataHolder offscreenCameraApplier=null;
        
        protected OffscreenCameraTexture() {
        }

        protected override void onCreated() {
            MeshRenderer meshRender = GetComponent<MeshRenderer>();
            if (meshRender == null) {
                meshRender = addComponent<MeshRenderer>();
            }
            //---
            MeshFilter meshFilter = GetComponent<MeshFilter>();
            if (meshFilter == null) {
                meshFilter = addComponent<MeshFilter>();
            }
        }

        public Camera getCamera() {
            return myCamera;
        }
        
        private const float sizeX = 12.8f;
        private const float sizeY= 5.4f;
        private Camera myCamera;
        private Mesh myMesh;
        private Material myMaterial;
        private RenderTexture myTex;

        /// <summary>
        /// Frees the resources of the current build. The camera's target is cleared before the
        /// texture is destroyed, so the camera never keeps a destroyed target; each field is nulled
        /// so a second call does nothing.
        /// </summary>
        private void releaseResources() {
            if (myMesh != null) { MeshUtils.freeMesh(myMesh); myMesh = null; }
            if (myMaterial != null) { MaterialUtils.freeMaterialComplexTint(myMaterial); myMaterial = null; }
            if (myCamera != null) { myCamera.targetTexture = null; }
            if (myTex != null) { destroy(myTex, 0f); myTex = null; }
        }
        public void _onCreated() {
            MeshRenderer meshRender = GetComponent<MeshRenderer>();
            if (meshRender == null) {
                meshRender = addComponent<MeshRenderer>();
            }
            //---
            MeshFilter meshFilter = GetComponent<MeshFilter>();
            if (meshFilter == null) {
                meshFilter = addComponent<MeshFilter>();
            }
            //----------------------------------
            //-----------------------------
            releaseResources();
            Mesh mesh = MeshUtils.getMesh();
            myMesh = mesh;
            mesh.name = "OffscreenCameraTexture";
            mesh.vertices = new Vector3[] {
                new Vector3(-mySizeX, -mySizeY, 0.01f), new Vector3(mySizeX, -mySizeY, 0.01f), // 0 1
                new Vector3(mySizeX, mySizeY, 0.01f), new Vector3(-mySizeX, mySizeY, 0.01f) // 2 3
            };
            mesh.uv = new Vector2[] {
                new Vector2(0, 0), new Vector2(1, 0),
                new Vector2(1, 1), new Vector2(0, 1)
            };
            // Two triangles, 0-2-1 and 0-3-2, cover the quad. The UVs above map its bottom-left
            // corner to (0,0) and its top-right corner to (1,1), so the whole texture is stretched
            // once over it.
            mesh.triangles = new int[] {
                0, 2, 1,
                0, 3, 2
            };
            mesh.RecalculateNormals();
            meshFilter.mesh = mesh;
            //---
            if (myCamera == null) {

                Camera cam = gameObject.AddComponent<Camera>();
                cam.orthographic = true;
                // Clears every layer first so that the following includeLayer call leaves only
                // layerName visible to this camera.
                cam.cullingMask = 0;
                myCamera = cam;

                CameraUtils.includeLayer(myCamera, layerName);

                // Registered once, together with the camera, so destroying the object frees the
                // resources of whichever build is current at that time.
                addDestroyHandler(delegate() {
                    releaseResources();
                }, null);
            }
            // Orthographic size is a half-height, so it matches the quad's half-height. With the
            // defaults the texture's 1280/540 aspect equals 12.8/5.4, so the camera's view has the
            // quad's proportions.
            myCamera.orthographicSize = mySizeY;
            // Pixel sizes are truncated by the int cast; the depth buffer has 16 bits.
            RenderTexture tex = new RenderTexture((int)(mySizeX* myTextureSizeX), (int)(mySizeY * myTextureSizeY), 16);
            tex.name = "tex.OffscreenCameraTexture";
            myTex = tex;
            myCamera.targetTexture = tex;
            //-----
            //---
            meshRender.sharedMaterial = MaterialUtils.allocMaterialComplexTint("offscreen");
            myMaterial = meshRender.sharedMaterial;
            meshRender.sharedMaterial.mainTexture = tex;
        }

        protected override void onApplyModifications() {
            base.onApplyModifications();
            _onCreated();
        }
        //----------------------------------
        public override void serialize(JsonSerializer serializer) {
            //----------------------------------------------------
            serializer.add("class", this.GetType().ToString());
            serializer.add("layerName", layerName);
            serializer.add("mySizeX",mySizeX);
            serializer.add("mySizeY",mySizeY);
            serializer.add("myTextureSizeX",myTextureSizeX);
            serializer.add("myTextureSizeY",myTextureSizeY);
            serializeTransformData(serializer);
            serializeFeatures(serializer);
        }
        /// <summary>
        /// When a key is missing, the size fields keep their current values, while the layer and
        /// texture densities fall back to "Offscreen" and 100. The trailing _onCreated call
        /// rebuilds the quad, camera target and material from the restored values.
        /// </summary>
        public override void unSerialize(JsonSerializer serializer) {
            layerName = serializer.getString("layerName", "Offscreen");
            mySizeX = serializer.getFloat("mySizeX", mySizeX);
            mySizeY = serializer.getFloat("mySizeY", mySizeY);
            myTextureSizeX = serializer.getFloat("myTextureSizeX", 100);
            myTextureSizeY = serializer.getFloat("myTextureSizeY", 100);
            unSerializeTransformData(serializer);
            unSerializeFeatures(serializer);
            //----
            _onCreated();
        }
    }
}
