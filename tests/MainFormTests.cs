using System;
using System.IO;
using System.Windows.Forms;
using NUnit.Framework;

namespace Updater.Tests
{
	/// <summary>
	/// The Updater's jobs through its main window, run in a scratch game folder.
	/// </summary>
	[TestFixture]
	public class MainFormTests
	{
		string start;
		string root;
		MainForm form;
		
		[TestFixtureSetUp]
		public void Remember()
		{
			start = Directory.GetCurrentDirectory();
		}
		
		[SetUp]
		public void EnterGameFolder()
		{
			root = Path.Combine(Path.GetTempPath(), "updater-tests-" + Guid.NewGuid());
			Directory.CreateDirectory(Path.Combine(root, "game"));
			Directory.SetCurrentDirectory(Path.Combine(root, "game"));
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
		
		[Test]
		public void StartShowsTheWindowWithItsIconAndStatus()
		{
			Open(null);
			Assert.IsTrue(form.Visible);
			Assert.AreEqual(16, form.Icon.Width);
			Assert.AreEqual("Click 'Check' to search for updates.", Find("lbl_state").Text);
		}
	}
}
