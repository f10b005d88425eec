using ni.utils;
using ni.utils.str;
using ni.utils.xml;

// ReSharper disable once CheckNamespace
namespace ni.editors {
    /// <summary>
    /// Marked serializable so Unity can store it in serialized fields.
    /// </summary>
    [System.Serializable]
    public class PrefabActivator {
    }
}
