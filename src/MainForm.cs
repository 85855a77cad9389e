/*
 * Checks a server for updates and downloads them in two phases, both driven by the Check/Update
 * button. In the check phase, three text files are fetched one after another as strings through
 * NextInfoFile, saved locally as c.txt, v.txt and o.txt, and then parsed by InterpretData into
 * required updates, files to delete, change notes and optional packs. In the update phase, the
 * button handler builds parallel URL and local-name lists, and NextFile downloads them one at a
 * time, each completion starting the next. The index cfile and the lists FilesToDL and FileNames
 * are shared by these callbacks, and finishing writes the new version into settings.ini.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Net;
using System.Text;
using System.Collections;

namespace Updater
{
	public partial class MainForm : Form
	{
		/// <summary>
		/// Both hold digit strings that are compared as integers; newversion ends up as the highest
		/// number found in v.txt.
		/// </summary>
		string version = "000";
		string newversion = "000";
		/// <summary>
		/// One list of file paths per optional pack, in the same order as the items of
		/// clb_optional, so a checked index selects its pack.
		/// </summary>
		ArrayList[] optionalpacks;
		
		ArrayList updates;
		ArrayList deletefiles;
		/// <summary>
		/// FilesToDL and FileNames are parallel: entry i of one is the URL and entry i of the other
		/// is the local path for the same file.
		/// </summary>
		ArrayList FilesToDL;
		ArrayList FileNames;
		/// <summary>
		/// Index of the file currently being fetched; -1 means none yet, so the first callback call
		/// advances it to 0.
		/// </summary>
		int cfile = -1;
		
		string server = "http://downloads.example/gamecontent/bto2/";
		
		public MainForm()
		{
			InitializeComponent();
		}
		
		/// <summary>
		/// A bare file name has an empty directory part, so nothing is created for it.
		/// </summary>
		void CreateDirectory(string f)
		{
			string d = Path.GetDirectoryName(f);
			if (d != "" && d != null)
				if (!Directory.Exists(d))
					Directory.CreateDirectory(d);
		}
		
		/// <summary>
		/// Resolves f against the working directory and accepts it only if the result still starts
		/// with that root, ignoring case; "data/a.bin" passes, "../a.bin" fails, and any path
		/// exception returns false.
		/// </summary>
		bool IsInsideBase(string f)
		{
			try {
				string root = Path.GetFullPath(Directory.GetCurrentDirectory());
				// The trailing separator keeps a root such as "C:\game" from matching a sibling
				// like "C:\game2\x".
				if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
					root += Path.DirectorySeparatorChar;
				string full = Path.GetFullPath(Path.Combine(root, f));
				return full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
			} catch {
				return false;
			}
		}
		
		/// <summary>
		/// Replaces the literal "version=&lt;old&gt;" text, or inserts a version line after the
		/// [net] header when no version key exists.
		/// </summary>
		void UpdateIni()
		{
			if (File.Exists("settings.ini")) {
				StreamReader sr = new StreamReader("settings.ini", Encoding.Default);
				string c = sr.ReadToEnd();
				if (c.Contains("version=")) {
					c = c.Replace("version=" + version, "version=" + newversion);
				} else {
					if (c.Contains("[net]")) {
						c = c.Replace("[net]", "[net]\r\nversion=" + newversion);
					} else {
						lbl_state.Text = "Error editing version info!";
					}
				}
				sr.Close();
				StreamWriter sw = new StreamWriter("settings.ini", false, Encoding.Default);
				sw.Write(c);
				sw.Close();
			} else {
				lbl_state.Text = "Error: 'settings.ini' wasn't found!";
			}
		}
		
		/// <summary>
		/// Returns true as soon as the transfer is started; the completion handler drives what
		/// happens next. False comes only from a synchronous exception, such as a malformed URL.
		/// </summary>
		bool Download(string url, string f, DownloadProgressChangedEventHandler pe, AsyncCompletedEventHandler ce)
		{
			CreateDirectory(f);
			try {
				WebClient client = new WebClient();
				client.DownloadFileAsync(new Uri(url), f);
				client.DownloadFileCompleted += ce;
				client.DownloadProgressChanged += pe;
				return true;
			} catch {
				lbl_state.Text = "Error: Connection error!";
				return false;
			}
		}
		
		/// <summary>
		/// f is used only to create its directory; the text itself is saved later by the completion
		/// handler.
		/// </summary>
		bool DownloadString(string url, string f, DownloadProgressChangedEventHandler pe, DownloadStringCompletedEventHandler ce)
		{
			CreateDirectory(f);
			try {
				WebClient client = new WebClient();
				client.DownloadStringAsync(new Uri(url));
				client.DownloadStringCompleted += ce;
				client.DownloadProgressChanged += pe;
				return true;
			} catch {
				lbl_state.Text = "Error: Connection error!";
				return false;
			}
		}
		
		void InterpretData()
		{
			if (File.Exists("settings.ini")) {
			if (File.Exists("v.txt") && File.Exists("c.txt") && File.Exists("o.txt")) {
				updates = new ArrayList();
				deletefiles = new ArrayList();
				ArrayList newversions = new ArrayList();
				StreamReader sr = new StreamReader("settings.ini");
				while(!sr.EndOfStream) {
					string l = sr.ReadLine();
					if (l.Contains("version="))
						version = l.Replace("version=", "");
				}
				sr.Close();
				
				// Starting at the current version means file entries are collected only after a
				// newer number has been read.
				newversion = version;
				sr = new StreamReader("v.txt");
				// All-digit lines are version numbers; other lines are entries kept only once
				// newversion has moved. With current 100 and lines "100","a","101","b", only "b"
				// is queued.
				while(!sr.EndOfStream) {
					bool invalid = false;
					string l = sr.ReadLine();
					foreach(char chr in l) {
						if (!(Char.IsDigit(chr)))
							invalid = true;
					}
					if (invalid == false) {
						if (Convert.ToInt32(l) > Convert.ToInt32(version))
							newversions.Add(l);
						if (Convert.ToInt32(l) > Convert.ToInt32(newversion))
							newversion = l;
					} else {
						if (newversion != version) {
							if (!(l.StartsWith("DEL ")))
								updates.Add(l);
							else
								deletefiles.Add(l.Replace("DEL ", ""));
						}
					}
				}
				sr.Close();
				File.Delete("v.txt");
				if (Convert.ToInt32(version) < Convert.ToInt32(newversion)) {
					foreach(string l in newversions) {
						// Puts dots after the first and second digit, so "123" becomes "1.2.3".
						lb_updates.Items.Add("Update " + l.Insert(1, ".").Insert(3, "."));
					}
					lbl_state.Text = "New update available!";
					btn_check.Text = "Update";
				} else {
					lbl_state.Text = "No updates.";
				}
				
				sr = new StreamReader("c.txt");
				while(!sr.EndOfStream) {
					tb_changes.Text += sr.ReadLine() + "\r\n";
				}
				sr.Close();
				File.Delete("c.txt");
				
				sr = new StreamReader("o.txt");
				while(!sr.EndOfStream) {
					string l = sr.ReadLine();
					if (l.Contains("START "))
						clb_optional.Items.Add(l.Replace("START ", ""));
				}
				sr.Close();
				// The second pass gives each line to the pack opened by the latest "START "
				// header; lines before the first header are dropped because pack is still -1.
				sr = new StreamReader("o.txt");
				int pack = -1;
				optionalpacks = new ArrayList[clb_optional.Items.Count];
				while(!sr.EndOfStream) {
					string l = sr.ReadLine();
					if (!(l.Contains("START "))) {
						if (pack > -1)
							optionalpacks[pack].Add(l);
					} else {
						pack++;
						optionalpacks[pack] = new ArrayList();
					}
				}
				sr.Close();
				File.Delete("o.txt");
				btn_check.Enabled = true;
				
			} else {
				lbl_state.Text = "Error: Download failed!";
				btn_check.Enabled = true;
			}
				
			} else {
				lbl_state.Text = "Error: 'settings.ini' wasn't found!";
				btn_check.Enabled = true;
			}
		}
		
		/// <summary>
		/// The button text selects the phase: "Check" fetches the info files, anything else runs
		/// the update.
		/// </summary>
		void Btn_checkClick(object sender, EventArgs e)
		{
			if (btn_check.Text == "Check") {
				tb_changes.Text = "";
				lb_updates.Items.Clear();
				clb_optional.Items.Clear();
				pb_progress.Value = 0;
				if (File.Exists("settings.ini")) {
					btn_check.Enabled = false;
					lbl_state.Text = "Downloading information...";
					FilesToDL = new ArrayList();
					FileNames = new ArrayList();
					FilesToDL.AddRange(new string[]{server + "aaa_changes.txt", server + "aaa_version.txt", server + "aaa_optional.txt"});
					FileNames.AddRange(new string[]{"c.txt", "v.txt", "o.txt"});
					cfile = -1;
					// Starts the chain with null arguments; since cfile is -1, nothing is saved on
					// this first call.
					NextInfoFile(this, null);
				} else {
					lbl_state.Text = "Error: 'settings.ini' wasn't found!";
				}
			} else {
				cfile = -1;
				FileNames = new ArrayList();
				FilesToDL = new ArrayList();
				foreach(string f in deletefiles) {
					if (IsInsideBase(f))
						File.Delete(f);
				}
				foreach(string l in updates) {
					// The URL keeps the "%20" encoding while the local name gets real spaces.
					string l2 = l.Replace("%20", " ");
					if (!IsInsideBase(l2))
						continue;
					FilesToDL.Add(server + l);
					FileNames.Add(l2);
				}
				foreach (int opt_pack in clb_optional.CheckedIndices) {
					foreach (string l in optionalpacks[opt_pack]) {
						string l2 = l.Replace("%20", " ");
						if (!IsInsideBase(l2))
							continue;
						FilesToDL.Add(server + l);
						FileNames.Add(l2);
					}
				}
				if (FilesToDL.Count > 0) {
				
				btn_check.Enabled = false;
				lbl_state.Text = "Downloading update...";
				
				}
				// Called even when nothing is queued; NextFile then goes straight to its
				// completion branch and still writes the version.
				NextFile(this, null);
			}
		}
		
		void Btn_quitClick(object sender, EventArgs e)
		{
			File.Delete("v.txt");
			File.Delete("c.txt");
			File.Delete("o.txt");
			Close();
		}
		
		void DownloadFailed()
		{
			lbl_state.Text = "Error: Download failed!";
			btn_check.Enabled = true;
			FilesToDL = null;
			FileNames = null;
			GC.Collect();
		}
		
		/// <summary>
		/// Serves as both the starter and the completion handler for each file; an error stops the
		/// chain, and after the last file the optional checks, lists and UI are reset and the
		/// version is saved.
		/// </summary>
		void NextFile(object sender, AsyncCompletedEventArgs e)
		{
			if (e != null && e.Error != null) {
				DownloadFailed();
				return;
			}
			if (cfile < FilesToDL.Count - 1) {
				cfile++;
				string url = (string)FilesToDL[cfile];
				string fileName = (string)FileNames[cfile];
				
				if (!Download(url, fileName, new DownloadProgressChangedEventHandler(UpdateBar), new AsyncCompletedEventHandler(NextFile))) {
					btn_check.Enabled = true;
					FilesToDL = null;
					FileNames = null;
					GC.Collect();
				}
			} else {
				// Iterates over a copy because unchecking items changes CheckedIndices during the
				// loop.
				foreach (int opt_pack in new ArrayList(clb_optional.CheckedIndices)) {
					clb_optional.SetItemChecked(opt_pack, false);
				}
				lbl_state.Text = "Completed!";
				btn_check.Enabled = true;
				btn_check.Text = "Check";
				lb_updates.Items.Clear();
				UpdateIni();
				FilesToDL = null;
				FileNames = null;
				updates.Clear();
				deletefiles.Clear();
				GC.Collect();
			}
		}
		
		/// <summary>
		/// Saves the previous download's text to FileNames[cfile] before advancing; if that
		/// download failed, reading e.Result throws and the chain stops.
		/// </summary>
		void NextInfoFile(object sender, DownloadStringCompletedEventArgs e)
		{
			if (cfile > -1) {
				try {
					string output = e.Result;
					StreamWriter sw = new StreamWriter((string)FileNames[cfile]);
					sw.Write(output);
					sw.Close();
				} catch {
					DownloadFailed();
					return;
				}
			}
			if (cfile < FilesToDL.Count - 1) {
				cfile++;
				string url = (string)FilesToDL[cfile];
				string fileName = (string)FileNames[cfile];
				DownloadString(url, fileName, new DownloadProgressChangedEventHandler(UpdateInfoLabel), new DownloadStringCompletedEventHandler(NextInfoFile));
			} else {
				FilesToDL = null;
				FileNames = null;
				InterpretData();
				GC.Collect();
			}
		}
		
		void UpdateInfoLabel(object sender, DownloadProgressChangedEventArgs e)
		{
			// Each of the three files counts for 33 percent; at 50 percent of the second file
			// (cfile 1) this shows 33 + 16 = 49%.
			lbl_state.Text = "Downloading information: " + (cfile * 33 + 33 * e.ProgressPercentage / 100) + "%";
		}
		
		void UpdateBar(object sender, DownloadProgressChangedEventArgs e)
		{
			string s = String.Format("{0:F2}", e.TotalBytesToReceive / 1024f / 1024f);
			pb_progress.Value = e.ProgressPercentage;
			lbl_state.Text = "Download (" + (cfile + 1) + "/" + (FilesToDL.Count) + "): '" + Path.GetFileName((string)FileNames[cfile]) + "' (" + s + "MB)";
		}
		
		/// <summary>
		/// ItemCheck fires before the state changes, so CheckedIndices still contains e.Index and
		/// the loop skips it; "Update" is kept only while another pack stays checked or required
		/// updates are listed.
		/// </summary>
		void Clb_optionalItemCheck(object sender, ItemCheckEventArgs e)
		{
			if (e.NewValue == CheckState.Checked) {
				btn_check.Text = "Update";
			} else {
				string str = btn_check.Text;
				if (lb_updates.Items.Count == 0)
					btn_check.Text = "Check";
				foreach (int check in clb_optional.CheckedIndices) {
					if (check == e.Index)
						continue;
					if (str == "Update")
						btn_check.Text = str;
				}
			}
		}
		
		void MainForm_Load(object sender, EventArgs e)
		{

		}
	}
}
