/*
 * Builds an animated sprite rig from JSON. Each entry of "images", nested to any depth through
 * each entry's own "images", becomes a SplineFrame child object carrying one textured quad and a
 * list of key points. Every update advances a clock, turns it into a fraction of the loop length
 * and lets each frame interpolate its position, scale, angle and alpha between the two key points
 * around that fraction. Colour is driven through the "_HSLAAdjust" shader vector on each frame's
 * material. recalculateBounds merges all frame quads into one mesh, which also backs the collider.
 */
using System;

using UnityEngine;

using ni.algo.collection;
using ni.game.based;
using ni.serialization;
using ni.utils;
using ni.utils.mesh;
using ni.utils.str;
using ni.resources;
using ni.utils.material;

namespace ni.animation.mesh
{
    public class SplineAnimator : MeshAnimator
    {
        /// <summary>
        /// One keyframe of a frame's motion; time is compared against the loop fraction passed in
        /// by SplineAnimator.update, which lies in [0,1) for positive times, and angle is in
        /// degrees about local z.
        /// </summary>
        public class KeyPoint
        {
            public float time;
            public float x;
            public float y;
            public float angle;
            public float alpha;
            public float scaleX;
            public float scaleY;
            public Transform myTransform;
        }

        /// <summary>
        /// One quad of the rig, created as a child object by processFrames; it owns its mesh and
        /// key point array, and its update writes only the transform and material values that
        /// change between the active key points.
        /// </summary>
        public class SplineFrame : BaseObject
        {
            public MeshRenderer myRenderer;
            /// <summary>
            /// Taken from MeshUtils.getMesh in createFrame and handed back through
            /// MeshUtils.freeMesh when the object is destroyed.
            /// </summary>
            private Mesh myMesh;
            private Frame myFrame;
            private KeyPoint[] myKeyPoints;

            public Frame getFrame()
            {
                return myFrame;
            }

            protected override void onDestroyEvent()
            {
                MeshUtils.freeMesh(myMesh);
            }

            /// <summary>
            /// Reads keyframes from "points" and builds one quad; at least one point is required,
            /// since the first point sets the starting position, scale and angle.
            /// </summary>
            public void createFrame(JsonSerializer frameData, Material material, SplineAnimator splineAnimator)
            {
                // Key values are copied as read; alpha and both scales fall back to 1 when
                // missing, while t, x, y and r are read without a fallback value.
                JsonSerializer.Array keyPointsArray = frameData.getArray("points");
                myKeyPoints = new KeyPoint[keyPointsArray.size()];

                for (int keyPointIndex = 0; keyPointIndex < keyPointsArray.size(); keyPointIndex++)
                {
                    JsonSerializer keyPointSerializer = keyPointsArray.getItem(keyPointIndex);

                    KeyPoint keyPoint = new KeyPoint();

                    keyPoint.time = keyPointSerializer.getFloat("t");
                    keyPoint.x = keyPointSerializer.getFloat("x");
                    keyPoint.y = keyPointSerializer.getFloat("y");
                    keyPoint.angle = keyPointSerializer.getFloat("r");
                    keyPoint.alpha = keyPointSerializer.getFloat("a", 1f);
                    keyPoint.scaleX = keyPointSerializer.getFloat("sX", 1f);
                    keyPoint.scaleY = keyPointSerializer.getFloat("sY", 1f);
                    keyPoint.myTransform = transform;

                    myKeyPoints[keyPointIndex] = keyPoint;
                }

                float localX = myKeyPoints[0].x;
                float localY = myKeyPoints[0].y;

                // One quad per frame: four vertices and six indices forming two triangles.
                int frameCount = 1;

                int vertexTriangleCount = frameCount * 6;
                int verticeCount = frameCount * 4;

                Vector3[] vertices = new Vector3[verticeCount];
                Vector3[] normals = new Vector3[verticeCount];
                Vector2[] uvs = new Vector2[verticeCount];
                int[] triangles = new int[vertexTriangleCount];

                // With the corner order from prepareFrameData (bottom-left, top-left, top-right,
                // bottom-right), triangles 0-1-2 and 0-2-3 cover the whole rectangle.
                triangles[0] = 0; // first triangle
                triangles[1] = 1;
                triangles[2] = 2;

                triangles[3] = 0; // second triangle
                triangles[4] = 2;
                triangles[5] = 3;

                myMesh = MeshUtils.getMesh();
                myMesh.name = "SplineFrame: " + splineAnimator.getName().String;
                // The pooled mesh is cleared and given zero-filled arrays of the right sizes;
                // vertices go in before triangles because Unity rejects indices past the current
                // vertex count.
                myMesh.Clear();
                myMesh.vertices = vertices;
                myMesh.triangles = triangles;
                myMesh.normals = normals;
                myMesh.uv = uvs;

                MeshFilter filter = addComponent<MeshFilter>();
                filter.mesh = myMesh;

                myRenderer = addComponent<MeshRenderer>();
                myRenderer.sharedMaterial = material;

                myFrame = new Frame();

                // Pivot, size, atlas UV origin and UV extent come from px/py, w/h, u/v and cu/cv
                // of the image entry.
                myFrame.myPivot = new Vector2(frameData.getFloat("px"), frameData.getFloat("py"));
                myFrame.mySize = new Vector2(frameData.getFloat("w"), frameData.getFloat("h"));
                myFrame.myUV = new Vector2(frameData.getFloat("u"), frameData.getFloat("v"));
                myFrame.myUVSize = new Vector2(frameData.getFloat("cu"), frameData.getFloat("cv"));

                // prepareFrameData fills the frame's vertex and uv arrays, which then replace the
                // zero placeholders on the mesh.
                prepareFrameData(myFrame);

                myMesh.vertices = myFrame.vertices;
                myMesh.uv = myFrame.uv;

                float frameOrder = frameData.getFloat("order");

                // Each unit of "order" lowers z by 0.0001 from the animator's world z; for
                // example, animator z 5 with order 3 gives 4.9997, so higher orders get smaller z.
                float z = splineAnimator.transform.position.z - frameOrder * 0.0001f;

                transform.localPosition = new Vector3(localX, localY, 0);
                transform.SetZ(z);
                // The first point also sets the starting scale and angle, which update leaves
                // alone while they hold constant.
                transform.localScale = new Vector3(myKeyPoints[0].scaleX, myKeyPoints[0].scaleY, 1f);
                transform.localEulerAngles = new Vector3(0f, 0f, myKeyPoints[0].angle);
            }

