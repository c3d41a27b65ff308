// The MongoDB stand-in's commands: the handshake (hello/isMaster, buildInfo, ping), and what the program's
// callers make the driver send: find/getMore/killCursors, insert, update (a whole document replaced),
// delete, count, create, listCollections, createIndexes/listIndexes (GridFS's fs.files and fs.chunks).
// Filters take equality (a dotted path, an array holding the value) and $eq $ne $gt $gte $lt $lte $in
// $nin $exists $and $or $nor; sorts take several keys.
using MongoDB.Bson;

namespace MongoDBStandIn;

class Commands
{
    const int MaxBatchBytes = 8 * 1024 * 1024;
    readonly Store store;
    readonly object gate = new object();
    readonly Dictionary<long, (string Ns, Queue<BsonDocument> Left)> cursors = new Dictionary<long, (string, Queue<BsonDocument>)>();
    long nextCursor;

    public Commands(Store store)
    {
        this.store = store;
    }

    class CommandError : Exception
    {
        public readonly int Code;
        public readonly string CodeName;

        public CommandError(int code, string codeName, string message) : base(message)
        {
            Code = code;
            CodeName = codeName;
        }
    }

    public BsonDocument Run(BsonDocument command, int connection)
    {
        string name = command.GetElement(0).Name;
        string database = command.GetValue("$db", "admin").AsString;
        try
        {
            lock (gate)
            {
                BsonDocument result = Dispatch(name.ToLowerInvariant(), command, database, connection);
                result["ok"] = 1.0;
                return result;
            }
        }
        catch (CommandError e)
        {
            return new BsonDocument { { "ok", 0.0 }, { "errmsg", e.Message }, { "code", e.Code }, { "codeName", e.CodeName } };
        }
        catch (Exception e) when (e is InvalidCastException || e is KeyNotFoundException || e is FormatException || e is IOException)
        {
            return new BsonDocument { { "ok", 0.0 }, { "errmsg", name + ": " + e.Message }, { "code", 8 }, { "codeName", "UnknownError" } };
        }
    }

    BsonDocument Dispatch(string name, BsonDocument command, string database, int connection)
    {
        string collection = command[0].IsString ? command[0].AsString : null;
        switch (name)
        {
            case "hello":
            case "ismaster":
                return new BsonDocument
                {
                    { name == "hello" ? "isWritablePrimary" : "ismaster", true }, { "helloOk", true },
                    { "maxBsonObjectSize", 16 * 1024 * 1024 }, { "maxMessageSizeBytes", 48000000 }, { "maxWriteBatchSize", 100000 },
                    { "localTime", DateTime.UtcNow }, { "connectionId", connection }, { "minWireVersion", 0 }, { "maxWireVersion", 21 }, { "readOnly", false }
                };
            case "buildinfo":
                return new BsonDocument { { "version", "7.0.0" }, { "versionArray", new BsonArray { 7, 0, 0, 0 } }, { "maxBsonObjectSize", 16 * 1024 * 1024 } };
            case "ping":
            case "endsessions":
                return new BsonDocument();
            case "find":
                return Find(command, database, collection);
            case "getmore":
                return GetMore(command);
            case "killcursors":
                foreach (var id in command["cursors"].AsBsonArray) cursors.Remove(id.ToInt64());
                return new BsonDocument("cursorsKilled", command["cursors"]);
            case "count":
                return new BsonDocument("n", Query(database, collection, command.GetValue("query", new BsonDocument()).AsBsonDocument)
                    .Skip(command.GetValue("skip", 0).ToInt32()).Take(command.GetValue("limit", 0).ToInt32() > 0 ? command["limit"].ToInt32() : int.MaxValue).Count());
            case "insert":
                return Insert(command, database, collection);
            case "update":
                return Update(command, database, collection);
            case "delete":
                return Delete(command, database, collection);
            case "create":
                if (store.Exists(database, collection)) throw new CommandError(48, "NamespaceExists", "Collection " + database + "." + collection + " already exists.");
                store.Create(database, collection);
                return new BsonDocument();
            case "listcollections":
                var filter = command.GetValue("filter", new BsonDocument()).AsBsonDocument;
                var found = store.Collections(database).Select(c => new BsonDocument { { "name", c }, { "type", "collection" }, { "options", new BsonDocument() }, { "info", new BsonDocument("readOnly", false) } })
                    .Where(c => Matches(c, filter));
                return Cursor(database + ".$cmd.listCollections", found, command.GetValue("cursor", new BsonDocument()).AsBsonDocument.GetValue("batchSize", 0).ToInt32(), false);
            case "createindexes":
                return CreateIndexes(command, database, collection);
            case "listindexes":
                if (!store.Exists(database, collection)) throw new CommandError(26, "NamespaceNotFound", "ns does not exist: " + database + "." + collection);
                var indexes = new BsonArray { new BsonDocument { { "v", 2 }, { "key", new BsonDocument("_id", 1) }, { "name", "_id_" } } };
                indexes.AddRange(store.Indexes(database, collection));
                return Cursor(database + "." + collection, indexes.Select(i => i.AsBsonDocument), 0, false);
            default:
                throw new CommandError(59, "CommandNotFound", "no such command: '" + name + "'");
        }
    }

