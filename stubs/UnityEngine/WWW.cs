// Stand-in for the Unity engine (namespace UnityEngine): WWW (HTTP through HttpClient, file:// reads) and WWWForm.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace UnityEngine {

// Downloads on a background task; isDone flips when it has finished (coroutines wait on it). A local file (file://)
// is read at once, as Unity has it within the frame: a pool thread kept busy elsewhere does not hold it back.
// Only loopback hosts are reached: this machine has no other network, so other hosts fail as offline.
public sealed class WWW {
	static readonly HttpClient http = new HttpClient(new HttpClientHandler { UseProxy = false });
	public readonly string url;
	volatile bool done;
	volatile float down, up;
	byte[] data;
	string err;
	MovieTexture mov;

	public WWW(string url) : this(url, null) {}
	public WWW(string url, WWWForm form) {
		this.url = url;
		HttpContent content = form == null ? null : form.Content();
		if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase)) Load(ReadFile).Wait();
		else Task.Run(() => Load(() => Fetch(content)));
	}

	async Task Load(Func<Task> load) {
		try {
			await load();
		} catch (Exception e) {
			err = e.Message;
		}
		up = down = 1f;
		done = true;
	}

	Task ReadFile() {
		string path = new Uri(url).LocalPath;
		if (!File.Exists(path)) throw new IOException("Couldn't open file " + path);
		data = File.ReadAllBytes(path);
		return Task.CompletedTask;
	}

	async Task Fetch(HttpContent content) {
		Uri uri = Hosts(new Uri(url));
		if (!uri.IsLoopback) throw new HttpRequestException("Couldn't resolve host '" + uri.Host + "'");
		var req = new HttpRequestMessage(content == null ? HttpMethod.Get : HttpMethod.Post, uri) { Content = content };
		using (HttpResponseMessage res = await http.SendAsync(req, HttpCompletionOption.ResponseHeadersRead)) {
			up = 1f;
			long total = res.Content.Headers.ContentLength ?? 0;
			var ms = new MemoryStream();
			using (Stream s = await res.Content.ReadAsStreamAsync()) {
				byte[] buf = new byte[16384];
				int n;
				while ((n = await s.ReadAsync(buf, 0, buf.Length)) > 0) {
					ms.Write(buf, 0, n);
					if (total > 0) down = Math.Min(0.99f, (float)ms.Length / total);
				}
			}
			data = ms.ToArray();
			if ((int)res.StatusCode >= 400) err = (int)res.StatusCode + " " + res.ReasonPhrase;
		}
	}

	// WWW_HOSTS="name=127.0.0.1:port,...", like a hosts file: points a named host at this machine (plain HTTP, no TLS here).
	static Uri Hosts(Uri uri) {
		foreach (string entry in (Environment.GetEnvironmentVariable("WWW_HOSTS") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries)) {
			string[] p = entry.Split('=', 2);
			if (p.Length == 2 && string.Equals(p[0].Trim(), uri.Host, StringComparison.OrdinalIgnoreCase))
				return new Uri("http://" + p[1].Trim() + uri.PathAndQuery);
		}
		return uri;
	}

	public bool isDone { get { return done; } }
	public string error { get { return done ? err : null; } }
	public float progress { get { return down; } }
	public float uploadProgress { get { return up; } }
	public byte[] bytes { get { return done && data != null ? data : new byte[0]; } }
	// Decoded as UTF-8 unless a byte order mark says otherwise.
	public string text {
		get { using (var r = new StreamReader(new MemoryStream(bytes), System.Text.Encoding.UTF8, true)) return r.ReadToEnd(); }
	}
	public AudioClip GetAudioClip(bool threeD, bool stream) {
		return new AudioClip(this) { name = Path.GetFileNameWithoutExtension(url) };
	}
	public MovieTexture movie { get { return mov ?? (mov = new MovieTexture(this) { name = Path.GetFileNameWithoutExtension(url) }); } }
}

// Fields sent urlencoded, or as multipart/form-data once binary data is added.
public sealed class WWWForm {
	sealed class Field { public string name, value, fileName, mimeType; public byte[] data; }
	readonly List<Field> fields = new List<Field>();

	public void AddField(string fieldName, string value) { fields.Add(new Field { name = fieldName, value = value }); }
	public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
	public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null) {
		fields.Add(new Field { name = fieldName, data = contents, fileName = fileName ?? "file.dat", mimeType = mimeType ?? "application/octet-stream" });
	}

	internal HttpContent Content() {
		if (fields.TrueForAll(f => f.data == null)) {
			var pairs = new List<KeyValuePair<string, string>>();
			foreach (Field f in fields) pairs.Add(new KeyValuePair<string, string>(f.name, f.value));
			return new FormUrlEncodedContent(pairs);
		}
		var multi = new MultipartFormDataContent();
		foreach (Field f in fields) {
			HttpContent part = f.data == null ? new StringContent(f.value ?? "") : new ByteArrayContent(f.data);
			var disposition = new ContentDispositionHeaderValue("form-data") { Name = "\"" + f.name + "\"" };
			if (f.data != null) {
				disposition.FileName = "\"" + f.fileName + "\"";
				part.Headers.ContentType = new MediaTypeHeaderValue(f.mimeType);
			}
			part.Headers.ContentDisposition = disposition;
			multi.Add(part);
		}
		return multi;
	}
}
}