            /// <summary>
            /// Lays out the quad with the pivot at the local origin: with pivot (10,20) and size
            /// (40,30), the corners are (-10,-20), (-10,10), (30,10) and (30,-20). UVs follow the
            /// same corner order, spanning myUV to myUV + myUVSize.
            /// </summary>
            private void prepareFrameData(Frame frame)
            {
                float left = -frame.myPivot.x;
                float bottom = -frame.myPivot.y;

                float width = frame.mySize.x;
                float height = frame.mySize.y;

                frame.vertices[0] = new Vector3(left, bottom, 0f);
                frame.vertices[1] = new Vector3(left, bottom + height, 0f);
                frame.vertices[2] = new Vector3(left + width, bottom + height, 0f);
                frame.vertices[3] = new Vector3(left + width, bottom, 0f);

                frame.uv[0] = new Vector2(frame.myUV.x, frame.myUV.y);
                frame.uv[1] = new Vector2(frame.myUV.x, frame.myUV.y + frame.myUVSize.y);
                frame.uv[2] = new Vector2(frame.myUV.x + frame.myUVSize.x, frame.myUV.y + frame.myUVSize.y);
                frame.uv[3] = new Vector2(frame.myUV.x + frame.myUVSize.x, frame.myUV.y);
            }

            public Mesh getMesh()
            {
                return myMesh;
            }

            /// <summary>
            /// Refreshes the local-space bounds of this quad's mesh;
            /// SplineAnimator.recalculateBounds calls it on every frame before merging.
            /// </summary>
            public Bounds recalculateBounds()
            {
                myMesh.RecalculateBounds();

                return myMesh.bounds;
            }

