using ni.utils.str;

namespace ni.ai.b3 {
	/// <summary>
	/// Finds a behaviour tree by its name; null when there is none.
	/// </summary>
	public interface ILookupTable {
		Node get(Str key);
	}
}
