using System;

// The example host: starts the game, then runs one command a line from standard input
// (see Game.Run for the commands). What the scripts log is printed by Debug.Log itself.
public static class Program
{
    public static void Main()
    {
        Game.Start();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            try
            {
                foreach (string output in Game.Run(line))
                {
                    Console.WriteLine(output);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("error: " + ex.Message);
            }
            if (UnityEngine.EngineHost.QuitRequested)
            {
                Console.WriteLine("quit");
                break;
            }
        }
    }
}
