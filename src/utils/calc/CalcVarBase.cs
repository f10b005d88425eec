using System;
using System.Collections.Generic;
using System.Globalization;
using ni.utils.math;
using ni.utils.str;

namespace ni.utils.calc
{
	/// <summary>
	/// A named logic value with a default and an optional range "min..max" (either side may be
	/// left out; an empty range bounds nothing). Values set outside the range are clamped into it.
	/// Listeners run after every change of the value, not when the same value is set again.
	/// </summary>
	public abstract class CalcVarBase
	{
		private Str myName;
		private float myMin = float.NegativeInfinity;
		private float myMax = float.PositiveInfinity;
		private ulong myLastListenerId;
		private List<KeyValuePair<ulong, CalcVarListener>> myListeners = new List<KeyValuePair<ulong, CalcVarListener>>();

		protected CalcVarBase(Str name, string range)
		{
			myName = name;
			if (!string.IsNullOrEmpty(range))
			{
				string[] bounds = range.Split(new string[] { ".." }, StringSplitOptions.None);
				if (bounds[0].Trim().Length > 0)
				{
					myMin = bounds[0].ParseToFloat();
				}
				if (bounds.Length > 1 && bounds[1].Trim().Length > 0)
				{
					myMax = bounds[1].ParseToFloat();
				}
			}
		}

		/// <summary>
		/// An int variable for a whole number ("5", "-3"), else a float one ("2.5"); the value is
		/// also the default.
		/// </summary>
		public static CalcVarBase createFromStringValue(Str name, string value)
		{
			int intValue;
			if (int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out intValue))
			{
				return new CalcVarInt(name, intValue, intValue, string.Empty);
			}
			float floatValue = value.ParseToFloat();
			return new CalcVarFloat(name, floatValue, floatValue, string.Empty);
		}

		public Str getName()
		{
			return myName;
		}

		public abstract IComparable getValue();

		public abstract IComparable getDefaultValue();

		public abstract void setValue(int value);

		public abstract void setValue(float value);

		/// <summary>
		/// A boxed int goes to setValue(int), any other number to setValue(float).
		/// </summary>
		public void setValue(IComparable value)
		{
			if (value is int)
			{
				setValue((int)value);
			}
			else
			{
				setValue(TypeConvert.asFloat(value));
			}
		}

		public abstract void setDefaultValue();

		public abstract void inc(float amount);

		public void dec(float amount)
		{
			inc(-amount);
		}

		/// <summary>
		/// The id is what removeValueListener takes.
		/// </summary>
		public ulong addValueListener(CalcVarListener listener)
		{
			myLastListenerId++;
			myListeners.Add(new KeyValuePair<ulong, CalcVarListener>(myLastListenerId, listener));
			return myLastListenerId;
		}

		public void removeValueListener(ulong id)
		{
			myListeners.RemoveAll(entry => entry.Key == id);
		}

		protected float clamp(float value)
		{
			return Math.Min(Math.Max(value, myMin), myMax);
		}

		protected int clamp(int value)
		{
			if (value < myMin)
			{
				return (int)Math.Ceiling(myMin);
			}
			if (value > myMax)
			{
				return (int)Math.Floor(myMax);
			}
			return value;
		}

		/// <summary>
		/// Runs the listeners on a copy, so a listener may add or remove listeners.
		/// </summary>
		protected void notifyChanged(IComparable oldValue, IComparable newValue)
		{
			if (oldValue.Equals(newValue))
			{
				return;
			}
			KeyValuePair<ulong, CalcVarListener>[] listeners = myListeners.ToArray();
			for (int i = 0; i < listeners.Length; i++)
			{
				listeners[i].Value(this, oldValue, newValue);
			}
		}
	}
}
