/*
 * Tests the station window and the system log. Log rows are written with GUID text so each test
 * finds only its own rows. One test opens a window and checks the MAC box and log grid, another
 * checks that the log query is filtered by station, and the third closes a window and checks that
 * PLC requests stop.
 */
using System;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading;
using System.Windows.Forms;
using JALRINOR;
using JALRINOR.BLL;
using JALRINOR.Entity;
using Xunit;

namespace Tests
{
    public class WindowTests
    {
        private static void Write(string localIP, string message)
        {
            // Inserts one log row for the given station, with all other fields fixed to "test".
            System_Bll.WriteLogToDB(new Base_Log { CreateUserID = "test", CreateUserName = "test", LocalIP = localIP, LogMessage = message, Type = "test", ClassName = "test" });
        }

        [Fact]
        public void WindowShowsMacAndThisStationsLogNewestFirst()
        {
            string older = "older " + Guid.NewGuid(), newer = "newer " + Guid.NewGuid();
            // Written before the window opens, so the window loads both rows, newer written
            // second.
            Write(FrmLogin.LocalIP, older);
            Write(FrmLogin.LocalIP, newer);
            using (Station station = new Station())
            {
                string mac = station.Text("macBox");
                Assert.NotEqual("", mac);
                // BitConverter.ToString gives dash-separated hex such as "00-1A-2B-3C-4D-5E", the
                // form the MAC box must match.
                Assert.Contains(mac, NetworkInterface.GetAllNetworkInterfaces().Select(ni => BitConverter.ToString(ni.GetPhysicalAddress().GetAddressBytes())));
                Assert.Equal(new[] { newer, older }, station.Grid().Take(2));
                Assert.Equal(2, station.On(() => ((DataGridView)station.Form.Controls.Find("dataGridView1", true)[0]).Columns.Count));
            }
        }

        [Fact]
        public void LogRowComesBackForItsStationOnly()
        {
            // A fresh GUID as the station means no other rows share it, so Single proves exactly
            // one row returns.
            string localIP = Guid.NewGuid().ToString(), message = "log " + Guid.NewGuid();
            Write(localIP, message);
            Assert.Equal(message, System_Bll.GetSystemLog(localIP).Rows.Cast<System.Data.DataRow>().Single()["LogMessage"]);
            Assert.Empty(System_Bll.GetSystemLog(Guid.NewGuid().ToString()).Rows);
        }

        [Fact]
        public void ClosingTheWindowEndsPolling()
        {
            Station station = new Station();
            station.RunMes(null);
            Assert.Equal(11, Station.Plc.Raise("PSN0001", 20000));
            station.Dispose();
            // Gives polling time to stop, then the request count must stay unchanged for another
            // second.
            Thread.Sleep(500);
            int requests = Station.Plc.Requests;
            Thread.Sleep(1000);
            Assert.Equal(requests, Station.Plc.Requests);
        }
    }
}
