// Stand-in for Microsoft SQL Server, which can't be had here. It listens on 127.0.0.1:1433 and speaks the
// part of TDS 7.4 that System.Data.SqlClient uses: PRELOGIN (no encryption), LOGIN7 (any login), SQL
// batches and RPC calls to sp_executesql. Every statement is run by SQLite on one database file, attached
// as the schema [dbo]; a new file gets the schema script first.
// Usage: SqlServer <schema.sql> <database file>
using System.Net;
using System.Net.Sockets;
using System.Text;
using Microsoft.Data.Sqlite;

var db = new SqliteConnection("Data Source=:memory:");
db.Open();
bool isNew = !File.Exists(args[1]);
var attach = new SqliteCommand("ATTACH DATABASE @file AS dbo", db);
attach.Parameters.AddWithValue("@file", args[1]);
attach.ExecuteNonQuery();
if (isNew) new SqliteCommand(File.ReadAllText(args[0]), db).ExecuteNonQuery();
var listener = new TcpListener(IPAddress.Loopback, 1433);
listener.Start();
while (true)
{
    var client = listener.AcceptTcpClient();
    new Thread(() => Serve(client.GetStream())).Start();
}

void Serve(Stream stream)
{
    using (stream)
        while (Receive(stream) is var (type, data) && data != null)
        {
            var reply = new BinaryWriter(new MemoryStream(), Encoding.Unicode);
            if (type == 0x12) // PRELOGIN: VERSION, and ENCRYPTION not supported
                reply.Write(new byte[] { 0, 0, 11, 0, 6, 1, 0, 17, 0, 1, 0xFF, 16, 0, 0, 0, 0, 0, 2 });
            else if (type == 0x10) // LOGIN7: LOGINACK (TDS 7.4, "SQLite"), ENVCHANGE to the collation, DONE
            {
                reply.Write(new byte[] { 0xAD, 22, 0, 1, 0x74, 0, 0, 4, 6 });
                reply.Write("SQLite".ToCharArray());
                reply.Write(new byte[] { 16, 0, 0, 0, 0xE3, 8, 0, 7, 5, 9, 4, 208, 0, 52, 0 });
                Done(reply, 0, 0);
            }
            else if (type == 0x01) // SQL batch, after its ALL_HEADERS
                Execute(reply, Encoding.Unicode.GetString(data[BitConverter.ToInt32(data)..]), new());
            else if (type == 0x03)
                Rpc(reply, new BinaryReader(new MemoryStream(data[BitConverter.ToInt32(data)..]), Encoding.Unicode));
            else continue;
            Send(stream, ((MemoryStream)reply.BaseStream).ToArray());
        }
}

// RPC to sp_executesql (ProcID 10): @stmt, @params, then the values: NVARCHAR, or INTN, BITN, DATETIMN.
void Rpc(BinaryWriter reply, BinaryReader r)
{
    if (r.ReadUInt16() != 0xFFFF || r.ReadUInt16() != 10) throw new NotSupportedException("only sp_executesql");
    r.ReadUInt16();
    var values = new List<SqliteParameter>();
    while (r.BaseStream.Position < r.BaseStream.Length)
    {
        var name = new string(r.ReadChars(r.ReadByte()));
        r.ReadByte();
        byte kind = r.ReadByte();
        object value = null;
        if (kind == 0xE7)
        {
            r.ReadBytes(7);
            int length = r.ReadUInt16();
            if (length != 0xFFFF) value = Encoding.Unicode.GetString(r.ReadBytes(length));
        }
        else
        {
            r.ReadByte();
            var bytes = r.ReadBytes(r.ReadByte());
            if (bytes.Length == 0) { }
            else if (kind == 0x6F) value = new DateTime(1900, 1, 1).AddDays(BitConverter.ToInt32(bytes)).AddMilliseconds(BitConverter.ToUInt32(bytes, 4) * 10 / 3.0);
            else if (kind == 0x26 || kind == 0x68) value = bytes.Length == 1 ? bytes[0] : bytes.Length == 4 ? BitConverter.ToInt32(bytes) : BitConverter.ToInt64(bytes);
            else throw new NotSupportedException("TDS type " + kind);
        }
        values.Add(new SqliteParameter(name, value ?? DBNull.Value));
    }
    Execute(reply, (string)values[0].Value, values.Skip(2).ToList());
}

