/*
 * Stand-in for WhatsApp Web, its accounts and the app's registration server, on 127.0.0.1 only.
 * Usage: WhatsAppWeb PORT ACCOUNTS.json (see accounts.json). GET / is a signed-in page titled
 * "WhatsApp Web"; /api/* is what wapi.js calls from that page; /register always answers 0 (never
 * registered). Every text or file sent is printed as one line (new lines in a text shown as \n)
 * and kept for GET /api/sent. Requests are handled one at a time. It prints LISTENING URL when
 * ready and runs until Ctrl-C or SIGTERM.
 */
using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

string Url = $"http://127.0.0.1:{args[0]}/";
JsonNode Accounts = JsonNode.Parse(File.ReadAllText(args[1]))!;
var Contacts = Accounts["contacts"]!.AsArray()
    .Select(c => new { id = $"{c!["number"]}@c.us", number = (string)c["number"]!, name = (string)c["name"]! }).ToList();
var Groups = Accounts["groups"]!.AsArray()
    .Select(g => new { id = (string)g!["id"]!, name = (string)g["name"]!, members = g["members"]!.AsArray().Select(m => (string)m!).ToList() }).ToList();
var Sent = new List<object>();
var Incoming = new List<object>();

var Listener = new HttpListener();
Listener.Prefixes.Add(Url);
Listener.Start();
Console.WriteLine($"LISTENING {Url}");

while (true)
{
    var Context = Listener.GetContext();
    var Request = Context.Request;
    object? Answer;
    try
    {
        JsonNode Body = Request.HasEntityBody ? JsonNode.Parse(new StreamReader(Request.InputStream).ReadToEnd())! : new JsonObject();
        string Path = Request.Url!.AbsolutePath;
        Answer = (Request.HttpMethod, Path) switch
        {
            ("GET", "/") => "<!DOCTYPE html><html><head><title>WhatsApp Web</title></head>" +
                            "<body><h1>WhatsApp Web</h1><p>Signed in. Chats are kept by the stand-in server.</p></body></html>",
            ("GET", "/api/contacts") => Contacts,
            ("GET", "/api/groups") => Groups,
            ("GET", "/api/check") => new { ok = FindContact(Request.QueryString["id"]) != null },
            ("POST", "/api/send") => Send(Body, false),
            ("POST", "/api/sendfile") => Send(Body, true),
            ("GET", "/api/sent") => Sent,
            ("POST", "/api/incoming") => Receive(Body),
            ("GET", "/api/messages") => TakeMessages(),
            ("GET", _) when Path.StartsWith("/register") => "0",
            _ => null
        };
    }
    catch (Exception e)
    {
        Answer = new { ok = false, error = e.Message };
    }

    var Response = Context.Response;
    if (Answer == null)
        Response.StatusCode = 404;
    Response.ContentType = Answer is string ? (Request.Url!.AbsolutePath == "/" ? "text/html" : "text/plain") : "application/json";
    byte[] Bytes = Encoding.UTF8.GetBytes(Answer is string Text ? Text : JsonSerializer.Serialize(Answer));
    Response.OutputStream.Write(Bytes);
    Response.Close();
}

// "15550001001" or "15550001001@c.us" to its contact, or null when the number has no account
object? FindContact(string? Id) => Contacts.Find(c => c.number == Id?.Replace("@c.us", ""));

object Send(JsonNode Body, bool IsFile)
{
    string Id = (string)Body["id"]!;
    if (!(Id.EndsWith("@c.us") && FindContact(Id) != null) && !Groups.Exists(g => g.id == Id))
        return new { ok = false, error = $"no chat {Id}" };
    if (IsFile)
    {
        string Name = (string)Body["name"]!, Caption = (string?)Body["caption"] ?? "";
        int Size = Convert.FromBase64String((string)Body["data"]!).Length;
        Console.WriteLine($"SENT FILE to {Id}: {Name} ({Caption.Replace("\n", "\\n")}) {Size} bytes");
        Sent.Add(new { type = "file", id = Id, name = Name, caption = Caption, size = Size });
    }
    else
    {
        string Text = (string)Body["text"]!;
        Console.WriteLine($"SENT TEXT to {Id}: {Text.Replace("\n", "\\n")}");
        Sent.Add(new { type = "text", id = Id, text = Text });
    }
    return new { ok = true };
}

object Receive(JsonNode Body)
{
    object? From = FindContact((string)Body["from"]!);
    if (From == null)
        return new { ok = false, error = $"no account {Body["from"]}" };
    string Id = Guid.NewGuid().ToString("N");
    Incoming.Add(new { id = Id, from = From, text = (string)Body["text"]!, type = "chat", time = DateTimeOffset.UtcNow.ToUnixTimeSeconds() });
    return new { ok = true, id = Id };
}

List<object> TakeMessages()
{
    var Messages = new List<object>(Incoming);
    Incoming.Clear();
    return Messages;
}
