/*
 * Shows a menu of buttons grouped by area and reports which one was pressed. Each click handler
 * stores a short code in Exit_value and closes the form, so the caller reads Exit_value after the
 * form has closed. The two boolean flags must be set before the form loads, because the Load
 * handler reads them only once to enable or disable buttons.
 */
using System;
using System.Windows.Forms;


namespace RenlaNo
{
	/// <summary>
	/// Summary description for VBSavootForm.
	/// </summary>
	public partial class VBSavootForm : Form
	{
		#region Dati
		/// <summary>
		/// Only the button handlers change this, so it stays empty when the form is closed by
		/// Annulla or by the window border; an empty string means no choice was made.
		/// </summary>
		public string Exit_value="";
		/// <summary>
		/// Read only in VBSavootForm_Load; with both flags left at true, buttonSC, buttonTS and
		/// buttonSV stay enabled and buttonREG is disabled.
		/// </summary>
		public bool Vendita_aperta=true;
		public bool Righe_presenti=true;
		#endregion

		public VBSavootForm()
		{
			InitializeComponent();
		}

		#region routines
		private void buttonAnnulla_Click(object sender, System.EventArgs e)
		{
			Exit_value="";
			Close();
		}
		private void buttonSC_Click(object sender, System.EventArgs e)
		{
			Exit_value="SC";
			Close();
		}
		private void buttonTS_Click(object sender, System.EventArgs e)
		{
			Exit_value="TS";
			Close();
		}
		private void buttonS_Click(object sender, System.EventArgs e)
		{
			Exit_value="S";
			Close();
		}
		private void buttonSV_Click(object sender, System.EventArgs e)
		{
			Exit_value="SV";
			Close();
		}
		private void buttonRV_Click(object sender, System.EventArgs e)
		{
			Exit_value="RV";
			Close();
		}
		private void buttonREG_Click(object sender, System.EventArgs e)
		{
			Exit_value="REG";
			Close();
		}
		private void buttonFF_Click(object sender, System.EventArgs e)
		{
			Exit_value="FF";
			Close();
		}
		private void buttonFB_Click(object sender, System.EventArgs e)
		{
			Exit_value="FB";
			Close();
		}
		private void buttonFC_Click(object sender, System.EventArgs e)
		{
			Exit_value="FC";
			Close();
		}
		private void buttonTP_Click(object sender, System.EventArgs e)
		{
			Exit_value="TP";
			Close();
		}
		private void buttonFID_Click(object sender, System.EventArgs e)
		{
			Exit_value="FID";
			Close();
		}
		private void buttonCOF_Click(object sender, System.EventArgs e)
		{
			Exit_value="COF";
			Close();
		}
		private void buttonVV_Click(object sender, System.EventArgs e)
		{
			Exit_value="VV";
			Close();
		}
		private void buttonVA_Click(object sender, System.EventArgs e)
		{
			Exit_value="VA";
			Close();
		}
		private void buttonVP_Click(object sender, System.EventArgs e)
		{
			Exit_value="VP";
			Close();
		}
		private void buttonVS_Click(object sender, System.EventArgs e)
		{
			Exit_value="VS";
			Close();
		}
		private void buttonF_Click(object sender, System.EventArgs e)
		{
			Exit_value="F";
			Close();
		}
		private void buttonLO_Click(object sender, System.EventArgs e)
		{
			Exit_value="LO";
			Close();
		}
		private void buttonNO_Click(object sender, System.EventArgs e)
		{
			Exit_value="NO";
			Close();
		}
		private void VBSavootForm_Load(object sender, System.EventArgs e)
		{
			// buttonREG stays enabled only when no rows are present, while the three sale buttons
			// are disabled in that case.
			if (!Righe_presenti)
			{
				buttonSC.Enabled=false;
				buttonTS.Enabled=false;
				buttonSV.Enabled=false;
			}
			else
			{
				buttonREG.Enabled=false;
			}
			// This check runs after the row check and can only disable, so the three sale buttons
			// end up enabled only when both flags are true.
			if (!Vendita_aperta)
			{
				buttonSC.Enabled=false;
				buttonTS.Enabled=false;
				buttonSV.Enabled=false;
			}
		}
		private void buttonTB_Click(object sender, System.EventArgs e)
		{
			Exit_value="TB";
			Close();
		}

		private void buttonRR_Click(object sender, System.EventArgs e)
		{
			Exit_value="RR";
			Close();
		}
		#endregion
	}
}
