using System.Collections.Generic;
using ni.algo.collection;
using ni.algo.graph;
using ni.ee;
using ni.ee.components;
using ni.game.logic;
using ni.game.spots;
using ni.serialization;
using ni.utils.str;
using UnityEngine;

namespace ni.game.based {
    /// <summary>
    /// Level whose objects are entities kept in ten layers. Each entity is loaded and saved by its
    /// own serializer, chosen by its "type". The spots among them make the spot graph that paths
    /// are searched on, and every "levelTask.&lt;name&gt;" trigger makes a level task.
    /// </summary>
    public class EELevelObject : LevelObject {

        /// <summary>
        /// One node per spot. A path search leaves its state on the nodes, so callers clear the
        /// states before each search.
        /// </summary>
        public class SpotGraph {
            private Dictionary<SpotNode, Node<SpotNode>> myNodes = new Dictionary<SpotNode, Node<SpotNode>>();

            public Node<SpotNode> addNode(SpotNode spot) {
                Node<SpotNode> node = new Node<SpotNode>(spot);
                myNodes.Add(spot, node);
                return node;
            }

            public Node<SpotNode> getNode(SpotNode spot) {
                Node<SpotNode> node;
                myNodes.TryGetValue(spot, out node);
                return node;
            }

            public void clearNodeStates() {
                foreach (Node<SpotNode> node in myNodes.Values) {
                    node.clearState();
                }
            }
        }

        private const int LAYERS_COUNT = 10;

        /// <summary>
        /// Layer 0 is the farthest from the camera; each layer takes this much z, shared out among
        /// its entities in list order, so a later entity is drawn in front of an earlier one.
        /// </summary>
        private const float LAYER_DEPTH = 6f;

        /// <summary>
        /// Two spots at most this far apart (in x and y) are linked both ways.
        /// </summary>
        private const float LINK_DISTANCE = 1.5f;

        private const string strLevelTask = "levelTask.";
        private static readonly Str str_BlockedSpot = Str.create("BlockedSpot");

        /// <summary>
        /// The index is the spot type. Spot types 3 and 4 are not listed: the editor colours the
        /// selection and the dots with them.
        /// </summary>
        private static readonly List<Str> mySpotTypeNames = new List<Str> { Str.create("spot0"), Str.create("spot1"), Str.create("spot2") };

        private List<Entity>[] myEntities = new List<Entity>[LAYERS_COUNT];
        private AutoArray<Entity> mySpots = new AutoArray<Entity>(32);
        private SpotGraph mySpotGraph = new SpotGraph();
        private List<Task> myTasks = new List<Task>();

        public EELevelObject() {
            for (int layer = 0; layer < LAYERS_COUNT; layer++) {
                myEntities[layer] = new List<Entity>();
            }
        }

        public static List<Str> getSpotTypeNames() {
            return mySpotTypeNames;
        }

        /// <summary>
        /// The live list of a layer, back to front.
        /// </summary>
        public List<Entity> getEntities(int layer) {
            return myEntities[layer];
        }

        /// <summary>
        /// Puts the entity at the front of the layer and its scene object on the grid layer.
        /// </summary>
        public void addEntity(int layer, Entity entity) {
            entity.getComponent<LayerComponent>(LayerComponent.index).myLayer = layer;
            myEntities[layer].Add(entity);
            getGridLayer().addChild(entity.getComponent<TransformComponent>(TransformComponent.index).myTransform.gameObject);
            if (entity.hasComponent(SpotComponent.index)) {
                mySpots.add(entity);
            }
        }

        /// <summary>
        /// Takes the entity off its layer only; the caller destroys it.
        /// </summary>
        public void removeEntity(Entity entity) {
            myEntities[getLayer(entity)].Remove(entity);
            mySpots.removeByValue(entity);
        }

        public void changeEntityLayer(int layer, Entity entity) {
            myEntities[getLayer(entity)].Remove(entity);
            myEntities[layer].Add(entity);
            entity.getComponent<LayerComponent>(LayerComponent.index).myLayer = layer;
        }

        public void moveEntityUpOnLayer(Entity entity) {
            moveEntityOnLayer(entity, 1);
        }

        public void moveEntityDownOnLayer(Entity entity) {
            moveEntityOnLayer(entity, -1);
        }

