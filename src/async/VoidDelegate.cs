/*
 * A parameterless delegate type for calls that return nothing.
 */
namespace ni.@async
{
	public delegate void VoidDelegate();
}
