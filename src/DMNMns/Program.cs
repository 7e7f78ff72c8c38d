using System;
using System.Windows.Forms;

namespace DMNMns
{
	static class Program
	{
		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main(string[] args)
		{
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			// Passing "VForm" as the first argument opens VForm; any other start opens VForm2.
			Application.Run(args.Length > 0 && args[0] == "VForm" ? (Form)new VForm() : new VForm2());
		}
	}
}
