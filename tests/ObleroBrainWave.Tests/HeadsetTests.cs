using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Threading;
using Mindset;
using MindWave;
using UnityEngine;
using Xunit;

public class HeadsetTests
{
	static bool WaitFor(System.Func<bool> done, double seconds)
	{
		var clock = Stopwatch.StartNew();
		while (!done() && clock.Elapsed.TotalSeconds < seconds) Thread.Sleep(50);
		return done();
	}

	[Fact]
	public void StandInStreamReachesBandValuesThroughTheSerialPort()
	{
		// socat joins two ptys: the headset stand-in writes one end, MindsetConnection opens the other as its preferred port.
		string link = Path.Combine(Path.GetTempPath(), "mw-test-" + Process.GetCurrentProcess().Id);
		var socat = Process.Start("socat", new[] { $"pty,raw,echo=0,link={link}.dev", $"pty,raw,echo=0,link={link}" });
		try
		{
			Assert.True(WaitFor(() => File.Exists(link) && File.Exists(link + ".dev"), 5));
			var headset = new Headset { Amplitudes = new double[] { 10, 10, 60, 10, 10 } };
			var writer = new Thread(() => { using var s = new FileStream(link + ".dev", FileMode.Open, FileAccess.Write); headset.Run(s, 20); });
			writer.Start();

			MindsetConnection.preferredPortName = link;
			var conn = new MindsetConnection(5);
			conn.RequestThreadStart();
			var reader = new Thread(conn.Run);
			reader.Start();
			Assert.True(WaitFor(() => conn.GetConnectStatus() == conn.CONNECTED, 5));
			// Enough samples for the FFT window and the filters to settle on the stand-in's bands.
			Assert.True(WaitFor(() => conn.Data.GetDataValues()[conn.Data.ALPHA_KEY] > 0.5f, 10));
			float[] bands = conn.Data.GetDataValues();
			for (int i = 0; i < bands.Length; i++)
				if (i != conn.Data.ALPHA_KEY) Assert.True(bands[i] < bands[conn.Data.ALPHA_KEY]);
			Assert.Equal(127, conn.Data.dataBattery);

			headset.Stop();
			Assert.True(WaitFor(() => conn.GetConnectStatus() == conn.DISCONNECTED, 6));
			Assert.Equal(link, MindsetConnection.preferredPortName);
		}
		finally
		{
			if (!socat.HasExited) socat.Kill();
		}
	}

	[Fact]
	public void ParserDropsBadChecksumsResyncsAndTakesPoorSignal()
	{
		var conn = new MindsetConnection(5);
		bool Feed(byte[] bytes) { bool ok = false; foreach (byte b in bytes) ok = conn.ParseByte(b); return ok; }

		byte[] bad = Headset.RawPacket(1234);
		bad[^1] ^= 0xFF;
		Assert.False(Feed(bad));
		Assert.NotEqual(1234f, conn.Data.dataRaw);

		// Garbage and a cut-off packet (which swallows the next one): the parser finds the sync after them.
		Assert.False(Feed(new byte[] { 0x12, 0xAA, 0x07, 0xAA, 0xAA, 0x04, 0x80 }));
		Assert.False(Feed(Headset.RawPacket(99)));
		Assert.True(Feed(Headset.RawPacket(1234)));
		Assert.Equal(1234f, conn.Data.dataRaw);

		// A length of 170 or more is no packet.
		Assert.False(Feed(new byte[] { 0xAA, 0xAA, 200, 0x02, 0x00 }));
		Assert.True(Feed(Headset.Packet(0x02, 200, 0x01, 90)));
		Assert.Equal(200f, conn.Data.GetDataPoorSignal());
		Assert.Equal(90f, conn.Data.dataBattery);
	}

	// The algorithm meter drawn beside its label: an IMGUI scrollbar whose thumb size is the value (+0.7) in percent.
	static float Meter(string label)
	{
		var l = GUIScreen.Controls.Find(c => c.Kind == "Label" && c.Text == label);
		var bar = GUIScreen.Controls.Find(c => c.Kind == "Scrollbar" && Math.Abs(c.Rect.y - l.Rect.y) < 5);
		return float.Parse(bar.Value.Split('+')[1].Split(' ')[0], CultureInfo.InvariantCulture) - 0.7f;
	}

	[Fact]
	public void DolphinsAppShowsTheHeadsetItsMetersPoorSignalAndReconnects()
	{
		var headset = new Headset { Amplitudes = new double[] { 5, 5, 5, 40, 40 } };	// strong beta and gamma
		Try.Start(headset: headset);
		Try.Click("Next");
		Try.Click("I have a headset");
		Try.Click("Skip");
		Assert.True(Try.Until(() => Try.Shows("Sign in")));
		SignInTests.SignIn("premium", "premium1234");
		Try.Click("Dolphin MindMeld");

		// Attention (theta + beta) and joy (gamma) follow the stand-in's bands, then inner calm (delta).
		Assert.True(Try.Until(() => Try.Shows("Good signal") && Meter("Attention") > 50 && Meter("Joy") > 50, 15), GUIScreen.Render());
		Assert.True(Meter("Inner Calm") < 20);
		headset.Amplitudes = new double[] { 60, 5, 5, 5, 5 };
		Assert.True(Try.Until(() => Meter("Inner Calm") > 50 && Meter("Attention") < 20 && Meter("Joy") < 20, 15), GUIScreen.Render());

		headset.PoorSignal = 200;
		Assert.True(Try.Until(() => Try.Shows("Poor signal") && Meter("Inner Calm") == 0 && Meter("Attention") == 0, 5), GUIScreen.Render());

		// Stand-in off: the button reads disconnected, a click finds no headset; back on, a click connects again.
		Try.StopHeadset();
		Try.Click("Headset disconnected", 6);
		Assert.True(Try.Until(() => Try.Shows("Unable to connect"), 6), GUIScreen.Render());
		Try.WearHeadsetAgain(new Headset());
		Try.Click("Unable to connect");
		Assert.True(Try.Until(() => Try.Shows("Good signal"), 6), GUIScreen.Render());
	}
}