        /// <summary>
        /// Swaps the entity with its neighbour in the layer; at either end nothing moves.
        /// </summary>
        private void moveEntityOnLayer(Entity entity, int step) {
            List<Entity> entities = myEntities[getLayer(entity)];
            int index = entities.IndexOf(entity);
            int other = index + step;
            if (other >= 0 && other < entities.Count) {
                entities[index] = entities[other];
                entities[other] = entity;
            }
        }

        public void swapLayers(int layerA, int layerB) {
            List<Entity> entities = myEntities[layerA];
            myEntities[layerA] = myEntities[layerB];
            myEntities[layerB] = entities;
            setLayer(layerA);
            setLayer(layerB);
        }

        private void setLayer(int layer) {
            List<Entity> entities = myEntities[layer];
            for (int i = 0; i < entities.Count; i++) {
                entities[i].getComponent<LayerComponent>(LayerComponent.index).myLayer = layer;
            }
        }

        private static int getLayer(Entity entity) {
            return entity.getComponent<LayerComponent>(LayerComponent.index).myLayer;
        }

        public void updateZOrder() {
            for (int layer = 0; layer < LAYERS_COUNT; layer++) {
                updateZOrder(layer);
            }
        }

        /// <summary>
        /// With 3 entities on layer 1, they get z = -6, -8 and -10.
        /// </summary>
        public void updateZOrder(int layer) {
            List<Entity> entities = myEntities[layer];
            for (int i = 0; i < entities.Count; i++) {
                TransformDataComponent tdc = entities[i].getComponent<TransformDataComponent>(TransformDataComponent.index);
                tdc.z = -(layer + (float)i / entities.Count) * LAYER_DEPTH;
            }
        }

        public AutoArray<Entity> getSpots() {
            return mySpots;
        }

        /// <summary>
        /// The index in getSpots of the spot nearest to the position in x and y; -1 without spots.
        /// </summary>
        public int findNearestSpotIndex(Vector3 position) {
            int nearest = -1;
            float nearestDistance = float.MaxValue;
            for (int i = 0; i < mySpots.size(); i++) {
                TransformDataComponent tdc = mySpots[i].getComponent<TransformDataComponent>(TransformDataComponent.index);
                float dx = tdc.x - position.x;
                float dy = tdc.y - position.y;
                float distance = dx * dx + dy * dy;
                if (distance < nearestDistance) {
                    nearestDistance = distance;
                    nearest = i;
                }
            }
            return nearest;
        }

        public Spot findNearestSpot(Vector3 position) {
            int index = findNearestSpotIndex(position);
            if (index == -1) {
                return null;
            }
            return mySpots[index].getComponent<SpotComponent>(SpotComponent.index).mySpot;
        }

        public SpotGraph getSpotGraph() {
            return mySpotGraph;
        }

        /// <summary>
        /// Gives every spot a fresh SpotNode at its current position and links the nodes of spots
        /// within LINK_DISTANCE. Then each entity whose descriptor is a spot blocker blocks the
        /// spot nearest to its "blocker" dot (or to itself) and keeps that spot on its blackboard
        /// under "BlockedSpot", where UnblockSpotAction finds it.
        /// </summary>
        public void buildGraph() {
            mySpotGraph = new SpotGraph();
            List<Node<SpotNode>> nodes = new List<Node<SpotNode>>();
            for (int i = 0; i < mySpots.size(); i++) {
                SpotNode spotNode = new SpotNode(mySpots[i]);
                mySpots[i].getComponent<SpotComponent>(SpotComponent.index).mySpot.mySpotData = spotNode;
                nodes.Add(mySpotGraph.addNode(spotNode));
            }

            for (int i = 0; i < nodes.Count; i++) {
                Vector3 a = nodes[i].getValue().myPosition;
                for (int j = i + 1; j < nodes.Count; j++) {
                    Vector3 b = nodes[j].getValue().myPosition;
                    float dx = a.x - b.x;
                    float dy = a.y - b.y;
                    if (dx * dx + dy * dy <= LINK_DISTANCE * LINK_DISTANCE) {
                        nodes[i].addLink(nodes[j]);
                        nodes[j].addLink(nodes[i]);
                    }
                }
            }

            // The old nodes are gone, so the blocked set starts empty.
            SpotNode.clearBlockers();
            for (int layer = 0; layer < LAYERS_COUNT; layer++) {
                List<Entity> entities = myEntities[layer];
                for (int i = 0; i < entities.Count; i++) {
                    Entity entity = entities[i];
                    GameObjectDescriptorComponent god = entity.getComponent<GameObjectDescriptorComponent>(GameObjectDescriptorComponent.index);
                    if (god != null && god.myGameObjectDescriptor.isSpotBlocker()) {
                        Spot spot = findNearestSpot(DotsComponent.getDotAbsolutePositionForEntity(entity, Dot.strBlocker));
                        if (spot != null) {
                            spot.mySpotData.addBlocker(entity);
                            entity.getComponent<BlackboardComponent>(BlackboardComponent.index).myBlackboard[str_BlockedSpot] = spot;
                        }
                    }
                }
            }
        }

