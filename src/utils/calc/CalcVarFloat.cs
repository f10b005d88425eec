/*
 * Holds a float logic value; every write, including int writes and increments, goes through the
 * float setter, which clamps and then notifies listeners.
 */
using System;
using ni.utils.str;

namespace ni.utils.calc
{
	/// <summary>
	/// A float variable: getValue gives a boxed float.
	/// </summary>
	public class CalcVarFloat : CalcVarBase
	{
		private float myValue;
		private float myDefaultValue;

		public CalcVarFloat(Str name, float value, float defaultValue, string range) : base(name, range)
		{
			// The default is kept unclamped; setDefaultValue clamps it.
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
			setValue((float)value);
		}

		public override void setValue(float value)
		{
			float oldValue = myValue;
			// Clamping comes before the compare, so setting 15 with range 0..10 while holding 10
			// notifies nobody.
			myValue = clamp(value);
			notifyChanged(oldValue, myValue);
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
