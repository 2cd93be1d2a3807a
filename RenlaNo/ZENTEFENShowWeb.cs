/*
 * A Windows Forms dialog that shows a web page at a given URL, with Back and Home buttons and an
 * Esci button that closes it as Cancel. Loading starts when the form is shown. The prima_volta
 * flag keeps Back and Home disabled until the start page finishes loading. Later navigations then
 * enable them, and Home reloads the start URL and disables them again.
 */
namespace RenlaNo
{
    using System;
    using System.Windows.Forms;
    using System.Drawing;
    using System.Resources;

    public class ZENTEFENShowWeb : Form
    {
        private TerminalEmulator te;
        public string TestoHTML;
        private string url;
        private System.ComponentModel.IContainer components;
        private Button btnOk;
        public WebBrowser webBrowser1;
        public Button btnBack;
        public Button btnHome;


        public ZENTEFENShowWeb(Size window_size, Point window_location, TerminalEmulator te, string url)
        {
            this.te = te;
            this.InitializeComponent();
            this.Size = window_size;
            // InitializeComponent sets CenterParent, so Manual must be set after it for the
            // caller's location to take effect.
            this.StartPosition = FormStartPosition.Manual;
            this.Location = window_location;
            this.url = url;
            this.Text = url;
        }

        private void axBrowser_NewWindow(string URL, int Flags,
                string TargetFrameName, ref object PostData,
                string Headers, ref bool Processed)
        {
            // Suppress new window, instead reroute to main window
            Processed = true;
            // and navigate new URL in main window
            this.webBrowser1.Navigate(URL);
        }

        /// <summary>
        /// True while the start page is loading; while it is true, Navigated leaves both buttons
        /// disabled.
        /// </summary>
        private bool prima_volta = true;
        private void webBrowser1_Navigated(object sender, WebBrowserNavigatedEventArgs e)
        {
            if (prima_volta == true) { return; }
            btnBack.Enabled = true;
            btnHome.Enabled = true;
        }

        private void webBrowser1_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            if (prima_volta == true)
            {
                prima_volta = false;
                // Navigated fires before DocumentCompleted, so attaching the handler here keeps
                // the start page's own navigation from enabling the buttons.
                this.webBrowser1.Navigated += new WebBrowserNavigatedEventHandler(webBrowser1_Navigated);
            }
        }

        private void btnBack_Click(object sender, EventArgs e)
        {
            // GoBack returns false when there is no history entry, so it falls back to reloading
            // the start page.
            if (this.webBrowser1.GoBack() == false) { btnHome_Click(null, null); };
        }

        private void btnHome_Click(object sender, EventArgs e)
        {
            this.webBrowser1.Url = new Uri(this.url);
            prima_volta = true;
            btnHome.Enabled = false;
            btnBack.Enabled = false;
        }

        private void webBrowser1_NewWindow(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The URL in the status text is loaded in this browser and the new window is
            // cancelled.
            webBrowser1.Navigate(webBrowser1.StatusText);
            e.Cancel = true;
        }

        private void ZENTEFENShowWeb_Shown(object sender, EventArgs e)
        {
            this.webBrowser1.Navigate(this.url);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.btnOk = new Button();
            this.webBrowser1 = new WebBrowser();
            this.btnBack = new Button();
            this.btnHome = new Button();
            this.SuspendLayout();
            // 
            // btnOk
            // 
            this.btnOk.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.btnOk.DialogResult = DialogResult.Cancel;
            this.btnOk.Font = new Font("Arial", 14.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.btnOk.Location = new Point(463, 496);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new Size(166, 64);
            this.btnOk.TabIndex = 19;
            this.btnOk.Text = "&Esci";
            this.btnOk.TextImageRelation = TextImageRelation.ImageBeforeText;
            this.btnOk.UseVisualStyleBackColor = true;
            // 
            // webBrowser1
            // 
            this.webBrowser1.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
                        | AnchorStyles.Left)
                        | AnchorStyles.Right)));
            this.webBrowser1.Location = new Point(0, -1);
            this.webBrowser1.MinimumSize = new Size(20, 20);
            this.webBrowser1.Name = "webBrowser1";
            this.webBrowser1.ScriptErrorsSuppressed = true;
            this.webBrowser1.Size = new Size(642, 491);
            this.webBrowser1.TabIndex = 26;
            this.webBrowser1.NewWindow += new System.ComponentModel.CancelEventHandler(this.webBrowser1_NewWindow);
            this.webBrowser1.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(this.webBrowser1_DocumentCompleted);
            // 
            // btnBack
            // 
            this.btnBack.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.btnBack.Enabled = false;
            this.btnBack.Font = new Font("Arial", 14.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.btnBack.Location = new Point(12, 496);
            this.btnBack.Name = "btnBack";
            this.btnBack.Size = new Size(166, 64);
            this.btnBack.TabIndex = 21;
            this.btnBack.Text = "Indietro";
            this.btnBack.TextImageRelation = TextImageRelation.ImageBeforeText;
            this.btnBack.UseVisualStyleBackColor = true;
            this.btnBack.Click += new EventHandler(this.btnBack_Click);
            // 
            // btnHome
            // 
            this.btnHome.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.btnHome.Enabled = false;
            this.btnHome.Font = new Font("Arial", 14.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.btnHome.Location = new Point(244, 496);
            this.btnHome.Name = "btnHome";
            this.btnHome.Size = new Size(166, 64);
            this.btnHome.TabIndex = 27;
            this.btnHome.Text = "Inizio";
            this.btnHome.TextImageRelation = TextImageRelation.ImageBeforeText;
            this.btnHome.UseVisualStyleBackColor = true;
            this.btnHome.Click += new EventHandler(this.btnHome_Click);
            // 
            // ZENTEFENShowWeb
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btnOk;
            this.ClientSize = new Size(641, 572);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnHome);
            this.Controls.Add(this.btnBack);
            this.Controls.Add(this.webBrowser1);
            this.MinimizeBox = false;
            this.Name = "ZENTEFENShowWeb";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "ZENTEFENShowWeb";
            this.Shown += new EventHandler(this.ZENTEFENShowWeb_Shown);
            this.ResumeLayout(false);
        }
    }
}
