/*
 * Tests the adapter port lookup, the update check and the main window title. The stub driver's
 * adapters are set through the FTDI_DEVICES variable, and a fresh Servers instance supplies the
 * web and log replies. Each UI-driving call runs through Servers.RunUi. The act callback inspects
 * or closes each form it finds, so the job can return.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Xunit;

namespace RalraRio.Tests
{
    public class ProgramTests
    {
        // The tests carry the program's product name and version (see the project file).
        static readonly Version current = new Version(Application.ProductVersion);
        /// <summary>
        /// The key under which the fake web server answers the version query. Requests are matched
        /// after unescaping.
        /// </summary>
        static readonly string csvQuery = "/software/?csv=1&product=" + Application.ProductName;

        [Fact]
        public void sjekkUSB_gives_the_first_adapters_port_steps_to_the_next_and_wraps()
        {
            // The stub driver lists these two adapters in this order, so the first lookup gives
            // COM3.
            Environment.SetEnvironmentVariable("FTDI_DEVICES", "FT1A2B3C=COM3;FT4D5E6F=COM4");
            Assert.Equal("COM3", Emit_FTDI.sjekkUSB());
            // Passing true steps to the next adapter, and a second step wraps from the last
            // adapter back to the first.
            Assert.Equal("COM4", Emit_FTDI.sjekkUSB(true));
            Assert.Equal("COM3", Emit_FTDI.sjekkUSB(true));
            // Unsetting the variable leaves the stub with no adapters, and then the lookup gives
            // null.
            Environment.SetEnvironmentVariable("FTDI_DEVICES", null);
            Assert.Null(Emit_FTDI.sjekkUSB());
        }

        [Fact]
        public void checkversion_shows_a_newer_release_until_Close()
        {
            string newer = new Version(current.Major, current.Minor, current.Build + 1, 0).ToString();
            string link = "http://127.0.0.1/download/" + newer + ".zip";
            List<string> shown = new List<string>();
            bool result = false;
            using (Servers servers = new Servers())
            {
                // Reply line: download link, product name and version, separated by commas.
                servers.replies[csvQuery] = link + "," + Application.ProductName + "," + newer + "\r\n";
                // The release-note request carries the version and product in single quotes. The
                // key must equal the request path after unescaping.
                servers.replies["/software/releasenote.php?ver='" + newer + "'&product='" + Application.ProductName + "'"] = "Fixes the port lookup.";
                // Every visible form's control texts are recorded first. Then its buttons are
                // clicked so the dialog can be dismissed and the UI thread can end within RunUi's
                // limit.
                Servers.RunUi(() => result = EmitVersion.checkversion(), form =>
                {
                    foreach (Control control in form.Controls)
                        shown.Add(control.Text);
                    foreach (Control control in form.Controls)
                        if (control is Button)
                            ((Button)control).PerformClick();
                });
            }
            Assert.True(result);
            Assert.Contains("A new version of " + Application.ProductName + " is available:", shown);
            Assert.Contains(link, shown);
            Assert.Contains("Fixes the port lookup.", shown);
        }

        public static IEnumerable<object[]> notNewer()
        {
            yield return new object[] { "link,product," + current + "\n" };
            yield return new object[] { "link,product," + new Version(current.Major - 1, current.Minor + 9, current.Build, current.Revision) + "\n" };
            yield return new object[] { "" };
        }

        [Theory]
        [MemberData(nameof(notNewer))]
        public void checkversion_without_a_newer_release_returns_false_and_shows_nothing(string reply)
        {
            bool result = true;
            Form shown = null;
            using (Servers servers = new Servers())
            {
                servers.replies[csvQuery] = reply;
                // Any form that appears is recorded and closed, and the assertion below then fails
                // on it.
                Servers.RunUi(() => result = EmitVersion.checkversion(), form => { shown = form; form.Close(); });
            }
            Assert.False(result);
            Assert.Null(shown);
        }

        [Fact]
        public void Main_titles_the_window_with_the_adapters_port_and_logs_the_title()
        {
            string title = Application.ProductName + " COM3 - v." + current.Major + "." + current.Minor + "   build: " + current.Build + "." + current.Revision;
            string windowTitle = null;
            string logged = null;
            DateTime deadline = DateTime.Now.AddSeconds(10);
            Environment.SetEnvironmentVariable("FTDI_DEVICES", "FT1A2B3C=COM3;FT4D5E6F=COM4");
            using (Servers servers = new Servers())
            {
                // An empty version reply means no update dialog appears, so the only form is the
                // main window.
                servers.replies[csvQuery] = "";
                Servers.RunUi(getSerialPort.Main, form =>
                {
                    logged = servers.Logged;
                    // The log may arrive in pieces. Until the logged text is as long as the title,
                    // or 10 seconds pass, the tick returns early and the next tick tries again.
                    if (logged.Length < title.Length && DateTime.Now < deadline)
                        return;
                    windowTitle = form.Text;
                    form.Close();
                });
            }
            Assert.Equal(title, windowTitle);
            Assert.Equal(title, logged);
        }
    }
}
