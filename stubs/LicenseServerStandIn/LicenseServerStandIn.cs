// Stand-in for the vendor's licence server (concurrent activation), which can't be had: a WCF
// duplex service on net.tcp://127.0.0.1:<port>/Client speaking the add-in's IClientServer
// contract. It ALWAYS refuses: Register answers false, Connect answers false with no licence.
using System;
using System.ServiceModel;
using GarsaNex.PAW.Common.ClientService;

namespace LicenseServerStandIn
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession)]
    public class RefusingLicenseServer : IClientServer
    {
        public void KeepConnection(Client client)
        {
        }

        public bool? Register(string productId, string productKey, string systemInfo)
        {
            return false;
        }

        public bool Connect(out int? licenseNumber, out int? remainDays, Client client)
        {
            licenseNumber = null;
            remainDays = null;
            return false;
        }

        /// <summary>Opens the service on 127.0.0.1 at the given port; close the host to stop it.</summary>
        public static ServiceHost Open(int port)
        {
            ServiceHost host = new ServiceHost(typeof(RefusingLicenseServer));
            host.AddServiceEndpoint(typeof(IClientServer), new NetTcpBinding(SecurityMode.None),
                string.Format("net.tcp://127.0.0.1:{0}/Client", port));
            host.Open();
            return host;
        }

        static void Main(string[] args)
        {
            int port = int.Parse(args[0]);
            Open(port);
            Console.WriteLine("Licence server stand-in (refuses every client) on port {0}; Ctrl+C stops it.", port);
            System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
        }
    }
}
