/*
 * A modal options menu for one product, where each button stores a one- or two-character code in
 * Exit_value and closes the form, leaving that code for the caller to read. Descr and Farmaco are
 * read only in the Load handler, so they must be set before the form is shown. Descr becomes the
 * caption, and a false Farmaco disables most of the similar-product buttons. Any close that no
 * button has coded gets the Escape character (27), the same code Annulla sets.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
namespace RenlaNo {
public class VBQuanForm : System.Windows.Forms.Form {
	private System.ComponentModel.IContainer components;
	private System.Windows.Forms.Button buttonAnnulla;
	// Inserire qui il codice dichiarativo
	public String Exit_value="";	
	/// <summary>
	/// Read once at load. When false, four of the five buttons in the "Ricerca similari" group are
	/// disabled.
	/// </summary>
	public bool Farmaco;
	public string Descr;
	private System.Windows.Forms.GroupBox groupBox1;
	private System.Windows.Forms.Button buttonH;
	private System.Windows.Forms.Button buttonG;
	private System.Windows.Forms.Button buttonCTRL_H;
	private System.Windows.Forms.Button buttonJ;
	private System.Windows.Forms.GroupBox groupBox2;
	private System.Windows.Forms.Button buttonV;
	private System.Windows.Forms.Button buttonCTRL_C;
	private System.Windows.Forms.Button buttonCTRL_U;
	private System.Windows.Forms.Button buttonFind;
	private System.Windows.Forms.GroupBox groupBox3;
	private System.Windows.Forms.Button buttonU;
	private System.Windows.Forms.Button buttonZ;
	private System.Windows.Forms.Button buttonY;
	private System.Windows.Forms.GroupBox groupBox4;
	private System.Windows.Forms.Button buttonI;
	private System.Windows.Forms.Button buttonQ;
	private System.Windows.Forms.Button buttonN;
	private System.Windows.Forms.Button buttonF;
	private System.Windows.Forms.Button buttonCTRL_K;
	private System.Windows.Forms.Button buttonK;
	private System.Windows.Forms.Button buttonS;
	private System.Windows.Forms.Button buttonX;
		
	public VBQuanForm() {
		// Richiesta obbligatoria per la finestra di progettazione Windows Form
		InitializeComponent();
	}
    protected override void Dispose(bool disposing){
		if (disposing && components != null) {
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	private void InitializeComponent() {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VBQuanForm));
			this.buttonAnnulla = new System.Windows.Forms.Button();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.buttonS = new System.Windows.Forms.Button();
			this.buttonJ = new System.Windows.Forms.Button();
			this.buttonCTRL_H = new System.Windows.Forms.Button();
			this.buttonG = new System.Windows.Forms.Button();
			this.buttonH = new System.Windows.Forms.Button();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.buttonFind = new System.Windows.Forms.Button();
			this.buttonQ = new System.Windows.Forms.Button();
			this.buttonCTRL_U = new System.Windows.Forms.Button();
			this.buttonV = new System.Windows.Forms.Button();
			this.buttonCTRL_C = new System.Windows.Forms.Button();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.buttonX = new System.Windows.Forms.Button();
			this.buttonU = new System.Windows.Forms.Button();
			this.buttonZ = new System.Windows.Forms.Button();
			this.buttonY = new System.Windows.Forms.Button();
			this.groupBox4 = new System.Windows.Forms.GroupBox();
			this.buttonCTRL_K = new System.Windows.Forms.Button();
			this.buttonK = new System.Windows.Forms.Button();
			this.buttonI = new System.Windows.Forms.Button();
			this.buttonN = new System.Windows.Forms.Button();
			this.buttonF = new System.Windows.Forms.Button();
			this.groupBox1.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.groupBox3.SuspendLayout();
			this.groupBox4.SuspendLayout();
			this.SuspendLayout();
			// 
			// buttonAnnulla
			// 
			this.buttonAnnulla.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonAnnulla.Font = new System.Drawing.Font("Arial", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.buttonAnnulla.Location = new System.Drawing.Point(560, 480);
			this.buttonAnnulla.Name = "buttonAnnulla";
			this.buttonAnnulla.Size = new System.Drawing.Size(176, 72);
			this.buttonAnnulla.TabIndex = 15;
			this.buttonAnnulla.Text = "Annulla";
			this.buttonAnnulla.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.buttonAnnulla.UseVisualStyleBackColor = true;
			this.buttonAnnulla.Click += new System.EventHandler(this.buttonAnnulla_Click);
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.buttonS);
			this.groupBox1.Controls.Add(this.buttonJ);
			this.groupBox1.Controls.Add(this.buttonCTRL_H);
			this.groupBox1.Controls.Add(this.buttonG);
			this.groupBox1.Controls.Add(this.buttonH);
			this.groupBox1.Location = new System.Drawing.Point(8, 8);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(177, 550);
			this.groupBox1.TabIndex = 16;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Ricerca similari";
			// 
			// buttonS
			// 
			this.buttonS.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.None));
			this.buttonS.Font = new System.Drawing.Font("Arial", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.buttonS.Location = new System.Drawing.Point(8, 360);
			this.buttonS.Name = "buttonS";
			this.buttonS.Size = new System.Drawing.Size(160, 75);
			this.buttonS.TabIndex = 20;
			this.buttonS.Text = "Ricerca similari";
			this.buttonS.UseVisualStyleBackColor = true;
			this.buttonS.Click += new System.EventHandler(this.buttonS_Click);
			// 
			// buttonJ
			// 
			this.buttonJ.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.None));
			this.buttonJ.Font = new System.Drawing.Font("Arial", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.buttonJ.Location = new System.Drawing.Point(8, 280);
			this.buttonJ.Name = "buttonJ";
			this.buttonJ.Size = new System.Drawing.Size(160, 75);
			this.buttonJ.TabIndex = 19;
			this.buttonJ.Text = "Stessa sostanza e ff.";
			this.buttonJ.UseVisualStyleBackColor = true;
			this.buttonJ.Click += new System.EventHandler(this.buttonJ_Click);
			// 
			// buttonCTRL_H
			// 
			this.buttonCTRL_H.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.None));
			this.buttonCTRL_H.Font = new System.Drawing.Font("Arial", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.buttonCTRL_H.Location = new System.Drawing.Point(8, 200);
			this.buttonCTRL_H.Name = "buttonCTRL_H";
			this.buttonCTRL_H.Size = new System.Drawing.Size(160, 75);
			this.buttonCTRL_H.TabIndex = 18;
			this.buttonCTRL_H.Text = "Lista di trasparenza";
			this.buttonCTRL_H.UseVisualStyleBackColor = true;
			this.buttonCTRL_H.Click += new System.EventHandler(this.buttonCTRL_H_Click);
			// 
			// buttonG
			// 
			this.buttonG.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.None));
			this.buttonG.Font = new System.Drawing.Font("Arial", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.buttonG.Location = new System.Drawing.Point(8, 120);
			this.buttonG.Name = "buttonG";
			this.buttonG.Size = new System.Drawing.Size(160, 75);
			this.buttonG.TabIndex = 17;
			this.buttonG.Text = "Cerca sosituibili";
			this.buttonG.UseVisualStyleBackColor = true;
			this.buttonG.Click += new System.EventHandler(this.buttonG_Click);
			// 
			// buttonH
			// 
			this.buttonH.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.None));
			this.buttonH.Font = new System.Drawing.Font("Arial", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.buttonH.Location = new System.Drawing.Point(8, 40);
			this.buttonH.Name = "buttonH";
			this.buttonH.Size = new System.Drawing.Size(160, 75);
			this.buttonH.TabIndex = 16;
			this.buttonH.Text = "Cerca più  convienienti";
			this.buttonH.UseVisualStyleBackColor = true;
			this.buttonH.Click += new System.EventHandler(this.buttonH_Click);
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this.buttonFind);
			this.groupBox2.Controls.Add(this.buttonQ);
			this.groupBox2.Controls.Add(this.buttonCTRL_U);
			this.groupBox2.Controls.Add(this.buttonV);
			this.groupBox2.Controls.Add(this.buttonCTRL_C);
			this.groupBox2.Location = new System.Drawing.Point(192, 8);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(177, 550);
			this.groupBox2.TabIndex = 20;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "Informazioni";
			// 
			// buttonFind
			// 
			this.buttonFind.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.None));
			this.buttonFind.Font = new System.Drawing.Font("Arial", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.buttonFind.Location = new System.Drawing.Point(8, 280);
			this.buttonFind.Name = "buttonFind";
			this.buttonFind.Size = new System.Drawing.Size(160, 75);
			this.buttonFind.TabIndex = 19;
			this.buttonFind.Text = "Disponibilità altre farmacie";
			this.buttonFind.UseVisualStyleBackColor = true;
			this.buttonFind.Click += new System.EventHandler(this.buttonFind_Click);
			// 
			// buttonQ
			// 
			this.buttonQ.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.None));
			this.buttonQ.Font = new System.Drawing.Font("Arial", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.buttonQ.Location = new System.Drawing.Point(8, 360);
			this.buttonQ.Name = "buttonQ";
			this.buttonQ.Size = new System.Drawing.Size(160, 75);
			this.buttonQ.TabIndex = 18;
			this.buttonQ.Text = "Giacenze sospese";
			this.buttonQ.UseVisualStyleBackColor = true;
			this.buttonQ.Click += new System.EventHandler(this.buttonQ_Click);
			// 
			// buttonCTRL_U
			// 
			this.buttonCTRL_U.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.None));
			this.buttonCTRL_U.Font = new System.Drawing.Font("Arial", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.buttonCTRL_U.Location = new System.Drawing.Point(8, 200);
			this.buttonCTRL_U.Name = "buttonCTRL_U";
			this.buttonCTRL_U.Size = new System.Drawing.Size(160, 75);
			this.buttonCTRL_U.TabIndex = 18;
			this.buttonCTRL_U.Text = "Prezzi altre farmacie";
			this.buttonCTRL_U.UseVisualStyleBackColor = true;
			this.buttonCTRL_U.Click += new System.EventHandler(this.buttonCTRL_U_Click);
			// 
			// buttonV
			// 
			this.buttonV.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.None));
			this.buttonV.Font = new System.Drawing.Font("Arial", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.buttonV.Location = new System.Drawing.Point(8, 40);
			this.buttonV.Name = "buttonV";
			this.buttonV.Size = new System.Drawing.Size(160, 75);
			this.buttonV.TabIndex = 17;
			this.buttonV.Text = "Disponibilità magazzini";
			this.buttonV.UseVisualStyleBackColor = true;
			this.buttonV.Click += new System.EventHandler(this.buttonV_Click);
			// 
			// buttonCTRL_C
			// 
			this.buttonCTRL_C.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.None));
			this.buttonCTRL_C.Font = new System.Drawing.Font("Arial", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.buttonCTRL_C.Location = new System.Drawing.Point(8, 120);
			this.buttonCTRL_C.Name = "buttonCTRL_C";
			this.buttonCTRL_C.Size = new System.Drawing.Size(160, 75);
			this.buttonCTRL_C.TabIndex = 16;
			this.buttonCTRL_C.Text = "Prezzi grande distribuzione";
			this.buttonCTRL_C.UseVisualStyleBackColor = true;
			this.buttonCTRL_C.Click += new System.EventHandler(this.buttonCTRL_C_Click);
			// 
			// groupBox3
			// 
			this.groupBox3.Controls.Add(this.buttonX);
			this.groupBox3.Controls.Add(this.buttonU);
			this.groupBox3.Controls.Add(this.buttonZ);
			this.groupBox3.Controls.Add(this.buttonY);
			this.groupBox3.Location = new System.Drawing.Point(376, 8);
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.Size = new System.Drawing.Size(177, 550);
			this.groupBox3.TabIndex = 21;
			this.groupBox3.TabStop = false;
			this.groupBox3.Text = "Statistiche";
			// 
			// buttonX
			// 
			this.buttonX.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.None));
			this.buttonX.Font = new System.Drawing.Font("Arial", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.buttonX.Location = new System.Drawing.Point(8, 280);
			this.buttonX.Name = "buttonX";
			this.buttonX.Size = new System.Drawing.Size(160, 75);
			this.buttonX.TabIndex = 20;
			this.buttonX.Text = "Statistiche mensili/annuali";
			this.buttonX.UseVisualStyleBackColor = true;
			this.buttonX.Click += new System.EventHandler(this.buttonX_Click);
			// 
			// buttonU
			// 
			this.buttonU.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.None));
			this.buttonU.Font = new System.Drawing.Font("Arial", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.buttonU.Location = new System.Drawing.Point(8, 200);
			this.buttonU.Name = "buttonU";
			this.buttonU.Size = new System.Drawing.Size(160, 75);
			this.buttonU.TabIndex = 18;
			this.buttonU.Text = "Storico prezzi personali";
			this.buttonU.UseVisualStyleBackColor = true;
			this.buttonU.Click += new System.EventHandler(this.buttonU_Click);
			// 
			// buttonZ
			// 
			this.buttonZ.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.None));
			this.buttonZ.Font = new System.Drawing.Font("Arial", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.buttonZ.Location = new System.Drawing.Point(8, 40);
			this.buttonZ.Name = "buttonZ";
			this.buttonZ.Size = new System.Drawing.Size(160, 75);
			this.buttonZ.TabIndex = 17;
			this.buttonZ.Text = "Movimentazione prodotto";
			this.buttonZ.UseVisualStyleBackColor = true;
			this.buttonZ.Click += new System.EventHandler(this.buttonZ_Click);
			// 
			// buttonY
			// 
			this.buttonY.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.None));
			this.buttonY.Font = new System.Drawing.Font("Arial", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.buttonY.Location = new System.Drawing.Point(8, 120);
			this.buttonY.Name = "buttonY";
			this.buttonY.Size = new System.Drawing.Size(160, 75);
			this.buttonY.TabIndex = 16;
			this.buttonY.Text = "Movimenti di acquisti ";
			this.buttonY.UseVisualStyleBackColor = true;
			this.buttonY.Click += new System.EventHandler(this.buttonY_Click);
			// 
			// groupBox4
			// 
			this.groupBox4.Controls.Add(this.buttonCTRL_K);
			this.groupBox4.Controls.Add(this.buttonK);
			this.groupBox4.Controls.Add(this.buttonI);
			this.groupBox4.Controls.Add(this.buttonN);
			this.groupBox4.Controls.Add(this.buttonF);
			this.groupBox4.Location = new System.Drawing.Point(560, 8);
			this.groupBox4.Name = "groupBox4";
			this.groupBox4.Size = new System.Drawing.Size(177, 456);
			this.groupBox4.TabIndex = 22;
			this.groupBox4.TabStop = false;
			this.groupBox4.Text = "Schede";
			// 
			// buttonCTRL_K
			// 
			this.buttonCTRL_K.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.None));
			this.buttonCTRL_K.Font = new System.Drawing.Font("Arial", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.buttonCTRL_K.Location = new System.Drawing.Point(8, 360);
			this.buttonCTRL_K.Name = "buttonCTRL_K";
			this.buttonCTRL_K.Size = new System.Drawing.Size(160, 75);
			this.buttonCTRL_K.TabIndex = 21;
			this.buttonCTRL_K.Text = "Elimina popup";
			this.buttonCTRL_K.UseVisualStyleBackColor = true;
			this.buttonCTRL_K.Click += new System.EventHandler(this.buttonCTRL_K_Click);
			// 
			// buttonK
			// 
			this.buttonK.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.None));
			this.buttonK.Font = new System.Drawing.Font("Arial", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.buttonK.Location = new System.Drawing.Point(8, 280);
			this.buttonK.Name = "buttonK";
			this.buttonK.Size = new System.Drawing.Size(160, 75);
			this.buttonK.TabIndex = 20;
			this.buttonK.Text = "Avviso popup";
			this.buttonK.UseVisualStyleBackColor = true;
			this.buttonK.Click += new System.EventHandler(this.buttonK_Click);
			// 
			// buttonI
			// 
			this.buttonI.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.None));
			this.buttonI.Font = new System.Drawing.Font("Arial", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.buttonI.Location = new System.Drawing.Point(8, 200);
			this.buttonI.Name = "buttonI";
			this.buttonI.Size = new System.Drawing.Size(160, 75);
			this.buttonI.TabIndex = 19;
			this.buttonI.Text = "Informativa personale";
			this.buttonI.UseVisualStyleBackColor = true;
			this.buttonI.Click += new System.EventHandler(this.buttonI_Click);
			// 
			// buttonN
			// 
			this.buttonN.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.None));
			this.buttonN.Font = new System.Drawing.Font("Arial", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.buttonN.Location = new System.Drawing.Point(8, 40);
			this.buttonN.Name = "buttonN";
			this.buttonN.Size = new System.Drawing.Size(160, 75);
			this.buttonN.TabIndex = 17;
			this.buttonN.Text = "Scheda Banca Dati";
			this.buttonN.UseVisualStyleBackColor = true;
			this.buttonN.Click += new System.EventHandler(this.buttonN_Click);
			// 
			// buttonF
			// 
			this.buttonF.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.None));
			this.buttonF.Font = new System.Drawing.Font("Arial", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.buttonF.Location = new System.Drawing.Point(8, 120);
			this.buttonF.Name = "buttonF";
			this.buttonF.Size = new System.Drawing.Size(160, 75);
			this.buttonF.TabIndex = 16;
			this.buttonF.Text = "Foglietto illustrativo";
			this.buttonF.UseVisualStyleBackColor = true;
			this.buttonF.Click += new System.EventHandler(this.buttonF_Click);
			// 
			// VBQuanForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(747, 574);
			this.Controls.Add(this.groupBox4);
			this.Controls.Add(this.groupBox3);
			this.Controls.Add(this.groupBox2);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.buttonAnnulla);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "VBQuanForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Opzioni prodotto";
			this.Load += new System.EventHandler(this.VBQuanForm_Load);
			this.groupBox1.ResumeLayout(false);
			this.groupBox2.ResumeLayout(false);
			this.groupBox3.ResumeLayout(false);
			this.groupBox4.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		private void VBQuanForm_Load(object sender, System.EventArgs e)
		{
			this.Text = Descr;
			// buttonS is outside this block, so it stays enabled even when Farmaco is false.
			if (this.Farmaco == false)
			{
				buttonH.Enabled = false;
				buttonCTRL_H.Enabled = false;
				buttonG.Enabled = false;
				buttonJ.Enabled = false;
			}
		}
		/// <summary>
		/// Runs on every close, including the title-bar close box, after any handler has already
		/// set a code. It fills in Escape only when the value is still empty.
		/// </summary>
		protected override void OnClosing(CancelEventArgs e){
			if (Exit_value.Equals(""))
			{
				Exit_value = ((char)27).ToString();
			}
		}

		private void buttonAnnulla_Click(object sender, System.EventArgs e)
		{
			// Explicit cancel, giving the same code that OnClosing would supply by default.
			Exit_value = ((char) 27).ToString();
			this.Close();
		}

		private void buttonH_Click(object sender, System.EventArgs e)
		{
			Exit_value = "H";
			this.Close();
		}

		private void buttonG_Click(object sender, System.EventArgs e)
		{
			Exit_value = "G";
			this.Close();
		}

		private void buttonCTRL_H_Click(object sender, System.EventArgs e)
		{
			// Control codes follow the Ctrl+letter convention, where a letter's position in the
			// alphabet is its code: H gives 8, and in the same way C gives 3, U gives 21 and K
			// gives 11.
			Exit_value = ((char) 8).ToString();
			this.Close();
		}

		private void buttonJ_Click(object sender, System.EventArgs e)
		{
			Exit_value = "J";
			this.Close();
		}

		private void buttonCTRL_C_Click(object sender, System.EventArgs e)
		{
			Exit_value = ((char) 3).ToString();
			this.Close();
		}

		private void buttonV_Click(object sender, System.EventArgs e)
		{
			Exit_value = "V";
			this.Close();
		}

		private void buttonCTRL_U_Click(object sender, System.EventArgs e)
		{
			Exit_value = ((char) 21).ToString();
			this.Close();
		}

		private void buttonFind_Click(object sender, System.EventArgs e)
		{
			// This is the only code longer than one character, so a caller that checks just the
			// first character would read it as "1".
			Exit_value = "1?";
			this.Close();
		}

		private void buttonZ_Click(object sender, System.EventArgs e)
		{
			Exit_value = "Z";
			this.Close();
		}

		private void buttonY_Click(object sender, System.EventArgs e)
		{
			Exit_value = "Y";
			this.Close();
		}

		private void buttonU_Click(object sender, System.EventArgs e)
		{
			Exit_value = "U";
			this.Close();
		}

		private void buttonN_Click(object sender, System.EventArgs e)
		{
			Exit_value = "N";
			this.Close();
		}

		private void buttonF_Click(object sender, System.EventArgs e)
		{
			Exit_value = "F";
			this.Close();
		}

		private void buttonI_Click(object sender, System.EventArgs e)
		{
			Exit_value = "I";
			this.Close();
		}

		private void buttonK_Click(object sender, System.EventArgs e)
		{
			Exit_value = "K";
			this.Close();
		}

		private void buttonCTRL_K_Click(object sender, System.EventArgs e)
		{
			Exit_value = ((char) 11).ToString();
			this.Close();
		}

		private void buttonS_Click(object sender, System.EventArgs e)
		{
			Exit_value = "S";
			this.Close();
		}

		private void buttonX_Click(object sender, System.EventArgs e)
		{
			Exit_value = "X";
			this.Close();
		}

		private void buttonQ_Click(object sender, System.EventArgs e)
		{
			Exit_value = "Q";
			this.Close();
		}
}
}
