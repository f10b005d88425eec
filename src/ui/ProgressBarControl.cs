using System.Collections.Generic;
using ni.game.based.ui;
using ni.serialization;
using ni.utils.str;

namespace ni.ui
{
	/// <summary>
	/// Progress bar control loaded from Data/Windows/&lt;name&gt; and reused through a pool per name.
	/// Its "Progressbar" child shows the value, a fraction 0..1. zIndex moves the bar towards the
	/// camera when it is placed.
	/// </summary>
	public class ProgressBarControl : UIWindowBaseObject
	{
		private static Dictionary<string, Stack<ProgressBarControl>> myPools = new Dictionary<string, Stack<ProgressBarControl>>();

		public float zIndex;

		private string myPoolName;
		private NIProgressbarMesh myProgressbar;

		public ProgressBarControl()
		{
		}

		/// <summary>
		/// A pooled bar of that name, or a new one. New bars are parked, so they outlive the level
		/// and come back to the pool; a pooled bar destroyed meanwhile is skipped.
		/// </summary>
		public static ProgressBarControl getFromPool(string name)
		{
			Stack<ProgressBarControl> pool = getPool(name);
			while (pool.Count > 0)
			{
				ProgressBarControl pooled = pool.Pop();
				if (pooled != null && pooled.isAlive())
				{
					return pooled;
				}
			}

			ProgressBarControl control = Core.windowManager.createAsControl<ProgressBarControl>(name);
			control.myPoolName = name;
			control.loadFromFile(Str.create("Data/Windows/" + name));
			Core.park(control.transform);
			return control;
		}

		/// <summary>
		/// The caller hides the bar; the pool only keeps it.
		/// </summary>
		public static void pushToPool(ProgressBarControl control)
		{
			getPool(control.myPoolName).Push(control);
		}

		private static Stack<ProgressBarControl> getPool(string name)
		{
			Stack<ProgressBarControl> pool;
			if (!myPools.TryGetValue(name, out pool))
			{
				pool = new Stack<ProgressBarControl>();
				myPools.Add(name, pool);
			}
			return pool;
		}

		protected override void onCreated()
		{
			base.onCreated();
			myProgressbar = getChildByName<NIProgressbarMesh>("Progressbar");
		}

		public void setValue(float value)
		{
			if (myProgressbar != null)
			{
				myProgressbar.setValue(value);
			}
		}

		public override void serialize(JsonSerializer serializer)
		{
			base.serialize(serializer);
			serializer.add("zIndex", zIndex);
		}

		protected override void _unSerializeImpl(JsonSerializer serializer, bool callOnCreate)
		{
			base._unSerializeImpl(serializer, false);
			zIndex = serializer.getFloat("zIndex", 0);
			if (callOnCreate)
			{
				onCreated();
			}
		}
	}
}
