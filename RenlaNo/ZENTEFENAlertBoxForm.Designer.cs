namespace RenlaNo {
  partial class ZENTEFENAlertBoxForm {
    private System.ComponentModel.IContainer components = null;
    private System.Windows.Forms.Button buttonAnnulla;
    private System.Windows.Forms.Button buttonOk;
    private System.Windows.Forms.Button buttonSi;
    private System.Windows.Forms.Button buttonNo;
    private System.Windows.Forms.Button buttonTutti;
    private System.Windows.Forms.Button buttonUserDef;
    private System.Windows.Forms.Label labelTxt;

    protected override void Dispose(bool disposing) {
      if (disposing && (components != null)) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent() {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ZENTEFENAlertBoxForm));
      this.buttonAnnulla = new System.Windows.Forms.Button();
      this.buttonOk = new System.Windows.Forms.Button();
      this.buttonSi = new System.Windows.Forms.Button();
      this.buttonNo = new System.Windows.Forms.Button();
      this.buttonTutti = new System.Windows.Forms.Button();
      this.buttonUserDef = new System.Windows.Forms.Button();
      this.labelTxt = new System.Windows.Forms.Label();
      this.SuspendLayout();
      //
      // buttonAnnulla
      //
      this.buttonAnnulla.Anchor = System.Windows.Forms.AnchorStyles.None;
      this.buttonAnnulla.Font = new System.Drawing.Font("Arial", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.buttonAnnulla.Location = new System.Drawing.Point(424, 229);
      this.buttonAnnulla.Name = "buttonAnnulla";
      this.buttonAnnulla.Size = new System.Drawing.Size(166, 64);
      this.buttonAnnulla.TabIndex = 15;
      this.buttonAnnulla.Text = "Annulla";
      this.buttonAnnulla.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
      this.buttonAnnulla.UseVisualStyleBackColor = true;
      this.buttonAnnulla.Visible = false;
      this.buttonAnnulla.Click += new System.EventHandler(this.buttonAnnulla_Click);
      //
      // buttonOk
      //
      this.buttonOk.Anchor = System.Windows.Forms.AnchorStyles.None;
      this.buttonOk.Font = new System.Drawing.Font("Arial", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.buttonOk.Location = new System.Drawing.Point(12, 140);
      this.buttonOk.Name = "buttonOk";
      this.buttonOk.Size = new System.Drawing.Size(166, 64);
      this.buttonOk.TabIndex = 16;
      this.buttonOk.Text = "Ok";
      this.buttonOk.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
      this.buttonOk.UseVisualStyleBackColor = true;
      this.buttonOk.Visible = false;
      this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
      //
      // buttonSi
      //
      this.buttonSi.Anchor = System.Windows.Forms.AnchorStyles.None;
      this.buttonSi.Font = new System.Drawing.Font("Arial", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.buttonSi.Location = new System.Drawing.Point(12, 229);
      this.buttonSi.Name = "buttonSi";
      this.buttonSi.Size = new System.Drawing.Size(166, 64);
      this.buttonSi.TabIndex = 17;
      this.buttonSi.Text = "Si";
      this.buttonSi.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
      this.buttonSi.UseVisualStyleBackColor = true;
      this.buttonSi.Visible = false;
      this.buttonSi.Click += new System.EventHandler(this.buttonSi_Click);
      //
      // buttonNo
      //
      this.buttonNo.Anchor = System.Windows.Forms.AnchorStyles.None;
      this.buttonNo.Font = new System.Drawing.Font("Arial", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.buttonNo.Location = new System.Drawing.Point(225, 229);
      this.buttonNo.Name = "buttonNo";
      this.buttonNo.Size = new System.Drawing.Size(166, 64);
      this.buttonNo.TabIndex = 18;
      this.buttonNo.Text = "No";
      this.buttonNo.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
      this.buttonNo.UseVisualStyleBackColor = true;
      this.buttonNo.Visible = false;
      this.buttonNo.Click += new System.EventHandler(this.buttonNo_Click);
      //
      // buttonTutti
      //
      this.buttonTutti.Anchor = System.Windows.Forms.AnchorStyles.None;
      this.buttonTutti.Font = new System.Drawing.Font("Arial", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.buttonTutti.Location = new System.Drawing.Point(225, 140);
      this.buttonTutti.Name = "buttonTutti";
      this.buttonTutti.Size = new System.Drawing.Size(166, 64);
      this.buttonTutti.TabIndex = 19;
      this.buttonTutti.Text = "Tutti";
      this.buttonTutti.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
      this.buttonTutti.UseVisualStyleBackColor = true;
      this.buttonTutti.Visible = false;
      this.buttonTutti.Click += new System.EventHandler(this.buttonTutti_Click);
      //
      // buttonUserDef
      //
      this.buttonUserDef.Anchor = System.Windows.Forms.AnchorStyles.None;
      this.buttonUserDef.AutoSize = true;
      this.buttonUserDef.Font = new System.Drawing.Font("Arial", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.buttonUserDef.Location = new System.Drawing.Point(424, 137);
      this.buttonUserDef.Name = "buttonUserDef";
      this.buttonUserDef.Size = new System.Drawing.Size(166, 64);
      this.buttonUserDef.TabIndex = 20;
      this.buttonUserDef.Text = "UserDef ";
      this.buttonUserDef.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
      this.buttonUserDef.UseVisualStyleBackColor = true;
      this.buttonUserDef.Visible = false;
      this.buttonUserDef.Click += new System.EventHandler(this.buttonUserDef_Click);
      //
      // labelTxt
      //
      this.labelTxt.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.labelTxt.AutoSize = true;
      this.labelTxt.Font = new System.Drawing.Font("Arial", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.labelTxt.Location = new System.Drawing.Point(344, 39);
      this.labelTxt.Name = "labelTxt";
      this.labelTxt.Size = new System.Drawing.Size(59, 22);
      this.labelTxt.TabIndex = 22;
      this.labelTxt.Text = "Testo";
      this.labelTxt.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      //
      // ZENTEFENAlertBoxForm
      //
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
      this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.ClientSize = new System.Drawing.Size(719, 345);
      this.Controls.Add(this.labelTxt);
      this.Controls.Add(this.buttonUserDef);
      this.Controls.Add(this.buttonTutti);
      this.Controls.Add(this.buttonNo);
      this.Controls.Add(this.buttonSi);
      this.Controls.Add(this.buttonOk);
      this.Controls.Add(this.buttonAnnulla);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.KeyPreview = true;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "ZENTEFENAlertBoxForm";
      this.ShowInTaskbar = false;
      this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Load += new System.EventHandler(this.AlertBoxForm_Load);
      this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.ZENTEFENAlertBoxForm_KeyPress);
      this.ResumeLayout(false);
      this.PerformLayout();
    }
  }
}
