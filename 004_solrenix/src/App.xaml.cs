/*
 * Logs any exception that escapes the WPF UI dispatcher and marks it handled, so the application
 * keeps running instead of terminating.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using umsr_port;

namespace solrenix
{
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            // Subscribed before base.OnStartup, so exceptions from Startup event handlers on the
            // dispatcher are also caught.
            Current.DispatcherUnhandledException += new DispatcherUnhandledExceptionEventHandler(AppDispatcherUnhandledException);
            base.OnStartup(e);
        }

        private void AppDispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            Logging.LogErr(e.Exception.ToString());
            Logging.LogErr(string.Format("\n{0} MainApp Error: \n{1}", DateTime.Now, e.Exception));
            Logging.LogErr(string.Format("\n{0} StackTrace: \n{1}", DateTime.Now, e.Exception.StackTrace));
            // Without this, WPF treats the exception as unhandled and shuts the application down.
            e.Handled = true;

            // GetBaseException follows InnerException to the innermost exception, or returns the
            // exception itself when it has none.
            var myExBase = e.Exception.GetBaseException();
            if (myExBase != null)
            {
                Logging.LogErr("Nichtbehandelter Fehler: \n" + myExBase.Message + " " + (myExBase.InnerException == null ? "" : "\n" + myExBase.InnerException.Message));
                Logging.LogErr(string.Format("{0} MainApp Error: \n{1}", DateTime.Now, myExBase));
            }
        }
    }
}