            /// <summary>
            /// The search picks the first key from index 1 whose time is later than splineTime and
            /// interpolates from the key before it. For example, keys at 0, 0.5 and 1 with
            /// splineTime 0.3 select keys 0 and 1 and a lerpFactor of 0.3 / 0.5 = 0.6. When no
            /// later key exists, the last pair is used; its factor exceeds 1, but Mathf.Lerp clamps
            /// it, so the last key's values hold.
            /// </summary>
            public void update(float splineTime, Vector4 currentHSLA)
            {
                int keyPointIndex = myKeyPoints.Length - 1;
                for (int keyIndex = 1; keyIndex < myKeyPoints.Length; keyIndex++)
                {
                    if (myKeyPoints[keyIndex].time > splineTime)
                    {
                        keyPointIndex = keyIndex;
                        break;
                    }
                }

                KeyPoint firstKeyPoint = myKeyPoints[keyPointIndex - 1];
                KeyPoint secondKeyPoint = myKeyPoints[keyPointIndex];

                float lerpTime = splineTime - firstKeyPoint.time;
                float lerpFactor = lerpTime / (secondKeyPoint.time - firstKeyPoint.time);

                //position

                bool isXChanged = false;
                float lerpedX = firstKeyPoint.x;
                if (firstKeyPoint.x != secondKeyPoint.x)
                {
                    lerpedX = Mathf.Lerp(firstKeyPoint.x, secondKeyPoint.x, lerpFactor);
                    isXChanged = true;
                }

                bool isYChanged = false;
                float lerpedY = firstKeyPoint.y;
                if (firstKeyPoint.y != secondKeyPoint.y)
                {
                    lerpedY = Mathf.Lerp(firstKeyPoint.y, secondKeyPoint.y, lerpFactor);
                    isYChanged = true;
                }

                // Each property is written only when its two keys differ (alpha also while it holds
                // below one), so values set elsewhere are left alone while a property holds constant.
                if (isXChanged || isYChanged)
                {
                    transform.localPosition = new Vector3(lerpedX, lerpedY, transform.localPosition.z);
                }

                //alpha

                // Alpha is also written while it holds below one, since setHSLA gives every piece
                // the animator-wide alpha alone.
                if (firstKeyPoint.alpha != secondKeyPoint.alpha || firstKeyPoint.alpha != 1f)
                {
                    // The key alpha is scaled by the animator-wide alpha from setHSLA; for
                    // example, key alpha 0.5 with HSLA alpha 0.8 writes 0.4, while the hue,
                    // saturation and lightness already on the material are kept.
                    float lerpedAlpha = Mathf.Lerp(firstKeyPoint.alpha, secondKeyPoint.alpha, lerpFactor);

                    // Renderer.material returns a per-renderer instance, so this write affects
                    // only this quad even though all quads started from the animator's shared
                    // material.
                    Material material = myRenderer.material;

                    Vector4 hslaAdjust = material.GetVector("_HSLAAdjust");
                    hslaAdjust.w = lerpedAlpha * currentHSLA.w;
                    material.SetVector("_HSLAAdjust", hslaAdjust);
                }

                //scale

                bool isXScaleChanged = false;
                float lerpedScaleX = firstKeyPoint.scaleX;
                if (firstKeyPoint.scaleX != secondKeyPoint.scaleX)
                {
                    lerpedScaleX = Mathf.Lerp(firstKeyPoint.scaleX, secondKeyPoint.scaleX, lerpFactor);
                    isXScaleChanged = true;
                }

                bool isYScaleChanged = false;
                float lerpedScaleY = firstKeyPoint.scaleY;
                if (firstKeyPoint.scaleY != secondKeyPoint.scaleY)
                {
                    lerpedScaleY = Mathf.Lerp(firstKeyPoint.scaleY, secondKeyPoint.scaleY, lerpFactor);
                    isYScaleChanged = true;
                }

                if (isXScaleChanged || isYScaleChanged)
                {
                    transform.localScale = new Vector3(lerpedScaleX, lerpedScaleY, transform.localScale.z);
                }

                //angle in local x,y plain

                if (firstKeyPoint.angle != secondKeyPoint.angle)
                {
                    // Mathf.Lerp interpolates the raw degree values with no wrap-around, so keys
                    // at 350 and 10 turn back through 180 rather than across 0.
                    float lerpedPhi = Mathf.Lerp(firstKeyPoint.angle, secondKeyPoint.angle, lerpFactor);
                    Vector3 euler = transform.localEulerAngles;
                    transform.localEulerAngles = new Vector3(euler.x, euler.y, lerpedPhi);
                }
            }
        }

        /// <summary>
        /// The only sequence name this animator reports, from both getSequences and
        /// getCurrentSequenceName.
        /// </summary>
        private static readonly Str str_play0 = Str.create("play0");
        private static readonly Str str_splineAnimator = Str.create("splineAnimator");

