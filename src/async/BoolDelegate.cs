/*
 * A parameterless delegate type whose call gives back a bool.
 */
namespace ni.@async
{
	public delegate bool BoolDelegate();
}
