/*
 * Declares MultilineApplier as a serializable class with no fields, constructor or behaviour of
 * its own.
 */
using ni.game.based;
using ni.game.based.text;
using ni.game.based.xml;
using ni.utils;
using ni.utils.xml;
using UnityEngine;
using ni.utils.str;
using ni.utils.xml.element;
using TbText = TMPro.TextMeshPro;

// ReSharper disable once CheckNamespace
namespace ni.editors {
    [System.Serializable]
    public class MultilineApplier {
    }
}
