/*
 * Persistable contract for a work-order template: requestor and its fallback, technician,
 * priority, type, subtype, category, summary, description, hours, resolution, the event and status
 * it applies to, and an active flag.
 */
using System;

namespace Quariza.UAMS
{
	public interface IWorkOrderTemplate : IPersistable
	{
		string Requestor { get; set; }
		string RequestorFallback { get; set; }
		string AssignedTechnician { get; set; }
		string Priority { get; set; }
		string Type { get; set; }
		string SubType { get; set; }
		string Category { get; set; }
		string Summary { get; set; }
		string Description { get; set; }
		double Hours { get; set; }
		string Resolution { get; set; }
		string UserAccountEvent { get; set; }
		string EventStatus { get; set; }
		bool   Active { get; set; }

		/// <summary>
		/// RequestorFallback comes last here, unlike in the property order. The manager passes the
		/// stored columns in this parameter order.
		/// </summary>
		void Init(
				string Requestor,
				string AssignedTechnician,
				string Priority,
				string Type,
				string SubType,
				string Category,
				string Summary,
				string Description,
				double Hours,
				string Resolution, 
				string UserAccountEvent,
				string EventStatus,
				bool Active,
				string RequestorFallback
				);
	}
}
