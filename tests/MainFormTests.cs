/*
 * Drives the Updater's main window end to end against a Python server process started once for the
 * whole fixture. Each web request reaches that server because every test points the default web
 * proxy at its port. Before each test a fresh temporary folder with a "game" subfolder becomes the
 * current directory. Each test then writes settings.ini, opens the form and clicks its buttons,
 * pumping the message loop until the button is enabled again. After each test the form is
 * disposed, the starting directory is restored and the folder is deleted, so the tests share only
 * the server and port.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using NUnit.Framework;

namespace Updater.Tests
{
	/// <summary>
	/// The Updater's jobs through its main window, run in a scratch game folder against the update server's stand-in (stubs/server.py).
	/// </summary>
	[TestFixture]
	public class MainFormTests
	{
		Process server;
		int port;
		string start;
		string root;
		MainForm form;
		
		/// <summary>
		/// Binding to port 0 lets the system choose a free port, which is read back and released.
		/// It also gives a port with no listener for the failed-download tests.
		/// </summary>
		static int FreePort()
		{
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int p = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return p;
		}
		
		[TestFixtureSetUp]
		public void StartServer()
		{
			// Remembered so teardown can step out of the game folder before deleting it.
			start = Directory.GetCurrentDirectory();
			port = FreePort();
			// Resolved from the test assembly's folder, two levels up, so it doesn't depend on the
			// current directory.
			string script = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../stubs/server.py");
			ProcessStartInfo info = new ProcessStartInfo("python3", "\"" + script + "\" " + port);
			info.UseShellExecute = false;
			info.RedirectStandardError = true;
			server = Process.Start(info);
			// Reading stderr asynchronously keeps the redirected pipe drained while the server
			// runs.
			server.BeginErrorReadLine();
			// Connects until the server accepts, 100 ms apart. The 101st failure (about 10
			// seconds) rethrows the SocketException.
			for (int i = 0; ; i++) {
				try {
					new TcpClient("127.0.0.1", port).Close();
					break;
				} catch (SocketException) {
					if (i == 100)
						throw;
					Thread.Sleep(100);
				}
			}
		}
		
		[TestFixtureTearDown]
		public void StopServer()
		{
			server.Kill();
		}
		
		[SetUp]
		public void EnterGameFolder()
		{
			// The Guid keeps each test's folder separate, so files from one test never reach
			// another.
			root = Path.Combine(Path.GetTempPath(), "updater-tests-" + Guid.NewGuid());
			Directory.CreateDirectory(Path.Combine(root, "game"));
			Directory.SetCurrentDirectory(Path.Combine(root, "game"));
			// Reset before every test because some tests swap in a proxy on an unused port.
			WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", port);
		}
		
		[TearDown]
		public void LeaveGameFolder()
		{
			// Disposing closes the window; clearing the field stops a later teardown from
			// disposing it again.
			if (form != null)
				form.Dispose();
			form = null;
			Directory.SetCurrentDirectory(start);
			Directory.Delete(root, true);
		}
		
		void Open(string settings)
		{
			// Passing null leaves settings.ini absent, which the missing-settings tests rely on.
			if (settings != null)
				File.WriteAllText("settings.ini", settings);
			form = new MainForm();
			form.Show();
			// Processes pending window messages so the shown form is settled before assertions
			// read it.
			Application.DoEvents();
		}
		
		Control Find(string name)
		{
			// Looks only among the form's direct child controls by Name, so a nested control would
			// come back null.
			return form.Controls[name];
		}
		
		CheckedListBox Optional()
		{
			return (CheckedListBox)Find("clb_optional");
		}
		
		/// <summary>
		/// The button is disabled while work runs. Waiting for it to be enabled again marks the
		/// end, and after 20 seconds the test fails with the current status text.
		/// </summary>
		void ClickAndWait()
		{
			Button button = (Button)Find("btn_check");
			button.PerformClick();
			DateTime end = DateTime.Now.AddSeconds(20);
			while (!button.Enabled) {
				Assert.Less(DateTime.Now, end, "still busy: " + Find("lbl_state").Text);
				Application.DoEvents();
				Thread.Sleep(10);
			}
		}
		
		[Test]
		public void StartShowsTheWindowWithItsIconAndStatus()
		{
			Open(null);
			Assert.IsTrue(form.Visible);
			// Expects a 16-pixel-wide icon.
			Assert.AreEqual(16, form.Icon.Width);
			Assert.AreEqual("Click 'Check' to search for updates.", Find("lbl_state").Text);
		}
		
		[Test]
		public void CheckListsUpdatesChangesAndPacks()
		{
			Open("[net]\r\nversion=100\r\n");
			ClickAndWait();
			Assert.AreEqual("New update available!", Find("lbl_state").Text);
			Assert.AreEqual("Update", Find("btn_check").Text);
			Assert.AreEqual(new object[] { "Update 1.0.1", "Update 1.0.2" }, ((ListBox)Find("lb_updates")).Items);
			Assert.AreEqual(new object[] { "Music pack", "HD textures" }, Optional().Items);
			StringAssert.Contains("Version 1.0.2: faster loading\r\n", Find("tb_changes").Text);
			// Checking must not leave the downloaded list files behind.
			Assert.IsFalse(File.Exists("v.txt") || File.Exists("c.txt") || File.Exists("o.txt"));
		}
		
		[Test]
		public void CheckFromTheNewestVersionFindsNoUpdates()
		{
			Open("[net]\r\nversion=102\r\n");
			ClickAndWait();
			Assert.AreEqual("No updates.", Find("lbl_state").Text);
			Assert.AreEqual("Check", Find("btn_check").Text);
			Assert.AreEqual(0, ((ListBox)Find("lb_updates")).Items.Count);
		}
		
		[Test]
		public void CheckWithoutSettingsIniReportsIt()
		{
			Open(null);
			ClickAndWait();
			Assert.AreEqual("Error: 'settings.ini' wasn't found!", Find("lbl_state").Text);
		}
		
		[Test]
		public void CheckWithoutAServerReportsAFailedDownload()
		{
			// Nothing listens on this fresh port, so every request through the proxy fails.
			WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", FreePort());
			Open("[net]\r\nversion=100\r\n");
			ClickAndWait();
			Assert.AreEqual("Error: Download failed!", Find("lbl_state").Text);
			Assert.AreEqual("Check", Find("btn_check").Text);
		}
		
		[Test]
		public void UpdateFetchesUpdatesAndTickedPackAndWritesTheVersion()
		{
			// old.dat is expected to be deleted by the update. outside.dat sits above the game
			// folder and must survive.
			File.WriteAllText("old.dat", "old");
			File.WriteAllText("../outside.dat", "outside");
			Open("[net]\r\nversion=100\r\n");
			ClickAndWait();
			// Ticks only "Music pack", so music/theme.ogg must arrive and textures/hd.pak must
			// not.
			Optional().SetItemChecked(0, true);
			ClickAndWait();
			Assert.AreEqual("Completed!", Find("lbl_state").Text);
			Assert.AreEqual("Check", Find("btn_check").Text);
			Assert.AreEqual(0, Optional().CheckedIndices.Count);
			Assert.AreEqual("forest valley map\n", File.ReadAllText("maps/forest valley.map"));
			Assert.AreEqual("game data 1.0.2\n", File.ReadAllText("bin/game.dat"));
			Assert.AreEqual("theme\n", File.ReadAllText("music/theme.ogg"));
			Assert.IsFalse(File.Exists("maps/start.map") || File.Exists("textures/hd.pak") || File.Exists("old.dat"));
			Assert.AreEqual("[net]\r\nversion=102\r\n", File.ReadAllText("settings.ini"));
			// IsInsideBase: 'DEL ../outside.dat' and '../escape.dat' in the lists touch nothing outside the game's folder.
			Assert.AreEqual("outside", File.ReadAllText("../outside.dat"));
			Assert.IsFalse(File.Exists("../escape.dat"));
		}
		
		[Test]
		public void UpdateWithoutAServerReportsAFailedDownloadAndCanBeRetried()
		{
			Open("[net]\r\nversion=100\r\n");
			ClickAndWait();
			// Kept so the retry can reach the server again after the failed attempt.
			IWebProxy proxy = WebRequest.DefaultWebProxy;
			WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", FreePort());
			ClickAndWait();
			Assert.AreEqual("Error: Download failed!", Find("lbl_state").Text);
			Assert.AreEqual("Update", Find("btn_check").Text);
			// A failed update must leave the recorded version at 100.
			Assert.AreEqual("[net]\r\nversion=100\r\n", File.ReadAllText("settings.ini"));
			WebRequest.DefaultWebProxy = proxy;
			ClickAndWait();
			Assert.AreEqual("Completed!", Find("lbl_state").Text);
			Assert.AreEqual("game data 1.0.2\n", File.ReadAllText("bin/game.dat"));
		}
		
		[Test]
		public void UpdateAddsAMissingVersionLine()
		{
			// With no version line, the check lists updates from 1.0.0. The update then inserts
			// the version line directly after the [net] header.
			Open("[net]\r\nname=player\r\n");
			ClickAndWait();
			Assert.AreEqual("Update 1.0.0", ((ListBox)Find("lb_updates")).Items[0]);
			ClickAndWait();
			Assert.AreEqual("Completed!", Find("lbl_state").Text);
			Assert.IsTrue(File.Exists("maps/start.map"));
			Assert.AreEqual("[net]\r\nversion=102\r\nname=player\r\n", File.ReadAllText("settings.ini"));
		}
		
		[Test]
		public void TickingPacksTurnsTheButtonToUpdateAndBack()
		{
			// At the newest version there are no updates, so only the ticked packs decide the
			// button's text.
			Open("[net]\r\nversion=102\r\n");
			ClickAndWait();
			Optional().SetItemChecked(0, true);
			Optional().SetItemChecked(1, true);
			Assert.AreEqual("Update", Find("btn_check").Text);
			Optional().SetItemChecked(0, false);
			Assert.AreEqual("Update", Find("btn_check").Text);
			Optional().SetItemChecked(1, false);
			Assert.AreEqual("Check", Find("btn_check").Text);
		}
		
		[Test]
		public void QuitDeletesTheListsAndClosesTheWindow()
		{
			Open("[net]\r\nversion=100\r\n");
			foreach (string f in new string[] { "v.txt", "c.txt", "o.txt" })
				File.WriteAllText(f, "left over");
			((Button)Find("btn_quit")).PerformClick();
			Assert.IsFalse(File.Exists("v.txt") || File.Exists("c.txt") || File.Exists("o.txt"));
			Assert.IsTrue(form.IsDisposed);
		}
	}
}
