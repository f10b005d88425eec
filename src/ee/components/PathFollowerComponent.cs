/*
 * Holds an entity's path-following state: a flag, a list of checkpoint positions with a current
 * checkpoint index, a finish spot and an at-place callback.
 */
using System.Collections.Generic;
using ni.async;
using ni.game.spots;
using UnityEngine;

namespace ni.ee.components
{

public class PathFollowerComponent : EntityComponent
{
    public static int index = ComponentType.getFor(typeof(PathFollowerComponent)).getIndex();

    public bool isFollowing = false;
    public int myCurrentCheckpoint = 0;
    public List<Vector3> myCheckpoints = new List<Vector3>();
    public SpotNode myFinishSpot = null;
    public BoolDelegate myAtPlace = null;

    ////////////////////////////////////////
    // METHODS
    ////////////////////////////////////////
    public override void _sys_reset()
    {
        // Restores the initial values; the checkpoint list is cleared in place rather than
        // replaced.
        myAtPlace = null;
        myFinishSpot = null;

        isFollowing = false;
        myCurrentCheckpoint = 0;
        myCheckpoints.Clear();
    }
}

}
