using ni.serialization;

namespace ni.utils.calc
{
	/// <summary>
	/// A test on logic variables, read from and written to JSON with its "op" key
	/// (see CalcConditionFabric). While listening it calls the listener on every change of a
	/// variable it depends on.
	/// </summary>
	public interface ICalcCondition : ISerializable
	{
		void startListen(CalcConditionListener listener);

		void stopListen();

		bool check();
	}
}
