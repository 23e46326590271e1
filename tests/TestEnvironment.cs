/*
 * Builds the process-wide test setup on first use of Business and gives the test classes shared
 * helpers: creating accounts, registering answers, running SQL against the test database, and
 * capturing console and trace output. Start runs once under sm_Lock, so every Business call
 * returns the same BusinessSystem. The public fields Configuration, DirectoryService and Smtp stay
 * null until that first access. Parallel runs are switched off for the assembly because the
 * database, console, trace listeners and account counter are shared.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Configuration;
using System.IO;
using System.Net.Configuration;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Text;
using Mono.Data.Sqlite;
using Quariza.AccountManagement;
using Quariza.UAMS.BusinessLogic;
using Quariza.Utils;
using Configuration = Quariza.Utils.Configuration;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Quariza.UAMS.Tests
{
    /// <summary>
    /// One environment for all tests, as the library keeps its listeners and its connection to the
    /// account management service for the whole process: a fresh database from schema.sql, the
    /// account management stand-in hosted in this process over a directory of TEST\userN accounts
    /// (password pwN, locked), an SMTP recorder, and the configuration file shared with the example.
    /// </summary>
    public static class TestEnvironment
    {
        public const string Domain = "TEST";
        private static readonly object sm_Lock = new object();
        private static BusinessSystem sm_System;
        /// <summary>
        /// The number of the last directory user handed out by NewAccount.
        /// </summary>
        private static int sm_LastUser;

        public static IConfiguration Configuration;
        public static AccountManagerController DirectoryService;
        public static SmtpRecorder Smtp;

        public static BusinessSystem Business
        {
            get
            {
                // The lock makes concurrent first accesses run Start only once.
                lock (sm_Lock)
                {
                    if (sm_System == null)
                        Start();
                    return sm_System;
                }
            }
        }

        private static void Start()
        {
            // Relative paths below, such as uams.db, the schema and the directory file, resolve
            // against the test binaries' folder.
            Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
            // Removing the old database makes each run start from the schema. File.Delete does
            // nothing when the file is absent.
            File.Delete("uams.db");
            Sql(File.ReadAllText("DataAccess/schema.sql"));
            // Two active questions and one inactive one, which QuestionTests relies on.
            Sql("INSERT INTO ChallengeQuestion (Id, Text, DisplayOrder, Active) VALUES (1, 'First pet?', 1, 1), (2, 'Home town?', 2, 1), (3, 'Old question?', 3, 0)");

            Configuration = new Configuration(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile);
            StringBuilder directory = new StringBuilder();
            // The directory file has 60 lines, so at most 60 NewAccount users have a directory
            // entry. For i = 3 the line is TEST|user3|pw3|yes|...-1003|User 3.
            for (int i = 1; i <= 60; i++)
                directory.AppendLine(Domain + "|user" + i + "|pw" + i + "|yes|S-1-5-21-1111111111-2222222222-3333333333-" + (1000 + i) + "|User " + i);
            File.WriteAllText("test-directory.txt", directory.ToString());
            DirectoryService = new AccountManagerController("test-directory.txt");
            IDictionary properties = new Hashtable();
            properties["name"] = "test-host";
            properties["port"] = ((UserAccountConfig)Configuration.GetConfig("UserAccount/AccountManager")).AccountManagerPort;
            ChannelServices.RegisterChannel(new TcpChannel(properties, null, null), false);
            // The controller is published over TCP remoting as AccountManager on the port from the
            // UserAccount/AccountManager configuration, so the library reaches it as a remote
            // service.
            RemotingServices.Marshal(DirectoryService, "AccountManager");

            // The port comes from the application's mail settings, so mail sent with those
            // settings lands in the recorder.
            Smtp = new SmtpRecorder(((SmtpSection)ConfigurationManager.GetSection("system.net/mailSettings/smtp")).Network.Port);
            // The BusinessSystem is created last, once the service and the recorder are already
            // listening.
            sm_System = new BusinessSystem(Configuration);
        }

        /// <summary>Writes a new account row for the next directory user, as an administrator would, and finds it.</summary>
        public static IUserAccount NewAccount()
        {
            // Reading Business first makes sure Start has run before the counter and database are
            // used.
            BusinessSystem system = Business;
            int user = ++sm_LastUser;
            Sql("INSERT INTO UserAccount (Id, DomainName, UserName, EmailAddress, IsEnabled, IsActive, DisabledUntil) " +
                "VALUES (" + (100 + user) + ", '" + Domain + "', 'user" + user + "', 'user" + user + "@example.com', 1, 1, NULL)");
            return system.FindUserAccountByDomainAndName(Domain, "user" + user);
        }

        /// <summary>Registers one answer a question (questions 1, 2, ...) for the account and saves it.</summary>
        public static void RegisterAnswers(IUserAccount account, params string[] answers)
        {
            for (int i = 0; i < answers.Length; i++)
            {
                IQuestionAnswer questionAnswer = Business.CreateQuestionAnswer();
                // Answer i goes to question i + 1 with order i + 1. A single Save at the end
                // stores them all.
                questionAnswer.QuestionId = i + 1;
                questionAnswer.Order = i + 1;
                questionAnswer.Answer = new Answer { Text = answers[i] };
                account.QuestionAnswers.Add(questionAnswer);
            }
            account.Save();
        }

        public static object Sql(string sql)
        {
            using (SqliteConnection connection = new SqliteConnection("Data Source=uams.db"))
            {
                connection.Open();
                // Each call opens its own connection, which is closed on dispose. ExecuteScalar
                // gives the first column of the first row, or null when no row comes back.
                return new SqliteCommand(sql, connection).ExecuteScalar();
            }
        }

        public static int Count(string sql)
        {
            // Convert handles the integer type SQLite returns for COUNT.
            return Convert.ToInt32(Sql(sql));
        }

        /// <summary>What the stand-ins print while the action runs.</summary>
        public static string CaptureConsole(Action action)
        {
            TextWriter standardOutput = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            try
            {
                action();
            }
            finally
            {
                // Restoring in finally puts the console back even if the action throws. In that
                // case the exception propagates and nothing is returned.
                Console.SetOut(standardOutput);
            }
            return output.ToString();
        }

        /// <summary>What is traced while the action runs.</summary>
        public static string CaptureTrace(Action action)
        {
            StringWriter output = new StringWriter();
            TextWriterTraceListener listener = new TextWriterTraceListener(output);
            // The listener is added alongside any existing ones and removed in finally, so
            // captures do not pile up across tests.
            Trace.Listeners.Add(listener);
            try
            {
                action();
            }
            finally
            {
                Trace.Listeners.Remove(listener);
            }
            return output.ToString();
        }
    }
}
