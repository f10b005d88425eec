using System;
using ni.utils.str;

namespace ni.utils.calc
{
	/// <summary>
	/// An int variable: getValue gives a boxed int. A float given to it is rounded to the nearest
	/// whole number (halves away from zero).
	/// </summary>
	public class CalcVarInt : CalcVarBase
	{
		private int myValue;
		private int myDefaultValue;

		public CalcVarInt(Str name, int value, int defaultValue, string range) : base(name, range)
		{
			myDefaultValue = defaultValue;
			myValue = clamp(value);
		}

		public override IComparable getValue()
		{
			return myValue;
		}

		public override IComparable getDefaultValue()
		{
			return myDefaultValue;
		}

		public override void setValue(int value)
		{
			int oldValue = myValue;
			myValue = clamp(value);
			notifyChanged(oldValue, myValue);
		}

		public override void setValue(float value)
		{
			setValue((int)Math.Round(value, MidpointRounding.AwayFromZero));
		}

		public override void setDefaultValue()
		{
			setValue(myDefaultValue);
		}

		public override void inc(float amount)
		{
			setValue(myValue + amount);
		}
	}
}
