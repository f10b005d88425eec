/*
 * Tags entities with labels and keeps a static index from each label to the entities that carry
 * it, so entities can be found by label from anywhere. addLabel updates both the component's own
 * list and the shared index; removeEntity uses the component's list to find which index entries to
 * clean.
 */
using System.Collections.Generic;
using ni.algo.collection;
using ni.utils.str;


namespace ni.ee.components
{

public class LabelComponent : EntityComponent
{
    public static int index = ComponentType.getFor(typeof(LabelComponent)).getIndex();

    static private HashMap<Str, List<Entity>> myLabeledEntities = new HashMap<Str, List<Entity>>();

    public List<Str> myLabels = new List<Str>();

    ////////////////////////////////////////
    //public methods
    ////////////////////////////////////////
    public override void _sys_reset()
    {
        // Only this component's list is cleared; call removeEntity before reset to take the entity
        // out of the shared index.
        myLabels.Clear();
    }

    public static List<Entity> getEntityList(Str label)
    {
        // An unknown label gets an empty list stored on its first lookup, so even a plain query
        // adds a key to the index.
        List<Entity> list = myLabeledEntities[label];
        if (list == null)
        {
            list = new List<Entity>();
            myLabeledEntities[label] = list;
        }
        return list;
    }

    public void addLabel(Entity entity, Str label)
    {
        if (!Str.isNullOrEmpty(label) &&
            !myLabels.Contains(label))
        {
            List<Entity> list = getEntityList(label);
            list.Add(entity);
            myLabels.Add(label);
        }
    }

    public static Entity findEntity(Str label)
    {
        List<Entity> list = getEntityList(label);
        if (list.Count == 0)
        {
            return null;
        }
        // Returns the earliest labeled entity that is still listed.
        return list[0];
    }

    public static void removeEntity(Entity entity)
    {
        LabelComponent component = entity.getComponent<LabelComponent>(index);
        List<Str> labels = component.myLabels;
        for (int i = 0; i < labels.Count; i++)
        {
            Str label = labels[i];
            List<Entity> list = getEntityList(label);
            list.Remove(entity);
        }
    }
}

}
