namespace ni.utils.calc
{
	/// <summary>
	/// Called whenever a value that a condition watches changes, met or not.
	/// </summary>
	public delegate void CalcConditionListener(ICalcCondition condition);
}
