using System;

// Reads the host's commands from standard input, one a line (see README).
public static class Program
{
    public static void Main()
    {
        Host.Start();
        string line;
        while ((line = Console.ReadLine()) != null) Host.Run(line);
    }
}
