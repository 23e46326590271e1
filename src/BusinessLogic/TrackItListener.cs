/*
 * Turns account-unlock and password-reset events into help desk work orders, and answers every
 * other subscriber event with a success result that lets the remaining listeners run.
 * OnAccountUnlock and OnPasswordReset pick a template from configuration by outcome and hand it to
 * AddWorkOrder. AddWorkOrder skips inactive templates and otherwise passes the template fields to
 * CreateIncident. CreateIncident logs in with the class's fixed component credentials and builds
 * the incident inside one database transaction, optionally closing it. It always ends the logged
 * activity and closes both sessions, and CreateIncidentRequestor resolves or creates the
 * requesting user within that same database session.
 */
using System;
using System.Diagnostics;

using Quariza.Utils;
using Quariza.Utils.Diagnostics;
using Quariza.UAMS.DataAccess;

namespace Quariza.UAMS.BusinessLogic
{
	//Made this class as public because TrackItSDK Event mechanism fails otherwise
	public class TrackItListener : IUserAccountSubscriber 
	{
		#region private data members

		/// <summary>
		/// Shared by all instances. A MethodTracer is built only when error tracing is on, so every
		/// tracer variable may be null and is checked before use.
		/// </summary>
		static TraceSwitch sm_TraceLevel = new TraceSwitch("BusinessLogicLayer", "Tracing switch for the Business Logic Layer");
		private TrackItListenerConfig m_GeneralSettings;
		/// <summary>
		/// Holds the OnAccountUnlock templates, looked up by the keys success and failure.
		/// </summary>
		private TrackItListenerConfig m_AccountUnlockConfig;
		/// <summary>
		/// Holds the OnPasswordReset templates, looked up by the keys success, failure and misuse.
		/// </summary>
		private TrackItListenerConfig m_PasswordResetConfig;
		private AccountListenersHelper m_ListenerHelper;
		/// <summary>
		/// Read only by StartSession, which points the SDK at this configuration file.
		/// </summary>
		private string m_TrackItConfigFileName;

		/// <summary>
		/// Serves both as the login name for the component session and as the technician recorded
		/// as author and closer of each work order.
		/// </summary>
		private static string UserName = "PasswordReset";
		/// <summary>
		/// Paired with UserName when CreateIncident builds its component login.
		/// </summary>
		private static string Password = "PASSWORD_PLACEHOLDER";

		#endregion

		/// <summary>
		/// The casts throw InvalidCastException if a section holds another type.
		/// Data/GeneralSettings is dereferenced at once, while the listener sections are used only
		/// when an event arrives.
		/// </summary>
		public TrackItListener(IConfiguration configuration)
		{
			m_GeneralSettings = (TrackItListenerConfig) configuration.GetConfig("TrackItListener/GeneralSettings");
			m_AccountUnlockConfig = (TrackItListenerConfig) configuration.GetConfig("TrackItListener/OnAccountUnlock");
			m_PasswordResetConfig = (TrackItListenerConfig) configuration.GetConfig("TrackItListener/OnPasswordReset");
			DataConfig dataConfig = (DataConfig) configuration.GetConfig("Data/GeneralSettings");
            m_TrackItConfigFileName = dataConfig.TrackItConfigFileName;
			m_ListenerHelper = new AccountListenersHelper();
		}

		#region IUserAccountSubscriber Members
		/// <summary>
		/// Authentication needs no work order, so this only lets the other listeners continue.
		/// </summary>
		public IUserAccountSubscriberResult OnAuthenticate(IUserAccount userAccount)
		{
			return new ListenerResult("", true);
		}

		public IUserAccountSubscriberResult OnRegisterUserAccount(IUserAccount userAccount)
		{
			//always return success and continue other listeners to execute their code
			return new ListenerResult("", true);

		}

		public IUserAccountSubscriberResult OnUpdateUserAccountRegistry(IUserAccount userAccount)
		{
			//always return success and continue other listeners to execute their code
			return new ListenerResult("", true);
		}

