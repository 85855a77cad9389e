/*
 * Runs MainForm with visual styles enabled and shows an error message box if any exception escapes
 * the application.
 */
using System.Windows.Forms;

namespace Updater
{
	/// <summary>
	/// Class with program entry point.
	/// </summary>
	internal sealed class Program
	{
		private static void Main()
		{
			try {
				Application.EnableVisualStyles();
				Application.SetCompatibleTextRenderingDefault(false);
				Application.Run(new MainForm());
			} catch {
				MessageBox.Show("Fehler: Unerwarter Fehler", "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Stop);
			}

		}
	}
}
