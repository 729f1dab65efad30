// STAND-IN for the SENS interop types (SensEvents): the network event interface a subscriber
// implements, and its quality-of-connection record. SENS itself is a Windows service.
namespace SensEvents
{
    public struct SENS_QOCINFO
    {
    }

    public interface ISensNetwork
    {
        void ConnectionMade(string bstrConnection, uint ulType, ref SENS_QOCINFO lpQOCInfo);
        void ConnectionMadeNoQOCInfo(string bstrConnection, uint ulType);
        void ConnectionLost(string bstrConnection, uint ulType);
        void DestinationReachable(string bstrDestination, string bstrConnection, uint ulType, ref SENS_QOCINFO lpQOCInfo);
        void DestinationReachableNoQOCInfo(string bstrDestination, string bstrConnection, uint ulType);
    }
}
