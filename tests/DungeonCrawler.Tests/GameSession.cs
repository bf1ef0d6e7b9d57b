using System.Diagnostics;
using System.Text;
using System.Text.RegularExpressions;

namespace ObvoTra.Tests;

// Runs the built game under a pseudo-terminal (util-linux script), types keys and reads the screen as a player does.
public sealed class GameSession : IDisposable
{
    /// <summary>
    /// This strips terminal control sequences and carriage returns, leaving plain \n line ends as
    /// the tests match them.
    /// </summary>
    static readonly Regex Escapes = new(@"\x1b(\[[0-9;?]*[ -/]*[@-~]|\][^\x07]*\x07|[=>]|[()].)|\r");
    /// <summary>
    /// The game waits for input after one of these endings, or after the room menu whose last line
    /// ends in "] ".
    /// </summary>
    static readonly Regex Prompt = new(
        @"((Press any key to (continue|exit)\.\.\.|\(\d+-\d+\): |\(Y/N\): |Enter your character name: )\s*|\[Q\] Quit Game\n[^\n]*\] \n)$");

    readonly Process process;
    readonly StringBuilder raw = new();
    int mark;
    bool closed;

    public GameSession()
    {
        string game = Path.Combine(AppContext.BaseDirectory, "DungeonCrawler.dll");
        // script runs the game on a pseudo-terminal. The flags are -q quiet, -f flush each write,
        // -e pass on the exit code and -c the command. The typescript goes to /dev/null.
        var start = new ProcessStartInfo("script", $"-qfec \"dotnet '{game}'\" /dev/null")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            UseShellExecute = false,
        };
        start.Environment["TERM"] = "xterm";
        process = Process.Start(start)!;
        new Thread(ReadOutput) { IsBackground = true }.Start();
        Screen = Wait();
    }

    // everything the game printed since the start, escape codes taken out
    public string Log => Clean(Snapshot(0));

    // what the game printed after the last keys typed
    public string Screen { get; private set; }

    public bool Ended
    {
        get { lock (raw) return closed; }
    }

    // types keys (a line ends with Enter), then waits for the game to stop at its next prompt
    public string Send(string keys)
    {
        // The mark is set before typing, so all output these keys cause lies after it.
        lock (raw) mark = raw.Length;
        process.StandardInput.Write(keys);
        process.StandardInput.Flush();
        return Screen = Wait();
    }

    /// <summary>
    /// Enter on a terminal is a carriage return.
    /// </summary>
    public string Line(string text) => Send(text + "\r");

    public string Key() => Send(" ");

    public void Dispose()
    {
        // Kill(true) takes down the game along with script.
        if (!process.HasExited) process.Kill(true);
        process.Dispose();
    }

    void ReadOutput()
    {
        var buffer = new char[4096];
        int n;
        while ((n = process.StandardOutput.Read(buffer, 0, buffer.Length)) > 0)
            lock (raw)
            {
                raw.Append(buffer, 0, n);
                Monitor.PulseAll(raw);
            }
        lock (raw)
        {
            closed = true;
            Monitor.PulseAll(raw);
        }
    }

    string Snapshot(int from)
    {
        lock (raw) return raw.ToString(from, raw.Length - from);
    }

    static string Clean(string text) => Escapes.Replace(text, "");

    string Wait()
    {
        var deadline = DateTime.UtcNow.AddSeconds(20);
        lock (raw)
            while (true)
            {
                string text = Clean(raw.ToString(mark, raw.Length - mark));
                if (Prompt.IsMatch(text) || closed)
                    return text;
                if (DateTime.UtcNow > deadline)
                    throw new TimeoutException("The game stopped at no prompt. Screen:\n" + text);
                // Waiting releases the lock. The reader's pulse, or 100 ms, wakes it to recheck
                // the prompt and deadline.
                Monitor.Wait(raw, 100);
            }
    }
}
