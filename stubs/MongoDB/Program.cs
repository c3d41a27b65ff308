// Stand-in for a MongoDB server, which no package registry serves: it speaks on 127.0.0.1 the wire
// protocol that the MongoDB.Driver package uses (OP_MSG, and OP_QUERY for the first handshake) and keeps
// each document of a collection as one BSON file under the data folder (Store.cs); Commands.cs runs
// the commands the program's callers make the driver send.
//   MongoDBServer [--port 27017] --data DIR
using System.Net;
using System.Net.Sockets;
using MongoDB.Bson;
using MongoDB.Bson.IO;
using MongoDB.Bson.Serialization;

namespace MongoDBStandIn;

static class Program
{
    const int OpReply = 1, OpQuery = 2004, OpMsg = 2013;
    static int nextRequestId;
    static int nextConnectionId;

    static int Main(string[] args)
    {
        int port = 27017;
        string data = null;
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--port") port = int.Parse(args[i + 1]);
            else if (args[i] == "--data") data = args[i + 1];
        }
        if (data == null)
        {
            Console.Error.WriteLine("usage: MongoDBServer [--port 27017] --data DIR");
            return 2;
        }
        var commands = new Commands(new Store(data));
        var listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Console.WriteLine("listening on 127.0.0.1:" + port + ", data in " + data);
        while (true)
        {
            var client = listener.AcceptTcpClient();
            int connection = Interlocked.Increment(ref nextConnectionId);
            new Thread(() => Serve(client, commands, connection)) { IsBackground = true }.Start();
        }
    }

    /// <summary>One connection: each request answered in turn until the client closes it.</summary>
    static void Serve(TcpClient client, Commands commands, int connection)
    {
        try
        {
            using (client)
            using (var stream = client.GetStream())
            {
                var header = new byte[16];
                while (ReadFully(stream, header))
                {
                    int length = BitConverter.ToInt32(header, 0);
                    int requestId = BitConverter.ToInt32(header, 4);
                    int opCode = BitConverter.ToInt32(header, 12);
                    var body = new byte[length - 16];
                    if (!ReadFully(stream, body)) return;
                    byte[] reply = opCode == OpMsg ? Msg(body, requestId, commands, connection)
                        : opCode == OpQuery ? Query(body, requestId, commands, connection)
                        : throw new InvalidDataException("opcode " + opCode + " is not served");
                    if (reply != null) stream.Write(reply, 0, reply.Length);
                }
            }
        }
        catch (Exception e) when (e is IOException || e is SocketException || e is InvalidDataException)
        {
            Console.WriteLine("connection " + connection + ": " + e.Message);
        }
    }

    static bool ReadFully(Stream stream, byte[] buffer)
    {
        int read = 0;
        while (read < buffer.Length)
        {
            int n = stream.Read(buffer, read, buffer.Length - read);
            if (n == 0) return false;
            read += n;
        }
        return true;
    }

    /// <summary>OP_MSG: the command document (section 0), with each document sequence (section 1, e.g. an
    /// insert's "documents") put into it under its name; no answer when the client asked for none (moreToCome).</summary>
    static byte[] Msg(byte[] body, int requestId, Commands commands, int connection)
    {
        uint flags = BitConverter.ToUInt32(body, 0);
        // Bit 0 of the flags (checksumPresent) only drops the trailing four-byte CRC-32C from the
        // sections read here, and that checksum is never checked; a MongoDB server verifies it and
        // rejects a message whose checksum does not match.
        int end = body.Length - ((flags & 1) != 0 ? 4 : 0);
        int pos = 4;
        BsonDocument command = null;
        var sequences = new List<(string, BsonArray)>();
        while (pos < end)
        {
            byte kind = body[pos++];
            int size = BitConverter.ToInt32(body, pos);
            if (kind == 0)
            {
                command = Document(body, pos, size);
                pos += size;
                continue;
            }
            int sectionEnd = pos + size;
            pos += 4;
            int nameEnd = Array.IndexOf(body, (byte)0, pos);
            string name = System.Text.Encoding.UTF8.GetString(body, pos, nameEnd - pos);
            pos = nameEnd + 1;
            var documents = new BsonArray();
            while (pos < sectionEnd)
            {
                int docSize = BitConverter.ToInt32(body, pos);
                documents.Add(Document(body, pos, docSize));
                pos += docSize;
            }
            sequences.Add((name, documents));
        }
        foreach (var (name, documents) in sequences) command[name] = documents;
        BsonDocument result = commands.Run(command, connection);
        if ((flags & 2) != 0) return null;
        var output = new MemoryStream();
        Header(output, requestId, OpMsg);
        output.Write(BitConverter.GetBytes(0));
        output.WriteByte(0);
        output.Write(result.ToBson());
        return Finish(output);
    }

    /// <summary>OP_QUERY on "db.$cmd" (the driver's first handshake), answered by OP_REPLY.</summary>
    static byte[] Query(byte[] body, int requestId, Commands commands, int connection)
    {
        int pos = 4;
        int nameEnd = Array.IndexOf(body, (byte)0, pos);
        string collection = System.Text.Encoding.UTF8.GetString(body, pos, nameEnd - pos);
        pos = nameEnd + 1 + 8;
        BsonDocument command = Document(body, pos, BitConverter.ToInt32(body, pos));
        if (command.Contains("$query")) command = command["$query"].AsBsonDocument;
        if (!command.Contains("$db")) command["$db"] = collection.Substring(0, collection.IndexOf('.'));
        BsonDocument result = commands.Run(command, connection);
        var output = new MemoryStream();
        Header(output, requestId, OpReply);
        output.Write(BitConverter.GetBytes(0));
        output.Write(BitConverter.GetBytes(0L));
        output.Write(BitConverter.GetBytes(0));
        output.Write(BitConverter.GetBytes(1));
        output.Write(result.ToBson());
        return Finish(output);
    }

    static BsonDocument Document(byte[] body, int offset, int size)
    {
        using var reader = new BsonBinaryReader(new MemoryStream(body, offset, size));
        return BsonSerializer.Deserialize<BsonDocument>(reader);
    }

    static void Header(MemoryStream output, int responseTo, int opCode)
    {
        output.Write(BitConverter.GetBytes(0));
        output.Write(BitConverter.GetBytes(Interlocked.Increment(ref nextRequestId)));
        output.Write(BitConverter.GetBytes(responseTo));
        output.Write(BitConverter.GetBytes(opCode));
    }

    static byte[] Finish(MemoryStream output)
    {
        byte[] message = output.ToArray();
        BitConverter.GetBytes(message.Length).CopyTo(message, 0);
        return message;
    }
}
