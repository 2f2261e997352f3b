using System.Runtime.Serialization;
using System.ServiceModel;

namespace GarsaNex.PAW.Common.ClientService
{
    /// <summary>
    /// The licence server's duplex contract (net.tcp, endpoint "Client"), as LicenseManager calls it.
    /// </summary>
    [ServiceContract(CallbackContract = typeof(IClientServerCallback), SessionMode = SessionMode.Required)]
    public interface IClientServer
    {
        /// <summary>Keeps the client's seat while it runs (called every minute).</summary>
        [OperationContract]
        void KeepConnection(Client client);

        /// <summary>Registers this machine for the key: true = registered, false = no registration left.</summary>
        [OperationContract]
        bool? Register(string productId, string productKey, string systemInfo);

        /// <summary>Takes a seat: true when one is free; licenseNumber is the licence type code, remainDays the days left.</summary>
        [OperationContract]
        bool Connect(out int? licenseNumber, out int? remainDays, Client client);
    }

    /// <summary>Calls the server makes back to its clients.</summary>
    public interface IClientServerCallback
    {
        [OperationContract(IsOneWay = true)]
        void ServerStopped();
    }

    /// <summary>The machine taking a seat; Name and IpAddress are encrypted when Comment is "Secure".</summary>
    [DataContract]
    public class Client
    {
        [DataMember] public string Name { get; set; }
        [DataMember] public string IpAddress { get; set; }
        [DataMember] public string Comment { get; set; }
        [DataMember] public string ProductKey { get; set; }
        [DataMember] public string ProductId { get; set; }
    }
}
