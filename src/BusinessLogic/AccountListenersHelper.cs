/*
 * Replaces the placeholders %UserName%, %LoginDomain% and %LoginUserName% in a description with
 * the account's full name, domain name and user name, and returns the text unchanged when none of
 * them occurs.
 */
using System;

namespace Quariza.UAMS.BusinessLogic
{
	/// <summary>
	/// Handles expanding the message.
	/// </summary>
	public class AccountListenersHelper
	{
		public string GetExpandedDescription(IUserAccount userAccount, string description)
		{
			string expandedDescription = description;

			// Each test looks at the original description, so a placeholder that appears only
			// inside an inserted value is replaced only if the original text also contained it.
			if (description.IndexOf("%UserName%") >= 0)
			{
				expandedDescription = expandedDescription.Replace("%UserName%", userAccount.FullName);
			}
			if (description.IndexOf("%LoginDomain%") >= 0)
			{
				expandedDescription = expandedDescription.Replace("%LoginDomain%", userAccount.DomainName);
			}
			if (description.IndexOf("%LoginUserName%") >= 0)
			{
				expandedDescription = expandedDescription.Replace("%LoginUserName%", userAccount.UserName);
			}

			return expandedDescription;
		}
	}
}