    IEnumerable<(string File, BsonDocument Document)> Query(string database, string collection, BsonDocument filter)
    {
        return store.Documents(database, collection).Where(d => Matches(d.Document, filter));
    }

    BsonDocument Find(BsonDocument command, string database, string collection)
    {
        IEnumerable<BsonDocument> documents = Query(database, collection, command.GetValue("filter", new BsonDocument()).AsBsonDocument).Select(d => d.Document);
        if (command.Contains("sort"))
        {
            BsonDocument sort = command["sort"].AsBsonDocument;
            documents = documents.OrderBy(d => d, Comparer<BsonDocument>.Create((x, y) =>
            {
                foreach (var key in sort)
                {
                    int c = Lookup(x, key.Name)?.CompareTo(Lookup(y, key.Name) ?? BsonNull.Value) ?? (Lookup(y, key.Name) == null ? 0 : -1);
                    if (c != 0) return key.Value.ToInt32() < 0 ? -c : c;
                }
                return 0;
            }));
        }
        documents = documents.Skip(command.GetValue("skip", 0).ToInt32());
        int limit = command.GetValue("limit", 0).ToInt32();
        if (limit != 0) documents = documents.Take(Math.Abs(limit));
        bool single = limit < 0 || command.GetValue("singleBatch", false).ToBoolean();
        return Cursor(database + "." + collection, documents, command.GetValue("batchSize", 0).ToInt32(), single);
    }

    /// <summary>The first batch (batchSize documents, 0: all, within MaxBatchBytes), and a cursor kept for the rest.</summary>
    BsonDocument Cursor(string ns, IEnumerable<BsonDocument> documents, int batchSize, bool singleBatch)
    {
        var rest = new Queue<BsonDocument>(documents);
        BsonArray batch = Batch(rest, batchSize);
        long id = 0;
        if (rest.Count > 0 && !singleBatch)
        {
            id = ++nextCursor;
            cursors[id] = (ns, rest);
        }
        return new BsonDocument("cursor", new BsonDocument { { "firstBatch", batch }, { "id", id }, { "ns", ns } });
    }

    static BsonArray Batch(Queue<BsonDocument> rest, int batchSize)
    {
        var batch = new BsonArray();
        long bytes = 0;
        while (rest.Count > 0 && (batchSize <= 0 || batch.Count < batchSize))
        {
            int size = rest.Peek().ToBson().Length;
            if (batch.Count > 0 && bytes + size > MaxBatchBytes) break;
            bytes += size;
            batch.Add(rest.Dequeue());
        }
        return batch;
    }

    BsonDocument GetMore(BsonDocument command)
    {
        long id = command[0].ToInt64();
        if (!cursors.TryGetValue(id, out var cursor)) throw new CommandError(43, "CursorNotFound", "cursor id " + id + " not found");
        BsonArray batch = Batch(cursor.Left, command.GetValue("batchSize", 0).ToInt32());
        if (cursor.Left.Count == 0)
        {
            cursors.Remove(id);
            id = 0;
        }
        return new BsonDocument("cursor", new BsonDocument { { "nextBatch", batch }, { "id", id }, { "ns", cursor.Ns } });
    }

    BsonDocument Insert(BsonDocument command, string database, string collection)
    {
        var ids = new HashSet<BsonValue>(store.Documents(database, collection).Select(d => d.Document.GetValue("_id", BsonNull.Value)));
        bool ordered = command.GetValue("ordered", true).ToBoolean();
        var errors = new BsonArray();
        int n = 0, index = 0;
        store.Create(database, collection);
        foreach (BsonDocument document in command["documents"].AsBsonArray)
        {
            if (!document.Contains("_id")) document.InsertAt(0, new BsonElement("_id", ObjectId.GenerateNewId()));
            if (!ids.Add(document["_id"]))
            {
                errors.Add(new BsonDocument { { "index", index }, { "code", 11000 }, { "errmsg", "E11000 duplicate key error collection: " + database + "." + collection + " index: _id_ dup key: { _id: " + document["_id"] + " }" } });
                if (ordered) break;
            }
            else
            {
                store.Insert(database, collection, document);
                n++;
            }
            index++;
        }
        var result = new BsonDocument("n", n);
        if (errors.Count > 0) result["writeErrors"] = errors;
        return result;
    }

