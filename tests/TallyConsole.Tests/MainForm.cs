using System;
using System.Threading;
using System.Windows.Forms;
using TallyConsoleApplication;
using Xunit;

namespace TallyConsole.Tests
{
    /// <summary>
    /// The program's main window, started once as the program starts it (Application.Run on a UI
    /// thread of its own, so its Load runs); tests run their bodies on that thread.
    /// </summary>
    public sealed class MainForm : IDisposable
    {
        private readonly ManualResetEventSlim ready = new ManualResetEventSlim();
        private readonly Thread ui;
        public frmTallySystem Form { get; private set; }

        public MainForm()
        {
            // The settings the window reads and writes (Mono's file registry) are this run's own,
            // set before the first use of the registry, which fixes its folder.
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Sessions.Temp("registry"));
            ui = new Thread(() =>
            {
                Form = new frmTallySystem();
                Form.Load += (s, e) => ready.Set();
                Application.Run(Form);
            });
            ui.SetApartmentState(ApartmentState.STA);
            ui.IsBackground = true;
            ui.Start();
            if (!ready.Wait(TimeSpan.FromSeconds(60)))
                throw new TimeoutException("the main window did not load");
        }

        /// <summary>
        /// Runs the action on the UI thread and rethrows what it throws; a dialog left open shows
        /// as a timeout rather than a hung run.
        /// </summary>
        public void Run(Action action, int seconds = 60)
        {
            Exception error = null;
            IAsyncResult r = Form.BeginInvoke((MethodInvoker)delegate
            {
                try { action(); } catch (Exception e) { error = e; }
            });
            if (!r.AsyncWaitHandle.WaitOne(TimeSpan.FromSeconds(seconds)))
            {
                // A modal dialog runs its own message loop, which still takes posted calls: close
                // it there so the tests after this one find the window free.
                Form.BeginInvoke((MethodInvoker)delegate
                {
                    foreach (Form f in new System.Collections.ArrayList(Application.OpenForms))
                        if (f != Form) f.Close();
                });
                throw new TimeoutException("the UI thread did not finish (a dialog open?)");
            }
            if (error != null)
                throw new Exception(error.Message, error);
        }

        public T Find<T>(string name) where T : Control
        {
            return (T)Form.Controls.Find(name, true)[0];
        }

        public void Dispose()
        {
            Form.BeginInvoke((MethodInvoker)delegate { Form.Dispose(); Application.ExitThread(); });
            ui.Join(TimeSpan.FromSeconds(10));
            Sessions.RemoveTemp();
        }
    }

    [CollectionDefinition("MainForm")]
    public class MainFormCollection : ICollectionFixture<MainForm> { }
}
