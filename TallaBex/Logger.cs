using System;

namespace TallaBex
{
    // registro dei passi del programma sullo standard error
    public static class Logger
    {
        public static void Log(string messaggio)
        {
            Console.Error.WriteLine(DateTime.Now.ToString("HH:mm:ss.fff") + " " + messaggio);
        }
    }
}
