using System;
using ni.utils.str;

namespace ni.utils.calc
{
	/// <summary>
	/// Recomputes its target from delegateCalcFunction after any of its sources changes. The
	/// change only queues the rule in its manager; the target is written when the manager next
	/// calculates. The name is not kept.
	/// </summary>
	public class CalcRule
	{
		public delegate IComparable CalcFunction();

		public CalcFunction delegateCalcFunction;

		private CalcRulesManager myManager;
		private CalcVarBase myTarget;

		public CalcRule(Str name, CalcRulesManager manager, CalcVarBase target)
		{
			myManager = manager;
			myTarget = target;
		}

		public void addSourceValue(CalcVarBase source)
		{
			source.addValueListener(onSourceChanged);
		}

		private void onSourceChanged(CalcVarBase source, IComparable oldValue, IComparable newValue)
		{
			myManager.queueRule(this);
		}

		/// <summary>
		/// Does nothing while no function is set.
		/// </summary>
		public void calculate()
		{
			if (delegateCalcFunction != null)
			{
				myTarget.setValue(delegateCalcFunction());
			}
		}
	}
}
