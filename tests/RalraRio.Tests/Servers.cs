/*
 * Fakes the update web server and the TCP log server on loopback for the tests. The constructor
 * starts both listeners on background threads and points the program's settings at them. Web
 * requests are answered from replies, keyed by unescaped path and query, and bytes from the single
 * log connection collect into Logged. RunUi runs a job on an STA thread and polls its visible
 * forms with a timer so a test can inspect or close them. The settings and environment variables
 * are process-wide, so the assembly turns off test parallelization.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RalraRio.Tests
{
    // The update web server and the TCP log server on 127.0.0.1, started by each test, with the
    // program's settings pointed at them.
    class Servers : IDisposable
    {
        readonly HttpListener web = new HttpListener();
        readonly TcpListener log = new TcpListener(IPAddress.Loopback, 0);
        public readonly Dictionary<string, string> replies = new Dictionary<string, string>();
        readonly StringBuilder logged = new StringBuilder();

        public Servers()
        {
            // Binding port 0 makes the OS pick a free port. The listener is stopped so
            // HttpListener can take that port.
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            string prefix = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port + "/";
            free.Stop();
            web.Prefixes.Add(prefix);
            web.Start();
            new Thread(serveWeb) { IsBackground = true }.Start();
            log.Start();
            new Thread(serveLog) { IsBackground = true }.Start();
            // The settings are pointed at these servers only after both listeners are started.
            Properties.Settings.Default["logserver"] = prefix;
            Properties.Settings.Default["tcp_server"] = "127.0.0.1";
            Properties.Settings.Default["tcp_port"] = ((IPEndPoint)log.LocalEndpoint).Port;
        }

        void serveWeb()
        {
            // Dispose closes the listener, which makes GetContext throw. The empty catch then ends
            // this thread quietly.
            try
            {
                while (true)
                {
                    HttpListenerContext context = web.GetContext();
                    string reply;
                    // The path is unescaped so that the quotes in keys such as the release-note
                    // query match. An unknown path gets an empty body.
                    byte[] body = Encoding.ASCII.GetBytes(replies.TryGetValue(Uri.UnescapeDataString(context.Request.Url.PathAndQuery), out reply) ? reply : "");
                    // A failed TryGetValue leaves reply null, so only unknown paths get 404.
                    context.Response.StatusCode = reply == null ? 404 : 200;
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                }
            }
            catch (Exception) { }
        }

        void serveLog()
        {
            try
            {
                // Only one log connection is accepted. Reading stops when the client closes it or
                // Dispose stops the listener.
                using (NetworkStream stream = log.AcceptTcpClient().GetStream())
                {
                    byte[] buffer = new byte[4096];
                    int count;
                    // Appends are locked because Logged is read from the UI thread while this
                    // thread writes.
                    while ((count = stream.Read(buffer, 0, buffer.Length)) > 0)
                        lock (logged)
                            logged.Append(Encoding.ASCII.GetString(buffer, 0, count));
                }
            }
            catch (Exception) { }
        }

        public string Logged
        {
            get { lock (logged) return logged.ToString(); }
        }

        public void Dispose()
        {
            web.Close();
            log.Stop();
        }

        // Runs job on an STA thread; while its message loop runs, act is called there with each
        // shown form.
        public static void RunUi(Action job, Action<Form> act)
        {
            Exception error = null;
            Thread thread = new Thread(() =>
            {
                // A Forms timer ticks on this thread's message loop. So act runs on the UI thread,
                // and only while the job is pumping messages, such as during a modal dialog or
                // Application.Run.
                System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 };
                timer.Tick += (s, e) =>
                {
                    // The open forms are copied first because act may close forms, which changes
                    // Application.OpenForms during the loop.
                    foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                        if (form.Visible)
                            act(form);
                };
                timer.Start();
                try { job(); }
                catch (Exception ex) { error = ex; }
                timer.Dispose();
            });
            // WinForms windows and dialogs need a single-threaded apartment.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            // A job whose form never closes fails here after 30 seconds. An exception the job
            // threw is rethrown on the test thread.
            Assert.True(thread.Join(30000), "the window was not closed");
            if (error != null)
                throw error;
        }
    }
}
