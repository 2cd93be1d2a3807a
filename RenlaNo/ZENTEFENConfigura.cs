/*
 * Dialog that fills its controls from a Config object. On Salva it writes the edited values back
 * into that same object, saves it to disk and closes with OK. Annulla closes with Cancel and
 * leaves the object as it was.
 */
namespace RenlaNo
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;

	/// <summary>
	/// Configurazione della connessione: scrive i valori nel Config ricevuto, salva il file e chiude con OK.
	/// </summary>
	public class ZENTEFENConfigura : Form
	{
		private Config cfg;
		/// <summary>
		/// Vero quando la configurazione va completata prima che il terminale possa proseguire.
		/// </summary>
		private bool obbligatoria;

		private Label lblHost;
		private Label lblPorta;
		private Label lblUtente;
		private Label lblPassword;
		private Label lblProtocollo;
		public TextBox txtHost;
		public NumericUpDown numPorta;
		public TextBox txtUtente;
		public TextBox txtPassword;
		public ComboBox cmbProtocollo;
		public Button btnSalva;
		public Button btnAnnulla;

		public ZENTEFENConfigura(Config cfg, bool obbligatoria, TerminalEmulator te)
		{
			InitializeComponent();
			this.cfg = cfg;
			this.obbligatoria = obbligatoria;
			txtHost.Text = cfg.Hostname;
			// NumericUpDown accepts only 1 to 65535 here, so a Port outside that range makes this
			// assignment throw.
			numPorta.Value = cfg.Port;
			txtUtente.Text = cfg.Username;
			txtPassword.Text = cfg.Password;
			// Index 1 is the second item, SSH2; any other ConnectionType shows Telnet.
			cmbProtocollo.SelectedIndex = cfg.ConnectionType == (int)TerminalEmulator.ConnectionTypes.SSH2 ? 1 : 0;
		}

		public ZENTEFENConfigura(Config cfg, TerminalEmulator te) : this(cfg, false, te)
		{
		}

		private void btnSalva_Click(object sender, EventArgs e)
		{
			cfg.Hostname = txtHost.Text.Trim();
			cfg.Port = (int)numPorta.Value;
			cfg.Username = txtUtente.Text.Trim();
			cfg.Password = txtPassword.Text;
			cfg.ConnectionType = cmbProtocollo.SelectedIndex == 1 ? (int)TerminalEmulator.ConnectionTypes.SSH2 : (int)TerminalEmulator.ConnectionTypes.Telnet;
			// Host and user name are trimmed, but the password is kept exactly as typed. If Save
			// throws, the dialog stays open with cfg already changed.
			cfg.Save();
			DialogResult = DialogResult.OK;
			Close();
		}

		private void btnAnnulla_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
			Close();
		}

		private void InitializeComponent()
		{
			this.lblHost = new Label();
			this.lblPorta = new Label();
			this.lblUtente = new Label();
			this.lblPassword = new Label();
			this.lblProtocollo = new Label();
			this.txtHost = new TextBox();
			this.numPorta = new NumericUpDown();
			this.txtUtente = new TextBox();
			this.txtPassword = new TextBox();
			this.cmbProtocollo = new ComboBox();
			this.btnSalva = new Button();
			this.btnAnnulla = new Button();
			((System.ComponentModel.ISupportInitialize)(this.numPorta)).BeginInit();
			this.SuspendLayout();
			// 
			// lblHost
			// 
			this.lblHost.AutoSize = true;
			this.lblHost.Font = new Font("Arial", 14.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.lblHost.Location = new Point(12, 20);
			this.lblHost.Name = "lblHost";
			this.lblHost.Text = "Indirizzo server";
			// 
			// txtHost
			// 
			this.txtHost.Font = new Font("Arial", 14.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.txtHost.Location = new Point(200, 17);
			this.txtHost.Name = "txtHost";
			this.txtHost.Size = new Size(300, 29);
			this.txtHost.TabIndex = 0;
			// 
			// lblPorta
			// 
			this.lblPorta.AutoSize = true;
			this.lblPorta.Font = new Font("Arial", 14.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.lblPorta.Location = new Point(12, 60);
			this.lblPorta.Name = "lblPorta";
			this.lblPorta.Text = "Porta";
			// 
			// numPorta
			// 
			this.numPorta.Font = new Font("Arial", 14.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.numPorta.Location = new Point(200, 57);
			this.numPorta.Maximum = 65535;
			this.numPorta.Minimum = 1;
			this.numPorta.Name = "numPorta";
			this.numPorta.Size = new Size(120, 29);
			this.numPorta.TabIndex = 1;
			this.numPorta.Value = 23;
			// 
			// lblUtente
			// 
			this.lblUtente.AutoSize = true;
			this.lblUtente.Font = new Font("Arial", 14.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.lblUtente.Location = new Point(12, 100);
			this.lblUtente.Name = "lblUtente";
			this.lblUtente.Text = "Nome utente";
			// 
			// txtUtente
			// 
			this.txtUtente.Font = new Font("Arial", 14.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.txtUtente.Location = new Point(200, 97);
			this.txtUtente.Name = "txtUtente";
			this.txtUtente.Size = new Size(300, 29);
			this.txtUtente.TabIndex = 2;
			// 
			// lblPassword
			// 
			this.lblPassword.AutoSize = true;
			this.lblPassword.Font = new Font("Arial", 14.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.lblPassword.Location = new Point(12, 140);
			this.lblPassword.Name = "lblPassword";
			this.lblPassword.Text = "Password";
			// 
			// txtPassword
			// 
			this.txtPassword.Font = new Font("Arial", 14.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.txtPassword.Location = new Point(200, 137);
			this.txtPassword.Name = "txtPassword";
			this.txtPassword.PasswordChar = '*';
			this.txtPassword.Size = new Size(300, 29);
			this.txtPassword.TabIndex = 3;
			// 
			// lblProtocollo
			// 
			this.lblProtocollo.AutoSize = true;
			this.lblProtocollo.Font = new Font("Arial", 14.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.lblProtocollo.Location = new Point(12, 180);
			this.lblProtocollo.Name = "lblProtocollo";
			this.lblProtocollo.Text = "Protocollo";
			// 
			// cmbProtocollo
			// 
			this.cmbProtocollo.DropDownStyle = ComboBoxStyle.DropDownList;
			this.cmbProtocollo.Font = new Font("Arial", 14.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.cmbProtocollo.Items.AddRange(new object[] { "Telnet", "SSH2" });
			this.cmbProtocollo.Location = new Point(200, 177);
			this.cmbProtocollo.Name = "cmbProtocollo";
			this.cmbProtocollo.Size = new Size(120, 30);
			this.cmbProtocollo.TabIndex = 4;
			// 
			// btnSalva
			// 
			this.btnSalva.Font = new Font("Arial", 14.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.btnSalva.Location = new Point(162, 230);
			this.btnSalva.Name = "btnSalva";
			this.btnSalva.Size = new Size(166, 64);
			this.btnSalva.TabIndex = 5;
			this.btnSalva.Text = "&Salva";
			this.btnSalva.UseVisualStyleBackColor = true;
			this.btnSalva.Click += new EventHandler(this.btnSalva_Click);
			// 
			// btnAnnulla
			// 
			this.btnAnnulla.Font = new Font("Arial", 14.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.btnAnnulla.Location = new Point(334, 230);
			this.btnAnnulla.Name = "btnAnnulla";
			this.btnAnnulla.Size = new Size(166, 64);
			this.btnAnnulla.TabIndex = 6;
			this.btnAnnulla.Text = "&Annulla";
			this.btnAnnulla.UseVisualStyleBackColor = true;
			this.btnAnnulla.Click += new EventHandler(this.btnAnnulla_Click);
			// 
			// ZENTEFENConfigura
			// 
			this.AcceptButton = this.btnSalva;
			this.CancelButton = this.btnAnnulla;
			this.ClientSize = new Size(515, 310);
			this.Controls.Add(this.lblHost);
			this.Controls.Add(this.txtHost);
			this.Controls.Add(this.lblPorta);
			this.Controls.Add(this.numPorta);
			this.Controls.Add(this.lblUtente);
			this.Controls.Add(this.txtUtente);
			this.Controls.Add(this.lblPassword);
			this.Controls.Add(this.txtPassword);
			this.Controls.Add(this.lblProtocollo);
			this.Controls.Add(this.cmbProtocollo);
			this.Controls.Add(this.btnSalva);
			this.Controls.Add(this.btnAnnulla);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ZENTEFENConfigura";
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Configura";
			((System.ComponentModel.ISupportInitialize)(this.numPorta)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
