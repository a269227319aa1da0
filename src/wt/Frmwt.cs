/*
 * Polls a Modbus TCP device on a background thread and, when holding register 5 reads 1, reads
 * three 20-register blocks as text barcodes. It then runs a chain of encrypted web-service calls
 * on the UI thread and writes 10 back to register 5, or 11 if anything threw. Every read and write
 * first calls ConnectServer, which shares the tcpClient and isConnected state and reconnects after
 * any failure cleared the flag. LabelShow chains WI6027, WI601K, WI1032 and WI6041, and each call
 * runs only when the previous one succeeded. Results are logged through System_Bll and shown in
 * the grid.
 */
using System;
using System.Linq;
using System.Windows.Forms;

using System.IO.Ports;
using System.Threading;
using JALRINOR.BLL;
using Newtonsoft.Json;
using System.Drawing;
using System.Net.Sockets;
using System.Configuration;
using EasyModbus;
using Newtonsoft.Json.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Net.NetworkInformation;

namespace JALRINOR.wt
{
    public partial class Frmwt : WindowParent
    {
        /// <summary>
        /// Runs ReceiveData; marked as a background thread in the constructor and aborted in
        /// Frmwt_FormClosed.
        /// </summary>
        private Thread receiveDataThread;
        private ModbusClient tcpClient;
        /// <summary>
        /// Read once from the app settings key IPAddress; it is null if the key is absent.
        /// </summary>
        private string ipAddress = ConfigurationManager.AppSettings["IPAddress"];
        /// <summary>
        /// 502 is the standard Modbus TCP port.
        /// </summary>
        private int port = 502;
        /// <summary>
        /// Set true only after Connect succeeds, and set false by a failed read or write, so the
        /// next ConnectServer call builds a new client.
        /// </summary>
        private bool isConnected = false;
        /// <summary>
        /// Its UTF-8 bytes become the AES key in AES256_Encrypt, so its byte length must be a valid
        /// AES key size (16, 24 or 32).
        /// </summary>
        private string encryptionKey = "YOUR_32_CHAR_AES256_KEY_HERE____";
        /// <summary>
        /// Written by the polling thread just before LabelShow is invoked, which copies PSN into
        /// PSNBox; the shown code only stores PSN2 and PSN3.
        /// </summary>
        public string PSN = "";
        public string PSN2 = "";
        public string PSN3 = "";
        /// <summary>
        /// The polling thread starts before the grid and MAC box are filled; ConnectServer checks
        /// IsHandleCreated, so colour updates attempted before the handle exists are skipped.
        /// </summary>
        public Frmwt(string ParentId)
        {
            InitializeComponent();
            receiveDataThread = new Thread(ReceiveData);
            receiveDataThread.IsBackground = true;
            try
            {
                receiveDataThread.Start();
            }
            catch (Exception ex)
            {
                Console.WriteLine(string.Format("发生错误：{0}", ex));
            }
            // Columns bind by DataPropertyName to CreateTime and LogMessage of the returned log
            // rows for this machine's IP.
            dataGridView1.DataSource = System_Bll.GetSystemLog(FrmLogin.LocalIP);
            // Must be filled before the first MES call, because WI6027 and WI601K read the MAC
            // from this box.
            macBox.Text = GetMacByNetworkInterface();
        }
        /// <summary>
        /// Loops until the form is disposed. A register value of 1 is returned as "1\n", and
        /// Trim('\n') reduces it to "1"; a failed read returns "", so nothing is processed on that
        /// pass.
        /// </summary>
        private void ReceiveData()
        {
            while (!IsDisposed)
            {
                ProcessDelegate obj = new ProcessDelegate(LabelShow);
                if (ModbusTCPRead(5, 1).Trim('\n') == "1")
                {
                    try
                    {
                        // Each block of 20 registers holds up to 40 one-byte characters; NUL
                        // padding from unused bytes is stripped.
                        PSN = ModbusTCPReadString(25, 20).Replace("\0", string.Empty);
                        PSN2 = ModbusTCPReadString(45, 20).Replace("\0", string.Empty);
                        PSN3 = ModbusTCPReadString(65, 20).Replace("\0", string.Empty);
                        // Invoke runs LabelShow synchronously on the UI thread and rethrows its
                        // exceptions here, so a throwing MES call leads to writing 11. A call that
                        // returns false still reaches the write of 10.
                        label1.Invoke(obj);
                        // Writing 10 moves register 5 off 1, so the next pass does not process the
                        // same barcodes again.
                        ModbusTCPWrite(5, 10);
                    }
                    catch (Exception ex)
                    {
                        ModbusTCPWrite(5, 11);
                    }
                }
            }
        }
        /// <summary>
        /// Formats each register as four hex digits, high byte first, and lets hexStrToStr turn
        /// each digit pair into a character. For example, register 0x4142 becomes "4142", which
        /// becomes "AB". Unlike ModbusTCPRead, it does not catch exceptions; they reach the catch
        /// in ReceiveData.
        /// </summary>
        private string ModbusTCPReadString(int startingAddress, int quantity)
        {
            ConnectServer(ipAddress, port);
            int[] values = tcpClient.ReadHoldingRegisters(startingAddress, quantity);
            string s = "";
            for (int i = 0; i < quantity; i++)
            {
                s = s + values[i].ToString("X4");
            }
            return hexStrToStr(s);
        }
        private static string hexStrToStr(string str)
        {
            // Spaces are removed first, so both spaced and unspaced hex input are accepted.
            string[] bufferSourceArray = str.Split(' ');
            string bufferSource = "";
            foreach (string bufferSourceItem in bufferSourceArray)
            {
                bufferSource += bufferSourceItem;
            }
            char[] strCharArray = bufferSource.ToCharArray();

            string strBuffer = "";
            // Each pair of hex digits parses to one char code from 0 to 255; an odd trailing digit
            // is dropped. For example, "41420000" gives "AB\0\0".
            for (int i = 0; i < strCharArray.Length / 2; i++)
            {
                string strChar = strCharArray[i * 2].ToString();
                string c = strCharArray[i * 2 + 1].ToString();

                strChar += c;
                uint num = uint.Parse(strChar, System.Globalization.NumberStyles.AllowHexSpecifier);
                char b = (char)num;
                strBuffer += b.ToString();
            }

            return strBuffer;
        }
        /// <summary>
        /// Returns at once while connected; otherwise it disconnects any old client and connects a
        /// new one with unit identifier 2 and a 500 ms timeout. On failure it turns the radio
        /// button red and leaves isConnected false, so the next call retries.
        /// </summary>
        public void ConnectServer(string ip, int port)
        {
            if (isConnected)
            {
                return;
            }
            try
            {
                if (tcpClient != null)
                {
                    tcpClient.Disconnect();
                }
                // 创建TCP客户端连接
                tcpClient = new ModbusClient(ip, port); // 指定服务器IP和端口
                tcpClient.UnitIdentifier = 0x02; // 设置设备ID
                tcpClient.Baudrate = 9600;      // TCP模式下波特率、奇偶校验、停止位为固定值
                tcpClient.Parity = System.IO.Ports.Parity.None;
                tcpClient.StopBits = System.IO.Ports.StopBits.One;
                tcpClient.ConnectionTimeout = 500;
                tcpClient.Connect();        // 显式连接服务器
                ProcessDelegate obj = new ProcessDelegate(ButtonLimeColor);
                // Control.Invoke needs a window handle, so the colour change is skipped until the
                // form's handle exists.
                if (this.IsHandleCreated)
                {
                    radioButton1.Invoke(obj);
                }
                isConnected = true;
            }
            catch (Exception ex)
            {
                ProcessDelegate obj = new ProcessDelegate(ButtonRedColor);
                if (this.IsHandleCreated)
                {
                    radioButton1.Invoke(obj);
                }
            }
        }
        /// <summary>
        /// A parameterless delegate used to run UI updates on the UI thread through Control.Invoke.
        /// </summary>
        public delegate void ProcessDelegate();
        private void ButtonRedColor()
        {
            radioButton1.BackColor = Color.Red;
        }
        private void ButtonLimeColor()
        {
            radioButton1.BackColor = Color.Lime;
        }
        /// <summary>
        /// Returns each register value in decimal followed by a newline, so [1] gives "1\n". On any
        /// exception it returns "" and drops the connection so the next call reconnects.
        /// </summary>
        private string ModbusTCPRead(int startingAddress, int quantity)
        {
            ConnectServer(ipAddress, port);
            string data = "";
            try
            {
                int[] values = tcpClient.ReadHoldingRegisters(startingAddress, quantity);
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < values.Length; i++)
                {
                    sb.Append(Convert.ToString(values[i]) + "\n");
                }
                data = sb.ToString();
            }
            catch (Exception ex)
            {
                isConnected = false;
                tcpClient.Disconnect();
            }
            return data;
        }
        /// <summary>
        /// Writes a single value using the multiple-register write. A failed write is not retried;
        /// only the connection is reset.
        /// </summary>
        private void ModbusTCPWrite(int address, int value)
        {
            ConnectServer(ipAddress, port);
            try
            {
                tcpClient.WriteMultipleRegisters(address, new int[] { value });
            }
            catch (Exception ex)
            {
                isConnected = false;
                tcpClient.Disconnect();
            }
        }
        /// <summary>
        /// Runs on the UI thread. PSNBox is filled first because WI601K reads the barcode back from
        /// it; the S_NM, KP_NM and KP_Value boxes are only read here. The grid is refreshed only
        /// when WI6027 returned a response.
        /// </summary>
        private void LabelShow()
        {
            PSNBox.Text = PSN;
            JObject res = WI6027();
            if (res == null)
            {
                Entity.Base_Log logModel = new Entity.Base_Log();
                logModel.CreateUserID = FrmLogin.LoginUserID;
                logModel.CreateUserName = FrmLogin.loginUserName;
                logModel.LocalIP = FrmLogin.LocalIP;
                logModel.LogMessage = "WI6027调用失败！";
                logModel.Type = "称重";
                logModel.ClassName = (typeof(FrmLogin)).ToString();
                System_Bll.WriteLogToDB(logModel);
            }
            else
            {
                JToken Content = res["content"];
                // If content holds several entries, the last one's Line, Station and StationID
                // remain in the boxes.
                foreach (JToken item in Content)
                {
                    LineNameBox.Text = (string)item["Line"];
                    StationBox.Text = (string)item["Station"];
                    StationIDBox.Text = (string)item["StationID"];
                }
                // Each step gates the next: the success log row is written only when WI601K,
                // WI1032 and WI6041 all succeed; each failing step writes its own log row.
                if (WI601K(PSNBox.Text) == true)
                {
                    JObject res1032 = WI1032(PSNBox.Text, SNMBox.Text, KPNMBox.Text, KPValueBox.Text);

                    if (res1032 != null)
                    {
                        if (WI6041(LineNameBox.Text, StationBox.Text, StationIDBox.Text, res1032) == true)
                        {
                            Entity.Base_Log logModel = new Entity.Base_Log();
                            logModel.CreateUserID = FrmLogin.LoginUserID;
                            logModel.CreateUserName = FrmLogin.loginUserName;
                            logModel.LocalIP = FrmLogin.LocalIP;
                            logModel.LogMessage = "PSN:" + PSNBox.Text + ",S_NM:" + SNMBox.Text + ",KP_NM:" + KPNMBox.Text + ",KP_Value:" + KPValueBox.Text;
                            logModel.Type = "称重";
                            logModel.ClassName = (typeof(FrmLogin)).ToString();
                            System_Bll.WriteLogToDB(logModel);
                        }
                    }
                }
                // Rebinding picks up log rows written during this pass.
                dataGridView1.DataSource = System_Bll.GetSystemLog(FrmLogin.LocalIP);
                this.Refresh();
            }
        }

