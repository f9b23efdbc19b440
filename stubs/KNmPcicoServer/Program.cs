// Stand-in for the company's WCF application server: hosts KNmPcicoService at the address of
// its first argument until the process is stopped.
using System;
using System.ServiceModel;
using System.Threading;
using KNmPcicoBD.ServiceReference;

namespace KNmPcicoServer
{
    public class Program
    {
        static void Main(string[] args)
        {
            Open(args[0]);
            Console.WriteLine("Listening at " + args[0]);
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>Opens KNmPcicoService at the address, one instance a session.</summary>
        public static ServiceHost Open(string address)
        {
            ServiceHost host = new ServiceHost(typeof(KNmPcicoService));
            host.AddServiceEndpoint(typeof(IKNmPcicoWCF), new NetTcpBinding(SecurityMode.None), address);
            host.Open();
            return host;
        }
    }
}
