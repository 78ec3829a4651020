using System.Diagnostics;
using System.IO;
using System.Threading;
using Mindset;
using MindWave;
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
}
