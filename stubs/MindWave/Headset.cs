// Stand-in for the NeuroSky MindWave headset: makes its ThinkGear packet stream from band amplitudes.
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace MindWave {
	public class Headset {
		public const int SampleRate = 512;
		// One frequency inside each band MindsetData sums (delta 1-4, theta 4-8, alpha 8-13, beta 13-30, gamma 30-60 Hz),
		// each on one of its 0.5 Hz FFT bins and clear of the band edges.
		public static readonly double[] Frequencies = { 2.5, 6, 9, 20, 35 };
		// ASIC EEG power slot (delta, theta, low/high alpha, low/high beta, low/mid gamma) each frequency falls in.
		static readonly int[] powerSlot = { 0, 1, 2, 5, 6 };

		public double[] Amplitudes = { 20, 15, 30, 10, 5 };	// delta, theta, alpha, beta, gamma, in raw units
		public double Noise = 2;
		public int PoorSignal, Attention = 50, Meditation = 50, Battery = 127;

		long sample;
		readonly Random rng = new Random();
		volatile bool stop;

		// A ThinkGear packet: sync, length, payload, checksum.
		public static byte[] Packet(params byte[] payload) {
			var p = new byte[payload.Length + 4];
			p[0] = p[1] = 0xAA;
			p[2] = (byte)payload.Length;
			int sum = 0;
			for (int i = 0; i < payload.Length; i++) sum += p[3 + i] = payload[i];
			p[^1] = (byte)(~sum & 0xFF);
			return p;
		}

		public static byte[] RawPacket(short v) => Packet(0x80, 2, (byte)(v >> 8), (byte)v);

		// The once-a-second packet: poor signal, EEG powers, attention, meditation, battery.
		public byte[] StatusPacket() {
			var p = new byte[34];
			p[0] = 0x02; p[1] = (byte)PoorSignal;
			p[2] = 0x83; p[3] = 24;
			for (int b = 0; b < 5; b++) {
				int v = (int)Math.Min(0xFFFFFF, Amplitudes[b] * Amplitudes[b] / 2);	// mean power of the sine
				int at = 4 + 3 * powerSlot[b];
				p[at] = (byte)(v >> 16); p[at + 1] = (byte)(v >> 8); p[at + 2] = (byte)v;
			}
			p[28] = 0x04; p[29] = (byte)Attention;
			p[30] = 0x05; p[31] = (byte)Meditation;
			p[32] = 0x01; p[33] = (byte)Battery;
			return Packet(p);
		}

		// Next raw sample: the sum of the band sines plus a little noise.
		public short NextSample() {
			double t = (double)sample++ / SampleRate, v = (rng.NextDouble() * 2 - 1) * Noise;
			for (int b = 0; b < 5; b++) v += Amplitudes[b] * Math.Sin(2 * Math.PI * Frequencies[b] * t);
			return (short)Math.Clamp(Math.Round(v), short.MinValue, short.MaxValue);
		}

		// Writes packets to the stream at 512 samples a second (a status packet every 512th) until Stop or the time is up.
		public void Run(Stream s, double seconds = double.PositiveInfinity) {
			var clock = Stopwatch.StartNew();
			var batch = new MemoryStream();
			long sent = 0;
			while (!stop && clock.Elapsed.TotalSeconds < seconds) {
				long due = (long)(clock.Elapsed.TotalSeconds * SampleRate);
				sent = Math.Max(sent, due - SampleRate);	// after a stall (nobody reading), drop what is over a second late
				batch.SetLength(0);
				for (; sent < due; sent++) {
					if (sample % SampleRate == 0) batch.Write(StatusPacket());
					batch.Write(RawPacket(NextSample()));
				}
				s.Write(batch.GetBuffer(), 0, (int)batch.Length);
				s.Flush();
				Thread.Sleep(4);
			}
		}

		public void Stop() => stop = true;
	}
}
