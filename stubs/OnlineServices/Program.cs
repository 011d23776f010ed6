// Stand-in of the outside servers that PhonoWriter asks, on 127.0.0.1:PORT (dotnet run -- PORT [ROOT]):
//   /search?q=WORD   the image search: a page of the pictures of ROOT/images whose names hold the word
//   /images/NAME     those pictures;  /update/version.txt and /update/PhonoWriter.pkg  the update server
//   /predict?...     the prediction server of RemoteProvider: the kernel's own predictions on its own dictionary
// ROOT is the folder of this program's files unless given.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Jalmebex.PhonoWriter.Core.Database;
using Jalmebex.PhonoWriter.Shared.Predictions;

int port = int.Parse(args[0]);
string root = Path.GetFullPath(args.Length > 1 ? args[1] : AppContext.BaseDirectory);
var predictions = new PredictionsService(new LanguagesManager(new DatabaseController(Path.Combine(AppContext.BaseDirectory, "dictionaries_v2.db"))), null);
var listener = new HttpListener();
listener.Prefixes.Add($"http://127.0.0.1:{port}/");
listener.Prefixes.Add($"http://localhost:{port}/");
listener.Start();
Console.WriteLine($"Listening on http://127.0.0.1:{port}/ with the files of {root}");

while (true)
{
    var context = listener.GetContext();
    ThreadPool.QueueUserWorkItem(_ => Answer(context));
}

void Answer(HttpListenerContext context)
{
    var request = context.Request;
    var response = context.Response;
    string path = Uri.UnescapeDataString(request.Url.AbsolutePath);
    byte[] body;

    if (path == "/search")
    {
        string word = request.QueryString["q"] ?? "";
        var pictures = Directory.Exists(Path.Combine(root, "images")) ? Directory.GetFiles(Path.Combine(root, "images")) : new string[0];
        body = Encoding.UTF8.GetBytes("<html><body>" + string.Concat(pictures.Select(Path.GetFileName).Where(n => n.Contains(word, StringComparison.OrdinalIgnoreCase)).OrderBy(n => n)
                                                                             .Select(n => $"<img src=\"/images/{Uri.EscapeDataString(n)}\">")) + "</body></html>");
        response.ContentType = "text/html";
    }
    else if (path == "/predict")
    {
        var found = predictions.Predict(PredictionsRequest.FromQuery(key => request.QueryString[key]), CancellationToken.None);
        body = Encoding.UTF8.GetBytes(string.Concat(found.Select(p => $"{p.Text}\t{p.Occurrence}\t{p.Type}\n")));
    }
    else
    {
        string file = Path.GetFullPath(Path.Combine(root, path.TrimStart('/')));
        if (!file.StartsWith(root) || !File.Exists(file))
        {
            response.StatusCode = 404;
            response.Close();
            return;
        }
        body = File.ReadAllBytes(file);
    }

    Console.WriteLine($"{request.HttpMethod} {request.Url.PathAndQuery} -> {body.Length} bytes");
    response.ContentLength64 = body.Length;
    response.OutputStream.Write(body);
    response.Close();
}
