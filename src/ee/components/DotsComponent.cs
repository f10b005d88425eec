/*
 * Stores reference points (dots) on entities and also keeps a global dot set that is shared across
 * the game and saved to a file. Each component keeps its own list of dots. Static state holds the
 * global dots, the known dot types and the last dot id handed out. loadDotsConfig fills that state
 * from JSON and saveDotsConfig writes it back; createUniqueDotId saves right after each increment.
 * The position helpers turn a dot's local offset into a world point by scaling it, mirroring it
 * when the mesh animator is flipped, and rotating it around the entity's position. Looking up a
 * named dot for an entity goes through its SerializerComponent, not through myDots.
 */
using System.Collections.Generic;
using ni.algo.collection;
using ni.game.spots;
using ni.io.file;
using ni.serialization;
using ni.utils.str;
using UnityEngine;


namespace ni.ee.components
{

public class DotsComponent : EntityComponent
{
    /// <summary>
    /// Slot number passed to Entity.getComponent to fetch this component type; copyDot uses it to
    /// reach the DotsComponent of both entities.
    /// </summary>
    public static int index = ComponentType.getFor(typeof(DotsComponent)).getIndex();

    /// <summary>
    /// Dots for this entity, searched in insertion order by id or by data; the first match wins.
    /// </summary>
    public AutoArray<Dot> myDots = new AutoArray<Dot>(8);
    /// <summary>
    /// Shared by all instances; filled by loadDotsConfig and written by saveDotsConfig. Its entries
    /// are Dot objects created in loadDotsConfig or addGlobalDot, never the entity's own Dot
    /// objects.
    /// </summary>
    public static AutoArray<Dot> myGlobalDots = new AutoArray<Dot>(8);
    /// <summary>
    /// Highest dot id handed out so far; it loads as 0 when the config lacks it, so the first id
    /// after that is 1.
    /// </summary>
    public static int lastDotId = 0;

    /// <summary>
    /// Dot type names read from the config; getDotTypes returns this same list, so a caller that
    /// edits it changes what saveDotsConfig writes.
    /// </summary>
    private static List<Str> DOT_TYPES = new List<Str>();

    private static readonly Str strConfigDotsConfig = Str.create("Config/dotsConfig");

    ////////////////////////////////////////
    //public methods
    ////////////////////////////////////////
    public Dot getFirstDotByData(Str data)
    {
        // Returns the first dot whose data equals the given value, or null if no dot matches.
        for (int i = 0; i < myDots.size(); i++)
        {
            if (myDots[i].myData == data)
            {
                return myDots[i];
            }
        }

        return null;
    }

    public void addDot(Dot dot)
    {
        myDots.add(dot);
    }

    public Dot getDotById(int id)
    {
        // Returns the first dot with this id, or null; if ids repeat, the earliest added dot wins.
        for (int i = 0; i < myDots.size(); i++)
        {
            if (myDots[i].myId == id)
            {
                return myDots[i];
            }
        }

        return null;
    }

    public static int createUniqueDotId()
    {
        // Increments the shared counter and rewrites the whole config file before returning, so
        // the new id is saved before anyone uses it; e.g. lastDotId 41 becomes 42 and 42 is
        // returned.
        lastDotId++;
        saveDotsConfig();
        return lastDotId;
    }

    public static List<Str> getDotTypes()
    {
        return DOT_TYPES;
    }

    public static void loadDotsConfig()
    {
        // Clearing first makes a reload replace the previous types and global dots instead of
        // appending to them.
        DOT_TYPES.Clear();
        myGlobalDots.clear();
        JsonSerializer jsonSerializer = JsonSerializer.createFromTextFile(strConfigDotsConfig, true);
        lastDotId = jsonSerializer.getInt("lastDotId", 0);
        JsonSerializer.Array dotTypesArray = jsonSerializer.getArray("dotTypes");
        for (int i = 0; i < dotTypesArray.size(); i++)
        {
            Str dotTypeStr = dotTypesArray.getItem(i).getStr("type");
            DOT_TYPES.Add(dotTypeStr);
        }

        JsonSerializer.Array globalDotsArray = jsonSerializer.getArray("globalDots");
        for (int i = 0; i < globalDotsArray.size(); i++)
        {
            Dot dot = new Dot();
            // Missing fields fall back to id 0 and to coordinate 0.
            dot.myId = globalDotsArray.getItem(i).getInt("id", 0);
            dot.myData = globalDotsArray.getItem(i).getStr("data");
            dot.myOwner = globalDotsArray.getItem(i).getStr("owner");
            dot.myPosition = new Vector3(
                globalDotsArray.getItem(i).getFloat("x", 0f),
                globalDotsArray.getItem(i).getFloat("y", 0f),
                globalDotsArray.getItem(i).getFloat("z", 0f));
            myGlobalDots.add(dot);
        }
    }