        public int getTasksCount() {
            return myTasks.Count;
        }

        public Task getTask(int index) {
            return myTasks[index];
        }

        /// <summary>
        /// Tasks follow their triggers from the start of the gameplay on.
        /// </summary>
        public void startTasksListening() {
            for (int i = 0; i < myTasks.Count; i++) {
                myTasks[i].startListening();
            }
        }

        /// <summary>
        /// Called for each entity as it is loaded. Outside the editor an object that is not decor
        /// is bound to its game object descriptor; decor is only drawn.
        /// </summary>
        protected virtual void onEntityLoaded(int layer, Entity entity) {
            if (Core.EDITOR_MODE) {
                return;
            }

            if (!entity.getComponent<SerializerComponent>(SerializerComponent.index).mySerializer.isDecor) {
                Core.gameObjectDescriptorManager.bindEntity(entity);
            }
        }

        public override void serialize(JsonSerializer serializer) {
            base.serialize(serializer);

            JsonSerializer.Array layers = serializer.addArray("layers");
            for (int layer = 0; layer < LAYERS_COUNT; layer++) {
                JsonSerializer.Array entities = layers.addItem().addArray("entities");
                List<Entity> layerEntities = myEntities[layer];
                for (int i = 0; i < layerEntities.Count; i++) {
                    layerEntities[i].getComponent<SerializerComponent>(SerializerComponent.index).mySerializer.serialize(entities.addItem());
                }
            }
        }

        /// <summary>
        /// The base builds the display layers and reads the triggers; then come the entities, layer
        /// by layer in file order, their z order, the spot graph and the tasks. onCreated runs
        /// once, at the end.
        /// </summary>
        protected override void _unSerializeImpl(JsonSerializer serializer, bool callOnCreate) {
            base._unSerializeImpl(serializer, false);

            JsonSerializer.Array layers = serializer.getArray("layers");
            if (layers != null) {
                for (int layer = 0; layer < layers.size(); layer++) {
                    JsonSerializer.Array entities = layers.getItem(layer).getArray("entities");
                    for (int i = 0; i < entities.size(); i++) {
                        Entity entity = loadEntity(entities.getItem(i));
                        addEntity(layer, entity);
                        onEntityLoaded(layer, entity);
                    }
                }
            }

            updateZOrder();
            buildGraph();

            Trigger[] triggers = getTriggers();
            for (int i = 0; i < triggers.Length; i++) {
                string action = triggers[i].getAction();
                if (action.StartsWith(strLevelTask)) {
                    Task task = createObject<Task>();
                    addChild(task);
                    task.init(action.Substring(strLevelTask.Length));
                    // init starts listening at once; the task waits for startTasksListening.
                    task.stopListening();
                    myTasks.Add(task);
                }
            }

            if (callOnCreate) {
                onCreated();
            }
        }

        /// <summary>
        /// "spot" entries load as spots of type "t"; any other type ("meshAnimator",
        /// "splineAnimator") loads as an animator. The entity joins the entity engine.
        /// </summary>
        private static Entity loadEntity(JsonSerializer json) {
            CommonSerializer serializer;
            if (json.getString("type", string.Empty) == "spot") {
                serializer = new SpotSerializer(json.getInt("t", 0));
            } else {
                serializer = new MeshAnimatorSerializer(json);
            }
            Entity entity = serializer.createEntity();
            serializer.unSerialize(json);
            return entity;
        }
    }
}