        /// <summary>
        /// Loop length read from "t"; it is in the same unit as the deltas passed to update.
        /// </summary>
        private float myTotalTime;
        /// <summary>
        /// Running clock that update only ever increases; the loop position is derived from it with
        /// a modulo rather than by wrapping the clock itself.
        /// </summary>
        private float myCurrentTime;
        /// <summary>
        /// One material per animator, assigned to every quad as sharedMaterial; later reads of
        /// Renderer.material give each quad its own copy.
        /// </summary>
        private Material material = MaterialUtils.allocMaterialHSLA("splineAnimator");
        /// <summary>
        /// All frames of the rig, nested ones included, in the order processFrames finishes them;
        /// entries are added by assigning at index size().
        /// </summary>
        private AutoArray<SplineFrame> myFrames = new AutoArray<SplineFrame>(8);
        /// <summary>
        /// Combined mesh of all quads, rebuilt by recalculateBounds, used by the collider and freed
        /// in destroy.
        /// </summary>
        private Mesh myMesh = MeshUtils.getMesh();

        // serialize

        private static AutoArray<Str> mySequences;

        /// <summary>
        /// mySequences is static, so one list is shared by every SplineAnimator; the first
        /// constructed instance fills it with "play0".
        /// </summary>
        public SplineAnimator()
        {
            if (mySequences == null)
            {
                mySequences = new AutoArray<Str>(8);
                mySequences[0] = str_play0;
            }
        }

        /// <summary>
        /// Toggles each quad's renderer; the holder object itself is left as it is.
        /// </summary>
        public override void setEnabled(bool isEnabled)
        {
            for (int frameIndex = 0; frameIndex < myFrames.size(); frameIndex++)
            {
                myFrames[frameIndex].myRenderer.enabled = isEnabled;
            }
        }

        public override Str getAnimatorType()
        {
            return str_splineAnimator;
        }

        public override void unSerialize(JsonSerializer serializer)
        {
            this._unSerialize(serializer);
        }

        /// <summary>
        /// Reads "name", "t", "atlas" and "images". A missing atlas is only logged, which leaves
        /// the material without a main texture, and the frames are still built.
        /// </summary>
        protected override void _unSerialize(JsonSerializer serializer, Str specificSequence = null)
        {
            setName(serializer.getStr("name"));

            myMesh.name = myName.String;

            myTotalTime = serializer.getFloat("t");

            // A fresh holder object becomes the animator's base object, and processFrames creates
            // every quad under it.
            setBaseObject(BaseObject.createObject<BaseObjectHolder>());

            Str atlasName = serializer.getStr("atlas");
            Resource<Texture> textureResource = Core.resourceManager.getResource<Texture>(atlasName);
            if (textureResource == null)
            {
                Debug.LogError("Cannot find atlas: " + atlasName + " for object: " + myName);
            }
            else
            {
                material.mainTexture = textureResource.resObject;
            }
            
            getBaseObject().gameObject.name = "SA: " + myName;

            processFrames(getBaseObject(), serializer);

            // myRenderer points at the first entry of myFrames, which after processFrames is the
            // first frame to finish and may be a nested one.
            myRenderer = myFrames[0].GetOrCreate<MeshRenderer>();
        }

        /// <summary>
        /// Rebuilds the combined mesh first so the collider matches the current pose. The
        /// MeshFilter and MeshCollider are added to the holder only on the first call. Clearing
        /// sharedMesh before reassigning it makes the collider take up the rebuilt geometry of the
        /// same mesh object.
        /// </summary>
        public override Collider getCollider()
        {
            recalculateBounds();
            
            MeshCollider collider = getBaseObject().GetComponent<MeshCollider>();
            
            if (collider == null)
            {
                MeshFilter filter = getBaseObject().addComponent<MeshFilter>();
                filter.mesh = myMesh;

                collider = getBaseObject().addComponent<MeshCollider>();
            }

            collider.sharedMesh = null;
            collider.sharedMesh = myMesh;

            return collider;
        }

        /// <summary>
        /// Walks the image tree depth first: each entry becomes a SplineFrame under parent, and its
        /// own "images" array is processed with that frame as parent. The recursion runs before the
        /// append, so children enter myFrames before their parent; image A holding B gives the
        /// order B, A. A missing "images" array ends the branch.
        /// </summary>
        private void processFrames(BaseObject parent, JsonSerializer serializer)
        {
            JsonSerializer.Array imagesArray = serializer.getArray("images");
            if (imagesArray == null)
            {
                return;
            }

            for (int imageIndex = 0; imageIndex < imagesArray.size(); imageIndex++)
            {
                JsonSerializer frameData = imagesArray.getItem(imageIndex);

                SplineFrame frame = BaseObject.createObject<SplineFrame>();
                parent.addChild(frame);
				
                frame.createFrame(frameData, material, this);
				processFrames(frame, frameData);

                myFrames[myFrames.size()] = frame;
            }
        }

