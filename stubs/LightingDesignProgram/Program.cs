// Stand-in for the lighting-design program (a host program, not rebuilt): the catalogue enables sending a luminaire
// while a process of this name runs. What is sent arrives in the folder that HandOverFolder in Catalogue.settings
// names (stubs/PlugInComponents/LightingDesignHost.cs). It runs until Enter is pressed.
using System;

namespace LightingDesignProgram
{
    internal static class Program
    {
        private static void Main()
        {
            Console.WriteLine("Lighting-design program stand-in: running. Press Enter to end it.");
            Console.ReadLine();
        }
    }
}
