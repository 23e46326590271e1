/*
 * Loads and writes work-order templates through a data manager. The constructor builds that data
 * manager from the configuration through a factory. GetWorkOrderTemplate turns an event type into
 * an event name, queries by that name and status, and returns a Clean template built from the
 * first row. Update sends all fourteen template fields as named parameters. Each of these methods
 * wraps any failure in a BusinessLogicLayerException with the Unexpected code, traces it when
 * error tracing is on, fires its error notification and rethrows it.
 */
using System;
using System.Data;
using System.Diagnostics;
using Quariza.Utils;
using Quariza.Utils.Diagnostics;
using Quariza.UAMS;
using Quariza.UAMS.DataAccess;

namespace Quariza.UAMS.BusinessLogic
{
	public class WorkOrderTemplateManager :
		IWorkOrderTemplateManager
	{
        private static TraceSwitch sm_TraceLevel =
           new TraceSwitch("BusinessLogicLayer", "Tracing switch for the Business Logic Layer");

        public WorkOrderTemplateManager(IConfiguration configuration)
        {
            // The tracer is created only when the switch allows error tracing; otherwise it is
            // null. A using statement accepts null, and the catch block checks for null before
            // tracing.
            using (MethodTracer methodTracer =
                sm_TraceLevel.TraceError ? new MethodTracer(GetType(), new StackFrame()) : null)
            {
                try
                {
                    DataManagerFactory dataManagerFactory = new DataManagerFactory( configuration );
                    // The cast requires the factory to return an IWorkOrderTemplateDataManager for
                    // this type. If it does not, the resulting InvalidCastException is wrapped by
                    // the catch below.
                    m_DataManager = (IWorkOrderTemplateDataManager) dataManagerFactory.CreateDataManager( DataManagerType.WorkOrderTemplate );
                    m_Configuration = configuration;

                }
                catch (Exception ex)
                {
                    // Every exception, whatever its type, is wrapped with the same Unexpected
                    // code, and the original exception is passed along.
                    BusinessLogicLayerException blle = new BusinessLogicLayerException(BLLErrorCode.Unexpected, ex);
                    if (methodTracer != null)
                        methodTracer.TraceError(blle);
                    blle.FireOnError();
                    throw blle;
                }
            }

        }


		// IWorkOrderTemplateManager implementation
		public void Update( IWorkOrderTemplate WorkOrderTemplate )
		{
			using ( MethodTracer methodTracer =
		        sm_TraceLevel.TraceError ? new MethodTracer(GetType(), new StackFrame()) : null)
			{
				try
				{
					// Parameter names and type tags must match what the data manager's update
					// expects. The fields are the same fourteen that the template's Init takes.
					IDataManagerParameters parms = new DataManagerParameters();

					parms.Add( "Requestor",             new DataManagerParameter( DataManagerParameterType.VarChar, WorkOrderTemplate.Requestor ) );
					parms.Add( "AssignedTechnician",    new DataManagerParameter( DataManagerParameterType.VarChar, WorkOrderTemplate.AssignedTechnician ) );
					parms.Add( "Priority",              new DataManagerParameter( DataManagerParameterType.VarChar, WorkOrderTemplate.Priority ) );
					parms.Add( "Type",                  new DataManagerParameter( DataManagerParameterType.VarChar, WorkOrderTemplate.Type ) );
					parms.Add( "SubType",               new DataManagerParameter( DataManagerParameterType.VarChar, WorkOrderTemplate.SubType ) );
					parms.Add( "Category",              new DataManagerParameter( DataManagerParameterType.VarChar, WorkOrderTemplate.Category ) );
					parms.Add( "Summary",               new DataManagerParameter( DataManagerParameterType.VarChar, WorkOrderTemplate.Summary ) );
					parms.Add( "Description",           new DataManagerParameter( DataManagerParameterType.VarChar, WorkOrderTemplate.Description ) );
					// Hours is the only Float parameter and Active the only Bool. Every other
					// field is sent as VarChar.
					parms.Add( "Hours",                 new DataManagerParameter( DataManagerParameterType.Float, WorkOrderTemplate.Hours ) );
					parms.Add( "Resolution",            new DataManagerParameter( DataManagerParameterType.VarChar, WorkOrderTemplate.Resolution ) );
					parms.Add( "UserAccountEvent",      new DataManagerParameter( DataManagerParameterType.VarChar, WorkOrderTemplate.UserAccountEvent ) );
					parms.Add( "EventStatus",           new DataManagerParameter( DataManagerParameterType.VarChar, WorkOrderTemplate.EventStatus ) );
					parms.Add( "Active",                new DataManagerParameter( DataManagerParameterType.Bool, WorkOrderTemplate.Active) );
					parms.Add( "RequestorFallback",     new DataManagerParameter( DataManagerParameterType.VarChar, WorkOrderTemplate.RequestorFallback) );

					m_DataManager.Update( parms );
				}
				catch (Exception ex)
				{
					BusinessLogicLayerException blle = new BusinessLogicLayerException(BLLErrorCode.Unexpected, ex);
					if (methodTracer != null)
						methodTracer.TraceError(blle);
					blle.FireOnError();
					throw blle;
				}
			}
		}

		/// <summary>
		/// Returns null when no row matches, so callers must check the result before using it.
		/// </summary>
		public IWorkOrderTemplate GetWorkOrderTemplate( UserAccountEventType eventType, string eventStatus)
		{
			using (
				MethodTracer methodTracer =
				sm_TraceLevel.TraceError ? new MethodTracer(GetType(), new StackFrame()) : null
				)
			{
				// Event types other than AccountUnlock and PasswordReset keep this initial name,
				// and the query still runs with it.
				string strEvent = "";
				WorkOrderTemplate workOrderTemplate = null;

				try
				{
					switch(eventType)
					{
						// Example: PasswordReset with any status queries under the name
						// OnPasswordReset.
						case UserAccountEventType.AccountUnlock:
							strEvent = "OnAccountUnlock";
							break;

						case UserAccountEventType.PasswordReset:
							strEvent = "OnPasswordReset";
							break;
					}
					
					DataSet ds = m_DataManager.GetWorkOrderTemplate( strEvent, eventStatus );

					// Only the first row of the first table is read, and any further matches are
					// ignored. A missing table makes the indexer throw, which is wrapped as
					// Unexpected.
					if( ds.Tables[ 0 ].Rows.Count > 0 )
					{
						workOrderTemplate = new WorkOrderTemplate( this );

						// Columns are read by position, 0 to 13, in Init's parameter order. A
						// DBNull or an unexpected column type fails its cast, and that exception
						// is wrapped as Unexpected.
						workOrderTemplate.Init(
                            (string)ds.Tables[ 0 ].Rows[ 0 ][ 0 ],
                            (string)ds.Tables[ 0 ].Rows[ 0 ][ 1 ],
                            (string)ds.Tables[ 0 ].Rows[ 0 ][ 2 ],
                            (string)ds.Tables[ 0 ].Rows[ 0 ][ 3 ],
                            (string)ds.Tables[ 0 ].Rows[ 0 ][ 4 ],
                            (string)ds.Tables[ 0 ].Rows[ 0 ][ 5 ],
                            (string)ds.Tables[ 0 ].Rows[ 0 ][ 6 ],
                            (string)ds.Tables[ 0 ].Rows[ 0 ][ 7 ],
                            (double)ds.Tables[ 0 ].Rows[ 0 ][ 8 ],
                            (string)ds.Tables[ 0 ].Rows[ 0 ][ 9 ],
                            (string)ds.Tables[ 0 ].Rows[ 0 ][ 10 ],
                            (string)ds.Tables[ 0 ].Rows[ 0 ][ 11 ],
                            (bool)ds.Tables[ 0 ].Rows[ 0 ][ 12 ],
                            (string)ds.Tables[ 0 ].Rows[ 0 ][ 13 ]
							);

						// Init leaves the status at Invalid, so it must be set to Clean here.
						// Otherwise later setters could never mark the template Dirty and Save
						// would never write it.
						workOrderTemplate._SetPersistanceStatus( PersistanceStatus.Clean );
					}
				}
				catch (Exception ex)
				{
					BusinessLogicLayerException blle = new BusinessLogicLayerException(BLLErrorCode.Unexpected, ex);
					if (methodTracer != null)
						methodTracer.TraceError(blle);
					blle.FireOnError();
					throw blle;
				}

				return workOrderTemplate;
			}
		}

		public int GetNextId()
		{
			return 0;
		}

		public IBusinessEntity Create()
		{
			return null;
		}

		/// <summary>
		/// Created in the constructor; every query and update in this class goes through it.
		/// </summary>
		IWorkOrderTemplateDataManager m_DataManager;
		IConfiguration m_Configuration;
	}
}
