namespace ni.ai.b3 {
	/// <summary>
	/// What a node's doJob gives: still running (resume it on the next tick), or done with success
	/// or failure.
	/// </summary>
	public enum NodeResult {
		Running,
		Success,
		Failure
	}
}
