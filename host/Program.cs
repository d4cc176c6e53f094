// The start: loads the build's first scene, "Splash", and replays typed commands from standard input,
// one a line.
using System;
using System.Diagnostics;
using System.IO;

namespace Host
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var session = new Session(Console.Out);
            session.Start();
            string line;
            while ((line = Console.ReadLine()) != null)
                if (!session.Run(line)) break;
        }

        /// <summary>The innermost exception's type, message and place (method, file and line).</summary>
        internal static string Innermost(Exception e)
        {
            while (e.InnerException != null) e = e.InnerException;
            StackFrame frame = new StackTrace(e, true).GetFrame(0);
            string place = frame?.GetMethod() == null ? "" : " at " + frame.GetMethod().DeclaringType?.Name + "." + frame.GetMethod().Name
                + (frame.GetFileName() == null ? "" : " (" + Path.GetFileName(frame.GetFileName()) + ":" + frame.GetFileLineNumber() + ")");
            return e.GetType().Name + ": " + e.Message + place;
        }
    }
}