		public void OnEventNotificationComplete(IUserAccount userAccount, UserAccountEventType eventType)
		{
			//No post-processing is required in this listener
		}

		/// <summary>
		/// The success template gives a closed work order and the failure template an open one. Any
		/// other unlock status creates nothing and reports WorkOrderId -1. The ID is also -1 when
		/// the chosen template is inactive or the incident could not be saved.
		/// </summary>
		public IUserAccountSubscriberResult OnAccountUnlock(IUserAccount userAccount)
		{
            // When TraceError is off, mt is null and the using block has nothing to dispose.
            using (MethodTracer mt = (sm_TraceLevel.TraceError)?new MethodTracer(this.GetType(), new System.Diagnostics.StackFrame()):null)
            {
                ListenerResult result = null;
                int WorkOrderId = -1;
                try
                {
                    if (userAccount.LastAccountUnlockStatus == AccountUnlockStatus.Successful)
                    {
                        WOTemplate template = m_AccountUnlockConfig.GetTemplate("OnAccountUnlock", "success");
                        WorkOrderId = AddWorkOrder(userAccount, ref template, true);
                    }
                    else if (userAccount.LastAccountUnlockStatus == AccountUnlockStatus.Failed)
                    {
                        WOTemplate template = m_AccountUnlockConfig.GetTemplate("OnAccountUnlock", "failure");
                        WorkOrderId = AddWorkOrder(userAccount, ref template, false);
                    }
                    // The result always lets other listeners continue, and the caller reads the
                    // new ID from Values under WorkOrderId.
                    result = new ListenerResult("TrackItListener", true);
                    result.Values["WorkOrderId"] = WorkOrderId;
                }
                catch (BusinessLogicLayerException blException)
                {
                    // Business-layer exceptions are thrown on without being wrapped again, so
                    // callers still see their own error code.
                    throw blException;
                }
                catch (Exception ex)
                {
                    // Any other failure, such as one while opening the Track-It session, is
                    // wrapped as Unexpected and its error event is raised before it is thrown.
                    BusinessLogicLayerException blException = new BusinessLogicLayerException(BLLErrorCode.Unexpected, ex);
                    blException.FireOnError();
                    throw blException;
                }
                return result;

            }

		}
		#endregion


		#region private Work Order APIs

        /// <summary>
        /// Returns -1 without touching Track-It unless the template's active field equals yes,
        /// compared without case, so Yes or YES also enable it. Otherwise every template field goes
        /// to CreateIncident, and bCompleteWorkOrder decides whether the incident is closed.
        /// </summary>
        private int AddWorkOrder(IUserAccount userAccount, ref WOTemplate Template, bool bCompleteWorkOrder)
        {
            var iWorkOrderId = -1;
            if (String.Compare(Template.GetField("active").Value, "yes", true) == 0)
            {
                var strDescription = Template.GetFieldValue("Description");
                // Expansion is skipped for a null or empty description. The technician note then
                // stays empty and CreateIncident adds none.
                string strWoDescription = !String.IsNullOrEmpty(strDescription) ? m_ListenerHelper.GetExpandedDescription(userAccount, strDescription) : String.Empty;

                // The Requestor field supplies two things: its value, which is a name or the
                // %UserName% marker, and its FallBack, used when the account's SID finds no user.
                // A template without this field gets an empty fallback.
                var Requestor = Template.GetField("Requestor");
                iWorkOrderId = CreateIncident(userAccount, Template.GetFieldValue("AssignedTechnician"),
                            Template.GetFieldValue("Type"), Template.GetFieldValue("SubType"), Template.GetFieldValue("Category"),
                            Template.GetFieldValue("Priority"), Template.GetFieldValue("Hours"),
                            strWoDescription, Template.GetFieldValue("Resolution"), Template.GetFieldValue("Summary"),
                            bCompleteWorkOrder, Template.GetFieldValue("Requestor"), Requestor != null ? Template.GetField("Requestor").FallBack : "");
            }
            return iWorkOrderId;
        }


