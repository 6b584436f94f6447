using System;
using System.Threading;
using System.Windows.Forms;

namespace SellaRex
{
    /// <summary>
    /// Shows a splash form on its own thread while the main window loads.
    /// </summary>
    public static class Splasher
    {
        private static Form splash;
        private static Thread splashThread;

        public static void Show(Type splashFormType)
        {
            if (splashThread != null)
            {
                return;
            }
            using (ManualResetEvent painted = new ManualResetEvent(false))
            {
                splashThread = new Thread(() =>
                {
                    splash = (Form)Activator.CreateInstance(splashFormType);
                    splash.Shown += (sender, e) =>
                    {
                        splash.Refresh();
                        painted.Set();
                    };
                    Application.Run(splash);
                });
                splashThread.IsBackground = true;
                splashThread.SetApartmentState(ApartmentState.STA);
                splashThread.Start();
                // The caller goes on once the splash is painted: Mono's libgdiplus cannot measure
                // or draw text on two threads at once.
                painted.WaitOne();
            }
        }

        public static void Close()
        {
            if (splashThread == null)
            {
                return;
            }
            splash.Invoke(new MethodInvoker(splash.Close));
            splashThread.Join();
            splashThread = null;
            splash = null;
        }
    }
}
