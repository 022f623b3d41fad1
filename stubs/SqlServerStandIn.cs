// Stand-in for SQL Server, for running the site where no SQL Server can be had.
// Speaks TDS 7.4 without encryption on 127.0.0.1:1433 to System.Data.SqlClient (PRELOGIN, LOGIN7 with any login,
// SQL batches, RPC calls of sp_executesql) and runs the SQL on SQLite through Mono.Data.Sqlite.
// Usage: mono SqlServerStandIn.exe <database file> <schema script, run when the file does not exist yet>
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Mono.Data.Sqlite;

class SqlServerStandIn
{
    static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
    static SqliteConnection db;

    static void Main(string[] args)
    {
        bool create = !File.Exists(args[0]);
        db = new SqliteConnection("Data Source=" + args[0]);
        db.Open();
        if (create)
            Execute(File.ReadAllText(args[1]), new Dictionary<string, object>(), new BinaryWriter(new MemoryStream()));
        var listener = new TcpListener(IPAddress.Loopback, 1433);
        listener.Start();
        while (true)
        {
            var client = listener.AcceptTcpClient();
            new Thread(() => Serve(client)).Start();
        }
    }

    static void Serve(TcpClient client)
    {
        try
        {
            var stream = client.GetStream();
            int type;
            byte[] message;
            while ((message = ReadMessage(stream, out type)) != null)
            {
                var reply = new MemoryStream();
                var w = new BinaryWriter(reply, Encoding.Unicode);
                if (type == 0x12)
                {
                    // PRELOGIN: VERSION, then ENCRYPTION = not supported.
                    w.Write(new byte[] { 0, 0, 11, 0, 6, 1, 0, 17, 0, 1, 0xFF, 15, 0, 0x07, 0xD0, 0, 0, 2 });
                }
                else if (type == 0x10)
                {
                    // The reply is built without reading the login message, so any user name and
                    // password are accepted, while SQL Server checks them and refuses a wrong
                    // login.
                    w.Write((byte)0xAD);
                    w.Write((short)(10 + 2 * "SQL Server".Length));
                    w.Write(new byte[] { 1, 0x74, 0, 0, 4 });
                    WriteName(w, "SQL Server");
                    w.Write(new byte[] { 15, 0, 0x07, 0xD0 });
                    w.Write(new byte[] { 0xE3, 8, 0, 7, 5 });
                    w.Write(Collation);
                    w.Write((byte)0);
                    WriteDone(w, 0, 0, 0);
                }
                else if (type == 0x01 || type == 0x03)
                {
                    var r = new BinaryReader(new MemoryStream(message), Encoding.Unicode);
                    r.ReadBytes(r.ReadInt32() - 4);
                    var parameters = new Dictionary<string, object>();
                    string sql;
                    if (type == 0x01)
                        sql = Encoding.Unicode.GetString(r.ReadBytes(message.Length - (int)r.BaseStream.Position));
                    else
                    {
                        // These bytes are skipped unchecked, so every RPC call is read as
                        // sp_executesql, while SQL Server runs whichever procedure the call names.
                        r.ReadBytes(6); // 0xFFFF, ProcID 10 (sp_executesql), option flags
                        sql = (string)ReadParameter(r, out _);
                        ReadParameter(r, out _);
                        while (r.BaseStream.Position < message.Length)
                        {
                            object value = ReadParameter(r, out string name);
                            parameters[name] = value;
                        }
                    }
                    Execute(sql, parameters, w);
                }
                else if (type == 0x06)
                    WriteDone(w, 0x20, 0, 0);
                WriteMessage(stream, reply.ToArray());
            }
        }
        catch (Exception e)
        {
            Console.Error.WriteLine(e);
        }
        client.Close();
    }

    static byte[] ReadMessage(Stream s, out int type)
    {
        var message = new MemoryStream();
        byte[] header, body;
        type = 0;
        do
        {
            if ((header = Read(s, 8)) == null || (body = Read(s, (header[2] << 8 | header[3]) - 8)) == null)
                return null;
            type = header[0];
            message.Write(body, 0, body.Length);
        } while ((header[1] & 0x01) == 0);
        return message.ToArray();
    }

    // Exactly count bytes, or null at the end of the stream.
    static byte[] Read(Stream s, int count)
    {
        var buffer = new byte[count];
        for (int done = 0, n; done < count; done += n)
            if ((n = s.Read(buffer, done, count - done)) <= 0)
                return null;
        return buffer;
    }

    static void WriteMessage(Stream s, byte[] reply)
    {
        int offset = 0;
        do
        {
            int size = Math.Min(4088, reply.Length - offset);
            bool last = offset + size == reply.Length;
            s.Write(new byte[] { 0x04, (byte)(last ? 1 : 0), (byte)((size + 8) >> 8), (byte)(size + 8), 0, 0, 1, 0 }, 0, 8);
            s.Write(reply, offset, size);
            offset += size;
        } while (offset < reply.Length);
    }

