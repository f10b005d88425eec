/*
 * Holds an entity's game object descriptor and, for each feature, a list of callbacks that undo
 * that feature's bindings. addUnbinder registers callbacks, unbind runs and discards them for one
 * feature, and unbindAll does the same for every feature.
 */
using System.Collections.Generic;
using ni.async;
using ni.game.logic;
using ni.game.logic.features;


namespace ni.ee.components
{

public class GameObjectDescriptorComponent : EntityComponent
{
    public static int index = ComponentType.getFor(typeof(GameObjectDescriptorComponent)).getIndex();

    public GameObjectDescriptor myGameObjectDescriptor;

    private Dictionary<FeatureBase, List<VoidDelegate>> myUnbindMap =
        new Dictionary<FeatureBase, List<VoidDelegate>>();

    ////////////////////////////////////////
    //public methods
    ////////////////////////////////////////
    public void unbindAll()
    {
        // Loops over a snapshot of the keys, so callbacks that add new features during the loop do
        // not break enumeration of the dictionary.
        List<FeatureBase> list = new List<FeatureBase>(myUnbindMap.Keys);
        foreach (FeatureBase obj in list)
        {
            unbind(obj);
        }
    }

    public void unbind(FeatureBase obj)
    {
        List<VoidDelegate> list;
        myUnbindMap.TryGetValue(obj, out list);
        if (list != null)
        {
            for (int i = 0; i < list.Count; i++)
            {
                list[i]();
            }
            // The key stays in the map with an empty list, so a second unbind for it runs nothing.
            myUnbindMap[obj].Clear();
        }
    }

    public void addUnbinder(FeatureBase obj, VoidDelegate unbinder)
    {
        List<VoidDelegate> list;
        myUnbindMap.TryGetValue(obj, out list);
        if (list == null)
        {
            list = new List<VoidDelegate>();
            myUnbindMap.Add(obj, list);
        }
        list.Add(unbinder);
    }

    public override void _sys_reset()
    {
        myGameObjectDescriptor = null;
        // Drops the callbacks without running them.
        myUnbindMap.Clear();
    }
}

}
