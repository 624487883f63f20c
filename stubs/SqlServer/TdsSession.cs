// Stand-in for SQL Server: one client connection speaking the TDS 7.4 that System.Data.SqlClient sends
// (pre-login, login, SQL batches, RPC calls, transaction requests, attention), answered through SqlEngine.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace SqlServerStub
{
    sealed class TdsSession : IResultSink
    {
        const byte DoneToken = 0xFD, DoneProcToken = 0xFE, DoneInProcToken = 0xFF;
        const ushort DoneMore = 0x01, DoneError = 0x02, DoneCount = 0x10, DoneAttention = 0x20;
        // SQL_Latin1_General_CP1_CI_AS: LCID 0x0409, ignore case/kana/width, sort id 52.
        static readonly byte[] sCollation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
        static readonly DateTime sBaseDate = new DateTime(1900, 1, 1);
        static int sNextSpid = 50;
        static long sNextTransaction;

        readonly TcpClient mClient;
        readonly string mDatabaseFile;
        readonly int mSpid = Interlocked.Increment(ref sNextSpid);
        MemoryStream mOut = new MemoryStream();
        NetworkStream mStream;
        SqlEngine mEngine;
        int mPacketSize = 4096;
        byte mPacketNumber;
        long mTransactionId;
        ColType[] mColumns;
        bool mInProc;
        // A statement's DONE is held back until it is known whether more tokens follow it.
        bool mPendingDone;
        ushort mPendingStatus, mPendingCommand;
        long mPendingCount;

        public TdsSession(TcpClient client, string databaseFile)
        {
            mClient = client;
            mDatabaseFile = databaseFile;
        }

        public void Run()
        {
            try
            {
                mClient.NoDelay = true;
                mStream = mClient.GetStream();
                byte type, status;
                byte[] message;
                while ((message = ReadMessage(out type, out status)) != null)
                {
                    // A pooled connection being reused: its session is reset, rolling back what is open.
                    if (mEngine != null && (status & 0x08) != 0)
                    {
                        // Only the open transaction is rolled back. SQL Server's session reset
                        // also drops temporary tables and restores SET options.
                        mEngine.Rollback();
                        mTransactionId = 0;
                    }
                    switch (type)
                    {
                        case 0x12: PreLogin(); break;
                        case 0x10: Login(message); break;
                        case 0x01: Batch(message); break;
                        case 0x03: Rpc(message); break;
                        case 0x0E: TransactionRequest(message); break;
                        case 0x06:
                            Program.Log("[" + mSpid + "] ATTENTION");
                            Done(DoneToken, DoneAttention, 0, 0);
                            break;
                        default: throw new InvalidDataException("unexpected TDS packet type " + type);
                    }
                    Send(true);
                }
            }
            catch (Exception e) when (e is IOException || e is SocketException || e is InvalidDataException || e is ObjectDisposedException)
            {
                Program.Log("connection " + mSpid + " closed: " + e.Message);
            }
            finally
            {
                if (mEngine != null)
                {
                    mEngine.Dispose();
                }
                mClient.Close();
            }
        }

        // ---- requests ----

        void PreLogin()
        {
            // VERSION, ENCRYPTION (2 = not supported, so the client logs in without TLS), INSTOPT, MARS.
            byte[][] options = { new byte[] { 10, 50, 0x06, 0x40, 0, 0 }, new byte[] { 2 }, new byte[] { 0 }, new byte[] { 0 } };
            byte[] ids = { 0, 1, 2, 4 };
            int offset = options.Length * 5 + 1;
            for (int i = 0; i < options.Length; i++)
            {
                Byte(ids[i]);
                Byte((byte)(offset >> 8));
                Byte((byte)offset);
                Byte(0);
                Byte((byte)options[i].Length);
                offset += options[i].Length;
            }
            Byte(0xFF);
            foreach (byte[] option in options)
            {
                mOut.Write(option, 0, option.Length);
            }
        }

        /// <summary>
        /// The login name and password are never read, so any credentials succeed. Every requested
        /// database opens the one mDatabaseFile, unlike SQL Server, which authenticates the login
        /// and fails for a database it does not have.
        /// </summary>
        void Login(byte[] m)
        {
            int packetSize = BitConverter.ToInt32(m, 8);
            int databaseOffset = BitConverter.ToUInt16(m, 68), databaseLength = BitConverter.ToUInt16(m, 70);
            string database = databaseLength > 0 ? Encoding.Unicode.GetString(m, databaseOffset, databaseLength * 2) : "master";
            try
            {
                mEngine = new SqlEngine(mDatabaseFile);
            }
            catch (Exception e)
            {
                Error(18456, "Login failed: " + e.Message);
                Done(DoneToken, DoneError, 0, 0);
                return;
            }
            EnvChange(1, Unicode(database), Unicode("master"), true);
            EnvChange(7, sCollation, new byte[0], false);
            EnvChange(2, Unicode("us_english"), new byte[0], true);
            // LOGINACK: SQL interface, TDS 7.4, program name, server version 10.50.1600 (SQL Server 2008 R2).
            byte[] name = Unicode("Microsoft SQL Server");
            Byte(0xAD);
            UShort((ushort)(1 + 4 + 1 + name.Length + 4));
            Byte(1);
            Bytes(0x74, 0x00, 0x00, 0x04);
            Byte((byte)(name.Length / 2));
            mOut.Write(name, 0, name.Length);
            Bytes(10, 50, 0x06, 0x40);
            packetSize = Math.Max(512, Math.Min(32767, packetSize == 0 ? 4096 : packetSize));
            EnvChange(4, Unicode(packetSize.ToString(CultureInfo.InvariantCulture)), Unicode("4096"), true);
            Done(DoneToken, 0, 0, 0);
            Send(true);
            mPacketSize = packetSize;
            Program.Log("connection " + mSpid + " logged in to " + database);
        }

        void Batch(byte[] m)
        {
            int pos = BitConverter.ToInt32(m, 0);
            string text = Encoding.Unicode.GetString(m, pos, m.Length - pos);
            Program.Log("[" + mSpid + "] BATCH " + text);
            mInProc = false;
            try
            {
                mEngine.RunBatch(text, this);
                if (!FlushDone(false))
                {
                    Done(DoneToken, 0, 0, 0);
                }
            }
            catch (Exception e) when (!(e is IOException))
            {
                FlushDone(true);
                Error(e);
                Done(DoneToken, DoneError, 0, 0);
            }
        }

        void Rpc(byte[] m)
        {
            int pos = BitConverter.ToInt32(m, 0);
            int nameLength = BitConverter.ToUInt16(m, pos);
            pos += 2;
            string name;
            if (nameLength == 0xFFFF)
            {
                int id = BitConverter.ToUInt16(m, pos);
                pos += 2;
                // Only procedure ID 10 gets a name. SQL Server also accepts the other well-known
                // IDs, such as sp_prepexec, which here become "#" followed by the number.
                name = id == 10 ? "sp_executesql" : "#" + id;
            }
            else
            {
                name = Encoding.Unicode.GetString(m, pos, nameLength * 2);
                pos += nameLength * 2;
            }
            pos += 2; // option flags
            var args = new List<KeyValuePair<string, object>>();
            while (pos < m.Length && m[pos] != 0xFF && m[pos] != 0x80)
            {
                int length = m[pos++];
                string argName = Encoding.Unicode.GetString(m, pos, length * 2);
                pos += length * 2 + 1; // name, status flags
                args.Add(new KeyValuePair<string, object>(argName, ReadValue(m, ref pos)));
            }
            if (Program.Logging)
            {
                var sb = new StringBuilder("[" + mSpid + "] RPC " + name);
                foreach (var arg in args)
                {
                    sb.Append(" | ").Append(arg.Key).Append('=').Append(arg.Value == null ? "NULL" : arg.Value.ToString());
                }
                Program.Log(sb.ToString());
            }
            mInProc = true;
            try
            {
                if (name.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase))
                {
                    var values = new Dictionary<string, object>();
                    for (int i = 2; i < args.Count; i++)
                    {
                        values[args[i].Key.ToLowerInvariant()] = args[i].Value;
                    }
                    mEngine.RunStatements(args.Count > 0 ? args[0].Value as string ?? "" : "", values, this);
                }
                else
                {
                    mEngine.RunProcedure(name, args, this);
                }
                FlushDone(true);
                // The return status is always 0, unlike SQL Server, which sends the value given by
                // the procedure's RETURN.
                Byte(0x79);
                Int(0);
                Done(DoneProcToken, 0, 0, 0);
            }
            catch (Exception e) when (!(e is IOException))
            {
                FlushDone(true);
                Error(e);
                Done(DoneProcToken, DoneError, 0, 0);
            }
        }

        void TransactionRequest(byte[] m)
        {
            int pos = BitConverter.ToInt32(m, 0);
            int request = BitConverter.ToUInt16(m, pos);
            byte[] none = new byte[0];
            try
            {
                // Only begin (5), commit (7) and rollback (8) are handled, and the isolation level
                // and transaction name these requests carry are ignored. SQL Server also supports
                // save points and the other transaction requests.
                if (request == 5)
                {
                    mEngine.Begin();
                    mTransactionId = Interlocked.Increment(ref sNextTransaction);
                    EnvChange(8, BitConverter.GetBytes(mTransactionId), none, false);
                }
                else if (request == 7 || request == 8)
                {
                    if (request == 7)
                    {
                        mEngine.Commit();
                    }
                    else
                    {
                        mEngine.Rollback();
                    }
                    EnvChange((byte)(request == 7 ? 9 : 10), none, BitConverter.GetBytes(mTransactionId), false);
                    mTransactionId = 0;
                }
                else
                {
                    throw new SqlStubException(50000, "Transaction request " + request + " is not supported.");
                }
                Program.Log("[" + mSpid + "] TRANSACTION " + (request == 5 ? "BEGIN" : request == 7 ? "COMMIT" : "ROLLBACK"));
                Done(DoneToken, 0, 0, 0);
            }
            catch (Exception e) when (!(e is IOException))
            {
                Error(e);
                Done(DoneToken, DoneError, 0, 0);
            }
        }

        // Reads one RPC parameter value (TYPE_INFO followed by the value) as long, double, string, byte[] or null.
        static object ReadValue(byte[] m, ref int pos)
        {
            byte type = m[pos++];
            int length;
            switch (type)
            {
                case 0x26: // INTN
                case 0x68: // BITN
                case 0x6D: // FLTN
                case 0x6F: // DATETIMN
                    pos++;
                    length = m[pos++];
                    pos += length;
                    if (length == 0)
                    {
                        return null;
                    }
                    int at = pos - length;
                    if (type == 0x6D)
                    {
                        return length == 4 ? (double)BitConverter.ToSingle(m, at) : BitConverter.ToDouble(m, at);
                    }
                    if (type == 0x6F)
                    {
                        return length == 8
                            ? CanonicalDate(BitConverter.ToInt32(m, at), BitConverter.ToInt32(m, at + 4))
                            : CanonicalDate(BitConverter.ToUInt16(m, at), BitConverter.ToUInt16(m, at + 2) * 60 * 300);
                    }
                    return length == 1 ? (long)m[at] : length == 2 ? (long)BitConverter.ToInt16(m, at) : length == 4 ? (long)BitConverter.ToInt32(m, at) : BitConverter.ToInt64(m, at);
                case 0xE7: // NVARCHAR
                case 0xEF: // NCHAR
                case 0xA7: // VARCHAR
                case 0xAF: // CHAR
                case 0xA5: // VARBINARY
                case 0xAD: // BINARY
                    int maxLength = BitConverter.ToUInt16(m, pos);
                    pos += type == 0xA5 || type == 0xAD ? 2 : 7;
                    byte[] data;
                    if (maxLength == 0xFFFF)
                    {
                        // PLP: total length, then chunks each with its length, ended by a zero-length chunk.
                        ulong total = BitConverter.ToUInt64(m, pos);
                        pos += 8;
                        if (total == ulong.MaxValue)
                        {
                            return null;
                        }
                        var chunks = new MemoryStream();
                        while ((length = BitConverter.ToInt32(m, pos)) != 0)
                        {
                            chunks.Write(m, pos + 4, length);
                            pos += 4 + length;
                        }
                        pos += 4;
                        data = chunks.ToArray();
                    }
                    else
                    {
                        length = BitConverter.ToUInt16(m, pos);
                        pos += 2;
                        if (length == 0xFFFF)
                        {
                            return null;
                        }
                        data = new byte[length];
                        Array.Copy(m, pos, data, 0, length);
                        pos += length;
                    }
                    if (type == 0xA5 || type == 0xAD)
                    {
                        return data;
                    }
                    return type == 0xA7 || type == 0xAF ? Encoding.Latin1.GetString(data) : Encoding.Unicode.GetString(data);
                case 0x63: // NTEXT
                case 0x23: // TEXT
                    pos += 4 + 5;
                    length = BitConverter.ToInt32(m, pos);
                    pos += 4;
                    if (length == -1)
                    {
                        return null;
                    }
                    pos += length;
                    return type == 0x63 ? Encoding.Unicode.GetString(m, pos - length, length) : Encoding.Latin1.GetString(m, pos - length, length);
                default:
                    // Parameter types not listed above, such as decimal, money, uniqueidentifier
                    // or datetime2, are rejected, though SQL Server accepts them.
                    throw new SqlStubException(50000, string.Format("TDS parameter type 0x{0:X2} is not supported.", type));
            }
        }

        // ---- results (IResultSink) ----

        public void Columns(string[] names, ColType[] types)
        {
            FlushDone(true);
            mColumns = types;
            Byte(0x81);
            UShort((ushort)names.Length);
            for (int i = 0; i < names.Length; i++)
            {
                Int(0);
                UShort(0x0001);
                switch (types[i])
                {
                    case ColType.Int64: Bytes(0x26, 8); break;
                    case ColType.Int32: Bytes(0x26, 4); break;
                    case ColType.Int16: Bytes(0x26, 2); break;
                    case ColType.Byte: Bytes(0x26, 1); break;
                    case ColType.Bool: Bytes(0x68, 1); break;
                    case ColType.DateTime: Bytes(0x6F, 8); break;
                    case ColType.Double: Bytes(0x6D, 8); break;
                    default:
                        // Every column is flagged nullable with user type 0, and every string
                        // column is described as nvarchar(max) sent in PLP chunks. SQL Server
                        // instead reports each column's declared type, length and nullability.
                        Bytes(0xE7, 0xFF, 0xFF);
                        mOut.Write(sCollation, 0, sCollation.Length);
                        break;
                }
                byte[] name = Unicode(names[i]);
                Byte((byte)(name.Length / 2));
                mOut.Write(name, 0, name.Length);
            }
        }

        public void Row(object[] values)
        {
            Byte(0xD1);
            for (int i = 0; i < values.Length; i++)
            {
                object v = values[i];
                ColType type = mColumns[i];
                if (type == ColType.String)
                {
                    if (v == null)
                    {
                        Long(-1);
                        continue;
                    }
                    byte[] text = Unicode((string)v);
                    Long(text.Length);
                    if (text.Length > 0)
                    {
                        Int(text.Length);
                        mOut.Write(text, 0, text.Length);
                    }
                    Int(0);
                    continue;
                }
                if (v == null)
                {
                    Byte(0);
                    continue;
                }
                switch (type)
                {
                    case ColType.Int64: Byte(8); Long((long)v); break;
                    case ColType.Int32: Byte(4); Int((int)v); break;
                    case ColType.Int16: Byte(2); UShort((ushort)(short)v); break;
                    case ColType.Byte: Byte(1); Byte((byte)v); break;
                    case ColType.Bool: Byte(1); Byte((byte)((bool)v ? 1 : 0)); break;
                    case ColType.Double: Byte(8); Long(BitConverter.DoubleToInt64Bits((double)v)); break;
                    case ColType.DateTime:
                        int days, ticks;
                        ToTdsDate((DateTime)v, out days, out ticks);
                        Byte(8);
                        Int(days);
                        Int(ticks);
                        break;
                }
            }
            if (mOut.Length > 65536)
            {
                Send(false);
            }
        }

        public void StatementDone(int command, long count)
        {
            FlushDone(true);
            mPendingDone = true;
            mPendingCommand = (ushort)command;
            mPendingCount = count;
            mPendingStatus = count >= 0 ? DoneCount : (ushort)0;
        }

        // Writes the held-back DONE of the last statement, if there is one.
        bool FlushDone(bool more)
        {
            if (!mPendingDone)
            {
                return false;
            }
            Done(mInProc ? DoneInProcToken : DoneToken, (ushort)(mPendingStatus | (more || mInProc ? DoneMore : 0)), mPendingCommand, Math.Max(0, mPendingCount));
            mPendingDone = false;
            return true;
        }

        // ---- tokens ----

        void Done(byte token, ushort status, ushort command, long count)
        {
            Byte(token);
            UShort(status);
            UShort(command);
            Long(count);
        }

        void Error(Exception e)
        {
            var stub = e as SqlStubException;
            Program.Log("[" + mSpid + "] ERROR " + e.Message + (stub == null ? "\n" + e : ""));
            Error(stub != null ? stub.Number : 50000, e.Message);
        }

        void Error(int number, string message)
        {
            byte[] text = Unicode(message), server = Unicode("SQLSTUB");
            Byte(0xAA);
            UShort((ushort)(4 + 1 + 1 + 2 + text.Length + 1 + server.Length + 1 + 4));
            Int(number);
            Byte(1);
            Byte(16);
            UShort((ushort)(text.Length / 2));
            mOut.Write(text, 0, text.Length);
            Byte((byte)(server.Length / 2));
            mOut.Write(server, 0, server.Length);
            Byte(0);
            Int(1);
        }

        void EnvChange(byte type, byte[] newValue, byte[] oldValue, bool unicode)
        {
            int divisor = unicode ? 2 : 1;
            Byte(0xE3);
            UShort((ushort)(1 + 1 + newValue.Length + 1 + oldValue.Length));
            Byte(type);
            Byte((byte)(newValue.Length / divisor));
            mOut.Write(newValue, 0, newValue.Length);
            Byte((byte)(oldValue.Length / divisor));
            mOut.Write(oldValue, 0, oldValue.Length);
        }

        // ---- datetime: days since 1900-01-01 and 1/300 s ticks, kept in SQLite as yyyy-MM-dd HH:mm:ss.fff ----

        internal static string CanonicalDate(int days, int ticks)
        {
            return sBaseDate.AddDays(days).AddMilliseconds(Math.Round(ticks * 10 / 3.0)).ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);
        }

        internal static string CanonicalDate(DateTime value)
        {
            int days, ticks;
            ToTdsDate(value, out days, out ticks);
            return CanonicalDate(days, ticks);
        }

        static void ToTdsDate(DateTime value, out int days, out int ticks)
        {
            days = (value.Date - sBaseDate).Days;
            ticks = (int)(value.TimeOfDay.Ticks / (double)TimeSpan.TicksPerMillisecond * 0.3 + 0.5);
            if (ticks >= 300 * 86400)
            {
                days++;
                ticks = 0;
            }
        }

        // ---- packets ----

        byte[] ReadMessage(out byte type, out byte status)
        {
            var message = new MemoryStream();
            var header = new byte[8];
            type = 0;
            status = 0;
            bool first = true;
            while (true)
            {
                if (!ReadExactly(header, 8))
                {
                    return null;
                }
                if (first)
                {
                    type = header[0];
                    status = header[1];
                    first = false;
                }
                int length = (header[2] << 8 | header[3]) - 8;
                var body = new byte[length];
                if (!ReadExactly(body, length))
                {
                    return null;
                }
                message.Write(body, 0, length);
                if ((header[1] & 0x01) != 0)
                {
                    return message.ToArray();
                }
            }
        }

        bool ReadExactly(byte[] buffer, int count)
        {
            int done = 0;
            while (done < count)
            {
                int n = mStream.Read(buffer, done, count - done);
                if (n <= 0)
                {
                    return false;
                }
                done += n;
            }
            return true;
        }

        // Sends the buffered reply as packets: all of it when final, else only the full packets.
        void Send(bool final)
        {
            byte[] buffer = mOut.GetBuffer();
            int length = (int)mOut.Length, pos = 0, max = mPacketSize - 8;
            if (final && length == 0)
            {
                return;
            }
            while (length - pos > max || (final && pos < length))
            {
                int size = Math.Min(max, length - pos);
                bool last = final && pos + size == length;
                var header = new byte[] { 4, (byte)(last ? 1 : 0), (byte)((size + 8) >> 8), (byte)(size + 8), (byte)(mSpid >> 8), (byte)mSpid, ++mPacketNumber, 0 };
                mStream.Write(header, 0, 8);
                mStream.Write(buffer, pos, size);
                pos += size;
            }
            var rest = new MemoryStream();
            rest.Write(buffer, pos, length - pos);
            mOut = rest;
        }

        void Byte(byte b)
        {
            mOut.WriteByte(b);
        }

        void Bytes(params byte[] b)
        {
            mOut.Write(b, 0, b.Length);
        }

        void UShort(ushort v)
        {
            Bytes((byte)v, (byte)(v >> 8));
        }

        void Int(int v)
        {
            mOut.Write(BitConverter.GetBytes(v), 0, 4);
        }

        void Long(long v)
        {
            mOut.Write(BitConverter.GetBytes(v), 0, 8);
        }

        static byte[] Unicode(string s)
        {
            return Encoding.Unicode.GetBytes(s);
        }
    }
}
