/*
 * A parameterless delegate type whose call gives back a float.
 */
namespace ni.@async
{
	public delegate float FloatDelegate();
}
