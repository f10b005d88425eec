/*
 * Wraps one instance of a prefab resource in a display object. The resource path, a deferred flag
 * and a local offset are serialized. setFromResource loads the resource, instantiates it as a
 * child and places it at the stored offset. Objects that aren't deferred instantiate during
 * unSerialize; deferred ones wait for createPrefab.
 */
using ni.utils.debug;
using ni.editors;
using ni.exceptions;
using ni.resources;
using ni.serialization;
using ni.utils.str;
using UnityEngine;

namespace ni.game.based {

    public class PrefabObject : DisplayObject {

        public PrefabActivator PrefabActivator;
        
        public Str myResPath = Str.create("Prefabs/smoke");

        /// <summary>
        /// The current instance; setFromResource destroys any previous one first, so at most one
        /// exists.
        /// </summary>
        private GameObject myPrefabInstance;

        /// <summary>
        /// When true, unSerialize stores the path but creates no instance.
        /// </summary>
        public bool myIsDeffered = false;
        /// <summary>
        /// Local offset of the instance; zero is the default and isn't written.
        /// </summary>
        public float myObjectX = 0;
        public float myObjectY = 0;

        protected PrefabObject() {

        }

        protected override void onCreated()
        {
            
        }

        public override void serialize(JsonSerializer serializer)
        {
            serializer.add("class", GetType().ToString());
            serializer.add("resPath", myResPath);

            serializer.add("deffered", myIsDeffered);

            // When an instance exists, its current local position replaces the stored offset, so
            // moves made on the instance are saved.
            if (myPrefabInstance != null)
            {
                myObjectX = myPrefabInstance.transform.localPosition.x;
                myObjectY = myPrefabInstance.transform.localPosition.y;
            }

            // Zero offsets are omitted; unSerialize reads a missing value as 0.
            if (myObjectX != 0) {
                serializer.add("objX", myObjectX);
            }

            if (myObjectY != 0) {
                serializer.add("objY", myObjectY);
            }

            serializeTransformData(serializer);
            serializeFeatures(serializer);
        }

        public override void unSerialize(JsonSerializer serializer)
        {
            myResPath = serializer.getStr("resPath");

            myIsDeffered = serializer.getBool("deffered", false);

            myObjectX = serializer.getFloat("objX", 0);
            myObjectY = serializer.getFloat("objY", 0);

            // The instance is placed before the transform data and features are read.
            if (!myIsDeffered)
            {
                setFromResource(myResPath);
            }

            unSerializeTransformData(serializer);
            unSerializeFeatures(serializer);

            gameObject.name = serializer.getString("name", string.Empty);
            // The default object name is replaced with "PrefabObject".
            if(gameObject.name == "BaseObject") {
                gameObject.name = "PrefabObject";
            }
        }

        [Button]
        public void createPrefab() {
            setFromResource(myResPath);
        }

        public GameObject getPrefabInstance()
        {
            return myPrefabInstance;
        }

        public void destroyPrefabInstance()
        {
            destroy(myPrefabInstance);
            myPrefabInstance = null;
        }

        /// <summary>
        /// Requires a current instance.
        /// </summary>
        public TPrefabInstance getPrefabInstance<TPrefabInstance>() {
            return myPrefabInstance.GetComponent<TPrefabInstance>();
        }

        public void setFromResource(Str resPath) {
            if (myPrefabInstance != null) {
                destroy(myPrefabInstance);
                myPrefabInstance = null;
            }

            myResPath = resPath;
            Resource<GameObject> resource = Core.resourceManager.getResource<GameObject>(
                resPath);

            if(resource == null) {
                Debug.LogError("Cannot find resource: " + resPath);
                // A missing resource is logged and raised as IllegalStateException; by then the
                // previous instance has already been destroyed.
                throw new IllegalStateException("Cannot find resource: " + resPath);
            }

            GameObject prefab = resource.resObject;
            Guard.NullLocalVariable(prefab, "go");

            myPrefabInstance = Instantiate(prefab);

            this.addChild(myPrefabInstance);
            
            // The offset's z is always 0, and the scale is reset to one regardless of the prefab's
            // own values.
            myPrefabInstance.transform.localPosition = new Vector3(myObjectX, myObjectY, 0);
            myPrefabInstance.transform.localScale = Vector3.one;
        }
    }
}
