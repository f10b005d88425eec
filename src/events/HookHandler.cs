/*
 * Parameterless callback that a Hook runs, such as an object's destroy handlers.
 */
namespace ni.events
{
	public delegate void HookHandler();
}
