// Runs the host as a user does: a fresh process on its own save folder, commands on standard input.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace Tests
{
    public class HostRun
    {
        /// <summary>
        /// Each instance gets its own folder under the temp path, so runs never share saves. The
        /// folder is created only when Prefs writes.
        /// </summary>
        public readonly string DataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        public readonly Dictionary<string, string> Env = new Dictionary<string, string>();

        /// <summary>Writes PlayerPrefs before the start, in the stand-in's file format.</summary>
        public HostRun Prefs(params (string key, object value)[] prefs)
        {
            Directory.CreateDirectory(DataPath);
            List<string> lines = new List<string>();
            foreach ((string key, object value) in prefs)
                lines.Add(key + "\t" + (value is int ? "i:" : value is float ? "f:" : "s:") + Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture));
            // Appends, so calling Prefs again adds lines to the file.
            File.AppendAllLines(Path.Combine(DataPath, "PlayerPrefs.txt"), lines);
            return this;
        }

        /// <summary>Starts the host, sends the commands and returns all it printed.</summary>
        public string Run(params string[] commands)
        {
            ProcessStartInfo info = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Host.dll") + "\"")
            {
                RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false,
            };
            info.Environment["GAME_DATA_PATH"] = DataPath;
            // Applied after GAME_DATA_PATH, so a test's Env entry can override it.
            foreach (KeyValuePair<string, string> kv in Env) info.Environment[kv.Key] = kv.Value;
            using (Process p = Process.Start(info))
            {
                p.StandardInput.Write(string.Join("\n", commands) + "\n");
                // Closing stdin ends the command stream. Without it the host would keep waiting
                // and ReadToEnd would never return.
                p.StandardInput.Close();
                // All of stdout comes first, then all of stderr. They are not interleaved by time.
                string output = p.StandardOutput.ReadToEnd() + p.StandardError.ReadToEnd();
                p.WaitForExit();
                return output;
            }
        }
    }
}