        /// <summary>
        /// The key's UTF-8 bytes set the AES key size, and ECB with PKCS7 pads the input up to the
        /// next multiple of 16 bytes. For example, a 20-byte input gives 32 bytes, which is 44
        /// Base64 characters.
        /// </summary>
        public static string AES256_Encrypt(string encryptStr, string key)
        {
            byte[] keyArray = System.Text.Encoding.UTF8.GetBytes(key);
            byte[] toEncryptArray = System.Text.Encoding.UTF8.GetBytes(encryptStr);
            RijndaelManaged rDel = new RijndaelManaged();
            rDel.Key = keyArray;
            rDel.Mode = CipherMode.ECB;
            rDel.Padding = PaddingMode.PKCS7;
            ICryptoTransform cTransform = rDel.CreateEncryptor();
            byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
            return Convert.ToBase64String(resultArray, 0, resultArray.Length);
        }
        /// <summary>
        /// Exceptions from aborting the polling thread are swallowed so the form can close.
        /// </summary>
        [Obsolete]
        private void Frmwt_FormClosed(object sender, FormClosedEventArgs e)
        {
            try
            {
                receiveDataThread.Abort();
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Encrypts the JSON request, sends it through WMI01, and parses the reply. The cast throws
        /// if the reply is not a JSON object.
        /// </summary>
        public JObject MES_Interface(String textToEncrypt, String encryptionKey)
        {
            String encryptedText = AES256_Encrypt(textToEncrypt, encryptionKey);
            WebService.WMISoapClient wm = new WebService.WMISoapClient();
            String responseContent = wm.WMI01(encryptedText);
            return (JObject)JsonConvert.DeserializeObject(responseContent);
        }

        /// <summary>
        /// 获取MES数据
        /// </summary>
        /// <returns></returns>
        public JObject WI6027()
        {
            // MAC text such as AA-BB-CC-DD-EE-FF is sent as AA:BB:CC:DD:EE:FF.
            string strMac = macBox.Text.Replace('-', ':');
            string jsonWI6027 = "{";
            jsonWI6027 += "\"user\":\"<user>\",";
            jsonWI6027 += "\"password\":\"<password>\",";
            jsonWI6027 += "\"method\":\"MES_BA_WI6027\",";
            jsonWI6027 += "\"servername\":\"London\",";
            jsonWI6027 += "\"methodparameter\":{";
            jsonWI6027 += "\"mac\":\"" + strMac + "\",";
            jsonWI6027 += "\"hostName\":\"" + Environment.MachineName + "\"";
            jsonWI6027 += "}}";
            return MES_Interface(jsonWI6027, encryptionKey);
        }
        /// <summary>
        /// PSN条码比对
        /// </summary>
        /// <param name="BarCode"></param>
        /// <returns></returns>
        public bool WI601K(string BarCode)
        {
            string json = "{";
            json += "\"user\":\"<user>\",";
            json += "\"password\":\"<password>\",";
            json += "\"method\":\"MES_BA_WI601K\",";
            json += "\"servername\":\"London\",";
            json += "\"methodparameter\":{";
            json += "\"BarCode\":\"" + BarCode + "\",";
            json += "\"HostName\":\"" + Environment.MachineName + "\",";
            json += "\"Mac\":\"" + macBox.Text.Replace('-', ':') + "\"";
            json += "}";
            json += "}";
            JObject outWI601K = MES_Interface(json, encryptionKey);
            // Any state other than the text false counts as success.
            if (outWI601K["state"].ToString() == "false")
            {
                Entity.Base_Log logModel = new Entity.Base_Log();
                logModel.CreateUserID = FrmLogin.LoginUserID;
                logModel.CreateUserName = FrmLogin.loginUserName;
                logModel.LocalIP = FrmLogin.LocalIP;
                logModel.LogMessage = "MES接口WI601K,条码比对失败！";
                logModel.Type = "包装线";
                logModel.ClassName = (typeof(FrmLogin)).ToString();
                System_Bll.WriteLogToDB(logModel);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns the whole response on success, because WI6041 reads content.PSN from it; returns
        /// null after logging when state is false.
        /// </summary>
        public JObject WI1032(string PSN, string S_NM, string KP_NM, string KP_Value)
        {
            string json = "{ ";
            json += "\"user\":\"<user>\",";
            json += "\"password\":\"<password>\",";
            json += "\"method\":\"MES_AS_WI1032\",";
            json += "\"servername\":\"London\",";
            json += "\"methodparameter\":{ ";
            json += "\"PSN\":\"" + PSN + "\",";
            json += "\"S_NM\":\"" + S_NM + "\",";
            json += "\"KP_NM\":\"" + KP_NM + "\",";
            json += "\"KP_Value\":\"" + KP_Value + "\"";
            json += "}}";
            JObject outWI1032 = MES_Interface(json, encryptionKey);
            if (outWI1032["state"].ToString() == "false")
            {
                Entity.Base_Log logModel = new Entity.Base_Log();
                logModel.CreateUserID = FrmLogin.LoginUserID;
                logModel.CreateUserName = FrmLogin.loginUserName;
                logModel.LocalIP = FrmLogin.LocalIP;
                logModel.LogMessage = "MES接口WI1032条码邦定失败";
                logModel.Type = "包装线";
                logModel.ClassName = (typeof(FrmLogin)).ToString();
                System_Bll.WriteLogToDB(logModel);
                return null;
            }
            return outWI1032;
        }

        /// <summary>
        /// 提交MES数据
        /// </summary>
        /// <param name="Line"></param>
        /// <param name="Station"></param>
        /// <param name="StationID"></param>
        /// <param name="outWI1032"></param>
        /// <returns></returns>
        public bool WI6041(string Line, string Station, string StationID, JObject outWI1032)
        {
            // The PSN submitted comes from the WI1032 response, not from PSNBox.
            JToken content = outWI1032["content"];
            // testTime is local time with millisecond precision in the form yyyy-MM-dd
            // HH:mm:ss.fff.
            string jsonWI6041 = "{ \n\"user\":\"<user>\", \n\"password\":\"<password>\", \n\"method\":\"MES_BA_WI6041\", \n\"servername\":\"London\", \n\"methodparameter\":{ \n\"content\":{ \n\"snresult\":{ \n}, \n\"testresult\":{ \n\"psn\":\"" + (string)content["PSN"] + "\", " +
                "\n\"workordernumber\":\"100000236815\", \n\"testStationId\":\"" + StationID + "\", " +
                "\n\"testStationName\":\"" + Station + "\", " +
                "\n\"linename\":\"" + Line + "\", " +
                "\n\"hostname\":\"" + Environment.MachineName + "\", " +
                "\n\"testTime\":\"" + String.Format("{0:yyyy-MM-dd HH:mm:ss.fff}", DateTime.Now) + "\", " +
                "\n\"testModel\":\"S87567GB002_BLK1\", " +
                "\n\"testWorkID\":\"\", \n\"Fixture\":\"\", " +
                "\n\"FixtureSN\":\"\", " +
                "\n\"Powersupply\":\"\", " +
                "\n\"PowersupplySN\":\"\", \n\"Instrument\":\"\", " +
                "\n\"InstrumentSN\":\"\", \n\"Operator\":\"\", " +
                "\n\"testVersion\":\"V1.0.1\" \n}, \n\"itemresult\":[ \n],\n\"specialitem\":[ \n] \n}, \n\"state\":\"pass\", \n\"errcode\":\"\", \n\"errmessage\":\"\"} \n}";
            JObject outWI6041 = MES_Interface(jsonWI6041, encryptionKey);
            // Returns false after logging when state is the text false, which stops the success
            // log row in LabelShow.
            if (outWI6041["state"].ToString() == "false")
            {
                Entity.Base_Log logModel = new Entity.Base_Log();
                logModel.CreateUserID = FrmLogin.LoginUserID;
                logModel.CreateUserName = FrmLogin.loginUserName;
                logModel.LocalIP = FrmLogin.LocalIP;
                logModel.LogMessage = "MES接口WI6041数据提交失败";
                logModel.Type = "包装线";
                logModel.ClassName = (typeof(FrmLogin)).ToString();
                System_Bll.WriteLogToDB(logModel);
                return false;
            }
            return true;
        }
        /// <summary>
        /// Returns the first interface that is neither loopback nor tunnel, whatever its
        /// operational status, as dash-separated uppercase hex pairs. It returns the all-zero MAC
        /// text when no such interface exists or enumeration throws.
        /// </summary>
        public static string GetMacByNetworkInterface()
        {
            try
            {
                NetworkInterface[] interfaces = NetworkInterface.GetAllNetworkInterfaces();
                foreach (NetworkInterface ni in interfaces)
                {
                    if (ni.NetworkInterfaceType == NetworkInterfaceType.Loopback || ni.NetworkInterfaceType == NetworkInterfaceType.Tunnel) continue;
                    return BitConverter.ToString(ni.GetPhysicalAddress().GetAddressBytes()); //物理地址
                }
            }
            catch (Exception ex)
            {

            }
            return "00-00-00-00-00-00";
        }
    }
}
