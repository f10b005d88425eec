using System.Globalization;
using ni.manuscript.expressions;
using ni.serialization;
using ni.utils.math;

namespace ni.manuscript
{
	/// <summary>
	/// A script variable, declared by the "var" command with its "name" and starting "value". The value is
	/// text, read as a float or a bool on demand; an object (an Entity, a list of entities) can be held
	/// beside it; setting a text value drops the object.
	/// </summary>
	public class VarExpression : BaseExpression
	{
		private string myName;
		private string myInitialValue;
		private string myValue;
		private object myObject;

		public VarExpression() : base("var")
		{

		}

		public VarExpression(string name, string value) : base("var")
		{
			myName = name;
			myInitialValue = value;
			myValue = value;
		}

		public override IManuscriptExpression create()
		{
			return new VarExpression();
		}

		public string getName()
		{
			return myName;
		}

		/// <summary>
		/// Writes the declared value, not the one the script has reached.
		/// </summary>
		public override void serialize(JsonSerializer serializer)
		{
			base.serialize(serializer);
			serializer.add("name", myName);
			if (!string.IsNullOrEmpty(myInitialValue))
			{
				serializer.add("value", myInitialValue);
			}
		}

		public override void unSerialize(JsonSerializer serializer)
		{
			base.unSerialize(serializer);
			myName = serializer.getString("name", string.Empty);
			myInitialValue = serializer.getString("value", string.Empty);
			myValue = myInitialValue;
			myObject = null;
		}

		public string getValue()
		{
			return myValue;
		}

		/// <summary>
		/// Text that is not a number reads as 0.
		/// </summary>
		public float getValueAsFloat()
		{
			double result;
			NIMathUtils.TryParse(myValue, out result);
			return (float)result;
		}

		/// <summary>
		/// Only "true" is true, as setValue(bool) writes it.
		/// </summary>
		public bool getValueAsBool()
		{
			return myValue == "true";
		}

		public object getValueAsObject()
		{
			return myObject;
		}

		public void setValue(string value)
		{
			myValue = value;
			myObject = null;
		}

		public void setValue(float value)
		{
			setValue(value.ToString(CultureInfo.InvariantCulture));
		}

		public void setValue(bool value)
		{
			setValue(value ? "true" : "false");
		}

		/// <summary>
		/// Keeps the object; the text stays as it was.
		/// </summary>
		public void setObjectValue(object value)
		{
			myObject = value;
		}
	}
}