    public static void saveDotsConfig()
    {
        JsonSerializer jsonSerializer = new JsonSerializer();
        // These keys must match the ones loadDotsConfig reads, or the file will not load back the
        // same.
        jsonSerializer.add("lastDotId", lastDotId);

        JsonSerializer.Array dotTypesArray = jsonSerializer.addArray("dotTypes", null);
        foreach (Str dotType in DOT_TYPES)
        {
            JsonSerializer dotItem = dotTypesArray.addItem();
            dotItem.add("type", dotType.String);
        }

        JsonSerializer.Array globalDotsArray = jsonSerializer.addArray("globalDots", null);
        for (int i = 0; i < myGlobalDots.size(); i++)
        {
            JsonSerializer dotItem = globalDotsArray.addItem();
            dotItem.add("id", myGlobalDots[i].myId);
            dotItem.add("data", myGlobalDots[i].myData.String);
            dotItem.add("owner", myGlobalDots[i].myOwner.String);
            dotItem.add("x", myGlobalDots[i].myPosition.x);
            dotItem.add("y", myGlobalDots[i].myPosition.y);
            dotItem.add("z", myGlobalDots[i].myPosition.z);
        }

        string path = "Assets/Resources/Common/Config/dotsConfig.txt";
        TextFile textFile = new TextFile(path);
        textFile.write(jsonSerializer.serialize());
    }

    public static bool isGlobalMovedDot(Dot dot)
    {
        // A global dot counts as moved when its stored position differs from the given dot with
        // the same id. Unity's Vector3 inequality is approximate, so very small differences do not
        // count. Returns false when there is no global entry.
        Dot globalDot = getGlobalDotById(dot.myId);

        return (globalDot != null &&
                dot.myPosition != globalDot.myPosition);
    }

    public static bool isGlobalDot(Dot dot)
    {
        return (getGlobalDotById(dot.myId) != null);
    }

    public static Dot getGlobalDotById(int id)
    {
        for (int i = 0; i < myGlobalDots.size(); i++)
        {
            if (myGlobalDots[i].myId == id)
            {
                return myGlobalDots[i];
            }
        }

        return null;
    }

    public static Dot getGlobalDot(Str owner, Str data)
    {
        // Owner and data must both match; the first matching entry is returned.
        for (int i = 0; i < myGlobalDots.size(); i++)
        {
            if (myGlobalDots[i].myOwner == owner &&
                myGlobalDots[i].myData == data)
            {
                return myGlobalDots[i];
            }
        }

        return null;
    }

    public static void addGlobalDot(Dot dot)
    {
        // Stores a new Dot with copied fields instead of the passed one, so later moves of the
        // entity's dot leave the global position unchanged and isGlobalMovedDot can detect them.
        Dot newDot = new Dot();
        newDot.myId = dot.myId;
        newDot.myData = dot.myData;
        newDot.myOwner = dot.myOwner;
        newDot.myPosition = dot.myPosition;
        myGlobalDots.add(newDot);
    }

    public static void removeGlobalDot(Dot dot)
    {
        // An entry is removed if it has the same id (checked only when the given id is zero or
        // more) or, failing that, the same owner and data pair.
        for (int i = 0; i < myGlobalDots.size(); i++)
        {
            if (dot.myId >= 0 && dot.myId == myGlobalDots[i].myId)
            {
                myGlobalDots.removeByIndex(i);
            }
            else if (dot.myOwner == myGlobalDots[i].myOwner &&
                     dot.myData == myGlobalDots[i].myData)
            {
                myGlobalDots.removeByIndex(i);
            }
        }
    }

    public static void copyDot(Entity fromEntity, Entity toEntity, Str dotName)
    {
        // A null or empty name makes the call do nothing.
        if (Str.isNullOrEmpty(dotName) == false)
        {
            DotsComponent fromDotsComponent = fromEntity.getComponent<DotsComponent>(index);
            DotsComponent toDotsComponent = toEntity.getComponent<DotsComponent>(index);
            AutoArray<Dot> toDots = toDotsComponent.myDots;
            // First drops the target's existing dots with this name, walking from the end so each
            // removal does not disturb entries still to be checked.
            for (int i = toDots.size() - 1; i >= 0; i--)
            {
                if (toDots[i].myData == dotName)
                {
                    toDots.removeByIndex(i);
                }
            }

            AutoArray<Dot> fromDots = fromDotsComponent.myDots;
            for (int i = 0; i < fromDots.size(); i++)
            {
                Dot dot = fromDots[i];
                if (dot.myData == dotName)
                {
                    // Adds the same Dot objects the source holds, so both entities then share them
                    // and a change made through one is seen by the other.
                    toDots.add(dot);
                }
            }
        }
    }

