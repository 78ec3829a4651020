// Stand-in for the NeuroSky MindWave headset: serves its packets on a pseudo-terminal pair made by socat.
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;

namespace MindWave {
	static class Program {
		static int Main(string[] args) {
			string Opt(string name, string def) {
				int i = Array.LastIndexOf(args, "--" + name);
				return i >= 0 && i + 1 < args.Length ? args[i + 1] : def;
			}
			double Num(string name, double def) {
				string v = Opt(name, null);
				return v == null ? def : double.Parse(v, System.Globalization.CultureInfo.InvariantCulture);
			}

			var h = new Headset {
				PoorSignal = (int)Num("poor", 0), Attention = (int)Num("attention", 50),
				Meditation = (int)Num("meditation", 50), Battery = (int)Num("battery", 127),
			};
			string[] bands = { "delta", "theta", "alpha", "beta", "gamma" };
			for (int b = 0; b < 5; b++) h.Amplitudes[b] = Num(bands[b], h.Amplitudes[b]);

			// socat joins two ptys: we write to link.dev, the program opens link.
			string link = Path.GetFullPath(Opt("link", Path.Combine(Path.GetTempPath(), "tty.MindWaveMobile-DevA")));
			File.Delete(link); File.Delete(link + ".dev");	// links left by a killed run
			var socat = Process.Start("socat", new[] { $"pty,raw,echo=0,link={link}.dev", $"pty,raw,echo=0,link={link}" });
			var wait = Stopwatch.StartNew();
			while (!(File.Exists(link) && File.Exists(link + ".dev")) && !socat.HasExited && wait.ElapsedMilliseconds < 5000)
				Thread.Sleep(20);
			if (!File.Exists(link) || !File.Exists(link + ".dev")) {
				Console.Error.WriteLine("MindWave: socat made no pty pair");
				if (!socat.HasExited) socat.Kill();
				return 1;
			}
			Console.WriteLine(link);
			string prefport = Opt("prefport", null);
			if (prefport != null) {
				Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(prefport)));
				File.WriteAllText(prefport, link);
			}

			// Ctrl-C, SIGTERM or the end of --seconds stop the headset; killing socat also frees a write blocked while nobody reads.
			bool quitting = false;
			void Quit() {
				quitting = true;
				h.Stop();
				if (!socat.HasExited) socat.Kill();
			}
			using var onInt = PosixSignalRegistration.Create(PosixSignal.SIGINT, c => { c.Cancel = true; Quit(); });
			using var onTerm = PosixSignalRegistration.Create(PosixSignal.SIGTERM, c => { c.Cancel = true; Quit(); });
			double seconds = Num("seconds", -1);
			using var timer = new Timer(_ => Quit(), null, seconds < 0 ? Timeout.InfiniteTimeSpan : TimeSpan.FromSeconds(seconds), Timeout.InfiniteTimeSpan);
			try {
				using var port = new FileStream(link + ".dev", FileMode.Open, FileAccess.Write);
				h.Run(port);
			} catch (IOException e) {
				if (!quitting) Console.Error.WriteLine("MindWave: " + e.Message);
			} finally {
				if (!socat.HasExited) socat.Kill();
				socat.WaitForExit();
				File.Delete(link); File.Delete(link + ".dev");
			}
			return 0;
		}
	}
}
