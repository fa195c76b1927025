// Test helpers: the app started as the README starts it, with a new HOME and text-front commands, and
// the WhatsApp Web stand-in started on a free loopback port.
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text;
using WhatBot;

namespace WhatBot.Tests
{
    public class AppRun
    {
        public static readonly string Root = FindRoot();
        public static readonly string Configuration = new DirectoryInfo(AppContext.BaseDirectory).Parent.Name;
        public string Home = Directory.CreateTempSubdirectory("whatbot-home").FullName;
        public string Output = "";
        public string TZ;

        public string SettingsFile => Path.Combine(Home, "settings-whatbot.cfg");
        public Settings Settings => Settings.Load(SettingsFile);

        private static string FindRoot()
        {
            var dir = new DirectoryInfo(AppContext.BaseDirectory);
            while (!File.Exists(Path.Combine(dir.FullName, "src", "WhatBot.csproj")))
                dir = dir.Parent;
            return dir.FullName;
        }

        /// <summary>Runs the built app on these commands (one a line) until it ends, and keeps what it printed.</summary>
        public AppRun Run(StandIn whatsApp, params string[] commands)
        {
            var start = new ProcessStartInfo("dotnet", Path.Combine(Root, "src", "bin", Configuration, "net10.0", "WhatBot.dll"))
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            start.Environment["HOME"] = Home;
            start.Environment.Remove("WHATBOT_WHATSAPP_URL");
            if (TZ != null)
                start.Environment["TZ"] = TZ;
            if (whatsApp != null)
            {
                start.Environment["WHATBOT_WHATSAPP_URL"] = whatsApp.Url;
                start.Environment["WHATBOT_REGISTER_URL"] = whatsApp.Url + "register/";
            }
            using var app = Process.Start(start);
            var output = new StringBuilder();
            app.OutputDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
            app.ErrorDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
            app.BeginOutputReadLine();
            app.BeginErrorReadLine();
            app.StandardInput.Write(string.Join("\n", commands) + "\n");
            app.StandardInput.Close();
            if (!app.WaitForExit(300_000))
                app.Kill(true);
            app.WaitForExit();
            lock (output) Output = output.ToString();
            return this;
        }

        /// <summary>Opens WhatsApp (the stand-in) and waits for the login check.</summary>
        public static readonly string[] OpenWhatsApp = { "click Open WhatsApp", "wait 8" };

        /// <summary>Imports contacts through the manual import dialog; lines are `Name,Number`.</summary>
        public static string[] Import(string lines) => new[] { "click Import manually", "type tbNumbers " + lines, "click Import" };

        /// <summary>Sets both sending delays to 0 through the settings dialog.</summary>
        public static readonly string[] NoDelays = { "click Settings", "type tbDelayStart 0", "type tbDelayEnd 0", "click Apply" };

        /// <summary>The part of the output that the n-th `show` printed (from 0).</summary>
        public string Shown(int n)
        {
            var parts = Output.Split("WINDOW: ");
            return parts[n + 1].Split("\nEND")[0];
        }
    }

    /// <summary>The WhatsApp Web stand-in (stubs/WhatsAppWeb) on a free port with its sample accounts.</summary>
    public class StandIn : IDisposable
    {
        private readonly Process Server;
        private static readonly HttpClient Http = new HttpClient();
        public readonly string Url;

        public StandIn()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Url = $"http://127.0.0.1:{port}/";
            string dll = Path.Combine(AppRun.Root, "stubs", "WhatsAppWeb", "bin", AppRun.Configuration, "net10.0", "WhatsAppWeb.dll");
            Server = Process.Start(new ProcessStartInfo("dotnet", $"{dll} {port} {Path.Combine(AppRun.Root, "stubs", "WhatsAppWeb", "accounts.json")}")
            { RedirectStandardOutput = true });
            Server.StandardOutput.ReadLine();
        }

        public string Sent() => Http.GetStringAsync(Url + "api/sent").Result;

        public void Incoming(string from, string text)
        {
            var body = new StringContent($"{{\"from\":\"{from}\",\"text\":\"{text}\"}}", Encoding.UTF8, "application/json");
            Http.PostAsync(Url + "api/incoming", body).Result.EnsureSuccessStatusCode();
        }

        public void Dispose()
        {
            Server.Kill(true);
            Server.WaitForExit();
        }
    }
}