    public static Dot getDotForEntity(Entity baseEntity, Str dotName)
    {
        if (Str.isNullOrEmpty(dotName) == false)
        {
            // Named dots come from the entity's serializer; without a SerializerComponent or
            // serializer the result is null.
            SerializerComponent serializerComponent = baseEntity.getComponent<SerializerComponent>(SerializerComponent.index);
            if (serializerComponent != null &&
                serializerComponent.mySerializer != null)
            {
                return serializerComponent.mySerializer.getFirstDotByName(dotName);
            }
        }

        return null;
    }

    public static Vector3 getDotAbsolutePositionForEntity(Entity baseEntity, Str dotName)
    {
        if (baseEntity == null)
        {
            Debug.LogError("Getting dot for null Entity");
        }
        
        // When no dot is found, the entity's own transform position is returned instead.
        Dot dot = getDotForEntity(baseEntity, dotName);

        TransformDataComponent tdc = baseEntity.getComponent<TransformDataComponent>(TransformDataComponent.index);

        if (tdc == null)
        {
            Debug.LogError("tdc of entity is null, Type:" + baseEntity.getComponent<NameComponent>(NameComponent.index).GameObjectType);
        }

        if (dot != null)
        {
            return getDotAbsolutePositionForEntity(baseEntity, dot, tdc);
        }
        return tdc.positionAsVector3();
    }

    public static Vector3 getDotAbsolutePositionForEntity(Entity baseEntity,
        Dot dot,
        TransformDataComponent tdc = null,
        bool ignoreFlip = false)
    {
        if (baseEntity == null)
        {
            Debug.LogError("Getting dot for null Entity");
        }

        if (tdc == null)
        {
            tdc = baseEntity.getComponent<TransformDataComponent>(TransformDataComponent.index);
        }

        if (tdc == null)
        {
            Debug.LogError("tdc of entity is null, Type:" + baseEntity.getComponent<NameComponent>(NameComponent.index).GameObjectType);
        }

        if (dot != null)
        {
            // A flipped axis on the mesh animator negates that axis's scale unless ignoreFlip is
            // set; without an animator the scales are used as they are.
            MeshAnimatorComponent meshAnimatorComponent = baseEntity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
            float scaleX = tdc.getScaleX();
            float scaleY = tdc.getScaleY();
            if (meshAnimatorComponent != null)
            {
                if (meshAnimatorComponent.meshAnimator.isFlippedX()
                    && !ignoreFlip)
                {
                    scaleX = -scaleX;
                }
                if (meshAnimatorComponent.meshAnimator.isFlippedY()
                    && !ignoreFlip)
                {
                    scaleY = -scaleY;
                }
            }


            // Scaled offset from the entity position; z is not scaled and is moved 0.001 toward
            // negative z.
            Vector3 pointByRadius = new Vector3(tdc.x + scaleX * dot.myPosition.x,
                tdc.y + scaleY * dot.myPosition.y,
                tdc.z + dot.myPosition.z - 0.001f);

            // Rotates the scaled point around the entity position by getAngle() radians: x' = cx +
            // dx*cos - dy*sin and y' = cy + dx*sin + dy*cos. Example: position (10,5,0), scale 2,
            // dot (1,0,0) and angle pi/2 give pointByRadius (12,5,-0.001) and the result
            // (10,7,-0.001).
            float x = (tdc.x + (pointByRadius.x - tdc.x) * Mathf.Cos(tdc.getAngle()) + (tdc.y - pointByRadius.y) * Mathf.Sin(tdc.getAngle()));
            float y = (tdc.y + (pointByRadius.x - tdc.x) * Mathf.Sin(tdc.getAngle()) + (pointByRadius.y - tdc.y) * Mathf.Cos(tdc.getAngle()));
            return new Vector3(x, y, pointByRadius.z);
        }
        return tdc.positionAsVector3();
    }

    public static Dot getBaseCenterDotForEntity(Entity entity)
    {
        // Prefers the small selector dot and falls back to the big one; returns null if the entity
        // has neither.
        Dot dot = getDotForEntity(entity, Dot.strSmallSelector);
        if (dot == null)
        {
            dot = getDotForEntity(entity, Dot.strBigSelector);
        }
        return dot;
    }
}

}
