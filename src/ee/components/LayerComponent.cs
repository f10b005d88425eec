/*
 * Entity component storing one integer layer number for its entity, with a static index for its
 * type. _sys_reset sets the layer back to 0.
 */
using ni.algo.collection;
using ni.algo.map2d;
using ni.utils.ds;
using UnityEngine;
using EntityUtils = ni.ee.EntityUtils;

namespace ni.ee.components {
    /**
     * Component for owned layer.
     */
    public class LayerComponent : EntityComponent {
        public static int index = ComponentType.getFor(typeof(LayerComponent)).getIndex();

        //
        // Public.
        //

        public int myLayer;

        //
        // EntityComponent implementation.
        //

        public override void _sys_reset() {
            myLayer = 0;
        }
    }
}
