/*
 * Reads and writes e-mail templates through the data manager that DataManagerFactory builds for
 * the EMailTemplate type. GetEMailTemplate turns the mail system and event enums into stored
 * strings, reads the first matching row and returns a Clean EMailTemplate bound to this manager,
 * or null when nothing matches. Update sends a template's seven fields as named parameters. The
 * constructor, Update and GetEMailTemplate wrap any failure in a BusinessLogicLayerException with
 * code Unexpected, trace it when the error switch is on, raise its error event and rethrow it.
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
	public class EMailTemplateManager :
		IEMailTemplateManager
	{
        /// <summary>
        /// Static, so every manager shares one switch; the tracer is built only when its TraceError
        /// level is on.
        /// </summary>
        private static TraceSwitch sm_TraceLevel =
           new TraceSwitch("BusinessLogicLayer", "Tracing switch for the Business Logic Layer");

        public EMailTemplateManager(IConfiguration configuration)
        {
            // With tracing off the tracer is null, which a using block accepts by skipping
            // Dispose; that is why each catch checks it for null before tracing.
            using (MethodTracer methodTracer =
                sm_TraceLevel.TraceError ? new MethodTracer(GetType(), new StackFrame()) : null)
            {
                try
                {
                    DataManagerFactory dataManagerFactory = new DataManagerFactory( configuration );
                    m_DataManager = (IEMailTemplateDataManager) dataManagerFactory.CreateDataManager( DataManagerType.EMailTemplate );
                    m_Configuration = configuration;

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


		// IEMailTemplateManager implementation
		public void Update( IEMailTemplate emailTemplate )
		{
			using ( MethodTracer methodTracer =
		        sm_TraceLevel.TraceError ? new MethodTracer(GetType(), new StackFrame()) : null)
			{
				try
				{
					IDataManagerParameters parms = new DataManagerParameters();

					parms.Add( "Recipient",             new DataManagerParameter( DataManagerParameterType.VarChar, emailTemplate.Recipient ) );
					parms.Add( "Subject",               new DataManagerParameter( DataManagerParameterType.VarChar, emailTemplate.Subject ) );
					parms.Add( "Message",               new DataManagerParameter( DataManagerParameterType.VarChar, emailTemplate.Message ) );
					parms.Add( "EMailSystem",           new DataManagerParameter( DataManagerParameterType.VarChar, emailTemplate.EMailSystem ) );
					parms.Add( "UserAccountEvent",      new DataManagerParameter( DataManagerParameterType.VarChar, emailTemplate.UserAccountEvent ) );
					parms.Add( "EventStatus",           new DataManagerParameter( DataManagerParameterType.VarChar, emailTemplate.EventStatus ) );
					// Active is the only field sent as Bool; the other six go as VarChar.
					parms.Add( "Active",                new DataManagerParameter( DataManagerParameterType.Bool, emailTemplate.Active) );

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

		public IEMailTemplate GetEMailTemplate( EMailSystemType eMailSystem, UserAccountEventType eventType, string eventStatus )
		{
			using (
				MethodTracer methodTracer =
				sm_TraceLevel.TraceError ? new MethodTracer(GetType(), new StackFrame()) : null
				)
			{
				// An enum value with no case below leaves its string empty, and that empty string
				// is what the lookup receives.
				string strEMailSystem = "";
				string strEvent = "";
				EMailTemplate eMailTemplate = null;

				try
				{
					switch(eMailSystem)
					{
						case EMailSystemType.MAPI:
							strEMailSystem = "MAPI";
							break;

						case EMailSystemType.SMTP:
							strEMailSystem = "SMTP";
							break;
					}

					switch(eventType)
					{
						case UserAccountEventType.AccountUnlock:
							strEvent = "OnAccountUnlock";
							break;

						case UserAccountEventType.PasswordReset:
							strEvent = "OnPasswordReset";
							break;

						case UserAccountEventType.RegisterUserAccount:
							strEvent = "OnRegisterUserAccount";
							break;
					}
					
					DataSet ds = m_DataManager.GetEMailTemplate( strEMailSystem, strEvent, eventStatus );

					// Only the first row is used; any further matching rows are ignored.
					if( ds.Tables[ 0 ].Rows.Count > 0 )
					{
						eMailTemplate = new EMailTemplate( this );

						// Columns are read by position in Init's order: recipient, subject,
						// message, system, event, status, active. A NULL column fails its cast and
						// surfaces as an Unexpected error.
						eMailTemplate.Init(
                            (string)ds.Tables[ 0 ].Rows[ 0 ][ 0 ],
                            (string)ds.Tables[ 0 ].Rows[ 0 ][ 1 ],
                            (string)ds.Tables[ 0 ].Rows[ 0 ][ 2 ],
                            (string)ds.Tables[ 0 ].Rows[ 0 ][ 3 ],
                            (string)ds.Tables[ 0 ].Rows[ 0 ][ 4 ],
                            (string)ds.Tables[ 0 ].Rows[ 0 ][ 5 ],
                            (bool)ds.Tables[ 0 ].Rows[ 0 ][ 6 ]
							);

						// Marked Clean only after Init, so later setter changes mark it Dirty and
						// Save routes it to Update.
						eMailTemplate._SetPersistanceStatus( PersistanceStatus.Clean );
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

				// Null when the data set's first table had no rows.
				return eMailTemplate;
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

		IEMailTemplateDataManager m_DataManager;
		IConfiguration m_Configuration;
	}
}
