// Stand-in for the NatShare share sheet: prints what it would share.
using System;
using System.IO;

namespace NatShareU
{
    public static class NatShare
    {
        public static bool Share(string path, string message)
        {
            Console.WriteLine("[NatShare] share " + path + " \"" + message + "\"");
            return File.Exists(path);
        }
    }
}
