/*
 * Holds an entity's tweens keyed by name. Adding under a key already in use destroys the old
 * tween, and reset destroys every tween before clearing the map.
 */
using System.Collections.Generic;
using ni.tween;
using ni.utils.str;
using UnityEngine;

namespace ni.ee.components
{

public class TweenComponent : EntityComponent
{
    public static int index = ComponentType.getFor(typeof(TweenComponent)).getIndex();

    public Dictionary<Str, ITween> myTweens = new Dictionary<Str, ITween>();

    ////////////////////////////////////////
    //public methods
    ////////////////////////////////////////
    public override void _sys_reset()
    {
        // Each tween is destroyed, not just dropped, so none outlives the reset.
        foreach (KeyValuePair<Str, ITween> pair in myTweens)
        {
            pair.Value.destroy();
        }
        myTweens.Clear();
    }

    public void addTween(Str key, ITween tween)
    {
        if (myTweens.ContainsKey(key))
        {
            // A null tween stored under the key is replaced without logging or destroying
            // anything.
            ITween prevTween = myTweens[key];
            if (prevTween != null)
            {
                Debug.Log("TweenComponent already contains tween with key " + key.String);
                prevTween.destroy();
            }
            myTweens[key] = tween;
        }
        else
        {
            myTweens.Add(key, tween);
        }
    }

    public ITween getTween(Str key)
    {
        ITween tween;
        // Returns null for an unknown key.
        myTweens.TryGetValue(key, out tween);
        return tween;
    }
}

}
