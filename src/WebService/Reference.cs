// Service reference to the MES's web service WMI (SOAP 1.1, port WMISoap).
namespace JALRINOR.WebService
{
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName = "WebService.WMISoap")]
    public interface WMISoap
    {
        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/WMI01", ReplyAction = "*")]
        string WMI01(string str);
    }

    public partial class WMISoapClient : System.ServiceModel.ClientBase<WMISoap>, WMISoap
    {
        public string WMI01(string str)
        {
            // Mono's HTTP client can deadlock when called on a window's thread: the call runs on the thread pool.
            return System.Threading.Tasks.Task.Run(() => Channel.WMI01(str)).GetAwaiter().GetResult();
        }
    }
}