    static object ReadParameter(BinaryReader r, out string name)
    {
        name = Encoding.Unicode.GetString(r.ReadBytes(2 * r.ReadByte()));
        r.ReadByte(); // status
        byte type = r.ReadByte();
        if (type == 0x26)
        {
            r.ReadByte();
            int length = r.ReadByte();
            return length == 0 ? null : length == 8 ? r.ReadInt64() : length == 4 ? r.ReadInt32() : length == 2 ? r.ReadInt16() : (object)(long)r.ReadByte();
        }
        // Only these two parameter types are read here and any other throws, while SQL Server
        // accepts every type that SqlClient sends.
        if (type != 0xE7)
            throw new NotSupportedException("parameter type 0x" + type.ToString("X2"));
        int maxLength = r.ReadUInt16();
        r.ReadBytes(5);
        if (maxLength != 0xFFFF)
        {
            int length = r.ReadUInt16();
            return length == 0xFFFF ? null : Encoding.Unicode.GetString(r.ReadBytes(length));
        }
        if (r.ReadInt64() == -1)
            return null;
        var text = new MemoryStream();
        for (int chunk; (chunk = r.ReadInt32()) > 0; )
            text.Write(r.ReadBytes(chunk), 0, chunk);
        return Encoding.Unicode.GetString(text.ToArray());
    }

    static void Execute(string sql, Dictionary<string, object> parameters, BinaryWriter w)
    {
        // Only these two rewrites adapt the T-SQL, and SQLite runs the rest as written, so T-SQL
        // that SQLite does not know fails here though SQL Server would run it.
        sql = Regex.Replace(sql, @"\bdbo\.", "", RegexOptions.IgnoreCase);
        sql = Regex.Replace(sql, @"\bINT\s+IDENTITY\s*\(\s*1\s*,\s*1\s*\)\s+PRIMARY\s+KEY", "INTEGER PRIMARY KEY AUTOINCREMENT", RegexOptions.IgnoreCase);
        lock (db)
        {
            try
            {
                long before = TotalChanges();
                using (var cmd = new SqliteCommand(sql, db))
                {
                    foreach (var p in parameters)
                        cmd.Parameters.AddWithValue(p.Key, p.Value ?? DBNull.Value);
                    using (var reader = cmd.ExecuteReader())
                        do
                            if (reader.FieldCount > 0)
                                WriteResult(reader, w);
                        while (reader.NextResult());
                }
                WriteDone(w, 0x10, 0xC3, TotalChanges() - before);
            }
            catch (Exception e)
            {
                string message = Regex.Replace(e.Message, @"^SQLite error\s+", "");
                w.Write((byte)0xAA);
                w.Write((short)(14 + 2 * (message.Length + "SQL Server".Length)));
                // Every failure is reported with this one error number and severity and SQLite's
                // message, unlike SQL Server, whose error numbers tell the kinds of error apart.
                w.Write(50000);
                w.Write(new byte[] { 1, 16 });
                w.Write((short)message.Length);
                w.Write(message.ToCharArray());
                WriteName(w, "SQL Server");
                w.Write((byte)0);
                w.Write(1);
                WriteDone(w, 0x02, 0, 0);
            }
        }
    }

    static long TotalChanges()
    {
        using (var cmd = new SqliteCommand("select total_changes()", db))
            return (long)cmd.ExecuteScalar();
    }

    static void WriteResult(SqliteDataReader reader, BinaryWriter w)
    {
        var rows = new List<object[]>();
        while (reader.Read())
        {
            var row = new object[reader.FieldCount];
            reader.GetValues(row);
            rows.Add(row);
        }
        // Per column: 4 or 8 when every value is an integer that fits that size, else 0 (text).
        var sizes = new int[reader.FieldCount];
        for (int i = 0; i < sizes.Length; i++)
        {
            bool text = rows.TrueForAll(row => row[i] is DBNull), wide = false;
            foreach (var row in rows)
                if (row[i] is long || row[i] is int)
                    wide |= Convert.ToInt64(row[i]) != (int)Convert.ToInt64(row[i]);
                else if (!(row[i] is DBNull))
                    text = true;
            // Columns are sent only as 4- or 8-byte integers or as text, whatever type they were
            // declared with, where SQL Server sends each column's own type.
            sizes[i] = text ? 0 : wide ? 8 : 4;
        }
        w.Write((byte)0x81);
        w.Write((short)sizes.Length);
        for (int i = 0; i < sizes.Length; i++)
        {
            w.Write(0);
            w.Write((short)1);
            if (sizes[i] == 0)
            {
                w.Write((byte)0xE7);
                w.Write((short)8000);
                w.Write(Collation);
            }
            else
                w.Write(new byte[] { 0x26, (byte)sizes[i] });
            string name = reader.GetName(i);
            WriteName(w, name.Length > 128 ? name.Substring(0, 128) : name);
        }
        foreach (var row in rows)
        {
            w.Write((byte)0xD1);
            for (int i = 0; i < sizes.Length; i++)
            {
                if (sizes[i] == 0 && row[i] is DBNull)
                    w.Write((short)-1);
                else if (sizes[i] == 0)
                {
                    var text = Convert.ToString(row[i]);
                    w.Write((short)(2 * text.Length));
                    w.Write(text.ToCharArray());
                }
                else if (row[i] is DBNull)
                    w.Write((byte)0);
                else
                {
                    w.Write((byte)sizes[i]);
                    if (sizes[i] == 4)
                        w.Write(Convert.ToInt32(row[i]));
                    else
                        w.Write(Convert.ToInt64(row[i]));
                }
            }
        }
        WriteDone(w, 0x11, 0xC1, rows.Count);
    }

    static void WriteName(BinaryWriter w, string name)
    {
        w.Write((byte)name.Length);
        w.Write(name.ToCharArray());
    }

    static void WriteDone(BinaryWriter w, short status, short command, long count)
    {
        w.Write((byte)0xFD);
        w.Write(status);
        w.Write(command);
        w.Write(count);
    }
}
