/*
 * Holds an entity's 2D transform data (position, pivot, angle in radians and scale) and pushes it
 * into a Unity Transform. It also keeps a static registry of default scale and angle per object
 * name, saved to and loaded from JSON. Setters flag the angle or scale as changed, and
 * _system_setUpdateTransform writes them to the Transform only when flagged, while position is
 * written on every call. The registry getters fall back to scale 1 and angle 0, the same values
 * saveRegistry leaves out, so unlisted names and omitted keys read back the same way.
 */
using System.Collections.Generic;
using ni.io.file;
using ni.serialization;
using ni.utils.math;
using ni.utils.str;
using UnityEngine;


namespace ni.ee.components
{

public class TransformDataComponent : EntityComponent
{
    public static int index = ComponentType.getFor(typeof(TransformDataComponent)).getIndex();

    /// <summary>
    /// Registry maps keyed by object name; entries are added only through the set...ToRegistry
    /// methods.
    /// </summary>
    private static Dictionary<Str, float> SCALE_X_REGISTRY = new Dictionary<Str, float>();
    private static Dictionary<Str, float> SCALE_Y_REGISTRY = new Dictionary<Str, float>();
    private static Dictionary<Str, int> ANGLE_REGISTRY = new Dictionary<Str, int>();

    /// <summary>
    /// Names in the order they were first set, with no duplicates; saveRegistry walks this list, so
    /// a name reaches the file only if some registry value was set for it.
    /// </summary>
    private static List<Str> NAMES = new List<Str>();
    private static readonly Str strConfigTransformDataRegistry = Str.create("Config/transformDataRegistry");

    ////////////////////////////////////////
    // VARIABLES
    ////////////////////////////////////////
    private float myAngle = 0;
    /// <summary>
    /// Change flags tell _system_setUpdateTransform whether rotation or scale must be rewritten.
    /// </summary>
    private bool myAngleChanged = false;
    private float myScaleX = 1;
    private float myScaleY = 1;
    private bool myScaleChanged = false;
    public float x = 0;
    public float y = 0;
    public float z = 0;

    /// <summary>
    /// Subtracted from x and y only when building the rounded position sent to the Transform.
    /// </summary>
    public Vector3 pivot = Vector3.zero;

    ////////////////////////////////////////
    // METHODS
    ////////////////////////////////////////
    public void setPosition(Vector3 position)
    {
        x = position.x;
        y = position.y;
        z = position.z;
    }

    public override void _sys_reset()
    {
        myAngle = 0;
        // The flags are set rather than cleared, so the reset angle and scale reach the Transform
        // on the next update.
        myAngleChanged = true;
        myScaleX = 1;
        myScaleY = 1;
        myScaleChanged = true;
        x = 0;
        y = 0;
        z = 0;
        pivot = Vector3.zero;
    }

    public void setAngle(float angle)
    {
        // The angle is in radians; it is converted with Rad2Deg when applied to the Transform.
        myAngle = angle;
        myAngleChanged = true;
    }

    public float getAngle()
    {
        return myAngle;
    }

    public void setScale(float scaleX, float scaleY)
    {
        myScaleX = scaleX;
        myScaleY = scaleY;
        myScaleChanged = true;
    }

    public void setScaleX(float scaleX)
    {
        myScaleX = scaleX;
        myScaleChanged = true;
    }

    public void setScaleY(float scaleY)
    {
        myScaleY = scaleY;
        myScaleChanged = true;
    }

    public float getScaleX()
    {
        return myScaleX;
    }

    public float getScaleY()
    {
        return myScaleY;
    }

    public bool isChanged()
    {
        // Reports only the scale flag; angle changes are not reflected here.
        return myScaleChanged;
    }

    ////////////////////////////////////////
    //Methods
    ////////////////////////////////////////
    public Vector3 scaleAsVector3()
    {
        return new Vector3(myScaleX, myScaleY, 1);
    }

    public void _system_clearFlags()
    {
        myAngleChanged = false;
        myScaleChanged = false;
    }

    public Vector3 positionAsVector3()
    {
        return new Vector3(x, y, z);
    }

    public Vector2 positionAsVector2()
    {
        return new Vector2(x, y);
    }

    public Vector3 positionAsRoundedVector3()
    {
        // Subtracts the pivot and rounds x and y to two digits through NIMathUtils; z is passed
        // through unchanged.
        return new Vector3(
            NIMathUtils.roundXdigits(x - pivot.x, 2),
            NIMathUtils.roundXdigits(y - pivot.y, 2),
            z);
    }

    public void _system_setUpdateTransform(Transform transform)
    {
        // Position is written on every call; rotation and scale are written only when flagged, and
        // their flags are then cleared.
        transform.localPosition = positionAsRoundedVector3();
        if (myAngleChanged)
        {
            transform.rotation = Quaternion.Euler(0, 0, myAngle * Mathf.Rad2Deg);
            myAngleChanged = false;
        }
        if (myScaleChanged)
        {
            transform.localScale = scaleAsVector3();
            myScaleChanged = false;
        }
    }

