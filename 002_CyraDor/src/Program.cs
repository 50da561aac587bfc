/*
 * Starts the Windows Forms application on an STA thread after wiring three process-wide hooks:
 * assembly resolution from embedded manifest resources, handling of UI-thread exceptions, and
 * handling of other unhandled exceptions. A failed assembly load is served by finding a resource
 * whose name ends in the requested simple name plus ".dll" and loading its bytes. UI-thread
 * exceptions show an Abort/Retry/Ignore dialog, and the application exits only on Abort. Other
 * unhandled exceptions are written to the Windows event log, with a message box if logging fails,
 * and the application then exits.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace CyraDor
{
    internal static class Program
    {
        #region "Methods"

        /// <summary>Process point of the application. It is the first method to be called when the application is run. </summary>
        [STAThread]
        private static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // Registered before frmMain is constructed, so any assembly load failure while the
            // form is built already reaches the resource lookup.
            AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve;
            Application.ThreadException += Application_ThreadException;
            // Automatic follows the application configuration when deciding whether UI-thread
            // exceptions reach the ThreadException handler registered above.
            Application.SetUnhandledExceptionMode(UnhandledExceptionMode.Automatic);
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
            Application.Run(new frmMain());
        }

        private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            try
            {
                Exception ex = (Exception)e.ExceptionObject;
                var message = "Oops: A problem was encountered: ";
                // The source is created only when missing, because CreateEventSource throws for an
                // existing source; either call can fail without sufficient rights, and that
                // failure lands in the catch below.
                if (!EventLog.SourceExists("CyraDor"))
                    EventLog.CreateEventSource("CyraDor", "Application");
                var evt = new EventLog {Source = "CyraDor"};
                evt.WriteEntry(message + ex.Message + "\n" + ex.StackTrace);
            }
            catch (Exception ex)
            {
                // Reached when logging fails; the dialog shows both the logging error and the
                // original exception's message before exiting.
                try
                {
                    Exception unhandled = (Exception)e.ExceptionObject;
                    MessageBox.Show("Errore Interno: " + ex.Message + "\nProblema rilevato: " + unhandled.Message,
                        "CyraDor " + Application.ProductVersion + " Error Handling",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Stop);
                }
                finally
                {
                    Application.Exit();
                }
            }
            finally
            {
                Application.Exit();
            }
        }

        private static void Application_ThreadException(object sender, System.Threading.ThreadExceptionEventArgs e)
        {
            // Starts as Cancel so that if the dialog itself throws, the Abort check below is
            // false; that path exits from its own finally instead.
            var result = DialogResult.Cancel;
            try
            {
                result = MessageBox.Show("Oops: A problem was encountered: " + e.Exception.Message + "\n" + e.Exception.StackTrace,
                    "CyraDor " + Application.ProductVersion + " Error Handling",
                    MessageBoxButtons.AbortRetryIgnore,
                    MessageBoxIcon.Stop);
            }
            catch
            {
                try
                {
                    MessageBox.Show("A fatal error occurred, this application must shut down.",
                        "CyraDor " + Application.ProductVersion + " Error Handling",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Stop);
                }
                finally
                {
                    Application.Exit();
                }
            }

            // Retry and Ignore both leave the application running, and the message loop continues
            // after the failed event.
            if (result == DialogResult.Abort)
                Application.Exit();
        }

        private static Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            var dllName = new AssemblyName(args.Name).Name + ".dll";
            var assem = Assembly.GetExecutingAssembly();
            var resourceName = assem.GetManifestResourceNames().FirstOrDefault(rn => rn.EndsWith(dllName));

            // Returning null lets the runtime report its normal load failure for assemblies that
            // are not embedded.
            if (resourceName == null)
                return null;

            using (var stream = assem.GetManifestResourceStream(resourceName))
            {
                var assemblyData = new Byte[stream.Length];
                stream.Read(assemblyData, 0, assemblyData.Length);
                return Assembly.Load(assemblyData);
            }
        }

        #endregion
    }
}
