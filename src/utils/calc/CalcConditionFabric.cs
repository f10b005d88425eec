using ni.exceptions;
using ni.game.logic;

namespace ni.utils.calc
{
	/// <summary>
	/// Makes the condition that a trigger's "op" names:
	/// ">=", ">", "&lt;=", "&lt;", "==", "!=" compare a variable with a number
	/// ({"op": ">=", "var": "wood", "value": 10}).
	/// </summary>
	public static class CalcConditionFabric
	{
		public static ICalcCondition create(LogicManager logicManager, string op)
		{
			switch (op)
			{
				case ">=":
				case ">":
				case "<=":
				case "<":
				case "==":
				case "!=":
					return new CompareCondition(logicManager, op);
			}
			throw new IllegalArgumentException("Unknown condition op: " + op);
		}
	}
}
