/*
 * Holds a named point of interest stored inside an object: a position, an id, data and an owner.
 * Shared keys such as pivot, blocker, selectors and spawn points are used to look dots up.
 */
using UnityEngine;
using ni.utils.str;

namespace ni.game.spots {

    /// <summary>
    /// Интересная точка (пишется внутри объекта).
    /// </summary>
    public class Dot {
        public Vector3 myPosition = Vector3.zero;
        /// <summary>
        /// An id of -1 and empty data and owner are the defaults until set.
        /// </summary>
        public int myId = -1;
		public static readonly Str strPivot = Str.create("pivot");
        public static readonly Str strBlocker = Str.create("blocker");
        public static readonly Str strBigSelector = Str.create("bigSelector");
        public static readonly Str strSmallSelector = Str.create("smallSelector");
        public static readonly Str strSpawnItem = Str.create("spawn.item");
        public static readonly Str strSpawnCharacter = Str.create("spawn.character");
        public Str myData = Str.Empty;
		public Str myOwner = Str.Empty;
	}
}
