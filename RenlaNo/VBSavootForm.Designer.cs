namespace RenlaNo
{
	partial class VBSavootForm 
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if( disposing && (components != null) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}


		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VBSavootForm));
			this.buttonAnnulla = new System.Windows.Forms.Button();
			this.buttonSC = new System.Windows.Forms.Button();
			this.buttonTS = new System.Windows.Forms.Button();
			this.buttonS = new System.Windows.Forms.Button();
			this.buttonVV = new System.Windows.Forms.Button();
			this.buttonVA = new System.Windows.Forms.Button();
			this.buttonFC = new System.Windows.Forms.Button();
			this.buttonFF = new System.Windows.Forms.Button();
			this.buttonFB = new System.Windows.Forms.Button();
			this.buttonREG = new System.Windows.Forms.Button();
			this.buttonSV = new System.Windows.Forms.Button();
			this.buttonRV = new System.Windows.Forms.Button();
			this.buttonVP = new System.Windows.Forms.Button();
			this.buttonF = new System.Windows.Forms.Button();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.buttonCOF = new System.Windows.Forms.Button();
			this.buttonFID = new System.Windows.Forms.Button();
			this.buttonTP = new System.Windows.Forms.Button();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.buttonVS = new System.Windows.Forms.Button();
			this.buttonTB = new System.Windows.Forms.Button();
			this.groupBox4 = new System.Windows.Forms.GroupBox();
			this.buttonRR = new System.Windows.Forms.Button();
			this.buttonNO = new System.Windows.Forms.Button();
			this.buttonLO = new System.Windows.Forms.Button();
			this.groupBox1.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.groupBox3.SuspendLayout();
			this.groupBox4.SuspendLayout();
			this.SuspendLayout();
			// 
			// buttonAnnulla
			// 
			this.buttonAnnulla.Font = new System.Drawing.Font("Arial", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.buttonAnnulla.Location = new System.Drawing.Point(560, 448);
			this.buttonAnnulla.Name = "buttonAnnulla";
			this.buttonAnnulla.Size = new System.Drawing.Size(176, 72);
			this.buttonAnnulla.TabIndex = 14;
			this.buttonAnnulla.Text = "Annulla";
			this.buttonAnnulla.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.buttonAnnulla.UseVisualStyleBackColor = true;
			this.buttonAnnulla.Click += new System.EventHandler(this.buttonAnnulla_Click);
			// 
			// buttonSC
			// 
			this.buttonSC.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.buttonSC.Font = new System.Drawing.Font("Arial", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.buttonSC.Location = new System.Drawing.Point(8, 40);
			this.buttonSC.Name = "buttonSC";
			this.buttonSC.Size = new System.Drawing.Size(160, 75);
			this.buttonSC.TabIndex = 15;
			this.buttonSC.Text = "Sconto vendita";
			this.buttonSC.UseVisualStyleBackColor = true;
			this.buttonSC.Click += new System.EventHandler(this.buttonSC_Click);
			// 
			// buttonTS
			// 
			this.buttonTS.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.buttonTS.Font = new System.Drawing.Font("Arial", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.buttonTS.Location = new System.Drawing.Point(8, 120);
			this.buttonTS.Name = "buttonTS";
			this.buttonTS.Size = new System.Drawing.Size(160, 75);
			this.buttonTS.TabIndex = 16;
			this.buttonTS.Text = "Elimina sconti";
			this.buttonTS.UseVisualStyleBackColor = true;
			this.buttonTS.Click += new System.EventHandler(this.buttonTS_Click);
			// 
			// buttonS
			// 
			this.buttonS.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.buttonS.Font = new System.Drawing.Font("Arial", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.buttonS.Location = new System.Drawing.Point(8, 200);
			this.buttonS.Name = "buttonS";
			this.buttonS.Size = new System.Drawing.Size(160, 75);
			this.buttonS.TabIndex = 17;
			this.buttonS.Text = "Scontrino di cortesia";
			this.buttonS.UseVisualStyleBackColor = true;
			this.buttonS.Click += new System.EventHandler(this.buttonS_Click);
			// 
			// buttonVV
			// 
			this.buttonVV.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.buttonVV.Font = new System.Drawing.Font("Arial", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.buttonVV.Location = new System.Drawing.Point(8, 39);
			this.buttonVV.Name = "buttonVV";
			this.buttonVV.Size = new System.Drawing.Size(160, 75);
			this.buttonVV.TabIndex = 18;
			this.buttonVV.Text = "Vendite giornaliere";
			this.buttonVV.UseVisualStyleBackColor = true;
			this.buttonVV.Click += new System.EventHandler(this.buttonVV_Click);
			// 
			// buttonVA
			// 
			this.buttonVA.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.buttonVA.Font = new System.Drawing.Font("Arial", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.buttonVA.Location = new System.Drawing.Point(8, 119);
			this.buttonVA.Name = "buttonVA";
			this.buttonVA.Size = new System.Drawing.Size(160, 75);
			this.buttonVA.TabIndex = 19;
			this.buttonVA.Text = "Acquisti giornalieri";
			this.buttonVA.UseVisualStyleBackColor = true;
			this.buttonVA.Click += new System.EventHandler(this.buttonVA_Click);
			// 
			// buttonFC
			// 
			this.buttonFC.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.buttonFC.Font = new System.Drawing.Font("Arial", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.buttonFC.Location = new System.Drawing.Point(8, 200);
			this.buttonFC.Name = "buttonFC";
			this.buttonFC.Size = new System.Drawing.Size(160, 75);
			this.buttonFC.TabIndex = 20;
			this.buttonFC.Text = "Chiusura su un conto";
			this.buttonFC.UseVisualStyleBackColor = true;
			this.buttonFC.Click += new System.EventHandler(this.buttonFC_Click);
			// 
			// buttonFF
			// 
			this.buttonFF.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.buttonFF.Font = new System.Drawing.Font("Arial", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.buttonFF.Location = new System.Drawing.Point(8, 40);
			this.buttonFF.Name = "buttonFF";
			this.buttonFF.Size = new System.Drawing.Size(160, 75);
			this.buttonFF.TabIndex = 21;
			this.buttonFF.Text = "Chiusura con fattura";
			this.buttonFF.UseVisualStyleBackColor = true;
			this.buttonFF.Click += new System.EventHandler(this.buttonFF_Click);
			// 
			// buttonFB
			// 
			this.buttonFB.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.buttonFB.Font = new System.Drawing.Font("Arial", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.buttonFB.Location = new System.Drawing.Point(8, 120);
			this.buttonFB.Name = "buttonFB";
			this.buttonFB.Size = new System.Drawing.Size(160, 75);
			this.buttonFB.TabIndex = 22;
			this.buttonFB.Text = "Chiusura con DDT";
			this.buttonFB.UseVisualStyleBackColor = true;
			this.buttonFB.Click += new System.EventHandler(this.buttonFB_Click);
			// 
			// buttonREG
			// 
			this.buttonREG.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.buttonREG.Font = new System.Drawing.Font("Arial", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.buttonREG.Location = new System.Drawing.Point(8, 440);
			this.buttonREG.Name = "buttonREG";
			this.buttonREG.Size = new System.Drawing.Size(160, 75);
			this.buttonREG.TabIndex = 23;
			this.buttonREG.Text = "Cambia regione";
			this.buttonREG.UseVisualStyleBackColor = true;
			this.buttonREG.Click += new System.EventHandler(this.buttonREG_Click);
			// 
			// buttonSV
			// 
			this.buttonSV.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.buttonSV.Font = new System.Drawing.Font("Arial", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.buttonSV.Location = new System.Drawing.Point(8, 280);
			this.buttonSV.Name = "buttonSV";
			this.buttonSV.Size = new System.Drawing.Size(160, 75);
			this.buttonSV.TabIndex = 24;
			this.buttonSV.Text = "Sospendi vendita";
			this.buttonSV.UseVisualStyleBackColor = true;
			this.buttonSV.Click += new System.EventHandler(this.buttonSV_Click);
			// 
			// buttonRV
			// 
			this.buttonRV.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.buttonRV.Font = new System.Drawing.Font("Arial", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.buttonRV.Location = new System.Drawing.Point(8, 360);
			this.buttonRV.Name = "buttonRV";
			this.buttonRV.Size = new System.Drawing.Size(160, 75);
			this.buttonRV.TabIndex = 25;
			this.buttonRV.Text = "Recupera vendita";
			this.buttonRV.UseVisualStyleBackColor = true;
			this.buttonRV.Click += new System.EventHandler(this.buttonRV_Click);
			// 
			// buttonVP
			// 
			this.buttonVP.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.buttonVP.Font = new System.Drawing.Font("Arial", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.buttonVP.Location = new System.Drawing.Point(8, 199);
			this.buttonVP.Name = "buttonVP";
			this.buttonVP.Size = new System.Drawing.Size(160, 75);
			this.buttonVP.TabIndex = 26;
			this.buttonVP.Text = "Prenotazioni";
			this.buttonVP.UseVisualStyleBackColor = true;
			this.buttonVP.Click += new System.EventHandler(this.buttonVP_Click);
			// 
			// buttonF
			// 
			this.buttonF.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.buttonF.Font = new System.Drawing.Font("Arial", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.buttonF.Location = new System.Drawing.Point(8, 359);
			this.buttonF.Name = "buttonF";
			this.buttonF.Size = new System.Drawing.Size(160, 75);
			this.buttonF.TabIndex = 27;
			this.buttonF.Text = "Archivio clienti";
			this.buttonF.UseVisualStyleBackColor = true;
			this.buttonF.Click += new System.EventHandler(this.buttonF_Click);
			// 
			// groupBox1
			// 
			this.groupBox1.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.groupBox1.Controls.Add(this.buttonRV);
			this.groupBox1.Controls.Add(this.buttonSV);
			this.groupBox1.Controls.Add(this.buttonREG);
			this.groupBox1.Controls.Add(this.buttonS);
			this.groupBox1.Controls.Add(this.buttonTS);
			this.groupBox1.Controls.Add(this.buttonSC);
			this.groupBox1.Location = new System.Drawing.Point(8, 8);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(177, 550);
			this.groupBox1.TabIndex = 28;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Vendita";
			// 
			// groupBox2
			// 
			this.groupBox2.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.groupBox2.Controls.Add(this.buttonCOF);
			this.groupBox2.Controls.Add(this.buttonFID);
			this.groupBox2.Controls.Add(this.buttonTP);
			this.groupBox2.Controls.Add(this.buttonFB);
			this.groupBox2.Controls.Add(this.buttonFF);
			this.groupBox2.Controls.Add(this.buttonFC);
			this.groupBox2.Location = new System.Drawing.Point(192, 8);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(177, 550);
			this.groupBox2.TabIndex = 29;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "Gestione cliente";
			// 
			// buttonCOF
			// 
			this.buttonCOF.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.buttonCOF.Font = new System.Drawing.Font("Arial", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.buttonCOF.Location = new System.Drawing.Point(8, 440);
			this.buttonCOF.Name = "buttonCOF";
			this.buttonCOF.Size = new System.Drawing.Size(160, 75);
			this.buttonCOF.TabIndex = 25;
			this.buttonCOF.Text = "Calcola CF";
			this.buttonCOF.UseVisualStyleBackColor = true;
			this.buttonCOF.Click += new System.EventHandler(this.buttonCOF_Click);
			// 
			// buttonFID
			// 
			this.buttonFID.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.buttonFID.Font = new System.Drawing.Font("Arial", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.buttonFID.Location = new System.Drawing.Point(8, 360);
			this.buttonFID.Name = "buttonFID";
			this.buttonFID.Size = new System.Drawing.Size(160, 75);
			this.buttonFID.TabIndex = 24;
			this.buttonFID.Text = "Gestione Fidelity";
			this.buttonFID.UseVisualStyleBackColor = true;
			this.buttonFID.Click += new System.EventHandler(this.buttonFID_Click);
			// 
			// buttonTP
			// 
			this.buttonTP.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.buttonTP.Font = new System.Drawing.Font("Arial", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.buttonTP.Location = new System.Drawing.Point(8, 280);
			this.buttonTP.Name = "buttonTP";
			this.buttonTP.Size = new System.Drawing.Size(160, 75);
			this.buttonTP.TabIndex = 23;
			this.buttonTP.Text = "Tessera punti";
			this.buttonTP.UseVisualStyleBackColor = true;
			this.buttonTP.Click += new System.EventHandler(this.buttonTP_Click);
			// 
			// groupBox3
			// 
			this.groupBox3.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.groupBox3.Controls.Add(this.buttonVS);
			this.groupBox3.Controls.Add(this.buttonTB);
			this.groupBox3.Controls.Add(this.buttonF);
			this.groupBox3.Controls.Add(this.buttonVP);
			this.groupBox3.Controls.Add(this.buttonVA);
			this.groupBox3.Controls.Add(this.buttonVV);
			this.groupBox3.Location = new System.Drawing.Point(376, 8);
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.Size = new System.Drawing.Size(177, 550);
			this.groupBox3.TabIndex = 30;
			this.groupBox3.TabStop = false;
			this.groupBox3.Text = "Consultazione archivi";
			// 
			// buttonVS
			// 
			this.buttonVS.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.buttonVS.Font = new System.Drawing.Font("Arial", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.buttonVS.Location = new System.Drawing.Point(8, 279);
			this.buttonVS.Name = "buttonVS";
			this.buttonVS.Size = new System.Drawing.Size(160, 75);
			this.buttonVS.TabIndex = 28;
			this.buttonVS.Text = "Giacenze sospese";
			this.buttonVS.UseVisualStyleBackColor = true;
			this.buttonVS.Click += new System.EventHandler(this.buttonVS_Click);
			// 
			// buttonTB
			// 
			this.buttonTB.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.buttonTB.Font = new System.Drawing.Font("Arial", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.buttonTB.Location = new System.Drawing.Point(8, 440);
			this.buttonTB.Name = "buttonTB";
			this.buttonTB.Size = new System.Drawing.Size(160, 75);
			this.buttonTB.TabIndex = 31;
			this.buttonTB.Text = "Collegamento Banca Dati";
			this.buttonTB.UseVisualStyleBackColor = true;
			this.buttonTB.Click += new System.EventHandler(this.buttonTB_Click);
			// 
			// groupBox4
			// 
			this.groupBox4.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.groupBox4.Controls.Add(this.buttonRR);
			this.groupBox4.Controls.Add(this.buttonNO);
			this.groupBox4.Controls.Add(this.buttonLO);
			this.groupBox4.Location = new System.Drawing.Point(560, 8);
			this.groupBox4.Name = "groupBox4";
			this.groupBox4.Size = new System.Drawing.Size(177, 432);
			this.groupBox4.TabIndex = 31;
			this.groupBox4.TabStop = false;
			this.groupBox4.Text = "Programmi esterni";
			// 
			// buttonRR
			// 
			this.buttonRR.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.buttonRR.Font = new System.Drawing.Font("Arial", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.buttonRR.Location = new System.Drawing.Point(8, 120);
			this.buttonRR.Name = "buttonRR";
			this.buttonRR.Size = new System.Drawing.Size(160, 75);
			this.buttonRR.TabIndex = 32;
			this.buttonRR.Text = "Rettifica ricette";
			this.buttonRR.UseVisualStyleBackColor = true;
			this.buttonRR.Click += new System.EventHandler(this.buttonRR_Click);
			// 
			// buttonNO
			// 
			this.buttonNO.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.buttonNO.Font = new System.Drawing.Font("Arial", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.buttonNO.Location = new System.Drawing.Point(8, 200);
			this.buttonNO.Name = "buttonNO";
			this.buttonNO.Size = new System.Drawing.Size(160, 75);
			this.buttonNO.TabIndex = 30;
			this.buttonNO.Text = "Noleggi";
			this.buttonNO.UseVisualStyleBackColor = true;
			this.buttonNO.Click += new System.EventHandler(this.buttonNO_Click);
			// 
			// buttonLO
			// 
			this.buttonLO.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.buttonLO.Font = new System.Drawing.Font("Arial", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.buttonLO.Location = new System.Drawing.Point(8, 40);
			this.buttonLO.Name = "buttonLO";
			this.buttonLO.Size = new System.Drawing.Size(160, 75);
			this.buttonLO.TabIndex = 29;
			this.buttonLO.Text = "Lavagna ordini";
			this.buttonLO.UseVisualStyleBackColor = true;
			this.buttonLO.Click += new System.EventHandler(this.buttonLO_Click);
			// 
			// VBSavootForm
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
			this.Name = "VBSavootForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Operazioni";
			this.Load += new System.EventHandler(this.VBSavootForm_Load);
			this.groupBox1.ResumeLayout(false);
			this.groupBox2.ResumeLayout(false);
			this.groupBox3.ResumeLayout(false);
			this.groupBox4.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private System.Windows.Forms.Button buttonAnnulla;
		private System.Windows.Forms.Button buttonSC;
		private System.Windows.Forms.Button buttonTS;
		private System.Windows.Forms.Button buttonS;
		private System.Windows.Forms.Button buttonVV;
		private System.Windows.Forms.Button buttonVA;
		private System.Windows.Forms.Button buttonFC;
		private System.Windows.Forms.Button buttonFF;
		private System.Windows.Forms.Button buttonFB;
		private System.Windows.Forms.Button buttonREG;
		private System.Windows.Forms.Button buttonSV;
		private System.Windows.Forms.Button buttonRV;
		private System.Windows.Forms.Button buttonVP;
		private System.Windows.Forms.Button buttonF;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.Button buttonFID;
		private System.Windows.Forms.Button buttonTP;
		private System.Windows.Forms.GroupBox groupBox3;
		private System.Windows.Forms.Button buttonCOF;
		private System.Windows.Forms.Button buttonVS;
		private System.Windows.Forms.GroupBox groupBox4;
		private System.Windows.Forms.Button buttonLO;
		private System.Windows.Forms.Button buttonNO;
		private System.Windows.Forms.Button buttonRR;
		private System.Windows.Forms.Button buttonTB;
	}
}
