namespace ni.llc {
	/// <summary>
	/// The world a blackboard's tree runs in, handed to the blackboard when it is made.
	/// </summary>
	public interface IEnvironment {
	}
}
