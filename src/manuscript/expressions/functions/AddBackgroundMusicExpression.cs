using ni.serialization;

namespace ni.manuscript.expressions.functions
{
	/// <summary>
	/// Plays background music through Core.audioManager.addBackgroundMusic with the stored name and
	/// loop flag, finishing in one step.
	/// </summary>
	public class AddBackgroundMusicExpression : BaseExpression
	{
		private string myName;
		private bool myLoop;

		public AddBackgroundMusicExpression() : base("addBackgroundMusic")
		{

		}

		public override IManuscriptExpression create()
		{
			return new AddBackgroundMusicExpression();
		}

		public override void serialize(JsonSerializer serializer)
		{
			base.serialize(serializer);  
			
			serializer.add("name", myName);
			// Looping is the default, so only false is written; a missing "loop" key reads back as
			// true.
			if (!myLoop)
			{
				serializer.add("loop", myLoop);
			}
		}
		
		public override void unSerialize(JsonSerializer serializer)
		{
			myName = serializer.getString("name", string.Empty);
			myLoop = serializer.getBool("loop", true);
			base.unSerialize(serializer);
		}

		public override bool execute(Manuscript script, float deltaTime)
		{
			Core.audioManager.addBackgroundMusic(myName, myLoop);
			return true;
		}
	}
}
