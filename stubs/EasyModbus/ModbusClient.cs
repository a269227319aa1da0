// Replacement of the EasyModbus client, which no reachable registry serves: a small Modbus TCP client
// with only the members that the station window uses (functions 3 and 16, MBAP frames, big-endian registers).
using System;
using System.IO;
using System.IO.Ports;
using System.Net.Sockets;

namespace EasyModbus
{
    public class ModbusClient
    {
        private readonly string ipAddress;
        private readonly int port;
        private TcpClient client;
        private NetworkStream stream;
        private ushort transactionId;

        public byte UnitIdentifier { get; set; } = 1;
        /// <summary>Kept for serial links; a TCP link does not use it.</summary>
        public int Baudrate { get; set; }
        /// <summary>
        /// Parity and StopBits, like Baudrate, are only stored: with no serial constructor, this
        /// stub never opens a serial port, whereas EasyModbus applies them when it connects over
        /// one.
        /// </summary>
        public Parity Parity { get; set; }
        public StopBits StopBits { get; set; }
        /// <summary>Milliseconds for the connect and for each answer.</summary>
        public int ConnectionTimeout { get; set; } = 1000;

        public ModbusClient(string ipAddress, int port)
        {
            this.ipAddress = ipAddress;
            this.port = port;
        }

        public void Connect()
        {
            TcpClient tcp = new TcpClient();
            if (!tcp.ConnectAsync(ipAddress, port).Wait(ConnectionTimeout))
            {
                tcp.Close();
                throw new TimeoutException("No answer from " + ipAddress + ":" + port);
            }
            tcp.ReceiveTimeout = tcp.SendTimeout = ConnectionTimeout;
            client = tcp;
            stream = tcp.GetStream();
        }

        public void Disconnect()
        {
            if (client != null)
                client.Close();
            client = null;
            stream = null;
        }

        public int[] ReadHoldingRegisters(int startingAddress, int quantity)
        {
            byte[] answer = Request(3, startingAddress, quantity, new byte[0]);
            int[] values = new int[quantity];
            for (int i = 0; i < quantity; i++)
                values[i] = answer[2 + 2 * i] << 8 | answer[3 + 2 * i];
            return values;
        }

        public void WriteMultipleRegisters(int startingAddress, int[] values)
        {
            byte[] data = new byte[1 + 2 * values.Length];
            data[0] = (byte)(2 * values.Length);
            for (int i = 0; i < values.Length; i++)
            {
                data[1 + 2 * i] = (byte)(values[i] >> 8);
                data[2 + 2 * i] = (byte)values[i];
            }
            Request(16, startingAddress, values.Length, data);
        }

        /// <summary>Sends one request and returns the answer's PDU (function code first).</summary>
        private byte[] Request(byte function, int address, int count, byte[] data)
        {
            if (stream == null)
                throw new InvalidOperationException("Not connected");
            transactionId++;
            int length = 6 + data.Length;
            byte[] frame = new byte[6 + length];
            frame[0] = (byte)(transactionId >> 8);
            frame[1] = (byte)transactionId;
            frame[4] = (byte)(length >> 8);
            frame[5] = (byte)length;
            frame[6] = UnitIdentifier;
            frame[7] = function;
            frame[8] = (byte)(address >> 8);
            frame[9] = (byte)address;
            frame[10] = (byte)(count >> 8);
            frame[11] = (byte)count;
            data.CopyTo(frame, 12);
            stream.Write(frame, 0, frame.Length);
            byte[] header = ReadExactly(7);
            byte[] pdu = ReadExactly((header[4] << 8 | header[5]) - 1);
            if (pdu[0] != function)
                throw new IOException("Modbus exception " + pdu[1] + " for function " + function);
            return pdu;
        }

        private byte[] ReadExactly(int count)
        {
            byte[] buffer = new byte[count];
            for (int read = 0, n; read < count; read += n)
                if ((n = stream.Read(buffer, read, count - read)) == 0)
                    throw new IOException("Connection closed");
            return buffer;
        }
    }
}
