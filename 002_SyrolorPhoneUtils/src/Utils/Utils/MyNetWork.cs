/*
 * Network checks for the phone. IsNetworkAvailable combines the general availability flag with the
 * phone's current interface type, and Is3GConnection reports whether that type is mobile
 * broadband.
 */
using Microsoft.Phone.Net.NetworkInformation;
namespace Utils
{
    public class MyNetwork
    {
        /// <summary>
        /// Needs both a true availability flag and an interface type other than None or Loopback.
        /// Failing either check returns false.
        /// </summary>
        public  static bool IsNetworkAvailable() 
        {
            if (!System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable()) 
            {
                return false;
            } 
            if (Microsoft.Phone.Net.NetworkInformation.NetworkInterface.NetworkInterfaceType
                == Microsoft.Phone.Net.NetworkInformation.NetworkInterfaceType.None ||
                Microsoft.Phone.Net.NetworkInformation.NetworkInterface.NetworkInterfaceType
                == Microsoft.Phone.Net.NetworkInformation.NetworkInterfaceType.Loopback) 
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// True only for GSM or CDMA mobile broadband. Wi-Fi or Ethernet return false even when
        /// connected.
        /// </summary>
        public static bool Is3GConnection()
        {
            if (System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable())
            {
                if (Microsoft.Phone.Net.NetworkInformation.NetworkInterface.NetworkInterfaceType == Microsoft.Phone.Net.NetworkInformation.NetworkInterfaceType.MobileBroadbandGsm ||
                    Microsoft.Phone.Net.NetworkInformation.NetworkInterface.NetworkInterfaceType == Microsoft.Phone.Net.NetworkInformation.NetworkInterfaceType.MobileBroadbandCdma)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