    public static float normalizeAngle(float angleInDegrees)
    {
        // Example: 725.5 gives (int)725 / 360 = 2 full turns, so 725.5 - 720 = 5.5. Negative input
        // is mirrored: -30 gives 360 - 30 = 330.
        if (angleInDegrees >= 360)
        {
            angleInDegrees -= ((int) angleInDegrees / 360) * 360;
        }
        else if (angleInDegrees < 0)
        {
            angleInDegrees = 360 - normalizeAngle(-angleInDegrees);
        }
        return angleInDegrees;
    }

    ////////////////////////////////////////
    //registry
    ////////////////////////////////////////
    public static void loadRegistry()
    {
        // Clearing first makes loading replace earlier entries, names included.
        SCALE_X_REGISTRY.Clear();
        SCALE_Y_REGISTRY.Clear();
        ANGLE_REGISTRY.Clear();
        NAMES.Clear();

        JsonSerializer jsonSerializer = JsonSerializer.createFromTextFile(strConfigTransformDataRegistry, true);
        JsonSerializer.Array array = jsonSerializer.getArray("objectsGlobalTransformData");
        for (int i = 0; i < array.size(); i++)
        {
            Str name = array.getItem(i).getStr("name");
            // Missing fields fall back to scale 1 and angle 0, matching what saveRegistry leaves
            // out.
            float scaleX = array.getItem(i).getFloat("scaleX", 1);
            float scaleY = array.getItem(i).getFloat("scaleY", 1);
            int angle = array.getItem(i).getInt("angle", 0);
            // Entries without a name are read but ignored.
            if (Str.isNullOrEmpty(name) == false)
            {
                setScaleXToRegistry(name, scaleX);
                setScaleYToRegistry(name, scaleY);
                setAngleToRegistry(name, angle);
            }
        }
    }

    public static void saveRegistry()
    {
        JsonSerializer jsonSerializer = new JsonSerializer();
        JsonSerializer.Array array = jsonSerializer.addArray("objectsGlobalTransformData", null);

        foreach (Str name in NAMES)
        {
            float scaleX = getScaleXFromRegistry(name);
            float scaleY = getScaleYFromRegistry(name);
            int angle = getAngleFromRegistry(name);
            // Names whose values are all defaults are skipped, and each default field is left out;
            // e.g. scaleX 2, scaleY 1 and angle 0 save only the name and scaleX.
            if (scaleX != 1 || scaleY != 1 || angle != 0)
            {
                JsonSerializer item = array.addItem();
                item.add("name", name);
                if (scaleX != 1)
                {
                    item.add("scaleX", scaleX);
                }
                if (scaleY != 1)
                {
                    item.add("scaleY", scaleY);
                }
                if (angle != 0)
                {
                    item.add("angle", angle);
                }
            }
        }

        string path = "Assets/Resources/Common/Config/transformDataRegistry.txt";
        TextFile textFile = new TextFile(path);
        textFile.write(jsonSerializer.serialize());
    }

    public static void setScaleXToRegistry(Str name, float scaleX)
    {
        // Adds the value or overwrites it, then records the name for saving.
        if (SCALE_X_REGISTRY.ContainsKey(name))
        {
            SCALE_X_REGISTRY[name] = scaleX;
        }
        else
        {
            SCALE_X_REGISTRY.Add(name, scaleX);
        }
        setNameToList(name);
    }

    public static float getScaleXFromRegistry(Str name)
    {
        float scale;
        if (SCALE_X_REGISTRY.TryGetValue(name, out scale))
        {
            return scale;
        }
        return 1;
    }

    public static void setScaleYToRegistry(Str name, float scaleY)
    {
        if (SCALE_Y_REGISTRY.ContainsKey(name))
        {
            SCALE_Y_REGISTRY[name] = scaleY;
        }
        else
        {
            SCALE_Y_REGISTRY.Add(name, scaleY);
        }
        setNameToList(name);
    }

    public static float getScaleYFromRegistry(Str name)
    {
        float scale;
        if (SCALE_Y_REGISTRY.TryGetValue(name, out scale))
        {
            return scale;
        }
        return 1;
    }

    public static void setAngleToRegistry(Str name, int angle)
    {
        if (ANGLE_REGISTRY.ContainsKey(name))
        {
            ANGLE_REGISTRY[name] = angle;
        }
        else
        {
            ANGLE_REGISTRY.Add(name, angle);
        }
        setNameToList(name);
    }

    public static int getAngleFromRegistry(Str name)
    {
        int angle;
        if (ANGLE_REGISTRY.TryGetValue(name, out angle))
        {
            return angle;
        }
        return 0;
    }

    public static void setNameToList(Str name)
    {
        // The Contains check keeps NAMES free of duplicates.
        if (!NAMES.Contains(name))
        {
            NAMES.Add(name);
        }
    }
}

}
