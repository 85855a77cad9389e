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
			start = Directory.GetCurrentDirectory();
			port = FreePort();
			string script = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../stubs/server.py");
			ProcessStartInfo info = new ProcessStartInfo("python3", "\"" + script + "\" " + port);
			info.UseShellExecute = false;
			info.RedirectStandardError = true;
			server = Process.Start(info);
			server.BeginErrorReadLine();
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
			root = Path.Combine(Path.GetTempPath(), "updater-tests-" + Guid.NewGuid());
			Directory.CreateDirectory(Path.Combine(root, "game"));
			Directory.SetCurrentDirectory(Path.Combine(root, "game"));
			WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", port);
		}
		
		[TearDown]
		public void LeaveGameFolder()
		{
			if (form != null)
				form.Dispose();
			form = null;
			Directory.SetCurrentDirectory(start);
			Directory.Delete(root, true);
		}
		
		void Open(string settings)
		{
			if (settings != null)
				File.WriteAllText("settings.ini", settings);
			form = new MainForm();
			form.Show();
			Application.DoEvents();
		}
		
		Control Find(string name)
		{
			return form.Controls[name];
		}
		
		CheckedListBox Optional()
		{
			return (CheckedListBox)Find("clb_optional");
		}
		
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
			WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", FreePort());
			Open("[net]\r\nversion=100\r\n");
			ClickAndWait();
			Assert.AreEqual("Error: Download failed!", Find("lbl_state").Text);
			Assert.AreEqual("Check", Find("btn_check").Text);
		}
	}
}
