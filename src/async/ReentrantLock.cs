using System.Threading;

namespace ni.@async
{
	/// <summary>
	/// A lock with one condition, as Java's ReentrantLock: the holding thread may take it again, and
	/// the await calls release it while they wait.
	/// </summary>
	public class ReentrantLock
	{
		private readonly object myMonitor = new object();

		public void _lock()
		{
			Monitor.Enter(myMonitor);
		}

		public void _unlock()
		{
			Monitor.Exit(myMonitor);
		}

		/// <summary>
		/// Wakes every thread waiting in await; the caller must hold the lock.
		/// </summary>
		public void signalAll()
		{
			Monitor.PulseAll(myMonitor);
		}

		public void @await()
		{
			Monitor.Wait(myMonitor);
		}

		public void awaitMilliseconds(int milliseconds)
		{
			Monitor.Wait(myMonitor, milliseconds);
		}
	}
}