// Results: COLMETADATA with each column as BITN, DATETIMN, INTN or NVARCHAR by its declared type, ROWs, DONE.
void Execute(BinaryWriter reply, string sql, List<SqliteParameter> values)
{
    // One SQLite connection serves every client, so statements run one at a time and a transaction
    // begun by one client is seen by all.
    lock (db)
        try
        {
            var command = new SqliteCommand(sql, db);
            command.Parameters.AddRange(values);
            using var reader = command.ExecuteReader();
            if (reader.FieldCount == 0) { Done(reply, 0x10, reader.RecordsAffected); return; }
            // Only the first result set is sent, whereas SQL Server sends one per statement of a
            // batch.
            var types = new byte[reader.FieldCount][];
            reply.Write((byte)0x81); reply.Write((short)types.Length);
            for (int i = 0; i < types.Length; i++)
            {
                var declared = reader.GetDataTypeName(i).ToUpperInvariant();
                types[i] = declared.Contains("BIT") ? [0x68, 1] : declared.Contains("DATE") ? [0x6F, 8] : declared == "INT" ? [0x26, 4]
                    : declared.Contains("INT") ? [0x26, 8] : [0xE7, 0x40, 0x1F, 9, 4, 208, 0, 52];
                reply.Write(0); reply.Write((short)1); reply.Write(types[i]);
                reply.Write((byte)reader.GetName(i).Length); reply.Write(reader.GetName(i).ToCharArray());
            }
            int rows = 0;
            for (; reader.Read(); rows++)
            {
                reply.Write((byte)0xD1);
                for (int i = 0; i < types.Length; i++)
                {
                    if (types[i][0] == 0xE7)
                    {
                        var text = reader.IsDBNull(i) ? null : reader.GetString(i);
                        reply.Write((ushort)(text == null ? 0xFFFF : text.Length * 2)); reply.Write((text ?? "").ToCharArray());
                        continue;
                    }
                    reply.Write(reader.IsDBNull(i) ? (byte)0 : types[i][1]);
                    if (reader.IsDBNull(i)) continue;
                    if (types[i][0] == 0x6F) // days since 1900, then 1/300 seconds
                    {
                        var time = reader.GetDateTime(i) - new DateTime(1900, 1, 1);
                        reply.Write(time.Days); reply.Write((int)(time.TotalDays % 1 * 86400 * 300));
                    }
                    else if (types[i][1] == 1) reply.Write(reader.GetBoolean(i));
                    else if (types[i][1] == 4) reply.Write(reader.GetInt32(i));
                    else reply.Write(reader.GetInt64(i));
                }
            }
            Done(reply, 0x10, rows);
        }
        catch (SqliteException e) // ERROR (number, state, class, message, server "SQLite", no procedure, line 1), DONE with its error bit
        {
            // Error numbers are 50000 plus SQLite's code, not SQL Server's own numbers.
            reply.Write((byte)0xAA); reply.Write((short)(26 + 2 * e.Message.Length)); reply.Write(50000 + e.SqliteErrorCode);
            reply.Write(new byte[] { 1, 16 }); reply.Write((short)e.Message.Length); reply.Write(e.Message.ToCharArray());
            reply.Write((byte)6); reply.Write("SQLite".ToCharArray()); reply.Write((byte)0); reply.Write(1);
            Done(reply, 0x02, 0);
        }
}

void Done(BinaryWriter reply, short status, long rows)
{
    reply.Write((byte)0xFD); reply.Write(status); reply.Write((short)0); reply.Write(rows);
}

// A message is one or more packets: type, status (1 = last), big-endian length, SPID, packet id, window, data.
(byte, byte[]) Receive(Stream stream)
{
    var data = new MemoryStream();
    var header = new byte[8];
    do
    {
        try { stream.ReadExactly(header); } catch (EndOfStreamException) { return (0, null); }
        var body = new byte[(header[2] << 8 | header[3]) - 8];
        stream.ReadExactly(body);
        data.Write(body);
    } while ((header[1] & 1) == 0);
    return (header[0], data.ToArray());
}

void Send(Stream stream, byte[] data)
{
    for (int offset = 0, length; offset < data.Length; offset += length)
    {
        length = Math.Min(4088, data.Length - offset);
        stream.Write([4, (byte)(offset + length == data.Length ? 1 : 0), (byte)((length + 8) >> 8), (byte)(length + 8), 0, 0, 1, 0]);
        stream.Write(data, offset, length);
    }
}
