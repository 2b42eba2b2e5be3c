// Starts the game: `dotnet run --project example -- [script]` plays the script (else standard input).
using System;
using System.IO;

public static class Program
{
    public static void Main(string[] args)
    {
        Scene.Build();
        using (TextReader script = args.Length > 0 ? new StreamReader(args[0]) : Console.In)
            Scene.Run(script, Console.Out);
    }
}
