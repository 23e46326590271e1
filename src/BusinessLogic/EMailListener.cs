/*
 * Sends e-mail notices to the affected user for password resets, account unlocks, registrations
 * and registry updates. Each event checks the SMTP settings first and then the MAPI settings, and
 * a channel is used only when both its settings and the chosen template are active. SMTP mail is
 * built and sent here through MailSender, with the template subject and the message expanded for
 * the account. MAPI mail goes out through the account's own SendEMailNotification. Errors are
 * caught, wrapped as Unexpected, raised and traced but never thrown, so an SMTP failure skips that
 * event's MAPI step without stopping the event.
 */
using System;
using System.Diagnostics;

using Quariza.UAMS.DataAccess;
using Quariza.Utils;
using Quariza.Utils.Diagnostics;


namespace Quariza.UAMS.BusinessLogic
{
	//Made this class as public because TrackItSDK Event mechanism fails otherwise
	public class EMailListener : IUserAccountSubscriber 
	{
		#region private data members
		/// <summary>
		/// A MethodTracer exists only when error tracing is on, which is why every use of mt is
		/// null-checked.
		/// </summary>
		static TraceSwitch sm_TraceLevel = new TraceSwitch("BusinessLogicLayer", "Tracing switch for the Business Logic Layer");
		/// <summary>
		/// Settings and templates for the MAPI channel, looked up by MAPI plus the event name and
		/// outcome.
		/// </summary>
		private EMailListenerConfig m_MAPI;
		/// <summary>
		/// Settings and templates for the SMTP channel, including server, mailbox, password and
		/// sender.
		/// </summary>
		private EMailListenerConfig m_SMTP;

		/// <summary>
		/// Read only by StartSession.
		/// </summary>
		private string m_TrackItConfigFileName;
		private AccountListenersHelper m_ListenerHelper;
		#endregion

		/// <summary>
		/// The casts throw InvalidCastException if a section holds another type.
		/// Data/GeneralSettings is dereferenced at once.
		/// </summary>
		public EMailListener(IConfiguration configuration)
		{
			m_SMTP = (EMailListenerConfig) configuration.GetConfig("EMailListener/SMTP");
			m_MAPI = (EMailListenerConfig) configuration.GetConfig("EMailListener/MAPI");
			DataConfig dataConfig = (DataConfig) configuration.GetConfig("Data/GeneralSettings");
            m_TrackItConfigFileName = dataConfig.TrackItConfigFileName;
			m_ListenerHelper = new AccountListenersHelper();
		}

		#region IUserAccountSubscriber Members

		/// <summary>
		/// Any status other than Successful, including AccountLocked, selects the failure template.
		/// Errors are traced and raised but not rethrown.
		/// </summary>
		public IUserAccountSubscriberResult OnPasswordReset(IUserAccount userAccount)
		{
            using (MethodTracer mt = (sm_TraceLevel.TraceError)?new MethodTracer(this.GetType(), new System.Diagnostics.StackFrame()):null)
            {
                ListenerResult result = null;
                try
                {
                    if (m_SMTP.Active)
                    {
                        EMailTemplateData SMTPTemplateData = null;

                        if (userAccount.LastPasswordResetStatus == PasswordResetStatus.Successful)
                        {
                            SMTPTemplateData = m_SMTP.GetTemplate("SMTP", "OnPasswordReset", "success");
                        }
                        else
                        {
                            SMTPTemplateData = m_SMTP.GetTemplate("SMTP", "OnPasswordReset", "failure");
                        }

                        if (SMTPTemplateData.Active)
                        {
                            // The recipient is the account's own address. The message is the
                            // template text expanded for this account by the listeners helper.
                            MailSender mailSender = new MailSender()
                            {
                                SMTPServer = m_SMTP.Server,
                                MailBox = m_SMTP.Mailbox,
                                Password = m_SMTP.Password,
                                UserName = m_SMTP.FromName,
                                SenderAddress = m_SMTP.FromAddress,
                                Subject = SMTPTemplateData.Subject,
                                Recipient = userAccount.EmailAddress,
                                MessageText = m_ListenerHelper.GetExpandedDescription(userAccount, SMTPTemplateData.Message)
                            };
                            mailSender.send();
                        }
                    }

                    if (m_MAPI.Active)
                    {
                        EMailTemplateData MAPITemplateData = null;
                        if (userAccount.LastPasswordResetStatus == PasswordResetStatus.Successful)
                        {
                            MAPITemplateData = m_MAPI.GetTemplate("MAPI", "OnPasswordReset", "success");
                        }
                        else
                        {
                            MAPITemplateData = m_MAPI.GetTemplate("MAPI", "OnPasswordReset", "failure");
                        }
                        if (MAPITemplateData.Active)
                        {
                            new MailSender()
                            {
                                ExchangeServer = m_MAPI.Server,
                                MailBox = m_MAPI.Mailbox,
                                UserName = m_MAPI.FromName,
                                SenderAddress = m_MAPI.FromAddress
                            };
                            // Mail on this channel is delivered by the account object itself, with
                            // the same kind of subject and expanded message as the SMTP path.
                            userAccount.SendEMailNotification(userAccount.EmailAddress, MAPITemplateData.Subject, m_ListenerHelper.GetExpandedDescription(userAccount, MAPITemplateData.Message));
                        }
                    }
                }
                catch (Exception ex)
                {
                    // The error is wrapped and reported but swallowed, so the event and the other
                    // listeners carry on.
                    var blException = new BusinessLogicLayerException(BLLErrorCode.Unexpected, ex);
                    blException.FireOnError();
                    if (mt != null)
                        mt.TraceError(blException);
                }
                return result;
            }

		}

