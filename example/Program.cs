using System;
using UnityEngine;

namespace Example
{
    // The start: builds the scenes as the engine would, then reads commands until quit or the end of input.
    public static class Program
    {
        public static void Main(string[] args)
        {
            Scenes.Register();
            Host.LoadScene("Entrance");
            string line;
            while (!Commands.Quit && (line = Console.ReadLine()) != null)
            {
                string output = Commands.Run(line);
                if (output != "")
                {
                    Console.WriteLine(output);
                }
            }
        }
    }
}
