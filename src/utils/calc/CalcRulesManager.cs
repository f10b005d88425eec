using System.Collections.Generic;

namespace ni.utils.calc
{
	/// <summary>
	/// Keeps the rules whose sources changed, each once, until calculate runs them. Rules queued
	/// while calculating (a target that is another rule's source) wait for the next calculate, so
	/// the manager is idle only once every chain has settled.
	/// </summary>
	public class CalcRulesManager
	{
		private List<CalcRule> myQueue = new List<CalcRule>();

		public CalcRulesManager()
		{
		}

		public void queueRule(CalcRule rule)
		{
			if (!myQueue.Contains(rule))
			{
				myQueue.Add(rule);
			}
		}

		public void calculate()
		{
			if (myQueue.Count == 0)
			{
				return;
			}
			CalcRule[] rules = myQueue.ToArray();
			myQueue.Clear();
			for (int i = 0; i < rules.Length; i++)
			{
				rules[i].calculate();
			}
		}

		public bool isIdle()
		{
			return myQueue.Count == 0;
		}
	}
}
