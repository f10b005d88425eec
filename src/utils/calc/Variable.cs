using System;

namespace ni.utils.calc
{
	/// <summary>
	/// One named value of a VariablesList.
	/// </summary>
	public class Variable
	{
		private string myName;
		private IComparable myValue;

		public Variable(string name, IComparable value)
		{
			myName = name;
			myValue = value;
		}

		public string getName()
		{
			return myName;
		}

		public IComparable getValue()
		{
			return myValue;
		}
	}
}
