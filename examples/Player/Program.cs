using System;
using System.Threading;

// The host example: plays Unity's part. It sets up the scene, runs the frame loop in real time
// and reads the typed commands from standard input.
public static class Program
{
    public static void Main()
    {
        object gate = new object();
        lock (gate)
        {
            Scene.Setup();
        }
        Thread loop = new Thread(() =>
        {
            while (true)
            {
                lock (gate)
                {
                    Commands.Frame();
                }
                Thread.Sleep(30);
            }
        });
        loop.IsBackground = true;
        loop.Start();

        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            lock (gate)
            {
                try
                {
                    Console.Write(Commands.Run(line));
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.Message);
                }
            }
        }
    }
}
