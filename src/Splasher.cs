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
            splashThread = new Thread(() =>
            {
                splash = (Form)Activator.CreateInstance(splashFormType);
                Application.Run(splash);
            });
            splashThread.IsBackground = true;
            splashThread.SetApartmentState(ApartmentState.STA);
            splashThread.Start();
        }

        public static void Close()
        {
            if (splashThread == null)
            {
                return;
            }
            // The form may still be starting on its thread.
            while (splash == null || !splash.IsHandleCreated)
            {
                Thread.Sleep(50);
            }
            splash.Invoke(new MethodInvoker(splash.Close));
            splashThread.Join();
            splashThread = null;
            splash = null;
        }
    }
}
