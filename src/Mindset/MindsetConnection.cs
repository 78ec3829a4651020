using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Threading;
using UnityEngine;

namespace Mindset{
	/* Reads the NeuroSky MindWave's ThinkGear stream from its serial port on its own thread (Run)
	   and hands the raw EEG samples, poor signal and battery to Data (MindsetData). */
	public class MindsetConnection{

		public readonly int CONNECTED = 0, CONNECTING = 1, DISCONNECTED = 2, UNABLE_TO_CONNECT = 3;

		private const int   BAUD_RATE       = 57600;	// MindWave Mobile
		private const float CONNECT_TIMEOUT = 3f;		// seconds a port gets to send a valid packet
		private const float STREAM_TIMEOUT  = 2f;		// seconds without a byte = headset gone

		public static volatile string preferredPortName = string.Empty;
		public static string preferredPortNameSaveFile = string.Empty;

		public MindsetData Data;

		private volatile int  connectStatus;
		private volatile bool stopRequested;

		// ThinkGear parser state
		private int    parserState, payloadLength, payloadIndex, checksum;
		private byte[] payload = new byte[170];

		/**< Constructor*/
		public MindsetConnection(int numberOfFrequencies){
			Data = new MindsetData(numberOfFrequencies);
			connectStatus = DISCONNECTED;
		}

		public int GetConnectStatus(){ return connectStatus; }

		public void RequestThreadStart(){
			stopRequested = false;
			connectStatus = CONNECTING;
		}

		public void RequestThreadStop(){ stopRequested = true; }

		/**< Thread body: tries the preferred port, then the candidate ports, and reads the first that gives data*/
		public void Run(){
			connectStatus = CONNECTING;
			bool gotData = false;
			DateTime start = DateTime.UtcNow;
			foreach (string portName in CandidatePorts()){
				if (stopRequested || gotData) break;
				gotData = ReadPort(portName);
			}
			// No port answered: the headset still gets its time to answer (and the callers, who spin until they see
			// this thread alive, a thread that lives that long).
			while (!gotData && !stopRequested && (DateTime.UtcNow - start).TotalSeconds < CONNECT_TIMEOUT) Thread.Sleep(50);
			Data.ResetDataPoorSignal();
			connectStatus = (gotData || stopRequested) ? DISCONNECTED : UNABLE_TO_CONNECT;
		}

		private static List<string> CandidatePorts(){
			List<string> ports = new List<string>();
			if (!string.IsNullOrEmpty(preferredPortName)) ports.Add(preferredPortName);
			if (Directory.Exists("/dev"))
				foreach (string pattern in new string[]{"tty.MindWave*", "ttyUSB*", "rfcomm*"})
					foreach (string p in Directory.GetFiles("/dev", pattern))
						if (!ports.Contains(p)) ports.Add(p);
			return ports;
		}

		// Reads one port until stopped or the stream ends; true if valid packets came from it.
		private bool ReadPort(string portName){
			SerialPort port = new SerialPort(portName, BAUD_RATE, Parity.None, 8, StopBits.One);
			port.ReadTimeout = 100;
			try { port.Open(); }
			catch (Exception e){ Debug.Log("Mindset: cannot open " + portName + ": " + e.Message); return false; }

			bool connected = false;
			byte[] buffer = new byte[1024];
			DateTime start = DateTime.UtcNow, lastByte = DateTime.UtcNow;
			parserState = 0;
			try {
				while (!stopRequested){
					int n = 0;
					try { n = port.Read(buffer, 0, buffer.Length); } catch (TimeoutException){}
					if (n > 0) lastByte = DateTime.UtcNow;
					for (int i = 0; i < n; i++){
						if (ParseByte(buffer[i]) && !connected){
							connected = true;
							preferredPortName = portName;
							connectStatus = CONNECTED;
							Debug.Log("Mindset: connected on " + portName);
						}
					}
					if (!connected && (DateTime.UtcNow - start).TotalSeconds > CONNECT_TIMEOUT) break;
					if (connected && (DateTime.UtcNow - lastByte).TotalSeconds > STREAM_TIMEOUT) break;
				}
			}
			catch (Exception e){ Debug.Log("Mindset: " + portName + ": " + e.Message); }
			port.Close();
			return connected;
		}

		/**< ThinkGear packet parser: [0xAA 0xAA][length < 170][payload][~sum & 0xFF]; true when a valid packet ends with this byte*/
		public bool ParseByte(byte b){
			switch (parserState){
				case 0:		// sync 1
					if (b == 0xAA) parserState = 1;
					break;
				case 1:		// sync 2
					parserState = (b == 0xAA) ? 2 : 0;
					break;
				case 2:		// payload length (more 0xAA are still sync)
					if (b == 0xAA) break;
					if (b > 169) { parserState = 0; break; }
					payloadLength = b; payloadIndex = 0; checksum = 0;
					parserState = (b > 0) ? 3 : 4;
					break;
				case 3:		// payload
					payload[payloadIndex++] = b;
					checksum += b;
					if (payloadIndex == payloadLength) parserState = 4;
					break;
				case 4:		// checksum: a bad one drops the packet
					parserState = 0;
					if (((~checksum) & 0xFF) != b) return false;
					ParsePayload();
					return true;
			}
			return false;
		}

		// Data rows: [0x55 EXCODE...] code, then one value byte (code < 0x80) or a length byte and that many bytes.
		private void ParsePayload(){
			int i = 0;
			while (i < payloadLength){
				while (i < payloadLength && payload[i] == 0x55) i++;
				if (i >= payloadLength) return;
				int code = payload[i++];
				int length = 1;
				if (code >= 0x80){
					if (i >= payloadLength) return;
					length = payload[i++];
				}
				if (i + length > payloadLength) return;
				switch (code){
					case 0x01: Data.dataBattery = payload[i]; break;
					case 0x02: Data.dataPoorsgn = payload[i]; break;
					case 0x80:	// raw sample, big-endian signed 16 bit
						if (length == 2){
							Data.dataRaw = (short)((payload[i] << 8) | payload[i + 1]);
							Data.UpdateData();
						}
						break;
					// attention (0x04), meditation (0x05), blink (0x16) and ASIC EEG power (0x83) are skipped:
					// MindsetData computes its bands and algorithms from the raw samples.
				}
				i += length;
			}
		}

		public static void LoadPreferredPortName(){
			if (string.IsNullOrEmpty(preferredPortNameSaveFile) || !UsefulFunctions.FileExist(preferredPortNameSaveFile)) return;
			string saved = UsefulFunctions.FileToString(preferredPortNameSaveFile).Trim();
			if (saved.Length > 0) preferredPortName = saved;
		}

		public static void SavePreferredPortName(){
			if (string.IsNullOrEmpty(preferredPortNameSaveFile) || string.IsNullOrEmpty(preferredPortName)) return;
			UsefulFunctions.StringToFile(preferredPortNameSaveFile, preferredPortName);
		}
	}
}
