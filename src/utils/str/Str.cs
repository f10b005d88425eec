using System;
using System.Collections.Generic;

namespace ni.utils.str
{
	/// <summary>
	/// An interned string: <see cref="create"/> gives one instance per text, so Str values compare by
	/// reference as well as by text, and serve as cheap dictionary keys. It converts implicitly to string.
	/// </summary>
	public sealed class Str : IComparable, IComparable<Str>
	{
		private static readonly Dictionary<string, Str> myPool = new Dictionary<string, Str>();

		public static readonly Str Empty = create("");

		private readonly string myString;

		private Str(string text)
		{
			myString = text;
		}

		/// <summary>The one instance for this text (null for null).</summary>
		public static Str create(string text)
		{
			if (text == null)
			{
				return null;
			}
			lock (myPool)
			{
				Str str;
				if (!myPool.TryGetValue(text, out str))
				{
					str = new Str(text);
					myPool.Add(text, str);
				}
				return str;
			}
		}

		/// <summary>The instance for this text if one was created, else null.</summary>
		public static Str get(string text)
		{
			if (text == null)
			{
				return null;
			}
			lock (myPool)
			{
				Str str;
				return myPool.TryGetValue(text, out str) ? str : null;
			}
		}

		public static bool isNullOrEmpty(Str str)
		{
			return ReferenceEquals(str, null) || str.myString.Length == 0;
		}

		public string String
		{
			get { return myString; }
		}

		public Str toLower()
		{
			return create(myString.ToLowerInvariant());
		}

		public Str[] split(params char[] separators)
		{
			string[] parts = myString.Split(separators);
			Str[] result = new Str[parts.Length];
			for (int i = 0; i < parts.Length; i++)
			{
				result[i] = create(parts[i]);
			}
			return result;
		}

		public Str replace(string oldValue, string newValue)
		{
			return create(myString.Replace(oldValue, newValue));
		}

		public static implicit operator string(Str str)
		{
			return ReferenceEquals(str, null) ? null : str.myString;
		}

		public override string ToString()
		{
			return myString;
		}

		public override bool Equals(object obj)
		{
			Str other = obj as Str;
			return !ReferenceEquals(other, null) && string.Equals(other.myString, myString);
		}

		public override int GetHashCode()
		{
			return myString.GetHashCode();
		}

		public int CompareTo(Str other)
		{
			return ReferenceEquals(other, null) ? 1 : string.CompareOrdinal(myString, other.myString);
		}

		public int CompareTo(object obj)
		{
			return CompareTo(obj as Str);
		}
	}
}
