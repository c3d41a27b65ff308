// The MongoDB stand-in's documents on disk: DIR/<database>/<collection>/ holds one BSON file per
// document, named by the order it came in; the collection's indexes are in its file "indexes".
using MongoDB.Bson;
using MongoDB.Bson.Serialization;

namespace MongoDBStandIn;

class Store
{
    readonly string root;
    long sequence;

    public Store(string root)
    {
        this.root = root;
        Directory.CreateDirectory(root);
        sequence = Directory.GetFiles(root, "*.bson", SearchOption.AllDirectories)
            .Select(f => long.Parse(Path.GetFileNameWithoutExtension(f))).DefaultIfEmpty(0).Max();
    }

    /// <summary>A name as a folder name: the characters a path cannot hold are written as %XX.</summary>
    static string Folder(string name)
    {
        var text = new System.Text.StringBuilder();
        foreach (char c in name)
        {
            if (c == '/' || c == '\\' || c == '%' || c == ':' || c < ' ') text.Append('%').Append(((int)c).ToString("X2"));
            else text.Append(c);
        }
        return text.ToString();
    }

    string CollectionFolder(string database, string collection)
    {
        return Path.Combine(root, Folder(database), Folder(collection));
    }

    public bool Exists(string database, string collection)
    {
        return Directory.Exists(CollectionFolder(database, collection));
    }

    public void Create(string database, string collection)
    {
        Directory.CreateDirectory(CollectionFolder(database, collection));
    }

    public IEnumerable<string> Collections(string database)
    {
        string folder = Path.Combine(root, Folder(database));
        return Directory.Exists(folder) ? Directory.GetDirectories(folder).Select(d => Uri.UnescapeDataString(Path.GetFileName(d))).OrderBy(n => n, StringComparer.Ordinal) : Enumerable.Empty<string>();
    }

    /// <summary>The collection's documents in the order they came in, each with its file.</summary>
    public List<(string File, BsonDocument Document)> Documents(string database, string collection)
    {
        string folder = CollectionFolder(database, collection);
        if (!Directory.Exists(folder)) return new List<(string, BsonDocument)>();
        // Documents always come back in the order they were inserted, because their twelve-digit
        // sequence file names sort the same way ordinally; a MongoDB server promises no such
        // natural order for a query without a sort.
        return Directory.GetFiles(folder, "*.bson").OrderBy(f => f, StringComparer.Ordinal)
            .Select(f => (f, BsonSerializer.Deserialize<BsonDocument>(File.ReadAllBytes(f)))).ToList();
    }

    public void Insert(string database, string collection, BsonDocument document)
    {
        Create(database, collection);
        Write(Path.Combine(CollectionFolder(database, collection), (++sequence).ToString("D12") + ".bson"), document);
    }

    public void Write(string file, BsonDocument document)
    {
        File.WriteAllBytes(file, document.ToBson());
    }

    public void Delete(string file)
    {
        File.Delete(file);
    }

    public BsonArray Indexes(string database, string collection)
    {
        string file = Path.Combine(CollectionFolder(database, collection), "indexes");
        return File.Exists(file) ? BsonSerializer.Deserialize<BsonDocument>(File.ReadAllBytes(file))["indexes"].AsBsonArray : new BsonArray();
    }

    public void SetIndexes(string database, string collection, BsonArray indexes)
    {
        Create(database, collection);
        File.WriteAllBytes(Path.Combine(CollectionFolder(database, collection), "indexes"), new BsonDocument("indexes", indexes).ToBson());
    }
}
