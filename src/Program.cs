/*
 * Starts the WinForms application, but only on Windows NT with a major version of 6 or later; on
 * any other system it shows an error box and exits. Before the main form is created, it hooks
 * assembly resolution so that dependent DLLs can be loaded from the program's embedded resources.
 */
using System;
using System.Windows.Forms;

namespace Thumbico
{
	static class Program
	{
		[STAThread]
		static void Main()
		{
			if (Environment.OSVersion.Platform == PlatformID.Win32NT && Environment.OSVersion.Version.Major >= 6)
			{
				AppDomain.CurrentDomain.AssemblyResolve +=
				(sender, args) =>
				{
					// A request for "Foo, Version=…" maps to the resource
					// Thumbico.EmbeddedDLLs.Foo.dll; only the simple name is kept, so the version
					// and culture are ignored.
					string assemblyName = "Thumbico.EmbeddedDLLs." + new System.Reflection.AssemblyName(args.Name).Name + ".dll";

					using (System.IO.Stream manifestResourceStream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(assemblyName))
					{
						// Returning null lets the runtime report the load failure normally.
						if (manifestResourceStream != null)
						{
							byte[] buffer = new byte[manifestResourceStream.Length];
							manifestResourceStream.Read(buffer, 0, buffer.Length);

							return System.Reflection.Assembly.Load(buffer);
						}
						else { return null; }
					}
				};

				Application.EnableVisualStyles();
				Application.SetCompatibleTextRenderingDefault(false);
				Application.Run(new MainForm());
			}
			else
			{
				MessageBox.Show(Application.ProductName + " requires Windows Vista, Windows 7 or a later version of the Windows operating system.",
					Application.ProductName + " cannot run on your computer", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}
	}
}
