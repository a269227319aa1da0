// Stand-in for the factory's MES (a server that commands the lines): answers the operation WMI01 of the
// web service WMI as a SOAP 1.1 service does. Each request is JSON encrypted with AES-256 (ECB, PKCS7,
// base64) under the station's key; the JSON answer is worked out from the request and the data file
// (the stations and the PSNs issued). Bindings and results are kept while it runs.
// Usage: Mes.exe <endpoint address> <AES key> <data file>
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Mes
{
    public class MesServer
    {
        private static readonly XNamespace soap = "http://schemas.xmlsoap.org/soap/envelope/", tempuri = "http://tempuri.org/";
        public readonly Dictionary<string, JObject> Bindings = new Dictionary<string, JObject>();
        public readonly List<JToken> Results = new List<JToken>();
        private readonly HttpListener listener = new HttpListener();
        private readonly byte[] key;
        private readonly JObject data;

        public MesServer(string address, string key, string dataFile)
        {
            listener.Prefixes.Add(new Uri(address).GetLeftPart(UriPartial.Authority) + "/");
            this.key = Encoding.UTF8.GetBytes(key);
            data = JObject.Parse(File.ReadAllText(dataFile));
        }

        public void Start()
        {
            listener.Start();
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        HttpListenerContext context = listener.GetContext();
                        try
                        {
                            Handle(context);
                        }
                        catch (Exception ex)
                        {
                            // When a request fails before its answer is written, only the message
                            // is printed, and disposing the response sends the default status 200
                            // with no body, whereas a SOAP 1.1 service answers HTTP 500 with a
                            // Fault.
                            Console.WriteLine(ex.Message);
                        }
                    }
                }
                catch (ObjectDisposedException) { }
                catch (HttpListenerException) { }
            }) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Close();
        }

        private void Handle(HttpListenerContext context)
        {
            using (HttpListenerResponse response = context.Response)
            {
                XElement call = XDocument.Load(context.Request.InputStream).Root.Element(soap + "Body").Elements().First();
                string request = Decrypt(call.Elements().First().Value);
                string answer = Answer(JObject.Parse(request));
                Console.WriteLine("<< " + request + Environment.NewLine + ">> " + answer);
                XElement envelope = new XElement(soap + "Envelope", new XElement(soap + "Body",
                    new XElement(tempuri + "WMI01Response", new XElement(tempuri + "WMI01Result", answer))));
                byte[] body = Encoding.UTF8.GetBytes(envelope.ToString(SaveOptions.DisableFormatting));
                response.ContentType = "text/xml; charset=utf-8";
                response.KeepAlive = false;
                response.OutputStream.Write(body, 0, body.Length);
            }
        }

        private string Decrypt(string text)
        {
            RijndaelManaged aes = new RijndaelManaged { Key = key, Mode = CipherMode.ECB, Padding = PaddingMode.PKCS7 };
            byte[] bytes = Convert.FromBase64String(text);
            return Encoding.UTF8.GetString(aes.CreateDecryptor().TransformFinalBlock(bytes, 0, bytes.Length));
        }

        private string Answer(JObject request)
        {
            JToken parameter = request["methodparameter"];
            switch ((string)request["method"])
            {
                case "MES_BA_WI6027":
                    JToken station = data["stations"].FirstOrDefault(s => (string)s["mac"] == (string)parameter["mac"]);
                    if (station == null)
                        return "";
                    JObject content = new JObject { ["Line"] = station["Line"], ["Station"] = station["Station"], ["StationID"] = station["StationID"] };
                    return new JObject { ["state"] = "true", ["content"] = new JArray(content) }.ToString(Formatting.None);
                case "MES_BA_WI601K":
                    return State(Issued((string)parameter["BarCode"]));
                case "MES_AS_WI1032":
                    string psn = (string)parameter["PSN"];
                    JObject binding = new JObject { ["PSN"] = psn, ["S_NM"] = parameter["S_NM"], ["KP_NM"] = parameter["KP_NM"], ["KP_Value"] = parameter["KP_Value"] };
                    if (!Issued(psn) || Bindings.ContainsKey(psn) || binding.Values().Any(v => string.IsNullOrEmpty((string)v)))
                        return State(false);
                    Bindings[psn] = binding;
                    return new JObject { ["state"] = "true", ["content"] = binding }.ToString(Formatting.None);
                case "MES_BA_WI6041":
                    JToken result = parameter["content"]["testresult"];
                    bool held = Bindings.ContainsKey((string)result["psn"] ?? "") && data["stations"].Any(s =>
                        (string)s["Line"] == (string)result["linename"] && (string)s["Station"] == (string)result["testStationName"] && (string)s["StationID"] == (string)result["testStationId"]);
                    if (held)
                        Results.Add(result);
                    return State(held);
            }
            return State(false);
        }

        private bool Issued(string psn)
        {
            return data["psns"].Any(p => (string)p == psn);
        }

        private static string State(bool state)
        {
            return "{\"state\":\"" + (state ? "true" : "false") + "\"}";
        }

        static void Main(string[] args)
        {
            new MesServer(args[0], args[1], args[2]).Start();
            Console.WriteLine("MES at " + args[0]);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