		/// <summary>
		/// Follows the same flow as OnPasswordReset with the unlock templates. Any status other
		/// than Successful uses the failure template.
		/// </summary>
		public IUserAccountSubscriberResult OnAccountUnlock(IUserAccount userAccount)
		{
            using (MethodTracer mt = (sm_TraceLevel.TraceError) ? new MethodTracer(this.GetType(), new System.Diagnostics.StackFrame()) : null)
		{
			ListenerResult result = null;
			try
			{
				if(m_SMTP.Active)
				{
					EMailTemplateData SMTPTemplateData = null;

					if(userAccount.LastAccountUnlockStatus == AccountUnlockStatus.Successful)
					{
						SMTPTemplateData = m_SMTP.GetTemplate("SMTP", "OnAccountUnlock", "success");
					}
					else
					{
						SMTPTemplateData = m_SMTP.GetTemplate("SMTP", "OnAccountUnlock", "failure");
					}

					if(SMTPTemplateData.Active)
					{
						MailSender mailSender = new MailSender()
						{
							SMTPServer = m_SMTP.Server,
							MailBox = m_SMTP.Mailbox,
							Password = m_SMTP.Password,
							UserName = m_SMTP.FromName,
							SenderAddress = m_SMTP.FromAddress,
							Subject = SMTPTemplateData.Subject,
							Recipient = userAccount.EmailAddress,
							MessageText = m_ListenerHelper.GetExpandedDescription(userAccount, SMTPTemplateData.Message)
						};
						mailSender.send();
					}
				}

                // As in OnPasswordReset, this step runs only if the SMTP step did not throw.
                if (m_MAPI.Active)
                {
                    EMailTemplateData MAPITemplateData = null;
                    if (userAccount.LastAccountUnlockStatus == AccountUnlockStatus.Successful)
                    {
                        MAPITemplateData = m_MAPI.GetTemplate("MAPI", "OnAccountUnlock", "success");
                    }
                    else
                    {
                        MAPITemplateData = m_MAPI.GetTemplate("MAPI", "OnAccountUnlock", "failure");
                    }
                    if (MAPITemplateData.Active)
                    {
                        new MailSender()
                        {
                            ExchangeServer = m_MAPI.Server,
                            MailBox = m_MAPI.Mailbox,
                            UserName = m_MAPI.FromName,
                            SenderAddress = m_MAPI.FromAddress
                        };
                        userAccount.SendEMailNotification(userAccount.EmailAddress, MAPITemplateData.Subject, m_ListenerHelper.GetExpandedDescription(userAccount, MAPITemplateData.Message));
						}

                    }
                }

			catch(Exception ex) 
			{
				var blException = new BusinessLogicLayerException(BLLErrorCode.Unexpected, ex);
					blException.FireOnError();
                if (mt != null)
                    mt.TraceError(blException);
			}
			return result;
            }
		}

		public IUserAccountSubscriberResult OnAuthenticate(IUserAccount userAccount)
		{
			return new ListenerResult("", true);
		}

