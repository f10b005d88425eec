using UnityEngine;
using ni.serialization;
using ni.utils.log;
using ni.utils.str;

namespace ni.manuscript.expressions
{
	/// <summary>
	/// The "delay" command waits for "time" milliseconds of accumulated deltaTime. unSerialize
	/// converts the value to seconds, execute counts it down and returns false until it drops below
	/// zero, then rearms for the next run. Time 500 with 0.2-second steps leaves 0.3, 0.1, then
	/// -0.1, finishing on the third step.
	/// </summary>
	public class DelayExpression : BaseExpression
	{
		private int myTime;
		private float myFloatTime;
		private float myRemainingTime;
		
		public DelayExpression() : base("delay")
		{

		}

		public override IManuscriptExpression create()
		{
			return new DelayExpression();
		}

		public override void serialize(JsonSerializer serializer)
		{
			base.serialize(serializer);
			
			serializer.add("time", myTime);
		}
		
		public override void unSerialize(JsonSerializer serializer)
		{
			base.unSerialize(serializer);
			
			myTime = serializer.getInt("time");
			myFloatTime = myTime / 1000f;
			myRemainingTime = myFloatTime;
		}
		
		public override bool execute(Manuscript script, float deltaTime)
		{
			myRemainingTime -= deltaTime;
			
			if (myRemainingTime < 0)
			{
				myRemainingTime = myFloatTime;
				return true;
			}
			return false;
		}
	}
}
