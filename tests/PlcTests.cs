using System.Drawing;
using Xunit;

namespace Tests
{
    public class PlcTests
    {
        [Fact]
        public void LinkLightFollowsThePlc()
        {
            using (Station station = new Station())
            {
                Station.Plc.Stop();
                try
                {
                    Assert.True(Station.Until(() => station.On(() => station.Form.radioButton1.BackColor) == Color.Red));
                }
                finally
                {
                    // Restarted in finally because Station.Plc is static: a failed wait would
                    // otherwise leave it down for the tests that follow.
                    Station.Plc.Start();
                }
                Assert.True(Station.Until(() => station.On(() => station.Form.radioButton1.BackColor) == Color.Lime));
            }
        }

        [Fact]
        public void ProductIsReadAndAnswered()
        {
            using (Station station = new Station())
            {
                Assert.Equal(10, Station.Plc.Raise("PSN0001-LONG-CODE-OF-40-CHARACTERS-1234 CODE-2 CODE-3", 20000));
                Assert.Equal(new[] { "PSN0001-LONG-CODE-OF-40-CHARACTERS-1234", "CODE-2", "CODE-3" }, new[] { station.Form.PSN, station.Form.PSN2, station.Form.PSN3 });
                Assert.Equal(station.Form.PSN, station.Text("PSNBox"));
                station.RunMes(null);
                Assert.Equal(11, Station.Plc.Raise("PSN0002", 20000));
            }
        }
    }
}
