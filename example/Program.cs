// The one short example: finds the account named on the command line, prints its full name and
// its registered questions and, given the answers and a new password, authenticates by answers
// and resets the password. An account with no answers yet registers the given ones first.
using System;
using Quariza.UAMS;
using Quariza.UAMS.BusinessLogic;
using Quariza.Utils;

class Program
{
    static int Main(string[] args)
    {
        // Exit codes: 2 for too few arguments, 1 for an unknown account or a refused operation,
        // and 0 otherwise.
        if (args.Length < 2)
        {
            Console.WriteLine(@"usage: mono Example.exe DOMAIN USER [ANSWER... NEWPASSWORD]");
            return 2;
        }
        IConfiguration configuration = new Configuration(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile);
        IBusinessSystem system = new BusinessSystem(configuration, true);
        IUserAccount account = system.FindUserAccountByDomainAndName(args[0], args[1]);
        if (account == null)
        {
            Console.WriteLine("No account " + args[0] + @"\" + args[1]);
            return 1;
        }
        Console.WriteLine("Full name: " + account.FullName);
        try
        {
            // Registration runs only for an account with no answers yet and at least four
            // arguments, that is one answer plus the new password.
            if (account.QuestionAnswers.Count == 0 && args.Length > 3)
            {
                IQuestionGroups groups = system.GetQuestionGroups();
                // The check i + 3 < args.Length keeps the last argument, the new password, out of
                // the answers. With D U a1 a2 P (length 5), i runs 0 and 1 and takes a1 and a2.
                // The loop also stops at the number of groups.
                for (int i = 0; i < groups.Count && i + 3 < args.Length; i++)
                {
                    IQuestionAnswer questionAnswer = system.CreateQuestionAnswer();
                    // Takes from group i the question at index i modulo the group's size; for
                    // group 2 with two questions that is index 0. A group with no questions makes
                    // the modulo throw, which the catch below reports.
                    questionAnswer.QuestionId = groups[i][i % groups[i].Count].Id;
                    questionAnswer.Order = i + 1;
                    questionAnswer.Answer = new Answer { Text = args[i + 2] };
                    account.QuestionAnswers.Add(questionAnswer);
                }
                account.Save();
                Console.WriteLine("Registered " + account.QuestionAnswers.Count + " answers");
                // Reads the account again, so the listing below shows the account as stored rather
                // than the objects built above.
                account = system.FindUserAccountByDomainAndName(args[0], args[1]);
            }
            foreach (IQuestionAnswer questionAnswer in account.QuestionAnswers)
                Console.WriteLine("Question " + questionAnswer.Order + ": " + questionAnswer.Question.Text + " " + questionAnswer.Answer.Text);
            if (args.Length > 3)
            {
                // Puts the given answers into the account's answer objects in order, with the same
                // bound as above, before Authenticate is called with null as its second argument.
                for (int i = 0; i < account.QuestionAnswers.Count && i + 3 < args.Length; i++)
                    account.QuestionAnswers[i].Answer.Text = args[i + 2];
                bool authenticated = account.Authenticate(AuthenticationType.QuestionAnswer, null);
                Console.WriteLine("Authenticated: " + authenticated);
                if (authenticated)
                {
                    // The new password is always the last argument.
                    account.ResetPassword(args[args.Length - 1]);
                    Console.WriteLine("Password reset: " + account.LastPasswordResetStatus);
                }
            }
        }
        catch (Exception exception)
        {
            BusinessLogicLayerException businessException = exception as BusinessLogicLayerException;
            // A business error prints the name of its error code; any other exception prints its
            // message.
            Console.WriteLine("Refused: " + (businessException != null ? ((BLLErrorCode)businessException.ErrorCode).ToString() : exception.Message));
            return 1;
        }
        return 0;
    }
}
