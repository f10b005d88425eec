/*
 * Gives an entity a name and a game object type, and keeps a static index from each name to its
 * entities so lookups by name work across the game. setName moves the entity from its old name's
 * list to the new one. removeEntity needs the name passed in to drop the entity from the index.
 */
using System.Collections.Generic;
using ni.algo.collection;
using ni.utils.str;
using UnityEngine;


namespace ni.ee.components
{

public class NameComponent : EntityComponent
{
    public static int index = ComponentType.getFor(typeof(NameComponent)).getIndex();

    private static readonly Str strNewObject = Str.create("newObject");

    private static HashMap<Str, List<Entity>> myNamedEntities = new HashMap<Str, List<Entity>>();

    private Str myName = Str.Empty;

    private bool myMarkedAsDestroyed = false;

    private Str myGameObjectType = strNewObject;

    ////////////////////////////////////////
    //public methods
    ////////////////////////////////////////
    public override void _sys_reset()
    {
        // Resets the fields only; the entity stays in the name index unless removeEntity is called
        // first with its current name.
        myName = Str.Empty;
        myMarkedAsDestroyed = false;
        myGameObjectType = strNewObject;
    }

    public Str Name
    {
        get { return myName; }
    }

    public bool MarkedAsDestroyed
    {
        get { return myMarkedAsDestroyed; }
        set { myMarkedAsDestroyed = value; }
    }

    public Str GameObjectType
    {
        get { return myGameObjectType; }
        set { myGameObjectType = value; }
    }

    private static List<Entity> getEntityList(Str name)
    {
        if (name == null)
        {
            Debug.LogError("BUG");
        }
        // A name not seen before gets an empty list stored, so findEntity on an unknown name still
        // adds a key.
        List<Entity> list = myNamedEntities[name];
        if (list == null)
        {
            list = new List<Entity>();
            myNamedEntities[name] = list;
        }
        return list;
    }

    public void setName(Entity entity, Str name)
    {
        // Setting the same name again does nothing, so an entity is not listed twice under one
        // name.
        if (name != myName)
        {
            if (!Str.isNullOrEmpty(myName))
            {
                List<Entity> list = getEntityList(myName);
                list.Remove(entity);
            }
            myName = name;
            List<Entity> list2 = getEntityList(myName);
            list2.Add(entity);
        }
    }

    public static List<Entity> findEntities(Str name)
    {
        return getEntityList(name);
    }

    public static Entity findEntity(Str name)
    {
        List<Entity> list = getEntityList(name);
        if (list.Count == 0)
        {
            return null;
        }
        // When several entities share a name, the one named first is returned.
        return list[0];
    }

    public static void removeEntity(Str name, Entity entity)
    {
        List<Entity> list = getEntityList(name);
        list.Remove(entity);
    }
}

}
