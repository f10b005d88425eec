namespace ni.utils.conversions
{
	/// <summary>
	/// Converts between numbers and bytes in one byte order, which each subclass fixes.
	/// </summary>
	public abstract class EndianBitConverter
	{
		public abstract bool isLittleEndian();

		public abstract Endianness Endianness { get; }

		/// <summary>
		/// Writes the lowest bytes of value into buffer from index on.
		/// </summary>
		protected abstract void copyBytesImpl(long value, int bytes, byte[] buffer, int index);

		/// <summary>
		/// Reads count bytes of buffer from start on as one number.
		/// </summary>
		protected abstract long fromBytes(byte[] buffer, int start, int count);
	}
}
