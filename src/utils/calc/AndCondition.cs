using System.Collections.Generic;
using ni.game.logic;
using ni.serialization;

namespace ni.utils.calc
{
	/// <summary>
	/// Holds when every condition of its "conditions" array holds; each item is a condition with
	/// its own "op". A change of any of them is reported as a change of this one.
	/// </summary>
	public class AndCondition : ICalcCondition
	{
		private LogicManager myLogicManager;
		private List<ICalcCondition> myConditions = new List<ICalcCondition>();

		public AndCondition(LogicManager logicManager)
		{
			myLogicManager = logicManager;
		}

		public void startListen(CalcConditionListener listener)
		{
			for (int i = 0; i < myConditions.Count; i++)
			{
				myConditions[i].startListen(condition => listener(this));
			}
		}

		public void stopListen()
		{
			for (int i = 0; i < myConditions.Count; i++)
			{
				myConditions[i].stopListen();
			}
		}

		public bool check()
		{
			for (int i = 0; i < myConditions.Count; i++)
			{
				if (!myConditions[i].check())
				{
					return false;
				}
			}
			return true;
		}

		public void serialize(JsonSerializer serializer)
		{
			serializer.add("op", "and");
			JsonSerializer.Array conditions = serializer.addArray("conditions");
			for (int i = 0; i < myConditions.Count; i++)
			{
				myConditions[i].serialize(conditions.addItem());
			}
		}

		public void unSerialize(JsonSerializer serializer)
		{
			myConditions.Clear();
			JsonSerializer.Array conditions = serializer.getArray("conditions");
			for (int i = 0; i < conditions.size(); i++)
			{
				JsonSerializer item = conditions.getItem(i);
				ICalcCondition condition = CalcConditionFabric.create(myLogicManager, item.getString("op"));
				condition.unSerialize(item);
				myConditions.Add(condition);
			}
		}
	}
}
