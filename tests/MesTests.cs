using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    public class MesTests
    {
        [Fact]
        public void StationComesFromTheMes()
        {
            using (Station station = new Station())
            {
                Assert.Equal(10, Station.Plc.Raise("PSN0001", 20000));
                Assert.Equal(new[] { "L01", "四码合一", "ST0101" }, new[] { station.Text("LineNameBox"), station.Text("StationBox"), station.Text("StationIDBox") });
                string empty = Path.GetTempFileName();
                File.WriteAllText(empty, "{\"stations\":[],\"psns\":[]}");
                // Against this data file, which lists no stations, the MES's WI6027 lookup matches
                // no MAC and answers an empty string, which the station must log as a failed call.
                station.RunMes(empty);
                Assert.Equal(10, Station.Plc.Raise("PSN0001", 20000));
                Assert.Contains("WI6027调用失败！", station.Logged());
            }
        }

        [Fact]
        public void UnissuedPsnIsNotBound()
        {
            using (Station station = new Station())
            {
                station.Type("S1", "K1", "V1");
                Assert.Equal(10, Station.Plc.Raise("PSN9999", 20000));
                Assert.Contains("MES接口WI601K,条码比对失败！", station.Logged());
                Assert.Empty(Station.Mes.Bindings);
            }
        }

        [Fact]
        public void BindingRefusesEmptyValueAndBoundPsn()
        {
            using (Station station = new Station())
            {
                station.Type("S1", "K1", "");
                Assert.Equal(10, Station.Plc.Raise("PSN0001", 20000));
                // Exactly one log line is the binding failure, because the MES refuses a binding
                // with any empty field, such as KP_Value here.
                Assert.Single(station.Logged(), "MES接口WI1032条码邦定失败");
                Assert.Empty(Station.Mes.Bindings);
                station.Type("S1", "K1", "V1");
                Assert.Equal(10, Station.Plc.Raise("PSN0001", 20000));
                // The first of these raises binds PSN0001, and the second is refused because the
                // PSN is already in Bindings; together with the earlier empty-value refusal, this
                // makes two failure lines.
                Assert.Equal(10, Station.Plc.Raise("PSN0001", 20000));
                Assert.Equal(2, station.Logged().Count(l => l == "MES接口WI1032条码邦定失败"));
            }
        }

        [Fact]
        public void GoodProductIsBoundSubmittedAndLogged()
        {
            using (Station station = new Station())
            {
                station.Type("S1", "K1", "V1");
                Assert.Equal(10, Station.Plc.Raise("PSN0001", 20000));
                Assert.Equal("V1", (string)Station.Mes.Bindings["PSN0001"]["KP_Value"]);
                Assert.Equal("ST0101", (string)Station.Mes.Results.Single()["testStationId"]);
                Assert.Equal("PSN:PSN0001,S_NM:S1,KP_NM:K1,KP_Value:V1", station.Logged().First());
                Assert.Equal("PSN:PSN0001,S_NM:S1,KP_NM:K1,KP_Value:V1", station.Grid().First());
                JObject bound = JObject.Parse("{\"content\":{\"PSN\":\"PSN0001\"}}");
                // ST0999 is not a station in the data file, so the MES refuses the result and
                // WI6041 returns false.
                Assert.False(station.On(() => station.Form.WI6041("L01", "四码合一", "ST0999", bound)));
                Assert.Contains("MES接口WI6041数据提交失败", station.Logged());
            }
        }
    }
}