        /// <summary>
        /// Creates the incident through the Track-It business layer and returns its ID, or -1 when
        /// anything inside the transaction fails; those failures are traced and rolled back rather
        /// than thrown. Errors while opening the client session or the business objects still reach
        /// the caller. Optional fields are set only when their value is non-empty and a matching
        /// record exists, so an unknown name in a template leaves that field unset.
        /// </summary>
        private int CreateIncident(IUserAccount userAccount, string technicianName,
                                   string type, string subType, string category, string priority, 
                                   string hours, string techNote, string resolution, string summary, 
                                   bool closeIncident, string requestorName, string fallBack)
        {
            var iWorkOrderId = -1;
            TrackIt.Core.ClientSession.IClientSession clientSession = null;

            //
            // start a session
            //
            TrackIt.Core.Security.LoginInfo li = TrackIt.Core.Security.LoginInfoFactory.GetInstance().CreateComponentLoginInfo(this.GetType().Name, UserName, Password, TrackIt.Core.Security.AuthenticationType.ComponentLogin);
            // The session manager is disposed right after opening, but the returned client session
            // lives on until the outer finally closes it.
            using (TrackIt.Core.SessionManagement.SessionManagement sessionMgr = TrackIt.Core.SessionManagement.SessionManagementFactory.GetInstance())
            {
                clientSession = sessionMgr.OpenSession(li);
            }

            try
            {
                // Both business objects use the client session's credentials and are disposed only
                // after the database session has been closed.
                using (var adminBiz = TrackIt.Business.Administration.AdministrationFactory.GetInstance(clientSession.ClientCredentials))
                using (var workOrderBiz = TrackIt.Business.HelpDesk.HelpDeskFactory.GetInstance(clientSession.ClientCredentials))
                {
                    // create a new DB session
                    var session = TrackIt.Core.DataAccess.DBSession.OpenNew( clientSession.ClientCredentials);
                    // The finally below runs even if connecting fails, so ending the auto-log
                    // activity is always attempted and the database session is always closed.
                    try
                    {
                        // connect to the DB
                        using (session = session.Connect())
                        {
                            try
                            {
                                // Every save below goes through this session while the transaction
                                // is open, and the catch rolls it back on any error.
                                session.BeginTransaction();
                                // Starts activity logging under the Completed work order action.
                                // The finally block ends it after a fresh Connect.
                                session.BeginAutoLogActivity(TrackIt.Core.BOM.HelpDesk.WorkOrderAction.Completed);

                                // create a new work order object
                                var wo = new TrackIt.Core.BOM.HelpDesk.Incident();

                                // set the author - mandatory
                                var author = new TrackIt.Core.BOM.Administration.TechnicianInfo(UserName);
                                // The author is built from UserName, not looked up, and is reused
                                // as the closing technician.
                                wo.CreatedBy = author;

                                //
                                // set the assigned technician if exists - optional
                                //
                                if (!String.IsNullOrEmpty(technicianName))
                                {
                                    // Assignment needs both a technician found by name and that
                                    // technician's info record. If either is missing, the work
                                    // order stays unassigned.
                                    var tech = adminBiz.GetTechnicianByName(session, technicianName);
                                    if (tech != null)
                                    {
                                        wo.AssignedTechnician = adminBiz.GetTechnicianInfo(session, tech.Id);
                                    }
                                }

                                //
                                // set the type - optional
                                //
                                if (!String.IsNullOrEmpty(type))
                                {
                                    // Type, subtype and category form a chain. The subtype is
                                    // searched only under the found type and the category only
                                    // under the found subtypes, so each level is set only when its
                                    // parent was set.
                                    var woType = workOrderBiz.GetWorkOrderType(session, type);
                                    if (woType != null)
                                    {
                                            var woTypeInf = workOrderBiz.GetWorkOrderTypeInfo(session, woType.Id);
                                            if (woTypeInf != null)
                                            {
                                                wo.Type = woTypeInf;

                                                //
                                                // set the subType - optional
                                                //
                                                if (subType.Length > 0)
                                                {
                                                    // When several subtypes share the name, only the
                                                    // first match is used.
                                                    var subTypes = workOrderBiz.FindWorkOrderTypesByNameAndParent(session, subType, woType);
                                                    if (subTypes != null)
                                                    {
                                                        var subTypeInf = workOrderBiz.GetWorkOrderTypeInfo(session, subTypes[0].Id);
                                                        if (subTypeInf != null)
                                                        {
                                                            wo.SubType = subTypeInf;

                                                            //
                                                            // set the category - optional
                                                            //
                                                            if (category.Length > 0)
                                                            {
                                                                // The category is looked up under the subtype
                                                                // matches found above, and again only the first
                                                                // match is taken.
                                                                var categories = workOrderBiz.FindWorkOrderTypesByNameAndParent(session, category, subTypes);
                                                                if (categories != null)
                                                                {
                                                                    var categoryInf = workOrderBiz.GetWorkOrderTypeInfo(session, categories[0].Id);
                                                                    if (categoryInf != null)
                                                                    {
                                                                        wo.Category = categoryInf;
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }

                                            }
                                    }
                                }

                                // set the priority - optional
                                if (!String.IsNullOrEmpty(priority))
                                {
                                    // The first priority with this name is used.
                                    var priorities = adminBiz.FindPrioritiesByName(session, priority);
                                    if (priorities != null)
                                    {
                                        var priorityInf = adminBiz.GetPriorityInfo(session, priorities[0].Id);
                                        wo.Priority = priorityInf;
                                    }
                                }

                                // set the requestor - optional
                                wo.Requestor.User = CreateIncidentRequestor(session, adminBiz, userAccount, requestorName, fallBack);
                                // Called right after the requestor is set. This holds even when
                                // CreateIncidentRequestor returned null because the template names
                                // no requestor.
                                workOrderBiz.HandleWorkOrderRequestorChanged(session, wo);

                                //
                                // set the technician note - optional
                                //
                                if (!String.IsNullOrEmpty(techNote))
                                {
                                    // The note is attributed to the principal the database session
                                    // was opened with, which comes from the component login.
                                    var note = new TrackIt.Core.BOM.HelpDesk.TechnicianWorkOrderNote(session.Credentials.PrincipalName);
                                    note.Text = techNote;
                                    wo.TechnicianNotes.Add(note);
                                }

                                // set the summary - optional
                                if (!String.IsNullOrEmpty(summary))
                                {
                                    wo.Summary = summary;
                                }

                                //
                                // persist the work order
                                //
                                workOrderBiz.PersistWorkOrder(session, wo);
                                // The first save happens here. The close path saves a second time
                                // after CloseIncident, and both saves fall inside the same
                                // transaction.
                                session.SaveChanges();

                                //
                                // close it if required to do that
                                //
                                if (closeIncident)
                                {
                                    //
                                    // create the resolution - optional
                                    //
                                    TrackIt.Core.BOM.HelpDesk.ResolutionWorkOrderNote resolutionNote = null;
                                    // A null resolution note is passed to CloseIncident when the
                                    // template has no resolution.
                                    if (!String.IsNullOrEmpty(resolution))
                                    {
                                        var note = new TrackIt.Core.BOM.HelpDesk.ResolutionWorkOrderNote(session.Credentials.PrincipalName);
                                        note.Text = resolution;
                                        resolutionNote = note;
                                    }

                                    //
                                    // add hours to the invoice and bill it. needed only if the work order is closed
                                    //
                                    if (!String.IsNullOrEmpty(hours))
                                    {
                                        // Hours go to the first invoice line, and billing is
                                        // recalculated only on the close path. The hours are read
                                        // with the invariant culture, as written in the config file,
                                        // while unparseable text throws and rolls back the whole
                                        // work order.
                                        wo.Invoice.LineItems[0].Hours = double.Parse(hours, System.Globalization.CultureInfo.InvariantCulture);
                                        workOrderBiz.CalculateBilling(session, wo);
                                    }

                                    // close it - required
                                    var closeDateTime = DateTime.Now;
                                    // The close time comes from the local clock and is converted
                                    // by the data accessor to its stored form before use.
                                    using (var dataAccessor = TrackIt.Core.DataAccess.DataAccessFactory.GetInstance())
                                    {
                                        closeDateTime = dataAccessor.ToStoredDateTime(closeDateTime);
                                    }
                                    // Closes with the closed status looked up from the help desk,
                                    // the same author as the creator, and the optional resolution
                                    // note.
                                    workOrderBiz.CloseIncident(session, wo, workOrderBiz.GetClosedWorkOrderStatus(session), closeDateTime, author, resolutionNote);
                                    session.SaveChanges();
                                }

                                // lets flush the whole hierarchy now
                                session.CommitTransaction();

                                // return the new work order ID
                                iWorkOrderId = wo.Id;
                            }
                            catch (Exception ex)
                            {
                                // The failure is only traced and rolled back. iWorkOrderId keeps
                                // -1 and the caller sees no exception.
                                using (MethodTracer mt = (sm_TraceLevel.TraceError) ? new MethodTracer(GetType(), new System.Diagnostics.StackFrame()) : null)
                                {
                                    if (mt != null)
                                    {
                                        mt.TraceVerbose("Work Order could not be created!");
                                        mt.TraceError(ex);
                                    }
                                }
                                session.RollbackTransaction();
                            }
                        }
                    }
                    finally
                    {
                        // The using above disposed the connection, so the session is connected
                        // again just to end the auto-log activity. An error here is traced, not
                        // thrown, so the session still gets closed.
                        try {
                            using (session = session.Connect())
                            {
                                session.EndAutoLogActivity();
                            }
                        } catch (Exception e) {
                            using (MethodTracer mt = (sm_TraceLevel.TraceError)?new MethodTracer(GetType(), new System.Diagnostics.StackFrame()):null)
                            {
                                if(mt != null) {
                                    mt.TraceError(e);
                                }
                            }
                        }
                        if (session != null)
                            session.Close();
                    }
                }
		    }
		    finally
            {
               //
                // close the session
                //
                using (TrackIt.Core.SessionManagement.SessionManagement sessionMgr = TrackIt.Core.SessionManagement.SessionManagementFactory.GetInstance())
                {
                    // The client session is closed whether or not the work order was created.
                    if (clientSession != null)
                        sessionMgr.CloseSession(clientSession);
                }
            }

         	return iWorkOrderId;   
		}

        /// <summary>
        /// An empty requestor name gives null. A name containing %UserName% is looked up by the
        /// account's SID, then the fallback is tried by full name, and if neither exists a user
        /// with the fallback name is created. Any other name is looked up by full name and created
        /// if absent. Example: %UserName% with fallback Help Desk and a SID unknown to Track-It
        /// ends with the user Help Desk being found or created.
        /// </summary>
        private static TrackIt.Core.BOM.Administration.User CreateIncidentRequestor(TrackIt.Core.DataAccess.DBSession session, TrackIt.Business.Administration.Administration admin, IUserAccount userAccount, string requestorName, string fallBack)
        {
            TrackIt.Core.BOM.Administration.User requestor = null;

            //
            // if "%UserName%" is passed then probably find requestor by SID, otherwise find by requestor full name
            //
            if (!String.IsNullOrEmpty(requestorName))
            {
                // Any name that contains the marker takes this branch, and the rest of its text is
                // ignored.
                if (requestorName.IndexOf("%UserName%") >= 0)
                {
                    try
                    {
                        requestor = admin.GetUserBySID(session, userAccount.SID);
                    }
                    catch (TrackIt.Core.DataAccess.ObjectNotFoundException)
                    {
                        try
                        {
                            requestor = admin.GetUserByFullName(session, fallBack);
                        }
                        catch (TrackIt.Core.DataAccess.ObjectNotFoundException)
                        {
                            requestor = new TrackIt.Core.BOM.Administration.User();
                            requestor.FullName = fallBack;
                            // The new user is saved through the same database session that builds
                            // the work order.
                            admin.CreateUser(session, requestor);
                            session.SaveChanges();
                        }
                    }
                }
                else
                {
                    try
                    {
                        requestor = admin.GetUserByFullName(session, requestorName);
                    }
                    catch (TrackIt.Core.DataAccess.ObjectNotFoundException)
                    {
                        requestor = new TrackIt.Core.BOM.Administration.User();
                        requestor.FullName = requestorName;
                        admin.CreateUser(session, requestor);
                        session.SaveChanges();
                    }
                }
            }

            return requestor;
        }
		#endregion

        /// <summary>
        /// A successful reset gives one closed work order and a failed reset one open work order.
        /// AccountLocked gives two: a closed success one followed by an open misuse one. Other
        /// statuses create nothing, and errors are handled as in OnAccountUnlock.
        /// </summary>
        public IUserAccountSubscriberResult OnPasswordReset(IUserAccount userAccount)
        {
            using (MethodTracer mt = (sm_TraceLevel.TraceError) ? new MethodTracer(this.GetType(), new System.Diagnostics.StackFrame()) : null)
            {
                ListenerResult result = null;
                try
                {
                    int WorkOrderId = -1;

                    switch (userAccount.LastPasswordResetStatus)
                    {
                        case PasswordResetStatus.AccountLocked:
                            if (mt != null)
                                mt.TraceVerbose("Work Order Account Locked");
                            WOTemplate template = m_PasswordResetConfig.GetTemplate("OnPasswordReset", "success");
                            WorkOrderId = AddWorkOrder(userAccount, ref template, true);
                            template = m_PasswordResetConfig.GetTemplate("OnPasswordReset", "misuse");
                            // This overwrites the first ID, so for a locked account Values reports
                            // the misuse work order.
                            WorkOrderId = AddWorkOrder(userAccount, ref template, false);
                            break;
                        case PasswordResetStatus.Successful:
                            if (mt != null)
                                mt.TraceVerbose("Work Order Password Reset successfull");
                            WOTemplate template1 = m_PasswordResetConfig.GetTemplate("OnPasswordReset", "success");
                            WorkOrderId = AddWorkOrder(userAccount, ref template1, true);
                            break;
                        case PasswordResetStatus.Failed:
                            if (mt != null)
                                mt.TraceVerbose("Work Order Password Reset failed");
                            WOTemplate template2 = m_PasswordResetConfig.GetTemplate("OnPasswordReset", "failure");
                            WorkOrderId = AddWorkOrder(userAccount, ref template2, false);
                            break;
                        default:
                            //ignore the event
                            break;
                    }
                    // The result always continues. WorkOrderId is -1 when no work order was made.
                    result = new ListenerResult("TrackItListener", true);
                    result.Values["WorkOrderId"] = WorkOrderId;
                }
                catch (BusinessLogicLayerException blException)
                {
                    throw blException;
                }
                catch (Exception ex)
                {
                    BusinessLogicLayerException blException = new BusinessLogicLayerException(BLLErrorCode.Unexpected, ex);
                    blException.FireOnError();
                    throw blException;
                }
                return result;

            }
        }

        /// <summary>
        /// Builds a Track-It SDK application object, identifies the integration, loads the
        /// configured file, sets the admin login name and returns its session.
        /// </summary>
        private TrackItSDK.TrackItSession StartSession()
        {
            TrackItSDK.TrackItApplicationClass tia = new TrackItSDK.TrackItApplicationClass();
            tia.DeveloperIdentification.Identify("Internal SDK User", "Password Reset", "DEVELOPER_KEY_PLACEHOLDER");
            tia.Configuration.ConfigFile = m_TrackItConfigFileName;
            tia.Configuration.SetValue("AdminLoginName", "PWDRESET");

            return tia.Session;
        }
    }
}
