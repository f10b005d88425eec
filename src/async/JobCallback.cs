namespace ni.@async
{
	/// <summary>
	/// A step of a job chain: takes the previous step's result and gives the next one's input.
	/// </summary>
	public delegate object JobCallback(object value, JobBlackboard blackboard);
}
