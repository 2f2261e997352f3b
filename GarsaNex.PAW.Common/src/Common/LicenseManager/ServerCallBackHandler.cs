using System.ServiceModel;
using GarsaNex.PAW.Common.ClientService;

namespace GarsaNex.PAW.Common.LicenseManager
{
    /// <summary>
    /// Receives the licence server's calls and hands them to the LicenseManager that opened the channel.
    /// </summary>
    [CallbackBehavior(ConcurrencyMode = ConcurrencyMode.Reentrant)]
    public class ServerCallBackHandler : IClientServerCallback
    {
        private readonly LicenseManager _licenseManager;

        public ServerCallBackHandler(LicenseManager licenseManager)
        {
            _licenseManager = licenseManager;
        }

        public void ServerStopped()
        {
            _licenseManager.SeverStopped();
        }
    }
}
