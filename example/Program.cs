using System;

/// <summary>
/// Plays the engine's part on the console: one input line at a time, then what the screen shows.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Host.Start();
        Console.WriteLine(Host.Screen());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            Console.WriteLine(Host.Run(line));
        }
    }
}
