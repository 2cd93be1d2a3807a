/*
 * Shows a text read-only in a rich text box, coloured from the te passed in, with search, save,
 * local printing and zoom. Typing in the search box collects every match offset into pos_find, and
 * the search button or Enter steps through them with cur_pos, wrapping to the first. The Esci and
 * Stampa buttons pass " " or "S" to te.DispatchMessage. The options panel covers the main button
 * row while shown. Printing reads the text page by page from the shared myReader.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Collections.Generic;

namespace RenlaNo
{
	public class ZENTEFENShowFile : System.Windows.Forms.Form
	{
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.RichTextBox textBox;
    private System.Windows.Forms.Button btnStampa;
    private System.Windows.Forms.Button btnOk;
    protected System.Windows.Forms.Panel pnlCerca;
    protected System.Windows.Forms.TextBox txtCerca;
    protected System.Windows.Forms.Button btnCerca;
    protected System.Windows.Forms.Label lblCerca;
    private System.Windows.Forms.Button btnCopia;
    private System.Windows.Forms.Button btnPrintWin;
    private System.Windows.Forms.Button btnOpt;
    private Panel pnlMain;
    private Panel pnlOpt;
    /// <summary>
    /// Start offsets of the matches for the current search text, in text order;
    /// txtCerca_TextChanged rebuilds it and btnCerca_Click walks it by index cur_pos.
    /// </summary>
    private List<int> pos_find = new List<int>();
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
    #region Windows Form Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ZENTEFENShowFile));
      this.textBox = new System.Windows.Forms.RichTextBox();
      this.btnStampa = new System.Windows.Forms.Button();
      this.btnOk = new System.Windows.Forms.Button();
      this.pnlCerca = new System.Windows.Forms.Panel();
      this.txtCerca = new System.Windows.Forms.TextBox();
      this.btnCerca = new System.Windows.Forms.Button();
      this.lblCerca = new System.Windows.Forms.Label();
      this.lblAlert = new System.Windows.Forms.Label();
      this.btnCopia = new System.Windows.Forms.Button();
      this.btnPrintWin = new System.Windows.Forms.Button();
      this.btnOpt = new System.Windows.Forms.Button();
      this.pnlMain = new System.Windows.Forms.Panel();
      this.pnlOpt = new System.Windows.Forms.Panel();
      this.btnRet = new System.Windows.Forms.Button();
      this.btnZoomI = new System.Windows.Forms.Button();
      this.btnZoomA = new System.Windows.Forms.Button();
      this.pnlCerca.SuspendLayout();
      this.pnlMain.SuspendLayout();
      this.pnlOpt.SuspendLayout();
      this.SuspendLayout();
      // 
      // textBox
      // 
      this.textBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.textBox.BackColor = System.Drawing.Color.White;
      this.textBox.HideSelection = false;
      this.textBox.Location = new System.Drawing.Point(0, 0);
      this.textBox.Name = "textBox";
      this.textBox.ReadOnly = true;
      this.textBox.Size = new System.Drawing.Size(782, 474);
      this.textBox.TabIndex = 21;
      this.textBox.Text = "";
      // 
      // btnStampa
      // 
      this.btnStampa.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.btnStampa.Font = new System.Drawing.Font("Arial", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.btnStampa.Location = new System.Drawing.Point(441, 4);
      this.btnStampa.Name = "btnStampa";
      this.btnStampa.Size = new System.Drawing.Size(166, 64);
      this.btnStampa.TabIndex = 17;
      this.btnStampa.Text = "Stam&pa";
      this.btnStampa.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
      this.btnStampa.UseVisualStyleBackColor = true;
      this.btnStampa.Click += new System.EventHandler(this.btnStampa_Click);
      // 
      // btnOk
      // 
      this.btnOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.btnOk.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.btnOk.Font = new System.Drawing.Font("Arial", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.btnOk.Location = new System.Drawing.Point(613, 4);
      this.btnOk.Name = "btnOk";
      this.btnOk.Size = new System.Drawing.Size(166, 64);
      this.btnOk.TabIndex = 19;
      this.btnOk.Text = "&Esci";
      this.btnOk.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
      this.btnOk.UseVisualStyleBackColor = true;
      this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
      // 
      // pnlCerca
      // 
      this.pnlCerca.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.pnlCerca.Controls.Add(this.txtCerca);
      this.pnlCerca.Controls.Add(this.btnCerca);
      this.pnlCerca.Controls.Add(this.lblCerca);
      this.pnlCerca.Controls.Add(this.lblAlert);
      this.pnlCerca.Location = new System.Drawing.Point(3, 0);
      this.pnlCerca.Name = "pnlCerca";
      this.pnlCerca.Size = new System.Drawing.Size(249, 71);
      this.pnlCerca.TabIndex = 34;
      this.pnlCerca.Tag = "1";
      // 
      // txtCerca
      // 
      this.txtCerca.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.txtCerca.Location = new System.Drawing.Point(7, 17);
      this.txtCerca.Name = "txtCerca";
      this.txtCerca.Size = new System.Drawing.Size(212, 20);
      this.txtCerca.TabIndex = 0;
      this.txtCerca.TextChanged += new System.EventHandler(this.txtCerca_TextChanged);
      this.txtCerca.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtCerca_KeyDown);
      // 
      // btnCerca
      // 
      this.btnCerca.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.btnCerca.FlatAppearance.BorderColor = System.Drawing.Color.White;
      this.btnCerca.FlatAppearance.BorderSize = 0;
      this.btnCerca.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
      this.btnCerca.Image = ((System.Drawing.Image)(resources.GetObject("btnCerca.Image")));
      this.btnCerca.ImageAlign = System.Drawing.ContentAlignment.BottomLeft;
      this.btnCerca.Location = new System.Drawing.Point(222, 18);
      this.btnCerca.Margin = new System.Windows.Forms.Padding(0);
      this.btnCerca.Name = "btnCerca";
      this.btnCerca.Size = new System.Drawing.Size(27, 20);
      this.btnCerca.TabIndex = 23;
      this.btnCerca.Tag = "1";
      this.btnCerca.UseVisualStyleBackColor = true;
      this.btnCerca.Click += new System.EventHandler(this.btnCerca_Click);
      // 
      // lblCerca
      // 
      this.lblCerca.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.lblCerca.AutoSize = true;
      this.lblCerca.BackColor = System.Drawing.Color.Transparent;
      this.lblCerca.Location = new System.Drawing.Point(4, 3);
      this.lblCerca.Name = "lblCerca";
      this.lblCerca.Size = new System.Drawing.Size(35, 13);
      this.lblCerca.TabIndex = 22;
      this.lblCerca.Text = "Cerca";
      // 
      // lblAlert
      // 
      this.lblAlert.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.lblAlert.AutoSize = true;
      this.lblAlert.BackColor = System.Drawing.Color.Transparent;
      this.lblAlert.ForeColor = System.Drawing.Color.Red;
      this.lblAlert.Location = new System.Drawing.Point(36, 3);
      this.lblAlert.Name = "lblAlert";
      this.lblAlert.Size = new System.Drawing.Size(245, 13);
      this.lblAlert.TabIndex = 24;
      this.lblAlert.Text = "(raggiunta la fine della pagina, ricomincio da sopra)";
      this.lblAlert.Visible = false;
      // 
      // btnCopia
      // 
      this.btnCopia.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.btnCopia.Font = new System.Drawing.Font("Arial", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.btnCopia.Location = new System.Drawing.Point(269, 4);
      this.btnCopia.Name = "btnCopia";
      this.btnCopia.Size = new System.Drawing.Size(166, 64);
      this.btnCopia.TabIndex = 35;
      this.btnCopia.Text = "&Salva";
      this.btnCopia.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
      this.btnCopia.UseVisualStyleBackColor = true;
      this.btnCopia.Click += new System.EventHandler(this.btnCopia_Click);
      // 
      // btnPrintWin
      // 
      this.btnPrintWin.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.btnPrintWin.Font = new System.Drawing.Font("Arial", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.btnPrintWin.Location = new System.Drawing.Point(441, 4);
      this.btnPrintWin.Name = "btnPrintWin";
      this.btnPrintWin.Size = new System.Drawing.Size(166, 64);
      this.btnPrintWin.TabIndex = 36;
      this.btnPrintWin.Text = "Stampa &Locale";
      this.btnPrintWin.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
      this.btnPrintWin.UseVisualStyleBackColor = true;
      this.btnPrintWin.Click += new System.EventHandler(this.btnPrintWin_Click);
      // 
      // btnOpt
      // 
      this.btnOpt.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.btnOpt.Font = new System.Drawing.Font("Arial", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.btnOpt.Location = new System.Drawing.Point(269, 4);
      this.btnOpt.Name = "btnOpt";
      this.btnOpt.Size = new System.Drawing.Size(166, 64);
      this.btnOpt.TabIndex = 37;
      this.btnOpt.Text = "&Opzioni";
      this.btnOpt.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
      this.btnOpt.UseVisualStyleBackColor = true;
      this.btnOpt.Click += new System.EventHandler(this.btnOpt_Click);
      // 
      // pnlMain
      // 
      this.pnlMain.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.pnlMain.Controls.Add(this.btnStampa);
      this.pnlMain.Controls.Add(this.btnOk);
      this.pnlMain.Controls.Add(this.pnlCerca);
      this.pnlMain.Controls.Add(this.btnOpt);
      this.pnlMain.Location = new System.Drawing.Point(0, 481);
      this.pnlMain.Name = "pnlMain";
      this.pnlMain.Size = new System.Drawing.Size(782, 71);
      this.pnlMain.TabIndex = 24;
      // 
      // pnlOpt
      // 
      this.pnlOpt.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.pnlOpt.Controls.Add(this.btnRet);
      this.pnlOpt.Controls.Add(this.btnZoomI);
      this.pnlOpt.Controls.Add(this.btnZoomA);
      this.pnlOpt.Controls.Add(this.btnCopia);
      this.pnlOpt.Controls.Add(this.btnPrintWin);
      this.pnlOpt.Location = new System.Drawing.Point(0, 387);
      this.pnlOpt.Name = "pnlOpt";
      this.pnlOpt.Size = new System.Drawing.Size(782, 71);
      this.pnlOpt.TabIndex = 25;
      this.pnlOpt.Visible = false;
      // 
      // btnRet
      // 
      this.btnRet.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.btnRet.Font = new System.Drawing.Font("Arial", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.btnRet.Location = new System.Drawing.Point(613, 4);
      this.btnRet.Name = "btnRet";
      this.btnRet.Size = new System.Drawing.Size(166, 64);
      this.btnRet.TabIndex = 39;
      this.btnRet.Text = "&Ritorna";
      this.btnRet.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
      this.btnRet.UseVisualStyleBackColor = true;
      this.btnRet.Click += new System.EventHandler(this.btnRet_Click);
      // 
      // btnZoomI
      // 
      this.btnZoomI.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.btnZoomI.Font = new System.Drawing.Font("Arial", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.btnZoomI.Location = new System.Drawing.Point(3, 5);
      this.btnZoomI.Name = "btnZoomI";
      this.btnZoomI.Size = new System.Drawing.Size(88, 63);
      this.btnZoomI.TabIndex = 38;
      this.btnZoomI.Text = "Zoom &Indietro";
      this.btnZoomI.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
      this.btnZoomI.UseVisualStyleBackColor = true;
      this.btnZoomI.Click += new System.EventHandler(this.btnZoomI_Click);
      // 
      // btnZoomA
      // 
      this.btnZoomA.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.btnZoomA.Enabled = false;
      this.btnZoomA.Font = new System.Drawing.Font("Arial", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.btnZoomA.Location = new System.Drawing.Point(97, 5);
      this.btnZoomA.Name = "btnZoomA";
      this.btnZoomA.Size = new System.Drawing.Size(88, 63);
      this.btnZoomA.TabIndex = 37;
      this.btnZoomA.Text = "Zoom &Avanti";
      this.btnZoomA.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
      this.btnZoomA.UseVisualStyleBackColor = true;
      this.btnZoomA.Click += new System.EventHandler(this.btnZoomA_Click);
      // 
      // ZENTEFENShowFile
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.CancelButton = this.btnOk;
      this.ClientSize = new System.Drawing.Size(782, 556);
      this.Controls.Add(this.pnlOpt);
      this.Controls.Add(this.pnlMain);
      this.Controls.Add(this.textBox);
      this.KeyPreview = true;
      this.MinimizeBox = false;
      this.Name = "ZENTEFENShowFile";
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "ZENTEFENShowFile";
      this.Load += new System.EventHandler(this.ZENTEFENShowFile_Load);
      this.Shown += new System.EventHandler(this.ZENTEFENShowFile_Shown);
      this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.ZENTEFENShowFile_KeyPress);
      this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ZENTEFENShowFile_FormClosing);
      this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ZENTEFENShowFile_KeyDown);
      this.pnlCerca.ResumeLayout(false);
      this.pnlCerca.PerformLayout();
      this.pnlMain.ResumeLayout(false);
      this.pnlOpt.ResumeLayout(false);
      this.ResumeLayout(false);

    }
    #endregion
		PrintDialog printDialog1 = new PrintDialog();
		// Use this PrintDocument to print the file.
		PrintDocument ThePrintDocument = new PrintDocument();
		/// <summary>
		/// Text and font are set before measuring, because the height fit below depends on both.
		/// </summary>
		public ZENTEFENShowFile(string testo, Font font, Size window_size, Point window_location, TerminalEmulator te)
		{
      //
			// Required for Windows Form Designer support
      //
      InitializeComponent();
      this.te = te;
      
      textBox.Text = testo;
      textBox.Font = font;
      this.Text = "Show file";
      this.Size = window_size;
      // Manual start position is needed so the given Location replaces the designer's
      // CenterParent.
      this.StartPosition = FormStartPosition.Manual;
      this.Location = window_location;
      txtCerca.Font = font;

      ThePrintDocument.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(ThePrintDocument_PrintPage);
      textBox.BackColor = te.BackColor;
      textBox.ForeColor = te.FGColor;

      System.Drawing.Graphics graphics = textBox.CreateGraphics();
      graphics.PageUnit = GraphicsUnit.Pixel;
      SizeF sizefTxt = graphics.MeasureString(testo,textBox.Font,textBox.Width);
      SizeF sizefChr = graphics.MeasureString("A",textBox.Font, textBox.Width);
      graphics.Dispose();

      Console.WriteLine("szTxt: " + sizefTxt.Width.ToString() + "," + sizefTxt.Height.ToString());
      // Spare height beyond the text plus two character rows and one pixel. Example: box 474 px,
      // text 200 px, character 15 px gives 474 - 231 = 243, so the form shrinks by 243 px; a
      // negative diff leaves it unchanged.
      int diff = textBox.Height - ((int)sizefTxt.Height + ((int)sizefChr.Height*2)+1);
      if (diff > 0)
      {
        this.Height -= diff;
      }
		}
    /// <summary>
    /// Setting forza_uscita first stops a search loop still pumping messages in
    /// txtCerca_TextChanged. btnOk is the CancelButton, so Escape comes here too.
    /// </summary>
    private void btnOk_Click(object sender, System.EventArgs e)
    {
      forza_uscita = true;
      te.DispatchMessage(te, " ");
    }

    private void btnStampa_Click(object sender, System.EventArgs e)
    {
      te.DispatchMessage(te, "S");
      Close();
    }

    /// <summary>
    /// Matches are found case-insensitively and without overlap, since the scan resumes after each
    /// hit: "aa" in "aaaa" gives offsets 0 and 2. cur_pos returns to 0 with the first match
    /// selected, so the next step goes to the second. No match turns the box red; an empty box
    /// clears the list.
    /// </summary>
    private void txtCerca_TextChanged(object sender, System.EventArgs e)
    {
      int cin = 0;
      string cerca = txtCerca.Text;
      pos_find.Clear();
      cur_pos = 0;
      if (txtCerca.Text != "")
      {
        while (cin != -1 && !forza_uscita)
        {
          cin = textBox.Text.IndexOf(this.txtCerca.Text,cin,StringComparison.CurrentCultureIgnoreCase);
          if (cin != -1)
          {
            pos_find.Add(cin);
            cin += txtCerca.Text.Length;
            txtCerca.BackColor = Color.White;
            // Pumps messages so the window stays responsive while a long report is scanned. A text
            // typed meanwhile has run its own search, which this one leaves in place.
            Application.DoEvents();
            if (txtCerca.Text != cerca)
            {
              return;
            }
          }
        }
        if (pos_find.Count > 0)
        {
          txtCerca.BackColor = Color.White;
          textBox.Select(pos_find[0], txtCerca.Text.Length);
        }
        else
        {
          txtCerca.BackColor = Color.Red;
        }
      }
      else
      {
        this.txtCerca.BackColor = Color.White;
      }
      lblAlert.Visible = false;
    }

    /// <summary>
    /// Advances to the next match; from the last one it wraps to index 0 and shows lblAlert.
    /// Example: with 3 matches and cur_pos 2, cur_pos becomes 0 and the alert appears.
    /// </summary>
    private void btnCerca_Click(object sender, System.EventArgs e)
    {
      if (pos_find.Count > 0)
      {
        if (cur_pos < pos_find.Count - 1)
        {
          lblAlert.Visible = false;
          cur_pos++;
        }
        else
        {
          lblAlert.Visible = true;
          cur_pos = 0;
        }
        textBox.Select(pos_find[cur_pos], txtCerca.Text.Length);
      }
      else
      {
        txtCerca.BackColor = Color.Red;
      }
    }

    private void txtCerca_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
    {
      if (e.KeyCode == Keys.Return)
      {
        // Null arguments are enough because btnCerca_Click never reads them.
        btnCerca_Click(null, null);
      }
    }

    private void ZENTEFENShowFile_Load(object sender, EventArgs e)
    {
    }

    private void ZENTEFENShowFile_Shown(object sender, EventArgs e)
    {
      textBox.Focus();
    }

    private void btnCopia_Click(object sender, EventArgs e)
    {
      Stream myStream;
      SaveFileDialog saveFileDialog1 = new SaveFileDialog();

      saveFileDialog1.Filter = "txt files (*.txt)|*.txt|All files (*.*)|*.*";
      saveFileDialog1.FilterIndex = 1;
      saveFileDialog1.RestoreDirectory = true;

      if (saveFileDialog1.ShowDialog() == DialogResult.OK)
      {
        if ((myStream = saveFileDialog1.OpenFile()) != null)
        {
          StreamWriter writer = new StreamWriter(myStream);
          // Line breaks in the text are written as CR LF pairs.
          writer.Write(textBox.Text.Replace("\n","\r\n"));
          writer.Close();
          myStream.Close();
        }
      }
    }

    private void btnPrintWin_Click(object sender, EventArgs e)
    {
      // PrintDocument margins are in hundredths of an inch.
      this.ThePrintDocument.DefaultPageSettings.Margins.Bottom = 50;
      this.ThePrintDocument.DefaultPageSettings.Margins.Left = 33;
      this.ThePrintDocument.DefaultPageSettings.Margins.Right = 33;
      this.ThePrintDocument.DefaultPageSettings.Margins.Top = 40;

      // Point the PrintDialog at the PrintDocument object.
      printDialog1.Document = ThePrintDocument;
      // The reader is recreated before each print, because PrintPage consumes it across pages and
      // would otherwise start where the last print ended.
      myReader = new StringReader(textBox.Text);
      // Get confirmation from a user and print.
      if(printDialog1.ShowDialog()==DialogResult.OK) 
      {
        ThePrintDocument.Print();
      }
    }

		/// <summary>
		/// Called once per page. The font starts at 16 pt Courier New and shrinks in 0.1 steps
		/// until 80 characters fit the margin width. Example: if 80 characters measure 1000 units
		/// against a width of 750, scaling tries 0.9 and 0.8, then stops at 0.7.
		/// </summary>
		void ThePrintDocument_PrintPage(object sender, System.Drawing.Printing.PrintPageEventArgs e)
		{
      float linesPerPage = 0;
			float yPos = 0;
			

			int count = 0;

      float leftMargin = e.MarginBounds.Left;
      float topMargin = e.MarginBounds.Top;

      string line=null;
      bool trovato = false;
      float font_scaling=1;
      while (!trovato)
      {
        Font font1 = new Font("Courier New", 16 * font_scaling, FontStyle.Regular);
        SizeF size1 = e.Graphics.MeasureString("AAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAA", font1);
        font1.Dispose();
        if (size1.Width > e.MarginBounds.Width)
        {
          font_scaling -= 0.1f;
        }
        else
        {
          trovato = true;
        }
      }
      Font printFont = new Font("Courier New", 16 * font_scaling, FontStyle.Regular);

      SolidBrush myBrush = new SolidBrush(Color.Black);
			// Calculate the number of lines per page.
      linesPerPage = e.MarginBounds.Height /  printFont.GetHeight(e.Graphics); 

			// Print each line of the file.
      while((count < linesPerPage) &&	((line=myReader.ReadLine()) != null)) 
			{ 
				yPos = topMargin + (count * printFont.GetHeight(e.Graphics)); 
        e.Graphics.DrawString(line,printFont , myBrush , leftMargin, 
          yPos, StringFormat.GenericDefault);
				count++;
			}


      // If more lines exist, print another page.
      if (myReader.Peek() != -1)
      {
        e.HasMorePages = true;
      }
      else
      {
        e.HasMorePages = false;
      }
      myBrush.Dispose();
      printFont.Dispose();
    }

    private void btnOpt_Click(object sender, EventArgs e)
    {
      // The options panel is laid exactly over the main button row; btnRet_Click hides it to
      // reveal the row again.
      pnlOpt.Location = pnlMain.Location;
      pnlOpt.Show();
    }

    private void btnRet_Click(object sender, EventArgs e)
    {
      pnlOpt.Hide();
    }

    private void btnZoomA_Click(object sender, EventArgs e)
    {
      textBox.Font = new System.Drawing.Font(textBox.Font.FontFamily, textBox.Font.Size * 1.1f);
      // passi_zoom is the number of zoom-out steps taken. Zoom in is allowed only while it is above
      // zero. A 0.9 step followed by a 1.1 step gives 0.99 of the original size.
      passi_zoom--;
      if (passi_zoom == 0)
      {
        btnZoomA.Enabled = false;
      }
      else
      {
        btnZoomI.Enabled = true;
      }
    }

    private void btnZoomI_Click(object sender, EventArgs e)
    {
      this.textBox.Font = new System.Drawing.Font(this.textBox.Font.FontFamily, this.textBox.Font.Size * 0.9f);
      passi_zoom++;
      // After eight zoom-out steps the font is about 0.9^8 ≈ 0.43 of its starting size, and
      // further zoom out is disabled.
      if (passi_zoom > 7)
      {
        btnZoomI.Enabled = false;
      }
      else
      {
        btnZoomA.Enabled = true;
      }
    }
    private void ZENTEFENShowFile_KeyPress(object sender, KeyPressEventArgs e)
    {
    }
    /// <summary>
    /// KeyPreview lets the form see these keys before the focused control. Enter in the text pages
    /// down, or jumps back to the start once the caret is at the end. A slash focuses the search
    /// box and marks it green. Page keys pressed elsewhere move focus to the text first. Home and
    /// End are left to the search box while it has focus.
    /// </summary>
    private void ZENTEFENShowFile_KeyDown(object sender, KeyEventArgs e)
    {
      if (e.KeyCode == Keys.Return && textBox.Focused)
      {
        if (textBox.SelectionStart == textBox.Text.Length)
        {
          textBox.SelectionStart = 0;
          textBox.ScrollToCaret();
        }
        else
        {
          SendKeys.Send("{PGDN}");
        }
      }
      else if (e.KeyCode == Keys.OemQuestion || e.KeyCode == Keys.Divide)
      {
        this.txtCerca.Focus();
        this.txtCerca.BackColor = Color.Green;
      }
      else if (e.KeyCode == Keys.Next && !textBox.Focused)
      {
        textBox.Focus();
        SendKeys.Send("{PGDN}");
      }
      else if (e.KeyCode == Keys.Prior && !textBox.Focused)
      {
        textBox.Focus();
        SendKeys.Send("{PGUP}");
      }
      else if (e.KeyCode == Keys.End && !txtCerca.Focused)
      {
        textBox.SelectionStart = textBox.Text.Length;
        textBox.ScrollToCaret();
      }
      else if (e.KeyCode == Keys.Home && !txtCerca.Focused)
      {
        textBox.SelectionStart = 0;
        textBox.ScrollToCaret();
      }
    }
    /// <summary>
    /// The wheel only reaches base handling when the text box lacks focus; it gains focus first,
    /// and later wheel turns go to it directly.
    /// </summary>
    protected override void OnMouseWheel(MouseEventArgs CurArgs)
    {
      if (!textBox.Focused)
      {
        if (CurArgs.Delta != 0)
        {
          textBox.Focus();
          base.OnMouseWheel(CurArgs);
        }
      }
    }
    private void ZENTEFENShowFile_FormClosing(object sender, FormClosingEventArgs e)
    {
      // Ends a search loop that may still be running inside Application.DoEvents.
      forza_uscita = true;
    }

    /// <summary>
    /// Index into pos_find of the selected match.
    /// </summary>
    private int cur_pos=0;
    private bool forza_uscita = false;
    private StringReader myReader;
    /// <summary>
    /// Zoom-out steps taken; it starts at 0, which matches btnZoomA starting disabled.
    /// </summary>
    private int passi_zoom;
    private TerminalEmulator te;
    protected Label lblAlert;
    private Button btnZoomI;
    private Button btnZoomA;
    private Button btnRet;
  }
}
