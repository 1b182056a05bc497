// The house ad, fetched from the ad server stand-in by the Player run as a user runs it,
// with http_proxy pointing at the server.
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;

/// <summary>
/// Each test gets its own ad folder, served by a separate AdServer process on a loopback port, and
/// its own prefs folder. Every Player started in the test shares that prefs folder. Dispose kills
/// the server and deletes both folders.
/// </summary>
public class AdTests : IDisposable
{
	readonly string folder = Directory.CreateTempSubdirectory("ads").FullName;
	readonly string prefs = Directory.CreateTempSubdirectory("ad-prefs").FullName;
	readonly Process server;
	readonly int port;

	public AdTests ()
	{
		Directory.CreateDirectory(Path.Combine(folder, "ads"));
		// Binding to port 0 makes the OS pick a free loopback port. The port is read back and the
		// listener stopped, so the AdServer process can bind that port itself.
		var listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		port = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		server = Start("AdServer.dll", folder + " " + port, null);
		// Reads at most 100 lines of server output, stopping at the one that starts with "AdServer
		// serving", so no Player is started before the server listens.
		for (int i = 0; i < 100 && !server.StandardOutput.ReadLine().StartsWith("AdServer serving"); i++) { }
	}

	public void Dispose ()
	{
		server.Kill();
		server.WaitForExit();
		Directory.Delete(folder, true);
		Directory.Delete(prefs, true);
	}

	static Process Start (string dll, string arguments, string proxy)
	{
		var info = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, dll) + " " + arguments) {
			RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false
		};
		// With no proxy the variable is set to an empty string instead of being left out, so the
		// child does not inherit an http_proxy from the test process.
		info.Environment["http_proxy"] = proxy ?? "";
		return Process.Start(info);
	}

	void Serve (string adTxt, bool withAd = true)
	{
		File.WriteAllText(Path.Combine(folder, "ads/ad.txt"), adTxt);
		if (withAd) {
			File.WriteAllText(Path.Combine(folder, "ads/google_airplaneflyhawaii.txt"), "http://ad.example/tap\n");
			// A 33-byte png, enough for the ad image download; all bytes after the copied header
			// stay zero.
			var png = new byte[33];
			new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10, 0, 0, 0, 13, (byte)'I', (byte)'H', (byte)'D', (byte)'R', 0, 0, 0, 2, 0, 0, 0, 1 }.CopyTo(png, 0);
			File.WriteAllBytes(Path.Combine(folder, "ads/google_airplaneflyhawaii.png"), png);
		}
	}

	/// <summary>Runs the Player with the proxy set or not, typing frames until it prints the line waited
	/// for or saves the pref (the download happens in real time), then the commands; returns all it
	/// printed.</summary>
	string Play (bool proxy, string waitFor, params string[] commands)
	{
		// The prefs folder is the Player's only argument. With the proxy on, the Player's http
		// requests go through the AdServer's port.
		var player = Start("Player.dll", prefs, proxy ? "http://127.0.0.1:" + port : null);
		var output = new StringBuilder();
		player.OutputDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
		player.BeginOutputReadLine();
		// At most 100 rounds of 5 frames with a 50 ms sleep each, so about 5 s of real time. The
		// loop ends either way, so a missed wait surfaces in the asserts instead of a hang. The
		// lock is needed because OutputDataReceived appends on another thread.
		for (int i = 0; i < 100; i++) {
			player.StandardInput.WriteLine("frames 5");
			Thread.Sleep(50);
			lock (output)
				if (output.ToString().Contains(waitFor) || Pref(waitFor) != null)
					break;
		}
		foreach (var command in commands)
			player.StandardInput.WriteLine(command);
		// Closing stdin ends the Player's command input so it can exit. The timed wait asserts
		// exit within 30 s. The untimed wait then lets the async output handler drain, so the
		// returned text is complete.
		player.StandardInput.Close();
		Assert.True(player.WaitForExit(30000));
		player.WaitForExit();
		return output.ToString();
	}

	string Pref (string key)
	{
		if (!File.Exists(Path.Combine(prefs, "PlayerPrefs.txt")))
			return null;
		// PlayerPrefs.txt lines are tab-separated, with the key in the second column and the value
		// in the third; the first matching line wins.
		foreach (var line in File.ReadAllLines(Path.Combine(prefs, "PlayerPrefs.txt")))
			if (line.Split('\t')[1] == key)
				return line.Split('\t')[2];
		return null;
	}

	[Fact]
	public void AdIsFetchedSavedShownAndLoadedAgainAtTheNextStart ()
	{
		Serve("ad7");
		var output = Play(true, "::downloaded png", "show", "click Ad");
		Assert.Contains("::downloaded png", output);
		Assert.Contains("OpenURL: http://ad.example/tap", output);
		Assert.Equal("7", Pref("ad_number"));
		Assert.Equal("http://ad.example/tap", Pref("ad_tap_url"));
		Assert.True(File.Exists(Path.Combine(prefs, "ad.png")));
		Assert.Equal(Locks.daysFromNow(3).ToString(), Pref("ad_check_next"));
		// The second run has no proxy. A click that still opens the tap URL shows the ad came from
		// what the first run saved.
		output = Play(false, "Loaded scene: MenuMain", "frames 5", "click Ad");
		Assert.Contains("OpenURL: http://ad.example/tap", output);
	}

	[Fact]
	public void NoneAndKillAnswersStopTheAd ()
	{
		// "none" is served with no ad files: the Player records ad_none, schedules the next check
		// three days out and stores no ad number.
		Serve("none", false);
		Play(true, "ad_none");
		Assert.Equal("1", Pref("ad_none"));
		Assert.Equal(Locks.daysFromNow(3).ToString(), Pref("ad_check_next"));
		Assert.Null(Pref("ad_number"));
		// Deleting the prefs file clears ad_none and ad_check_next, so the next run asks the
		// server again.
		File.Delete(Path.Combine(prefs, "PlayerPrefs.txt"));
		Serve("kill", false);
		Play(true, "ad_kill");
		Assert.Equal("1", Pref("ad_kill"));
		Serve("ad7");
		// ad_kill is still in prefs. Play never sees the download line, so it runs all 100 rounds,
		// and the asserts check that no ad was fetched or saved even with ad7 served.
		var output = Play(true, "::downloaded png", "frames 20");
		Assert.DoesNotContain("::downloaded png", output);
		Assert.False(File.Exists(Path.Combine(prefs, "ad.png")));
	}
}
