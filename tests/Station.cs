using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using JALRINOR;
using JALRINOR.BLL;
using JALRINOR.WebService;
using JALRINOR.wt;
using Mes;
using Newtonsoft.Json.Linq;
using Plc;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// One station window, run as Program runs it on a UI thread of its own,
    /// beside the PLC stand-in and a MES stand-in started anew with the window's key.
    /// </summary>
    public sealed class Station : IDisposable
    {
        /// <summary>
        /// Created and started once per test run on port 502, so its request count carries over
        /// from earlier tests.
        /// </summary>
        public static readonly PlcServer Plc = new PlcServer(502);
        public static MesServer Mes;
        public readonly Frmwt Form;
        public readonly Thread Polling;
        private readonly Thread ui;
        private readonly DateTime opened = DateTime.Now;

        static Station()
        {
            Plc.Start();
        }

        public Station()
        {
            // Assigned on the UI thread; it is read only after the Shown wait, so it is set by
            // then.
            Frmwt form = null;
            ManualResetEventSlim shown = new ManualResetEventSlim();
            ui = new Thread(() =>
            {
                form = new Frmwt("");
                form.Shown += (sender, e) => shown.Set();
                Application.Run(form);
            });
            // Windows Forms needs a single-threaded apartment on the thread that runs the message
            // loop.
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
            // Fails the test if Shown has not fired within 30 seconds.
            Assert.True(shown.Wait(30000), "the window did not open");
            Form = form;
            // Taken by reflection so that tests and Dispose can observe when polling ends.
            Polling = (Thread)typeof(Frmwt).GetField("receiveDataThread", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
            RunMes("mes.json");
        }

        /// <summary>Starts the MES stand-in on the data file, its first station being this one, or leaves it stopped when that is null.</summary>
        public void RunMes(string dataFile)
        {
            Mes?.Stop();
            Mes = null;
            if (dataFile == null)
                return;
            string key = (string)typeof(Frmwt).GetField("encryptionKey", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Form);
            JObject data = JObject.Parse(File.ReadAllText(dataFile));
            // Only the first station gets this window's MAC, with dashes turned to colons, so
            // "00-1A-2B" becomes "00:1A:2B".
            foreach (JToken station in data["stations"].Take(1))
                station["mac"] = Text("macBox").Replace('-', ':');
            dataFile = Path.GetTempFileName();
            File.WriteAllText(dataFile, data.ToString());
            Mes = new MesServer(new WMISoapClient().Endpoint.Address.Uri.ToString(), key, dataFile);
            File.Delete(dataFile);
            Mes.Start();
        }

        public T On<T>(Func<T> read)
        {
            // Invoke runs the delegate on the UI thread and blocks until it returns, and the cast
            // unboxes its result.
            return (T)Form.Invoke(read);
        }

        public string Text(string box)
        {
            // Searches nested controls and takes the first match, so an unknown name throws.
            return On(() => Form.Controls.Find(box, true)[0].Text);
        }

        public void Type(string sNM, string kpNM, string kpValue)
        {
            // Each box is set in a separate Invoke, so the UI thread may run between the three
            // writes.
            On(() => Form.Controls.Find("SNMBox", true)[0].Text = sNM);
            On(() => Form.Controls.Find("KPNMBox", true)[0].Text = kpNM);
            On(() => Form.Controls.Find("KPValueBox", true)[0].Text = kpValue);
        }

        /// <summary>The lines of the grid, top first.</summary>
        public string[] Grid()
        {
            DataGridView grid = (DataGridView)Form.Controls.Find("dataGridView1", true)[0];
            // Null values are dropped, so blank cells yield no line.
            return On(() => grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells["LogMessage"].Value as string).Where(l => l != null).ToArray());
        }

        /// <summary>This station's log lines written since the window opened.</summary>
        public string[] Logged()
        {
            return System_Bll.GetSystemLog(FrmLogin.LocalIP).Rows.Cast<DataRow>()
                .Where(r => (DateTime)r["CreateTime"] >= opened).Select(r => (string)r["LogMessage"]).ToArray();
        }

        public static bool Until(Func<bool> condition)
        {
            // Polls up to 100 times at 100 ms, about ten seconds, then checks once more for the
            // result.
            for (int i = 0; i < 100 && !condition(); i++)
                Thread.Sleep(100);
            return condition();
        }

        public void Dispose()
        {
            // Closing the form ends Application.Run, which lets the UI thread finish.
            Form.Invoke(new Action(Form.Close));
            // Each join waits up to ten seconds, and its result is ignored.
            ui.Join(10000);
            Polling.Join(10000);
        }
    }
}
