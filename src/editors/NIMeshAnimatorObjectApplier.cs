/*
 * Defines a serializable applier whose constructor takes a MeshAnimatorObject without storing it,
 * and whose apply method does nothing.
 */
using ni.game.based;
using ni.game.based.text;
using ni.utils.str;
using ni.utils.xml;
using UnityEngine;

// ReSharper disable once CheckNamespace
namespace ni.editors {
    [System.Serializable]
    public class NIMeshAnimatorObjectApplier {
        public NIMeshAnimatorObjectApplier(MeshAnimatorObject meshObject) {
        }

        public void apply() {
        }
    }
}
