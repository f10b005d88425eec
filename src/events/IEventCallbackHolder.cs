using System;

namespace ni.events
{
	/// <summary>
	/// A registered listener of an event channel, found again by its id.
	/// </summary>
	internal interface IEventCallbackHolder<T> where T : AbstractEvent
	{
		bool isAlive();
		void invoke(T evt);
		bool equals(UInt64 id);
	}
}
