// Stand-in for the dreamlo leaderboard web service: one board, kept in memory, on 127.0.0.1.
// Command line: PORT PRIVATE_CODE PUBLIC_CODE. The game reaches it as its HTTP proxy
// (http_proxy=http://127.0.0.1:PORT), so the address written in the game stays as it is.
//   /lb/{private}/add/{name}/{score}/{seconds}/{text}  keeps each name's best score
//   /lb/{public}/pipe/{n}        the top n (all without n), one line "name|score|seconds|text|date|index" each
//   /lb/{public}/pipe-get/{name} that name's line, or nothing
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

public static class Dreamlo
{
    class Entry
    {
        public string name, text, date;
        public int score, seconds;
    }

    public static WebApplication Build(int port, string privateCode, string publicCode)
    {
        var builder = WebApplication.CreateSlimBuilder();
        builder.Logging.ClearProviders();
        builder.WebHost.UseUrls("http://127.0.0.1:" + port);
        var app = builder.Build();
        var board = new Dictionary<string, Entry>();

        string[] Ranked()
        {
            lock (board)
            {
                return board.Values.OrderByDescending(e => e.score).ThenBy(e => e.seconds).ThenBy(e => e.date, StringComparer.Ordinal)
                    .Select((e, i) => string.Join("|", e.name, e.score, e.seconds, e.text, e.date, i) + "\n").ToArray();
            }
        }

        app.MapGet("/lb/{code}/add/{name}/{score:int}/{seconds:int}/{text}", (string code, string name, int score, int seconds, string text) =>
        {
            if (code != privateCode) return Results.NotFound();
            lock (board)
            {
                if (!board.TryGetValue(name, out var entry) || score > entry.score)
                    board[name] = new Entry { name = name, score = score, seconds = seconds, text = text, date = DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss.fff") };
            }
            return Results.Text("OK");
        });
        app.MapGet("/lb/{code}/pipe/{count:int?}", (string code, int? count) =>
        {
            if (code != publicCode) return Results.NotFound();
            var lines = Ranked();
            return Results.Text(string.Concat(count == null ? lines : lines.Take(count.Value)));
        });
        app.MapGet("/lb/{code}/pipe-get/{name}", (string code, string name) =>
        {
            if (code != publicCode) return Results.NotFound();
            return Results.Text(Ranked().FirstOrDefault(line => line.StartsWith(name + "|", StringComparison.Ordinal)) ?? "");
        });
        return app;
    }

    public static void Main(string[] args)
    {
        if (args.Length != 3)
        {
            Console.Error.WriteLine("usage: Dreamlo PORT PRIVATE_CODE PUBLIC_CODE");
            Environment.Exit(2);
        }
        var app = Build(int.Parse(args[0]), args[1], args[2]);
        Console.Out.WriteLine("dreamlo stand-in on 127.0.0.1:" + args[0]);
        app.Run();
    }
}
