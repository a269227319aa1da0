// Stand-in for the line's PLC (a device): a Modbus TCP server (functions 3 and 16 over a block of
// holding registers) on 127.0.0.1, port 502. Each line typed on standard input is a product, up to three
// codes separated by blanks (PSN, PSN2, PSN3): they go as ASCII into the registers from 25, 45 and 65,
// register 5 is set to 1, and the station's answer in register 5 (10 done, 11 failed) is printed.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Plc
{
    public class PlcServer
    {
        public readonly int[] Registers = new int[100];
        /// <summary>The requests answered so far.</summary>
        public int Requests;
        private readonly int port;
        private TcpListener listener;

        public PlcServer(int port)
        {
            this.port = port;
        }

        public void Start()
        {
            TcpListener own = listener = new TcpListener(IPAddress.Loopback, port);
            own.Start();
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        TcpClient client = own.AcceptTcpClient();
                        new Thread(() => Serve(client, own)) { IsBackground = true }.Start();
                    }
                }
                catch (SocketException) { }
            }) { IsBackground = true }.Start();
        }

        /// <summary>Stops listening; each open connection is dropped at its next request.</summary>
        public void Stop()
        {
            listener.Stop();
            listener = null;
        }

        private void Serve(TcpClient client, TcpListener own)
        {
            using (client)
            {
                NetworkStream stream = client.GetStream();
                byte[] header = new byte[7];
                try
                {
                    while (Read(stream, header) && listener == own)
                    {
                        byte[] request = new byte[(header[4] << 8 | header[5]) - 1];
                        if (!Read(stream, request))
                            return;
                        byte[] answer = Answer(request);
                        byte[] frame = new byte[7 + answer.Length];
                        Array.Copy(header, frame, 7);
                        frame[4] = (byte)((answer.Length + 1) >> 8);
                        frame[5] = (byte)(answer.Length + 1);
                        answer.CopyTo(frame, 7);
                        stream.Write(frame, 0, frame.Length);
                    }
                }
                catch (IOException) { }
            }
        }

        private static bool Read(NetworkStream stream, byte[] buffer)
        {
            for (int read = 0, n; read < buffer.Length; read += n)
                if ((n = stream.Read(buffer, read, buffer.Length - read)) == 0)
                    return false;
            return true;
        }

        private byte[] Answer(byte[] request)
        {
            int function = request[0], address = request[1] << 8 | request[2], count = request[3] << 8 | request[4];
            if (function != 3 && function != 16)
                return new byte[] { (byte)(function | 0x80), 1 };
            // The Modbus standard answers exception 3 when the quantity lies outside 1 to 125 (1
            // to 123 for function 16) or the byte count of a write is not twice the quantity; this
            // stub checks only that the block ends within its 100 registers, and it ignores the
            // byte count.
            if (address + count > Registers.Length)
                return new byte[] { (byte)(function | 0x80), 2 };
            lock (Registers)
            {
                Requests++;
                if (function == 16)
                {
                    for (int i = 0; i < count; i++)
                        Registers[address + i] = request[6 + 2 * i] << 8 | request[7 + 2 * i];
                    Monitor.PulseAll(Registers);
                    return new byte[] { 16, request[1], request[2], request[3], request[4] };
                }
                byte[] answer = new byte[2 + 2 * count];
                answer[0] = 3;
                answer[1] = (byte)(2 * count);
                for (int i = 0; i < count; i++)
                {
                    answer[2 + 2 * i] = (byte)(Registers[address + i] >> 8);
                    answer[3 + 2 * i] = (byte)Registers[address + i];
                }
                return answer;
            }
        }

        /// <summary>Raises a product and returns the station's answer in register 5 (10 or 11; still 1 after the time-out).</summary>
        public int Raise(string product, int timeout = Timeout.Infinite)
        {
            string[] codes = product.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            lock (Registers)
            {
                for (int area = 0; area < 3; area++)
                {
                    string code = area < codes.Length ? codes[area] : "";
                    for (int i = 0; i < 20; i++)
                        Registers[25 + 20 * area + i] = Ascii(code, 2 * i) << 8 | Ascii(code, 2 * i + 1);
                }
                Registers[5] = 1;
                while (Registers[5] == 1 && Monitor.Wait(Registers, timeout)) { }
                return Registers[5];
            }
        }

        private static int Ascii(string code, int index)
        {
            return index < code.Length ? code[index] & 0x7F : 0;
        }

        static void Main()
        {
            PlcServer plc = new PlcServer(502);
            plc.Start();
            Console.WriteLine("PLC on 127.0.0.1:502. Type a product a line: PSN [PSN2 [PSN3]]");
            for (string line; (line = Console.ReadLine()) != null;)
                if (line.Trim() != "")
                {
                    int answer = plc.Raise(line);
                    Console.WriteLine(line.Trim() + " -> " + answer + (answer == 10 ? " done" : " failed"));
                }
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
