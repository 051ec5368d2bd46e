/*
 * Starts the online room when the first argument is "online", otherwise the local match.
 */
using System;

public static class Program
{
    public static void Main(string[] args)
    {
        if (args.Length > 0 && args[0] == "online") OnlineRoom.Run();
        else LocalMatch.Run();
    }
}
