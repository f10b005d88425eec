/*
 * Supplies the level object for the game and a static units manager. Editor preparation ignores
 * the requested size and builds the level structure from a null input, and the manager's
 * initialize method has an empty body.
 */
using ni.game.based;
using ni.game.achievements;
using UnityEngine;
using ni.game.based.camera;
using ni.manuscript;
using ni.games.dracula.device;
using ni.utils.str;
using ni.edd;
using ni.game.logic.triggers;
using ni.game.logic;
using ni.ee;
using ni.utils.math;
using ni.utils;
using ni.animation.mesh;
using ni.game.logic.ui;
using ni.game.logic.features;
using ni.game.logic.actions;
using ni.algo.collection;
using ni.edd.storage;
using ni.ee.components;
using ni.serialization;
using ni.ui;
using ni.game.based.tiledmap;
using ni.plugin.serialization;
using ni.@async;
using ni.game.logic.time;
using UnityEngine.Rendering;
using ni.game.based.ui;
using ni.assets;
using ni.game.spots;
using ni.compatible;
using ni.tween;
using ni.tween.ease;
using ni.net.social;
using ni.platformservices;
using ni.defold.platformservices;
using ni.problems.feedback;

namespace dracula
{
    ////////////////////////////////////////////////
    public class DraculaLevelObject : LevelObject
    {
        public DraculaLevelObject() : base()
        {
        }
        
        ////////////////////////////////////////////////
        public override void prepareForEditor(int xSize, int ySize)
        {
            // The requested xSize and ySize are not passed on, so every editor level is prepared
            // the same way whatever size was asked for.
            prepareStructure(null);
        }
    }
    
    ////////////////////////////////////////////////
    public static class DraculaUnitsManager
    {
        public static void initialize()
        {
        }
    }
}
