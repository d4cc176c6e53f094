// Test helpers: one session of the program as the host starts it, with the servers' stand-ins.
using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.UI;
using WebServerStandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public static class Play
    {
        /// <summary>A fresh start: empty saved settings, the Login scene loaded.</summary>
        public static Session Start(bool keepPrefs = false)
        {
            if (!keepPrefs) PlayerPrefs.DeleteAll();
            var session = new Session(System.Console.Error);
            session.Start();
            return session;
        }

        public static void Do(this Session s, params string[] commands)
        {
            foreach (string c in commands) s.Run(c);
        }

        /// <summary>The texts of the message boxes on screen.</summary>
        public static string[] Messages()
        {
            return Object.FindObjectsOfType<MessageBoxDlg>().Select(m => m.GetComponentInChildren<Text>().text).ToArray();
        }

        public static string Text(string path) { return Session.Find(path).GetComponent<Text>().text; }

        public static string Ok(string data) { return "{\"status\":1,\"msg\":\"\",\"data\":" + data + "}"; }
    }
}