    /// <summary>Updates that replace the matched document (an update document with operators is refused).</summary>
    BsonDocument Update(BsonDocument command, string database, string collection)
    {
        int n = 0;
        foreach (BsonDocument update in command["updates"].AsBsonArray)
        {
            BsonDocument replacement = update["u"].AsBsonDocument;
            if (replacement.ElementCount > 0 && replacement.GetElement(0).Name.StartsWith("$"))
                throw new CommandError(9, "FailedToParse", "update operators are not served by this stand-in: " + replacement.GetElement(0).Name);
            var matched = Query(database, collection, update["q"].AsBsonDocument).ToList();
            if (!update.GetValue("multi", false).ToBoolean()) matched = matched.Take(1).ToList();
            foreach (var (file, document) in matched)
            {
                var written = new BsonDocument("_id", document["_id"]);
                written.AddRange(replacement.Where(e => e.Name != "_id"));
                store.Write(file, written);
                n++;
            }
        }
        return new BsonDocument { { "n", n }, { "nModified", n } };
    }

    BsonDocument Delete(BsonDocument command, string database, string collection)
    {
        int n = 0;
        foreach (BsonDocument delete in command["deletes"].AsBsonArray)
        {
            var matched = Query(database, collection, delete["q"].AsBsonDocument).ToList();
            if (delete.GetValue("limit", 0).ToInt32() == 1) matched = matched.Take(1).ToList();
            foreach (var (file, _) in matched)
            {
                store.Delete(file);
                n++;
            }
        }
        return new BsonDocument("n", n);
    }

    BsonDocument CreateIndexes(BsonDocument command, string database, string collection)
    {
        bool created = !store.Exists(database, collection);
        BsonArray indexes = store.Indexes(database, collection);
        int before = indexes.Count + 1;
        foreach (BsonDocument index in command["indexes"].AsBsonArray)
        {
            if (!indexes.Any(i => i["name"] == index["name"])) indexes.Add(index);
        }
        store.SetIndexes(database, collection, indexes);
        return new BsonDocument { { "createdCollectionAutomatically", created }, { "numIndexesBefore", before }, { "numIndexesAfter", indexes.Count + 1 } };
    }

    static BsonValue Lookup(BsonDocument document, string path)
    {
        BsonValue value = document;
        foreach (string part in path.Split('.'))
        {
            if (!(value is BsonDocument d) || !d.TryGetValue(part, out value)) return null;
        }
        return value;
    }

    static bool Matches(BsonDocument document, BsonDocument filter)
    {
        foreach (BsonElement e in filter)
        {
            bool ok;
            switch (e.Name)
            {
                case "$and": ok = e.Value.AsBsonArray.All(f => Matches(document, f.AsBsonDocument)); break;
                case "$or": ok = e.Value.AsBsonArray.Any(f => Matches(document, f.AsBsonDocument)); break;
                case "$nor": ok = !e.Value.AsBsonArray.Any(f => Matches(document, f.AsBsonDocument)); break;
                default: ok = MatchesField(Lookup(document, e.Name), e.Value); break;
            }
            if (!ok) return false;
        }
        return true;
    }

    static bool MatchesField(BsonValue value, BsonValue condition)
    {
        if (condition is BsonDocument operators && operators.ElementCount > 0 && operators.GetElement(0).Name.StartsWith("$"))
        {
            return operators.All(o => Operator(value, o.Name, o.Value));
        }
        return Equal(value, condition);
    }

    static bool Operator(BsonValue value, string name, BsonValue operand)
    {
        switch (name)
        {
            case "$eq": return Equal(value, operand);
            case "$ne": return !Equal(value, operand);
            case "$gt": return Compare(value, operand) is int c1 && c1 > 0;
            case "$gte": return Compare(value, operand) is int c2 && c2 >= 0;
            case "$lt": return Compare(value, operand) is int c3 && c3 < 0;
            case "$lte": return Compare(value, operand) is int c4 && c4 <= 0;
            case "$in": return operand.AsBsonArray.Any(o => Equal(value, o));
            case "$nin": return !operand.AsBsonArray.Any(o => Equal(value, o));
            case "$exists": return (value != null) == operand.ToBoolean();
            default: throw new CommandError(2, "BadValue", "unknown operator: " + name);
        }
    }

    /// <summary>Order of two values of one kind (numbers of any type are one kind); null when they are not comparable.</summary>
    static int? Compare(BsonValue value, BsonValue operand)
    {
        if (value == null) return null;
        if (value.IsNumeric && operand.IsNumeric || value.BsonType == operand.BsonType) return value.CompareTo(operand);
        return null;
    }

    static bool Equal(BsonValue value, BsonValue condition)
    {
        if (value == null) return condition.IsBsonNull;
        if (value is BsonArray array && !(condition is BsonArray) && array.Any(v => Same(v, condition))) return true;
        return Same(value, condition);
    }

    static bool Same(BsonValue a, BsonValue b)
    {
        return a.IsNumeric && b.IsNumeric ? a.CompareTo(b) == 0 : a.Equals(b);
    }
}
