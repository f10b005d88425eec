using ni.serialization;

namespace ni.manuscript
{
	/// <summary>
	/// A script command, read from and written to JSON. execute returns true when the command is done and
	/// false while it still waits, to be called again on the next step.
	/// </summary>
	public interface IManuscriptExpression : ISerializable
	{
		string getCommand();

		string getLabel();

		IManuscriptExpression create();

		bool execute(Manuscript script, float deltaTime);

		void clear();
	}
}
