// A stand-in for the account management service's host, written for this project.
// Usage: mono Quariza.AccountManagement.exe PORT DIRECTORY_FILE
using System;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Threading;

namespace Quariza.AccountManagement
{
    public class Program
    {
        public static void Main(string[] args)
        {
            int port = int.Parse(args[0]);
            AccountManagerController controller = new AccountManagerController(args[1]);
            ChannelServices.RegisterChannel(new TcpChannel(port), false);
            RemotingServices.Marshal(controller, "AccountManager");
            Console.WriteLine("AccountManager listening on tcp://localhost:" + port + "/AccountManager");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
