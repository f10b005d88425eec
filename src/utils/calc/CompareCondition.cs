using ni.game.logic;
using ni.serialization;
using ni.utils.math;
using ni.utils.str;

namespace ni.utils.calc
{
	/// <summary>
	/// Compares the variable "var" of its logic manager with the number "value" by its op. The
	/// variable is looked up when listening starts and at each check, so it must exist by then.
	/// </summary>
	public class CompareCondition : ICalcCondition
	{
		private LogicManager myLogicManager;
		private string myOp;
		private Str myVar;
		private float myValue;
		private CalcVarBase myListenedVar;
		private ulong myListenerId;

		public CompareCondition(LogicManager logicManager, string op)
		{
			myLogicManager = logicManager;
			myOp = op;
		}

		public void startListen(CalcConditionListener listener)
		{
			stopListen();
			myListenedVar = myLogicManager.getVariable(myVar);
			myListenerId = myListenedVar.addValueListener((calcVar, oldValue, newValue) => listener(this));
		}

		public void stopListen()
		{
			if (myListenedVar != null)
			{
				myListenedVar.removeValueListener(myListenerId);
				myListenedVar = null;
			}
		}

		public bool check()
		{
			float value = TypeConvert.asFloat(myLogicManager.getVariable(myVar).getValue());
			switch (myOp)
			{
				case ">=":
					return value >= myValue;
				case ">":
					return value > myValue;
				case "<=":
					return value <= myValue;
				case "<":
					return value < myValue;
				case "==":
					return value == myValue;
				default:
					return value != myValue;
			}
		}

		public void serialize(JsonSerializer serializer)
		{
			serializer.add("op", myOp);
			serializer.add("var", myVar);
			serializer.add("value", myValue);
		}

		public void unSerialize(JsonSerializer serializer)
		{
			myVar = serializer.getStr("var");
			myValue = serializer.getFloat("value");
		}
	}
}
