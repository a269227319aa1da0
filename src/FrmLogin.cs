// Stand-in for the login screen, which is not part of this code:
// the signed-in user is the operating system's account, LocalIP is this machine's IPv4 address.
using System;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace JALRINOR
{
    public static class FrmLogin
    {
        public static string LoginUserID = Environment.UserName;
        public static string loginUserName = Environment.UserName;
        public static string LocalIP = NetworkInterface.GetAllNetworkInterfaces()
            .Where(ni => ni.NetworkInterfaceType != NetworkInterfaceType.Loopback)
            .SelectMany(ni => ni.GetIPProperties().UnicastAddresses).Select(a => a.Address)
            .Where(a => a.AddressFamily == AddressFamily.InterNetwork)
            .DefaultIfEmpty(IPAddress.Loopback).First().ToString();
    }
}