        public override Bounds recalculateBounds()
        {
            // The animator is moved to the origin for the merge so that each quad's
            // localToWorldMatrix places it relative to the animator; the old position is restored
            // afterwards.
            Vector3 prevPosition = transform.position;
            transform.position = Vector3.zero;

            CombineInstance[] combineInstances = new CombineInstance[myFrames.size()];
            Bounds bounds = new Bounds(Vector3.zero, Vector3.zero);

            for (int frameIndex = 0; frameIndex < myFrames.size(); frameIndex++)
            {
                bounds.Encapsulate(myFrames[frameIndex].recalculateBounds());

                combineInstances[frameIndex].mesh = myFrames[frameIndex].getMesh();
                combineInstances[frameIndex].transform = myFrames[frameIndex].transform.localToWorldMatrix;
            }

            myMesh.Clear();
            // CombineMeshes bakes each quad's current transform into the vertices, so myMesh is a
            // snapshot that must be rebuilt after the quads move.
            myMesh.CombineMeshes(combineInstances);
            myMesh.RecalculateBounds();

            transform.position = prevPosition;
            myBounds = myMesh.bounds;

            return myBounds;
        }

        public override AutoArray<Str> getSequences()
        {
            return mySequences;
        }

        public override Str getCurrentSequenceName()
        {
            return str_play0;
        }

        public override Material getMaterial()
        {
            return material;
        }

        public override void setMaterial(Material material)
        {
        }

        /// <summary>
        /// Reads the vector from the first frame's material instance only, including any alpha that
        /// frame's update wrote there.
        /// </summary>
        public override Vector4 getHSLA()
        {
            return myFrames[0].myRenderer.material.GetVector("_HSLAAdjust");
        }

        /// <summary>
        /// Acts only when the mode changes or forcedMode is set; the HSLA vector is captured from
        /// the first frame before the shader swap and written back to every quad afterwards.
        /// </summary>
        public override void setUseHSLAMultiple(bool useHSLAMultiple, bool forcedMode = false)
        {
            if (useHSLAMultiple != myUseHSLAMultiple || forcedMode)
            {
                myUseHSLAMultiple = useHSLAMultiple;

                Vector4 hsla = getHSLA();

                for (int frameIndex = 0; frameIndex < myFrames.size(); frameIndex++)
                {
                    if (myUseHSLAMultiple)
                    {
                        myFrames[frameIndex].myRenderer.material.shader = MaterialUtils.shaderHSLAMultiple;
                    }
                    else
                    {
                        myFrames[frameIndex].myRenderer.material.shader = MaterialUtils.shaderHSLA;
                    }
                }

                setHSLA(hsla);
            }
        }

        /// <summary>
        /// Alpha defaults to 1, so keyframe alpha passes through unscaled until setHSLA is called.
        /// </summary>
        private Vector4 myCurrentHSLA = new Vector4(0, 0, 0, 1);

        /// <summary>
        /// Stores the vector for SplineFrame.update and writes it whole to every quad, replacing
        /// any keyframe alpha until the next update writes alpha again.
        /// </summary>
        public override void setHSLA(Vector4 hsla)
        {
            myCurrentHSLA = hsla;

            for (int frameIndex = 0; frameIndex < myFrames.size(); frameIndex++)
            {
                myFrames[frameIndex].myRenderer.material.SetVector("_HSLAAdjust", hsla);
            }
        }

        /// <summary>
        /// myGameplayTime selects the gameplay delta or the plain delta. Each frame receives the
        /// loop fraction: with myTotalTime 2 and myCurrentTime 5, 5 % 2 = 1 and 1 / 2 = 0.5.
        /// </summary>
        public override void update(float deltaTime, float gameplayDeltaTime)
        {
            if (myGameplayTime)
            {
                myCurrentTime += gameplayDeltaTime;
            }
            else
            {
                myCurrentTime += deltaTime;
            }

            for (int frameIndex = 0; frameIndex < myFrames.size(); frameIndex++)
            {
                myFrames[frameIndex].update(myCurrentTime % myTotalTime / myTotalTime, myCurrentHSLA);
            }
        }

        public override void destroy()
        {
            base.destroy();

            // The combined mesh is returned to MeshUtils after the base teardown; each quad's own
            // mesh is returned by its onDestroyEvent.
            MeshUtils.freeMesh(myMesh);
        }
    }
}
