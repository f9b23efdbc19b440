// Stand-in for the company's WCF application server: hosts KNmPcicoService at the address of
// its first argument until the process is stopped.
using System;
using System.ServiceModel;
using System.Threading;
using KNmPcicoBD.ServiceReference;

namespace KNmPcicoServer
{
    class Program
    {
        static void Main(string[] args)
        {
            ServiceHost host = new ServiceHost(typeof(KNmPcicoService));
            host.AddServiceEndpoint(typeof(IKNmPcicoWCF), new NetTcpBinding(SecurityMode.None), args[0]);
            host.Open();
            Console.WriteLine("Listening at " + args[0]);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
