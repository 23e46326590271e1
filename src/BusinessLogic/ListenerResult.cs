/*
 * A listener's answer: its name, whether other listeners may continue, and a ListDictionary of
 * extra values such as WorkOrderId, all settable only here.
 */
using System.Collections;
using System.Collections.Specialized;

namespace Quariza.UAMS.BusinessLogic
{
	public class ListenerResult : IUserAccountSubscriberResult
	{

		public ListenerResult(string name, bool continueFlag)
		{
			ListenerName = name;
			Continue = continueFlag;
			Values = new ListDictionary();
		}

		public string ListenerName
		{
			get;
			private set;
		}

		public bool Continue
		{
			get;
			private set;
		}

		public IDictionary Values
		{
			get;
			private set;
		}
	}
}
