/*
 * A window-based update notice: checkversion reads a CSV line from the server through
 * IxteLix.hent_fra_web and compares its version field part by part with the running product
 * version. Only when the release is newer does it fetch the release notes, build this form with
 * the link, product name and notes, and show it modally through the static instance. The close
 * button disposes that same instance, while clicking the link may open it in a browser and then
 * exits the application. EmitHeader builds the same name-and-version caption used as the dialog
 * title.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace RalraRio
{
    public class EmitVersion : System.Windows.Forms.Form
    {
        /// <summary>
        /// Set by checkversion before ShowDialog; btnClose_Click disposes the form through this
        /// field.
        /// </summary>
        static EmitVersion instance;
        private System.Windows.Forms.Label lblText;
        public static Color red = System.Drawing.ColorTranslator.FromHtml("#ED2939");
        public static Color yellow = System.Drawing.ColorTranslator.FromHtml("Yellow");
        private System.Windows.Forms.LinkLabel lnklblCodingHelp;
        private System.Windows.Forms.Button btnClose;
        private RichTextBox textbox_releasenote;

        public EmitVersion(String url, String product_name, String releasenote)
        {
            // Runs first so the controls exist before their text is replaced with the passed-in
            // values.
            InitializeComponent();

            this.lnklblCodingHelp.Text = url;
            this.textbox_releasenote.Text = releasenote;
            this.lblText.Text = "A new version of " + product_name + " is available:";

            // Version throws on a product version it cannot parse; absent build or revision parts
            // read as -1.
            Version ver = new Version(Application.ProductVersion);
            this.Text = Application.ProductName + " - v." + ver.Major + "." + ver.Minor + "   build: " + ver.Build + "." + ver.Revision;
        }
        public static String EmitHeader()
        {
            // With an empty extra, the caption has two spaces before the dash, e.g. "Name  - v.1.2
            // build: 3.4".
            return EmitHeader("");
        }
        public static String EmitHeader(string xtra)
        {
            Version ver = new Version(Application.ProductVersion);

            return Application.ProductName + " " + xtra + " - v." + ver.Major + "." + ver.Minor + "   build: " + ver.Build + "." + ver.Revision;
        }
        /// <summary>
        /// Returns true only after showing the new-version dialog. The first line of the server
        /// reply is read as CSV: field 0 is the download link, field 1 the product name and field 2
        /// the release version.
        /// </summary>
        public static bool checkversion()
        {
            Version ver = new Version(Application.ProductVersion);
            // Only the first line is used; a trailing carriage return from CRLF replies stays in
            // the last field.
            string[] responselines = IxteLix.hent_fra_web("software/?csv=1&product=" + Application.ProductName).ToString().Split('\n');

            // Split always yields at least one element, so an empty reply reaches the field count
            // check, which fails and returns false.
            if (responselines.Length > 0)
            {
                String[] fields = responselines[0].Split(',');
                if (fields.Length > 2)
                {
                    String[] releaseVer = fields[2].Split('.');
                    int[] curVer = new int[4] { ver.Major, ver.Minor, ver.Build, ver.Revision };
                    for (int i = 0; i < Math.Min(curVer.Length, releaseVer.Length); i++)
                    {
                        // A non-numeric part makes Convert.ToInt32 throw, and the exception leaves
                        // checkversion, since nothing here catches it.
                        int x = Convert.ToInt32(releaseVer[i]);
                        if (curVer[i] < x)
                            break;
                        // When the last compared part is equal or higher, the release is not
                        // newer.
                        if (i == Math.Min(curVer.Length, releaseVer.Length) - 1 && (curVer[i] >= x))
                            return false;
                        // A higher earlier part means the current build is ahead, whatever the
                        // later parts are.
                        if (curVer[i] > x)
                            return false;
                    }
                    // The fields are trimmed only after the comparison, so the release notes query
                    // and the dialog title use values without surrounding spaces.
                    fields[2] = fields[2].Trim();
                    fields[1] = fields[1].Trim();

                    // The version and product are sent inside single quotes in the query string.
                    String relnote = IxteLix.hent_fra_web("software/releasenote.php?ver='" + fields[2] + "'&product='" + fields[1] + "'").ToString();

                    instance = new EmitVersion(fields[0], fields[1], relnote);
                    // ShowDialog blocks until the form closes, so true is returned only after the
                    // user has dismissed it.
                    instance.ShowDialog();
                    return true;

                }
            }
            return false;
        }
        private void btnClose_Click(object sender, EventArgs e)
        {
            Close();
            // Disposes the static instance created in checkversion, which is the same form that is
            // closed here.
            instance.Dispose();
        }

        private void lnklblCodingHelp_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Uri link;
            // Only an absolute http or https link is opened. Any other text in the label is
            // ignored.
            if (this.lnklblCodingHelp.Text.Length > 0
                && Uri.TryCreate(this.lnklblCodingHelp.Text.Trim(), UriKind.Absolute, out link)
                && (link.Scheme == Uri.UriSchemeHttp || link.Scheme == Uri.UriSchemeHttps))
                System.Diagnostics.Process.Start(link.AbsoluteUri);
            // The application exits whether or not a link was opened.
            this.Close();
            Application.Exit();
        }
        private void lblText_Click(object sender, EventArgs e)
        {

        }
        private void InitializeComponent()
        {
            this.lblText = new System.Windows.Forms.Label();
            this.lnklblCodingHelp = new System.Windows.Forms.LinkLabel();
            this.btnClose = new System.Windows.Forms.Button();
            this.textbox_releasenote = new RichTextBox();
            this.SuspendLayout();
            // 
            // lblText
            // 
            this.lblText.AutoSize = true;
            this.lblText.Location = new System.Drawing.Point(12, 9);
            this.lblText.Name = "lblText";
            this.lblText.Size = new System.Drawing.Size(141, 13);
            this.lblText.TabIndex = 0;
            this.lblText.Text = "A newer version is available.";
            this.lblText.Click += new System.EventHandler(this.lblText_Click);
            // 
            // lnklblCodingHelp
            // 
            this.lnklblCodingHelp.AutoSize = true;
            this.lnklblCodingHelp.Location = new System.Drawing.Point(12, 32);
            this.lnklblCodingHelp.Name = "lnklblCodingHelp";
            this.lnklblCodingHelp.Size = new System.Drawing.Size(0, 13);
            this.lnklblCodingHelp.TabIndex = 1;
            this.lnklblCodingHelp.TabStop = true;
            this.lnklblCodingHelp.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnklblCodingHelp_LinkClicked);
            // 
            // btnClose
            // 
            this.btnClose.Location = new System.Drawing.Point(168, 144);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.TabIndex = 2;
            this.btnClose.Text = "Close";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // textbox_releasenote
            // 
            this.textbox_releasenote.Anchor = ((AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right));
            this.textbox_releasenote.Location = new System.Drawing.Point(15, 63);
            this.textbox_releasenote.Name = "textbox_releasenote";
            this.textbox_releasenote.ReadOnly = true;
            this.textbox_releasenote.Size = new System.Drawing.Size(398, 75);
            this.textbox_releasenote.TabIndex = 25;
            this.textbox_releasenote.Text = "";
            // 
            // EmitVersion
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(425, 179);
            this.ControlBox = false;
            this.Controls.Add(this.textbox_releasenote);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.lnklblCodingHelp);
            this.Controls.Add(this.lblText);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "EmitVersion";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "New Version available";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        private System.ComponentModel.IContainer components;
    }
}