		/// <summary>
		/// Sends the success template of the OnRegisterUserAccount group. A continuing result is
		/// always returned, even when sending failed.
		/// </summary>
		public IUserAccountSubscriberResult OnRegisterUserAccount(IUserAccount userAccount)
		{
			//always return success and continue other listeners to execute their code
            using (MethodTracer mt = (sm_TraceLevel.TraceError)?new MethodTracer(this.GetType(), new System.Diagnostics.StackFrame()):null)
            {
            try 
			{
				if(m_SMTP.Active)
				{
					EMailTemplateData SMTPTemplateData = m_SMTP.GetTemplate("SMTP", "OnRegisterUserAccount", "success");

					if(SMTPTemplateData.Active)
					{
						MailSender mailSender = new MailSender()
						{
							SMTPServer = m_SMTP.Server,
							MailBox = m_SMTP.Mailbox,
							Password = m_SMTP.Password,
							UserName = m_SMTP.FromName,
							SenderAddress = m_SMTP.FromAddress,
							Subject = SMTPTemplateData.Subject,
							Recipient = userAccount.EmailAddress,
							MessageText = m_ListenerHelper.GetExpandedDescription(userAccount, SMTPTemplateData.Message)
						};
						mailSender.send();
					}
				}

				if(m_MAPI.Active)
				{
					EMailTemplateData MAPITemplateData = m_MAPI.GetTemplate("MAPI", "OnRegisterUserAccount", "success");
					if (MAPITemplateData.Active)
					{
					    new MailSender()
						{
							ExchangeServer = m_MAPI.Server,
							MailBox = m_MAPI.Mailbox,
							UserName = m_MAPI.FromName,
							SenderAddress = m_MAPI.FromAddress
						};
						userAccount.SendEMailNotification(userAccount.EmailAddress, MAPITemplateData.Subject, m_ListenerHelper.GetExpandedDescription(userAccount, MAPITemplateData.Message));
					}
				}
			}

                catch (Exception ex)
                {
                    var blException = new BusinessLogicLayerException(BLLErrorCode.Unexpected, ex);
                    blException.FireOnError();
                    if (mt != null)
                        mt.TraceError(blException);

                }
			return new ListenerResult("", true);
            }
		}

		/// <summary>
		/// Uses the failure template of the OnRegisterUserAccount group, so registry updates share
		/// their template set with registrations. The result always continues.
		/// </summary>
		public IUserAccountSubscriberResult OnUpdateUserAccountRegistry(IUserAccount userAccount)
		{
			//always return success and continue other listeners to execute their code
            using (MethodTracer mt = (sm_TraceLevel.TraceError) ? new MethodTracer(this.GetType(), new System.Diagnostics.StackFrame()) : null)
            {
                try
                {
			        if(m_SMTP.Active)
			        {
				        EMailTemplateData SMTPTemplateData = m_SMTP.GetTemplate("SMTP", "OnRegisterUserAccount", "failure");

				        if(SMTPTemplateData.Active)
				        {
					        MailSender mailSender = new MailSender()
					        {
						        SMTPServer = m_SMTP.Server,
						        MailBox = m_SMTP.Mailbox,
						        Password = m_SMTP.Password,
						        UserName = m_SMTP.FromName,
						        SenderAddress = m_SMTP.FromAddress,
						        Subject = SMTPTemplateData.Subject,
						        Recipient = userAccount.EmailAddress,
						        MessageText = m_ListenerHelper.GetExpandedDescription(userAccount, SMTPTemplateData.Message)
					        };
					        mailSender.send();
				        }
			        }

                    if (m_MAPI.Active)
                    {
                        EMailTemplateData MAPITemplateData = m_MAPI.GetTemplate("MAPI", "OnRegisterUserAccount", "failure");
                        if (MAPITemplateData.Active)
                        {
                            new MailSender()
                            {
                                ExchangeServer = m_MAPI.Server,
                                MailBox = m_MAPI.Mailbox,
                                UserName = m_MAPI.FromName,
                                SenderAddress = m_MAPI.FromAddress
                            };
                            userAccount.SendEMailNotification(userAccount.EmailAddress, MAPITemplateData.Subject, m_ListenerHelper.GetExpandedDescription(userAccount, MAPITemplateData.Message));

							}

                        }
                    
                }

                catch (Exception ex)
                {
                    var blException = new BusinessLogicLayerException(BLLErrorCode.Unexpected, ex);
                    blException.FireOnError();
                    if (mt != null)
                        mt.TraceError(blException);

                }
                return new ListenerResult("", true);
            }

		}

		public void OnEventNotificationComplete(IUserAccount userAccount, UserAccountEventType eventType)
		{
			//No post-processing is required in this listener
		}
		#endregion

		/// <summary>
		/// Same SDK setup as in TrackItListener: it identifies the integration, loads the
		/// configured file and returns the session.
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
