/*
 * Runs one conversion from the three command-line arguments and prints the returned integer code.
 */
using System;

namespace CydaRex
{
    public static class Program
    {
        // Usage: INPUT OUTPUTDIR TRACKINGID
        public static void Main(string[] args)
        {
            Console.WriteLine(new TalveviaIdReader().ConvertInDesignFile(args[0], args[1], args[2]));
        }
    }
}
