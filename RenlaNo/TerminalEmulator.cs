/*
 * Implements a terminal window that talks to a host over Telnet on a raw socket or over SSH2, and
 * can switch to a separate Uic view driven by host commands. Received bytes pass through
 * RxdTextEvent into uc_TelnetParser. Its data characters go through TelnetInterpreter into
 * uc_Parser. CommandRouter then applies each print, control or escape sequence to three parallel
 * row arrays: CharGrid, AttribGrid and KeyGrid. RefreshEvent only invalidates, and OnPaint redraws
 * either the grid or the Uic view. Keys, clicks and protocol replies all leave through
 * DispatchMessage, and TerminalEmulator_Shown wires these events and connects before fine_load
 * allows painting.
 */
namespace RenlaNo
{
	using Mono.Options;
	using Routrek;
	using Routrek.SSHC;
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Collections.Specialized;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.Drawing.Printing;
	using System.IO;
	using System.Media;
	using System.Net;
	using System.Net.Sockets;
	using System.Runtime.InteropServices;
	using System.Text;
	using System.Threading;
	using System.Timers;
	using System.Windows.Forms;
	using TallaBex;
	using Timer = System.Windows.Forms.Timer;

	/// <summary>
	/// KeyGrid holds, per cell, a string that a click sends back to the host; PrintChar drops it
	/// when the cell is overwritten, and AssignMouseKey sets it for a rectangle. Received data is
	/// handed to the window thread through Invoke, so grid, caret and parser state are changed
	/// there.
	/// </summary>
	public class TerminalEmulator : Form
	{
		/// <summary>
		/// Added to every crash report when not null; it is static because
		/// Application_ThreadException is static, and the HOSTNAME command sets it.
		/// </summary>
		private static string codice_farmacia = "";
		/// <summary>
		/// Created by InitUi on the first paint or at the end of TerminalEmulator_Shown; while its
		/// active flag is true, painting and mouse clicks go to it instead of the character grid.
		/// </summary>
		private Ui_container Uic;
		/// <summary>
		/// Written by the NTERM command; -1 until the host sends one.
		/// </summary>
		private static int nterm = -1;

		/// <summary>
		/// Message id the system menu sends; WndProc then reads WParam to find which IDM_ item was
		/// picked.
		/// </summary>
		public const int WM_SYSCOMMAND = 0x112;
		public const int MF_SEPARATOR = 0x800;
		public const int MF_BYPOSITION = 0x400;
		public const int MF_STRING = 0x0;
		/// <summary>
		/// Ids of the items TerminalEmulator_Shown inserts into the window's system menu; WndProc
		/// dispatches on them.
		/// </summary>
		public const int IDM_CONFIGURA = 1000;
		public const int IDM_USCITA = 1001;
		public const int IDM_ASSISTENZA = 1002;
		public const int IDM_SALVA_UI = 1100;
		public const int IDM_SCHERMO_INTERO = 1101;

		/// <summary>
		/// Win32 call that returns the window menu handle; with bRevert false it returns the
		/// current menu, so items can be inserted into it.
		/// </summary>
		[DllImport("user32.dll")]
		private static extern IntPtr GetSystemMenu(IntPtr hWnd, bool bRevert);

		/// <summary>
		/// Win32 call that inserts a string item or a separator; with MF_BYPOSITION, wPosition is a
		/// zero-based index into the menu.
		/// </summary>
		[DllImport("user32.dll")]
		private static extern bool InsertMenu(IntPtr hMenu, int wPosition, int wFlags,
			int wIDNewItem, string lpNewItem);

		/// <summary>
		/// Builds the Uic view once text can be measured: the test-string measure needs a Graphics,
		/// which is why OnPaint passes its own. It then sizes the view's cells and starts a timer
		/// that repaints while the view is active.
		/// </summary>
		public void InitUi(Graphics g)
		{
			TallaBex.Ui.ComputeTestStringSize(g);
			Uic = new Ui_container();

			SetUiArea();
			TallaBex.Ui.GeneralResize();

			// Replaces the timer created by the field initializer; the new one fires
			// refresh_timer_Tick every 100 ms.
			refresh_timer = new Timer();
			refresh_timer.Interval = 100;
			refresh_timer.Tick += refresh_timer_Tick;
			refresh_timer.Start();
		}

		/// <summary>
		/// Polls instead of reacting to changes: each tick repaints the whole form, but only while
		/// Uic is active, so the plain terminal view is repainted only by RefreshEvent and by
		/// input.
		/// </summary>
		private void refresh_timer_Tick(object sender, EventArgs e)
		{
			if (Uic != null && Uic.active)
			{
				Invalidate();
			}
		}

		/// <summary>
		/// Splits the client area into Uic.Cols by Uic.Rows equal cells after reserving 12 px, then
		/// centers the remainder. Example: width 784 and 80 columns give L = 772 / 80 = 9 and
		/// marg_O = (784 - 720) / 2 = 32. Uic.Cols and Uic.Rows must be non-zero or the division
		/// throws.
		/// </summary>
		private void SetUiArea()
		{
			TablePosition.L = (ClientSize.Width - 12) / Uic.Cols;
			Uic.marg_O = (ClientSize.Width - (TablePosition.L * Uic.Cols)) / 2;

			TablePosition.A = (ClientSize.Height - 12) / Uic.Rows;
			Uic.marg_V = (ClientSize.Height - (TablePosition.A * Uic.Rows)) / 2;
		}

		/// <summary>
		/// Recomputes the Uic cell grid and then lets TallaBex.Ui resize; called from OnResize and
		/// after UION or UIRESIZE change the view's grid.
		/// </summary>
		private void ResizeUis()
		{
			SetUiArea();
			TallaBex.Ui.GeneralResize();
		}

		/// <summary>
		/// Reads a rectangle of the character grid as text, one string per row; indices outside the
		/// grid make the string constructor throw.
		/// </summary>
		public StringCollection ScreenScrape(int StartRow, int StartColumn, int EndRow, int EndColumn)
		{
			// righe e colonne contano da 0, estremi compresi; le celle vuote diventano spazi
			StringCollection LinesOut = new StringCollection();
			for (int row = StartRow; row <= EndRow; row++)
			{
				// The row array is read directly, so a cell never written holds NUL and Replace
				// turns it into a space.
				LinesOut.Add(new string(CharGrid[row], StartColumn, EndColumn - StartColumn + 1).Replace('\0', ' '));
			}
			return LinesOut;
		}

		/// <summary>
		/// Entry point for received bytes from outside the window thread. ISO-8859-1 maps each byte
		/// to the char with the same code, the same conversion OnReceivedData does byte by byte, so
		/// both transports feed identical text to the parsers.
		/// </summary>
		public void Write(byte[] data, int offset, int length)
		{
			string xstr = System.Text.Encoding.GetEncoding("ISO-8859-1").GetString(data, offset, length);
			// Invoke blocks until the window thread has run the telnet and VT parsers; an
			// exception they throw comes back to this caller, since nothing here catches it.
			Invoke(RxdTextEvent, new object[] { String.Copy(xstr) });
			Invoke(RefreshEvent);
		}

		/// <summary>
		/// Chooses the transport from the integer TermCfg.ConnectionType. Telnet returns at once
		/// and finishes in ConnectCallback, while SSH2 connects synchronously, so its failures
		/// throw straight into the retry loop of TerminalEmulator_Shown.
		/// </summary>
		public void Connect()
		{
			switch ((ConnectionTypes)TermCfg.ConnectionType)
			{
			case ConnectionTypes.Telnet:
				ConnectTelnet(TermCfg.Hostname, TermCfg.Port);
				break;
			case ConnectionTypes.SSH1:
				break;
			case ConnectionTypes.SSH2:
				ConnectSSH2(TermCfg.Hostname, TermCfg.Username, TermCfg.Password, TermCfg.Port);
				break;
			}
		}

		/// <summary>
		/// STAThread is required for WinForms dialogs and the clipboard used by this form.
		/// </summary>
		[STAThread]
		static void Main(string[] args)
		{
			Logger.Log("Inizio APP");
			Application.ThreadException += Application_ThreadException;
			Logger.Log("Aggiunto cntrollo eccezione");

			TerminalEmulator te = new TerminalEmulator(args);
			Logger.Log("Creato oggetto te");
			// The form runs only if construction left uscita_abilitata false; otherwise Main
			// returns and the process ends.
			if (te.uscita_abilitata == false)
			{
				Logger.Log("Run form");
				Application.Run(te);
			}
		}

		/// <summary>
		/// Last handler for exceptions on the window thread: posts the exception's details as form
		/// fields over HTTP, then shows them to the user and ends the message loop.
		/// </summary>
		private static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
		{
			// Every field is optional and any failure while posting is swallowed, so the message
			// box and exit still happen without a network.
			try
			{
				WebClient client = new WebClient();
				NameValueCollection dati = new NameValueCollection();
				dati.Add("program", "RenlaNoinal");
				if (e.Exception.Source != null)
				{
					dati.Add("Exception.Source", e.Exception.Source);
				}
				if (e.Exception.Message != null)
				{
					dati.Add("Exception.Message", e.Exception.Message);
				}
				if (e.Exception.StackTrace != null)
				{
					dati.Add("Exception.StackTrace", e.Exception.StackTrace);
				}
				if (e.Exception.TargetSite != null)
				{
					dati.Add("Exception.TargetSite", e.Exception.TargetSite.ToString());
				}
				if (e.Exception.InnerException != null)
				{
					dati.Add("Exception.InnerException", e.Exception.InnerException.ToString());
				}
				if (e.Exception.Data != null)
				{
					dati.Add("Exception.Data", e.Exception.Data.ToString());
					if (e.Exception.Data.Values != null)
					{
						dati.Add("Exception.Data.Values", e.Exception.Data.Values.ToString());
					}
				}
				// codice_farmacia is the empty string until the host sends HOSTNAME, and is
				// included either way since it is never null in the shown code paths.
				if (codice_farmacia != null)
				{
					dati.Add("codice_farmacia", codice_farmacia);
				}
				client.UploadValues("http://errors.example/error", dati);
			}
			catch
			{
			}
			MessageBox.Show("E' avvenuto un errore irreversibile l'applicazione verra' terminata.\nDati errore: " + e.Exception.ToString());
			// ExitThread ends this thread's message loop, which closes the form and lets Main
			// return.
			Application.ExitThread();
		}

		/// <summary>
		/// Designer setup: a 784×562 black, double-buffered client, started centered and maximized,
		/// with the closing, load and shown handlers attached; the maximized size replaces the
		/// initial one.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TerminalEmulator));
			this.SuspendLayout();
			this.BackColor = System.Drawing.Color.Black;
			this.ClientSize = new System.Drawing.Size(784, 562);
			this.DoubleBuffered = true;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "TerminalEmulator";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.TerminalEmulator_FormClosing);
			this.Load += new System.EventHandler(this.TerminalEmulator_Load);
			this.Shown += new System.EventHandler(this.TerminalEmulator_Shown);
			this.ResumeLayout(false);
		}

		/// <summary>
		/// This first instance is discarded by InitUi, which creates and starts its own.
		/// </summary>
		private Timer refresh_timer = new Timer();
		/// <summary>
		/// OnResize reads only its Text: "-" reserves one extra text row of height.
		/// </summary>
		private Label btnShowBtn = new Label();

		/// <summary>
		/// Window state restored when Alt+F12 leaves full screen; FullScreen stores the state it
		/// replaces.
		/// </summary>
		public FormWindowState old_window_state = FormWindowState.Maximized;

		#region Variabili_di_Stato

		/// <summary>
		/// Lets other classes rerun the protected OnResize, which re-measures the font and the
		/// grid.
		/// </summary>
		public void chiama_OnResize(EventArgs e)
		{
			this.OnResize(e);
		}

		/// <summary>
		/// Text queued while the host has paused output with XOFF; DispatchMessage sends it in
		/// front of the next text once XOFF is cleared.
		/// </summary>
		private string OutBuff = "";
		/// <summary>
		/// Stack of KeyGrid copies: SSC pushes a copy and clears the grid, RSC pops the newest copy
		/// back.
		/// </summary>
		private List<string[][]> lstKeyGrid = new List<string[][]>();
		/// <summary>
		/// Raised after each received chunk; its handler ShowBuffer only invalidates the form.
		/// </summary>
		private event RefreshEventHandler RefreshEvent;
		/// <summary>
		/// Carries each decoded chunk to uc_TelnetParser.ParseString; callers raise it through
		/// Invoke, so handlers run on the window thread.
		/// </summary>
		private event RxdTextEventHandler RxdTextEvent;
		/// <summary>
		/// Grid size in cells; the constructor passes these to SetSize to build the arrays.
		/// </summary>
		private int Cols = 80;
		private int Rows = 25;
		/// <summary>
		/// Font family for the text; TerminalEmulator_Shown replaces it with TermCfg.TypeFace.
		/// </summary>
		public string TypeFace = FontFamily.GenericMonospace.GetName(0);
		/// <summary>
		/// Font size in points; OnResize overwrites it with the size that fills one cell.
		/// </summary>
		public float TypeSize = 16f;
		/// <summary>
		/// Normal white text is light gray, so bold white (WhiteBoldColor) stands out;
		/// ShowChar_set_color also uses it as the default text color.
		/// </summary>
		private Color WhiteColor = Color.FromArgb(196, 196, 196);
		private Color WhiteBoldColor = Color.FromArgb(255, 255, 255);
		/// <summary>
		/// Characters of a custom command collected by TelnetInterpreter between ESC ( 5 or ESC ( 8
		/// and ESC ( 9.
		/// </summary>
		private string ZentefenSeq = "";
		private PrintDialog PrintDialog1 = new PrintDialog();

		#endregion

		#region Funzioni_di_Sistema

		/// <summary>
		/// Creates the parsers, keyboard and caret and allocates the 80×25 grids; connecting and
		/// event wiring wait for TerminalEmulator_Shown, which reads the saved args.
		/// </summary>
		public TerminalEmulator(string[] args)
		{
			Logger.Log("Prima di initialize");
			InitializeComponent();

			// The form paints everything itself in OnPaint, buffered, without a separate
			// background erase message.
			SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);

			Logger.Log("B");
			// The keyboard keeps a reference to this form so it can toggle full screen, open
			// dialogs and refresh the highlight.
			Keyboard = new uc_Keyboard(this);
			Parser = new uc_Parser();
			NvtParser = new uc_TelnetParser();
			Caret = new uc_Caret();
			Modes = new uc_Mode();
			TabStops = new uc_TabStops();
			SavedCarets = new ArrayList();

			Logger.Log("C");
			Caret.Pos = new Point(0, 0);
			// Empty until GetFontInfo measures the font; OnResize later sets it to the window's
			// cell share.
			CharSize = new Size();
			this.Font = new Font(TypeFace, TypeSize, TypeStyle);
			FGColor = WhiteColor;

			Logger.Log("D");
			// Caret must already exist at this point, because SetSize resets its position.
			SetSize(Rows, Cols);

			// Kept for TerminalEmulator_Shown, which decides from their count between command-line
			// options and the saved configuration.
			Args = args;
		}

		private string[] Args;

		/// <summary>
		/// Runs once, 25 s after a Telnet connection is set up. stato_login 2 means the user name
		/// was sent; otherwise the user can exit (Yes), or edit the configuration (No) after which
		/// the program exits anyway, while Cancel leaves it running.
		/// </summary>
		private void timer_login_Elapsed(object sender, ElapsedEventArgs e)
		{
			timer_login.Stop();
			// Dropping the reference makes this a one-shot check and lets other code see that no
			// check is pending.
			timer_login = null;
			if (NvtParser.stato_login != 2)
			{
				if (connessione_linea_comando)
				{
					// A command-line start has no configuration dialog to fall back on, so the
					// only outcome is exit.
					MessageBox.Show("Non riesco a fare il login sulla macchina linux!", "Errore di comunicazione", MessageBoxButtons.OK);
					uscita_abilitata = true;
					Application.Exit();
				}
				else
				{
					DialogResult dlg_res = MessageBox.Show("Non riesco a fare il login sulla macchina linux, vuoi uscire?","Errore di comunicazione",MessageBoxButtons.YesNoCancel);
					if (dlg_res == DialogResult.Yes)
					{
						uscita_abilitata = true;
						Application.Exit();
					}
					else if (dlg_res == DialogResult.No)
					{
						// The dialog gets the configuration reread from storage; the program exits
						// after it closes whatever its result.
						ZENTEFENConfigura uConf = new ZENTEFENConfigura(Config.Load(), true, this);
						uConf.ShowDialog();
						uscita_abilitata = true;
						Application.Exit();
					}
				}
			}
		}

		/// <summary>
		/// Fits the fixed Cols×Rows grid to the client area: it searches a font size, then forces
		/// the cell size to an exact share of the window and centers the leftover pixels with
		/// H_offset and V_offset. Nothing happens until TerminalEmulator_Shown sets resize_enabled.
		/// </summary>
		protected override void OnResize(EventArgs e)
		{
			int newWidth = 0;
			int newHeight = 0;
			float step = 0.25f;

			if (resize_enabled == false)
			{
				return;
			}
			int rr;
			// When the label shows "-", one extra row is reserved, which makes each cell shorter.
			if (btnShowBtn.Text == "-")
			{
				rr = Rows + 1;
			}
			else
			{
				rr = Rows;
			}

			// The font is set once with TypeStyle before measuring; the loop below replaces it
			// with bold candidates.
			this.Font = new Font(TypeFace, TypeSize, TypeStyle);

			// Target cell: 10 px of total margin, then an integer share. Example: client 784×562
			// with 25 rows gives cury = 552 / 25 = 22 and curx = 774 / 80 = 9.
			int cury = (ClientRectangle.Height - 10);
			cury = cury / rr;

			int curx = (ClientRectangle.Width - 10);
			curx = curx / Cols;

			Graphics g = this.CreateGraphics();
			// Tries sizes 6 to 42 pt in quarter-point steps and stops at the first whose bold 'A'
			// is at least as wide and as tall as the target; if none reaches it, TypeSize stays
			// 42.
			for (float i = 6; i <= 42; i += step)
			{
				TypeSize = i;
				this.Font = new Font(TypeFace, TypeSize, FontStyle.Bold);
				DrawStringOffset = GetDrawStringOffset(g, 0, 0, 'A');
				Point TmpSize = GetCharSize(g);
				newWidth = TmpSize.X;
				newHeight = TmpSize.Y;
				// Both sides must reach the target, so the glyph may be larger than the cell in
				// one direction; the cell size is forced below anyway.
				if (newWidth >= curx && newHeight >= cury)
				{
					break;
				}
			}

			g.Dispose();

			CharSize.Height = newHeight;
			CharSize.Width = newWidth;

			// Remeasures at the chosen size, rebuilds the caret and erase bitmaps and leaves the
			// form font regular.
			GetFontInfo();

			// The measured size is replaced by the exact division so the grid fills the window
			// whatever the glyph measures.
			CharSize.Height = (ClientRectangle.Height - 10) / rr;
			CharSize.Width = (ClientRectangle.Width - 10) / Cols;


			base.OnResize(e);


			// Leftover pixels are split evenly. Continuing the example: 562 - 22·25 = 12 gives
			// V_offset 6, and 784 - 9·80 = 64 gives H_offset 32.
			int t_o = this.ClientRectangle.Height - (CharSize.Height * rr);
			int l_o = this.ClientRectangle.Width - (CharSize.Width * Cols);
			V_offset = t_o / 2;
			H_offset = l_o / 2;
			// The Uic view follows the same client size; Uic must already exist, which
			// TerminalEmulator_Shown ensures before enabling resize.
			ResizeUis();
			Uic.Resize();
			Invalidate();
		}

		/// <summary>
		/// Set as the last step of TerminalEmulator_Shown; until then OnPaint draws nothing,
		/// because configuration, character sets and fonts are not ready.
		/// </summary>
		bool fine_load = false;

		/// <summary>
		/// Draws either the Uic view or the character grid plus caret, never both, and may create
		/// the Uic view on the first paint after loading.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			if (!fine_load)
			{
				return;
			}
			if (Uic == null)
			{
				// InitUi needs a Graphics to measure text, and the paint event supplies one.
				InitUi(e.Graphics);
			}

			e.Graphics.SmoothingMode = SmoothingMode.HighSpeed;
			e.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SystemDefault;
			e.Graphics.TextContrast = 0;
			e.Graphics.PixelOffsetMode = PixelOffsetMode.Half;

			Graphics g = e.Graphics;
			if (Uic != null && Uic.active)
			{
				Uic.Draw(g);
				Ui ui = Uic.Include_web();
				// A web control returned by the view is added to the form once and focused; the
				// Contains check stops it being added again on later paints.
				if (ui != null && ui.wb != null && !Controls.Contains(ui.wb))
				{
					Controls.Add(ui.wb);
					ui.wb.Focus();
				}
			}
			else
			{
				Redraw(g);
				ShowCaret(g);
			}
		}

		/// <summary>
		/// Routes raw keyboard messages to uc_Keyboard instead of the default handling, so WinForms
		/// key events are not raised for them, and handles the custom system menu items. Dead-key
		/// messages still go to the base handler.
		/// </summary>
		protected override void WndProc(ref Message m)
		{
			const int WM_KEYFIRST = 0x0100;
			const int WM_KEYDOWN = 0x0100;
			const int WM_KEYUP = 0x0101;
			const int WM_CHAR = 0x0102;
			const int WM_DEADCHAR = 0x0103;
			const int WM_SYSKEYDOWN = 0x0104;
			const int WM_SYSKEYUP = 0x0105;
			const int WM_SYSCHAR = 0x0106;
			const int WM_SYSDEADCHAR = 0x0107;
			const int WM_KEYLAST = 0x0108;

			int msgType = m.Msg;
			switch (msgType)
			{
				case WM_KEYDOWN:
				case WM_KEYUP:
				case WM_CHAR:
				case WM_SYSKEYDOWN:
				case WM_SYSKEYUP:
				case WM_SYSCHAR:
					// All six message kinds go to one method, which tells key-down, key-up and
					// character messages apart by m.Msg.
					Keyboard.KeyDown(m);
					break;

				case WM_SYSCOMMAND:
					// For WM_SYSCOMMAND, WParam holds the menu item id, and msgType is reused to
					// hold it.
					msgType = m.WParam.ToInt32();
					switch (msgType)
					{
						case IDM_CONFIGURA:
							FormCfg.ShowDialog();
							break;
						case IDM_USCITA:
							uscita_abilitata = true;
							Close();
							break;
						case IDM_SALVA_UI:
							SalvaUI();
							break;
						case IDM_SCHERMO_INTERO:
							FullScreen();
							break;
						case IDM_ASSISTENZA:
							// Opens a fixed web page with the system's default handler.
							System.Diagnostics.Process.Start(@"https://get.teamviewer.com/ufiassist");
							break;
						// Standard system commands such as move, minimize and close must still
						// reach the base handler, or the window menu would stop working.
						default:
							base.WndProc(ref m);
							break;
					}
					break;
				default:
					base.WndProc(ref m);
					break;
			}
		}

		/// <summary>
		/// Saves Uic.Testo() to a file the user picks; an existing file is first copied to the same
		/// name plus .bak, overwriting an older backup.
		/// </summary>
		public void SalvaUI()
		{
			SaveFileDialog dlg = new SaveFileDialog();
			dlg.OverwritePrompt = true;
			dlg.DefaultExt = "ui";
			if (dlg.ShowDialog() == DialogResult.OK)
			{
				if (File.Exists(dlg.FileName))
				{
					File.Copy(dlg.FileName, dlg.FileName + ".bak", true);
				}
				File.WriteAllText(dlg.FileName, Uic.Testo());
			}
		}
		/// <summary>
		/// Enters full screen by removing the border and maximizing, keeping the previous state in
		/// old_window_state; leaving full screen is handled by the Alt+F12 shortcut in uc_Keyboard.
		/// </summary>
		private void FullScreen()
		{
			FormBorderStyle = FormBorderStyle.None;
			old_window_state = WindowState;
			WindowState = FormWindowState.Maximized;
		}

		/// <summary>
		/// Where the last button press happened; OnMouseClick uses it for swipe detection and the
		/// long-press tick sends its click there.
		/// </summary>
		private Point posizione_mouse_down;
		/// <summary>
		/// Non-null while a left press may still become a long press; after firing it stays stopped
		/// but non-null, which tells OnMouseClick to ignore the release.
		/// </summary>
		private Timer timer_mouse_down;

		#endregion

		#region Funzioni_di_Disegno

		/// <summary>
		/// Repaints the whole form after hover highlighting changes.
		/// </summary>
		private void OnMouseMove_redraw()
		{
			this.Invalidate(new System.Drawing.Rectangle(0, 0, this.Width, this.Height));
		}

		/// <summary>
		/// Highlights every cell in the hovered row whose key string equals the hovered cell's and
		/// shows the hand cursor; outside the grid or on a cell without a key the cursor returns to
		/// default.
		/// </summary>
		private void OnMouseMove_set_inverse_cur(int col, int row)
		{
			if (row >= 0 && row < Rows && col >= 0 && col < Cols && KeyGrid[row][col] != null)
			{
				Cursor.Current = System.Windows.Forms.Cursors.Hand;

				for (int i = 0; i < KeyGrid[row].Length; i++)
				{
					// String == compares contents, so every cell of the row holding the same text
					// is highlighted together.
					if (KeyGrid[row][i] != null && KeyGrid[row][col] == KeyGrid[row][i])
					{
						AttribGrid[row][i].IsInverse = true;
					}
				}
			}
			else
			{
				Cursor.Current = System.Windows.Forms.Cursors.Default;
			}

		}

		/// <summary>
		/// Clears the hover highlight on every cell; indexing the arrays writes the structs in
		/// place rather than into copies.
		/// </summary>
		private void OnMouseMove_set_inverse()
		{
			for (int i = 0; i < AttribGrid.Length; i++)
			{
				for (int ii = 0; ii < AttribGrid[i].Length; ii++)
				{
					AttribGrid[i][ii].IsInverse = false;
				}
			}
		}

		/// <summary>
		/// Any movement cancels a pending long press. With the Uic view active only the cursor
		/// shape changes; otherwise, when the left button is not held, the key cell under the
		/// pointer is highlighted.
		/// </summary>
		protected override void OnMouseMove(MouseEventArgs CurArgs)
		{
			if (timer_mouse_down != null)
			{
				timer_mouse_down.Stop();
				timer_mouse_down = null;
			}
			if (Uic != null && Uic.active)
			{
				if (Uic.UiCliccabile(CurArgs.Location))
				{
					Cursor = Cursors.Hand;
				}
				else
				{
					Cursor.Current = System.Windows.Forms.Cursors.Default;
				}
				return;
			}

			if (CurArgs.Button != MouseButtons.Left)
			{
				// Integer division truncates toward zero, so a point less than one cell left of
				// H_offset still maps to column 0. Example: X = 30, H_offset = 32 and width 9 give
				// -2 / 9 = 0.
				int col = (CurArgs.X - H_offset) / CharSize.Width;
				int row = (CurArgs.Y - V_offset) / CharSize.Height;
				OnMouseMove_set_inverse();
				OnMouseMove_set_inverse_cur(col, row);
				OnMouseMove_redraw();
				return;
			}

		}

		/// <summary>
		/// Routes the second click of a double click through the normal click logic, so its key
		/// string is sent again.
		/// </summary>
		protected override void OnMouseDoubleClick(MouseEventArgs e)
		{
			OnMouseClick(e);
		}

		/// <summary>
		/// Fires 800 ms into a held left press and sends the Uic view's right-button response for
		/// the press position; the timer is stopped but kept, which marks the press as consumed.
		/// </summary>
		private void timer_mouse_down_Tick(object sender, EventArgs e)
		{
			if (timer_mouse_down != null)
			{
				timer_mouse_down.Stop();
			}
			string risp = Uic.UiRetClick(posizione_mouse_down, MouseButtons.Right, true);
			if (risp != null)
			{
				DispatchMessage(this, risp);
			}
		}


		/// <summary>
		/// Starts the long-press timer for the left button and records the press point for long
		/// press and swipe detection.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			if (timer_mouse_down != null)
			{
				timer_mouse_down.Stop();
			}
			if (e.Button == MouseButtons.Left)
			{
				timer_mouse_down = new Timer();
				timer_mouse_down.Interval = 800;
				timer_mouse_down.Tick += timer_mouse_down_Tick;
				timer_mouse_down.Start();
			}
			posizione_mouse_down = e.Location;
		}

		/// <summary>
		/// WinForms raises MouseClick before MouseUp, so OnMouseClick still sees the stopped timer
		/// of a long press before it is cleared here.
		/// </summary>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			if (timer_mouse_down != null)
			{
				timer_mouse_down.Stop();
				timer_mouse_down = null;
			}
		}

		/// <summary>
		/// Handles, in this order: the release of a long press (ignored), Ctrl+click copying,
		/// middle-click paste, swipes and clicks on the Uic view, and finally grid cells with key
		/// strings.
		/// </summary>
		protected override void OnMouseClick(MouseEventArgs CurArgs)
		{
			// A stopped timer that was not cleared means the long-press tick already sent its
			// response.
			if (timer_mouse_down != null && timer_mouse_down.Enabled == false)
			{
				return;
			}
			// Ctrl+click copies the hovered element's testo, or its etichetta when testo is empty,
			// trimmed, and sends nothing to the host.
			if (Keyboard.CtrlIsDown)
			{
				Ui ui = Uic.HoverUi(CurArgs.Location);
				if (ui != null)
				{
					if (ui.testo != null && ui.testo.Length > 0)
					{
						Clipboard.SetText(ui.testo.Trim());
						return;
					}
					else if (ui.etichetta != null && ui.etichetta.Length > 0)
					{
						Clipboard.SetText(ui.etichetta.Trim());
						return;
					}
				}
				return;
			}

			// Middle click sends the clipboard text as if typed; DispatchMessage turns characters
			// above U+00FF into '?'.
			if (CurArgs.Button == MouseButtons.Middle)
			{
				DispatchMessage(this, Clipboard.GetText());
				return;
			}

			if (Uic != null && Uic.active)
			{
				double scorrimento_larghezza = 0.1;
				double scorrimento_altezza = 0.05;
				// A swipe is a release within 10% of the width sideways and at least 5% of the
				// height up or down from the press. Example: an 800×600 form needs the release
				// within 80 px sideways and 30 px or more vertically.
				if (CurArgs.X >= posizione_mouse_down.X - (this.Width * scorrimento_larghezza) && CurArgs.X <= posizione_mouse_down.X + (this.Width * scorrimento_larghezza)
					&& (CurArgs.Y >= posizione_mouse_down.Y + (this.Height * scorrimento_altezza) || CurArgs.Y <= posizione_mouse_down.Y - (this.Height * scorrimento_altezza)))
				{
					// Dragging down sends ESC [ 5 ~ (Page Up), dragging up sends ESC [ 6 ~ (Page
					// Down).
					if (CurArgs.Y >= posizione_mouse_down.Y + (this.Height * scorrimento_altezza))
					{
						DispatchMessage(this,"\x1b[5~");
					}
					else
					{
						DispatchMessage(this,"\x1b[6~");
					}
				}
				else
				{
					string risp = Uic.UiRetClick(CurArgs.Location, CurArgs.Button, true);
					if (risp != null)
					{
						DispatchMessage(this, risp);
					}
				}
				return;
			}

			// Grid coordinates of the click, using the same truncating division as OnMouseMove.
			int col = (CurArgs.X - H_offset) / CharSize.Width;
			int row = (CurArgs.Y - V_offset) / CharSize.Height;
			if (col < 0 || col > Cols - 1 || row < 0 || row > Rows - 1)
			{
				return;
			}
			// A cell without a key string sends CR only when its background is white; any other
			// such click does nothing.
			if (KeyGrid[row][col] == null)
			{
				if (AttribGrid[row][col].BGColor == Color.White)
				{
					DispatchMessage(this,"\r");
				}
				return;
			}
			DispatchMessage(this, KeyGrid[row][col]);
		}

		/// <summary>
		/// Each wheel event sends one cursor-up or cursor-down sequence, whatever the size of
		/// Delta.
		/// </summary>
		protected override void OnMouseWheel(MouseEventArgs CurArgs)
		{
			if (CurArgs.Delta == 0)
			{
				return;
			}
			string c = "";
			if (CurArgs.Delta > 0)
			{
				c = "\x1b[A";
			}
			else
			{
				c = "\x1b[B";
			}
			DispatchMessage(this, c);
		}

		/// <summary>
		/// True while Alt is held; ShowChar_set_color then highlights every cell that has a key
		/// string.
		/// </summary>
		private bool ShowTouchFields;

		#endregion

		#region Funzioni_di_Testo

		#region Configura Connessione e Invia/Ricevi

		/// <summary>
		/// Receive-completion delegate of the Telnet socket.
		/// </summary>
		private AsyncCallback callbackProc;
		/// <summary>
		/// Created on the first send and reused for every BeginSend.
		/// </summary>
		private AsyncCallback callbackEndDispatch;
		/// <summary>
		/// Telnet socket; it stays null for SSH2, which is how DispatchMessage picks the transport.
		/// </summary>
		private Socket CurSocket;
		/// <summary>
		/// Set by DC3 and cleared by DC1 from the host; while set, outgoing text is queued in
		/// OutBuff.
		/// </summary>
		private bool XOFF;
		/// <summary>
		/// True when the connection came from command-line options; connection and login failures
		/// then exit instead of offering the configuration dialog.
		/// </summary>
		bool connessione_linea_comando = false;

		/// <summary>
		/// Starts an asynchronous IPv4 TCP connect. HostName must be an IP literal: IPAddress.Parse
		/// throws FormatException for a name, and TerminalEmulator_Shown treats that as a failed
		/// connection. The connect finishes in ConnectCallback on a thread-pool thread.
		/// </summary>
		private void ConnectTelnet(string HostName, int porta)
		{
			this.Focus();
			CurSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

			CurSocket.Blocking = false;
			IPAddress addr = System.Net.IPAddress.Parse(HostName);
			CurSocket.BeginConnect(addr, porta, new AsyncCallback(ConnectCallback), CurSocket);
		}

		/// <summary>
		/// Shows the message and asks the application to exit; it returns "0" in every case, so
		/// each caller's second, detailed message box is shown too.
		/// </summary>
		private string Visualizza_Box_Uscita(string p)
		{
			MessageBox.Show(p);
			Application.Exit();
			return "0";
		}

		/// <summary>
		/// Opens an SSH2 session with password authentication and an interactive shell. reader
		/// receives the shell output, and its _pf channel is what DispatchMessage uses to send.
		/// Connect and handshake run synchronously on the window thread and throw on failure.
		/// </summary>
		private void ConnectSSH2(string hostname, string username, string password, int port)
		{
			this.Focus();

			SSHConnectionParameter p = new SSHConnectionParameter();
			p.UserName = username;
			p.Password = password;
			p.Protocol = SSHProtocol.SSH2;
			p.AuthenticationType = AuthenticationType.Password;
			p.WindowSize = 4096;
			reader = new Reader(this);

			SSHConnection conn;

			IPAddress ip;
			// A literal IP is used as is; otherwise the first address DNS returns is used, IPv4 or
			// IPv6, and the socket family follows it.
			if (IPAddress.TryParse(hostname, out ip) == false)
			{
				ip = System.Net.Dns.GetHostEntry(hostname).AddressList[0];
			}
			Socket s = new Socket(ip.AddressFamily, SocketType.Stream, ProtocolType.Tcp);

			s.Connect(new IPEndPoint(ip, port));
			conn = SSHConnection.Connect(p, reader, s);
			// The reader gets the connection first and the channel after OpenShell;
			// DispatchMessage sends through the channel.
			reader._conn = conn;

			SSHChannel channel = conn.OpenShell(reader);
			reader._pf = channel;
		}

		/// <summary>
		/// Null restores the default title; the UITITLE command passes the host's text.
		/// </summary>
		private void Window_Title(string s)
		{
			if (s == null)
			{
				this.Text = "ZentefenTerm";
				return;
			}
			this.Text = s;
		}

		/// <summary>
		/// Runs on a thread-pool thread when the Telnet connect finishes and starts the receive
		/// loop with a fresh state object. A failure here, such as a refused connection, shows a
		/// message and exits the program.
		/// </summary>
		private void ConnectCallback(IAsyncResult ar)
		{
			try
			{
				Socket socket = (Socket)ar.AsyncState;
				socket.EndConnect(ar);
				if (socket.Connected)
				{
					uc_CommsStateObject CurState = new uc_CommsStateObject();
					CurState.Socket = socket;
					callbackProc = new AsyncCallback(OnReceivedData);
					// The same state object and its 8192-byte buffer are reused by every later
					// receive.
					socket.BeginReceive(CurState.Buffer, 0, CurState.Buffer.Length, SocketFlags.None, callbackProc, CurState);
				}
			}
			catch (Exception exc)
			{
				uscita_abilitata = true;
				if (Visualizza_Box_Uscita("E' avvenuto un errore di connessione") == "0")
				{
					MessageBox.Show(exc.Message + "\n" + exc.ToString());
				}
			}
		}

		/// <summary>
		/// Body of the Telnet receive loop, on a thread-pool thread. Each non-empty chunk is
		/// decoded, handed to the window thread, and only then is the next receive started; a
		/// zero-length read means the host closed the connection, so the socket is shut down and
		/// the loop ends.
		/// </summary>
		private void OnReceivedData(IAsyncResult ar)
		{
			uc_CommsStateObject CurState = (uc_CommsStateObject)ar.AsyncState;
			int BytesReceived;
			try
			{
				// A failing receive ends the program after a message.
				BytesReceived = CurState.Socket.EndReceive(ar);
			}
			catch
			{
				MessageBox.Show("E' avvenuto un errore di comunicazione il programma verra' chiuso" , "Errore di comunicazione",MessageBoxButtons.OK);
				uscita_abilitata = true;
				Application.Exit();
				return;
			}
			if (BytesReceived > 0)
			{
				string strTmp = "";
				// One char per byte with the same code 0 to 255, so telnet command bytes such as
				// 255 reach uc_TelnetParser unchanged.
				for (int i = 0; i < BytesReceived; i++)
				{
					strTmp += System.Convert.ToChar(CurState.Buffer[i]).ToString();
				}
				try
				{
					// Invoke waits for the parsers; an exception they throw comes back here and is
					// discarded, so the rest of that chunk is not parsed but receiving continues.
					Invoke(RxdTextEvent, new object[] { String.Copy(strTmp) });
				}
				catch
				{

				}
				try
				{
					Invoke(RefreshEvent);
				}
				catch
				{

				}
				// Because this runs after both Invoke calls have returned, chunks are parsed
				// strictly in arrival order.
				CurState.Socket.BeginReceive(CurState.Buffer, 0, CurState.Buffer.Length, SocketFlags.None, new AsyncCallback(OnReceivedData), CurState);
			}
			else
			{
				CurState.Socket.Shutdown(SocketShutdown.Both);
				CurState.Socket.Close();
			}
		}

		/// <summary>
		/// Sends text to the host and is also the handler of uc_Keyboard.KeyboardEvent. Each char
		/// becomes one byte, so callers write control sequences and telnet bytes as chars below
		/// 256.
		/// </summary>
		public void DispatchMessage(object sender, string strText)
		{
			// While paused, text is appended to OutBuff; ExecuteChar sends an empty string on DC1,
			// which flushes the queue through the code below.
			if (XOFF)
			{
				OutBuff += strText;
				return;
			}

			int i = 0;
			try
			{
				byte[] CurBytes;
				if (OutBuff != "")
				{
					strText = OutBuff + strText;
					OutBuff = "";
				}
				CurBytes = new byte[strText.Length];

				i = 0;
				// Example: 'é' (233) becomes byte 233.
				while (i < strText.Length)
				{
					CurBytes[i] = strText[i] > 255 ? (byte)'?' : System.Convert.ToByte(strText[i]); // fuori da Latin-1: '?'
					++i;
				}

				if (callbackEndDispatch == null)
				{
					callbackEndDispatch = new AsyncCallback(EndDispatchMessage);
				}
				// Without a Telnet socket the SSH2 channel is used, and its send runs on the
				// calling thread.
				if (CurSocket == null)
				{
					reader._pf.Transmit(CurBytes);
				}
				else
				{
					try
					{
						// Completion is handled in EndDispatchMessage on a thread-pool thread.
						CurSocket.BeginSend(CurBytes, 0, CurBytes.Length, SocketFlags.None, callbackEndDispatch, CurSocket);
					}
					catch (Exception exc)
					{
						uscita_abilitata = true;
						if (Visualizza_Box_Uscita("E' avvenuto un errore di comunicazione") == "0")
						{
							MessageBox.Show("error communicating with socket\n" + exc.ToString());
						}
					}
				}
			}
			catch (Exception exc)
			{
				uscita_abilitata = true;
				if (Visualizza_Box_Uscita("E' avvenuto un errore di comunicazione") == "0")
				{
					MessageBox.Show("DispatchMessage: " + exc.Message);
				}
			}
		}

		/// <summary>
		/// Completes a Telnet send; a failed send shows a message and exits the program.
		/// </summary>
		private void EndDispatchMessage(IAsyncResult ar)
		{
			try
			{
				Socket socket = (Socket)ar.AsyncState;
				socket.EndSend(ar);
			}
			catch (Exception exc)
			{
				uscita_abilitata = true;
				if (Visualizza_Box_Uscita("E' avvenuto un errore di comunicazione") == "0")
				{
					MessageBox.Show("EndDispatchMessage: " + exc.Message);
				}
			}
		}


		/// <summary>
		/// Writes one printable character at the caret and advances it. Wrapping is deferred: at
		/// the last column CaretRight sets Caret.EOL instead of moving, and the next printed
		/// character first does LF and CR. Example with 80 columns: a char at column 79 stays
		/// there, and the next one lands at column 0 of the following row, scrolling if needed.
		/// </summary>
		private void PrintChar(char CurChar)
		{
			if (Caret.EOL)
			{
				LineFeed();
				CarriageReturn();
				Caret.EOL = false;
			}

			int column = Caret.Pos.X;
			int row = Caret.Pos.Y;
			// The current attributes are copied into the cell, since CharAttribStruct is a struct.
			AttribGrid[row][column] = CharAttribs;
			// Overwriting a cell removes any key string on it, so clickable areas disappear when
			// the host writes over them.
			if (KeyGrid[row][column] != null)
			{
				KeyGrid[row][column] = null;
			}
			if (Cursor.Current != Cursors.Default)
			{
				Cursor.Current = Cursors.Default;
			}
			// A single shift from SS2 or SS3 picks the set for this one character only and is then
			// cleared.
			if (CharAttribs.GS != null)
			{
				CurChar = uc_Chars.Get(CurChar, AttribGrid[row][column].GS.Set, AttribGrid[row][column].GR.Set);
				if (CharAttribs.GS.Set == uc_Chars.Sets.DECSG)
				{
					// IsDECSG tells ShowChar to draw line-drawing characters as lines instead of
					// glyphs.
					AttribGrid[row][column].IsDECSG = true;
				}
				CharAttribs.GS = null;
			}
			else
			{
				CurChar = uc_Chars.Get(CurChar, AttribGrid[row][column].GL.Set, AttribGrid[row][column].GR.Set);
				if (CharAttribs.GL.Set == uc_Chars.Sets.DECSG)
				{
					AttribGrid[row][column].IsDECSG = true;
				}
			}
			CharGrid[row][column] = CurChar;
			CaretRight();
		}
		#endregion

		#region Parte_Grafica
		/// <summary>
		/// Measures where GDI+ places a character's ink inside its layout box and adds the
		/// configured fine-tune offsets; ShowChar_draw_string subtracts the result so the glyph
		/// starts at the cell corner.
		/// </summary>
		private Point GetDrawStringOffset(Graphics CurGraphics, int X, int Y, char CurChar)
		{
			CharacterRange[] CurCharRange = { new CharacterRange(0, 1) };
			RectangleF layoutRect = new RectangleF(X, Y, 100, 100);
			StringFormat format = new StringFormat();
			format.SetMeasurableCharacterRanges(CurCharRange);
			RectangleF CurRect = CurGraphics.MeasureCharacterRanges(CurChar.ToString(), this.Font, layoutRect, format)[0].GetBounds(CurGraphics);

			return new Point((int)(CurRect.X + TermCfg.DrawStringOffsetX), (int)(CurRect.Y + TermCfg.DrawStringOffsetY));
		}

		/// <summary>
		/// Measures one 'A' in the current font and adds the configured size offsets; X is the cell
		/// width and Y its height in pixels.
		/// </summary>
		private Point GetCharSize(Graphics CurGraphics)
		{
			CharacterRange[] CurCharRangeB = { new CharacterRange(0, 1) };
			RectangleF layoutRectB = new RectangleF(0, 0, 100, 100);
			StringFormat formatB = new StringFormat();
			formatB.SetMeasurableCharacterRanges(CurCharRangeB);
			RectangleF CurRectB = CurGraphics.MeasureCharacterRanges("A", this.Font, layoutRectB, formatB)[0].GetBounds(CurGraphics);
			return new Point((int)(CurRectB.Width + TermCfg.CharSizeOffsetX), (int)(CurRectB.Height + TermCfg.CharSizeOffsetY));
		}

		/// <summary>
		/// Draws one cell. Y and X are the cell's pixel position, while y and x are its row and
		/// column, used to compare neighbour backgrounds and key strings; x1..x2 and y1..y2 are the
		/// cell rectangle in window coordinates.
		/// </summary>
		private void ShowChar(Graphics CurGraphics, char CurChar, int Y, int X, CharAttribStruct CurAttribs, int x, int y)
		{
			int x1 = X + H_offset;
			int x2 = X + H_offset + EraseBitmap.Width;
			int y1 = Y + V_offset;
			int y2 = Y + V_offset + EraseBitmap.Height;

			Color Upper_Shadow = Color.FromArgb(200, 200, 200);
			Color Lower_Shadow = Color.FromArgb(80, 80, 80);

			Color CurFGColor = FGColor;
			Color CurBGColor = this.BackColor;


			// Called for every drawn cell, so the Telnet auto-login happens during the first paint
			// after a prompt arrived; it runs before the empty-cell check.
			ShowChar_check_login();

			// Empty cells draw nothing, not even a background.
			if (CurChar == 0)
			{
				return;
			}
			if (CurAttribs.IsBlinking)
			{
				CurFGColor = TermCfg.BlinkColor;
			}
			else
			{
				CurFGColor = CurAttribs.FGColor;
			}
			CurBGColor = CurAttribs.BGColor;
			ShowChar_set_color(ref CurAttribs, x, y, ref CurFGColor, ref CurBGColor);
			ShowChar_draw(CurGraphics, Y, X, ref CurAttribs, x, y, x1, x2, y1, y2, ref CurBGColor, ref Upper_Shadow, ref Lower_Shadow);

			Font fnt = ShowChar_create_font(ref CurAttribs, ref CurFGColor, ref CurBGColor);
			// Line-drawing letters in a DEC special graphics cell are drawn as lines; every other
			// character, including those uc_Chars.Get converted, goes to DrawString.
			if (CurAttribs.IsDECSG)
			{
				switch (CurChar)
				{
					case 'j':
					case '`':
					case 'k':
					case 'l':
					case 'm':
					case 'n':
					case 'q':
					case 't':
					case 'u':
					case 'v':
					case 'w':
					case 'x':
						ShowSpecialChar(CurGraphics, CurChar, Y + V_offset, X + H_offset, CurFGColor, CurBGColor);
						return;
				}
			}
			ShowChar_draw_string(CurGraphics, CurChar, Y, X, CurFGColor, fnt);
		}

		/// <summary>
		/// Returns a cached font, rebuilt only when TypeSize has changed. Bold is chosen for bold
		/// text and also for any white background or black text.
		/// </summary>
		private Font ShowChar_create_font(ref CharAttribStruct CurAttribs, ref Color CurFGColor, ref Color CurBGColor)
		{
			if (CurAttribs.IsBold == true || CurBGColor == Color.White || CurFGColor == Color.Black)
			{
				if (fnt_bold == null || TypeSize != fnt_bold.Size)
				{
					fnt_bold = new Font(TypeFace, TypeSize, FontStyle.Bold);
				}
				return fnt_bold;
			}
			else
			{
				if (fnt_regu == null || TypeSize != fnt_regu.Size)
				{
					fnt_regu = new Font(TypeFace, TypeSize, FontStyle.Regular);
				}
				return fnt_regu;
			}
		}

		private Font fnt_bold;
		private Font fnt_regu;
		private SolidBrush tmpFGBrush;
		/// <summary>
		/// The brush is kept and replaced only when the color differs from the last one used.
		/// </summary>
		private void ShowChar_draw_string(Graphics CurGraphics, char CurChar, int Y, int X, Color CurFGColor, Font fnt)
		{
			if (tmpFGBrush == null || tmpFGBrush.Color != CurFGColor)
			{
				tmpFGBrush = new SolidBrush(CurFGColor);
			}
			// The glyph is placed at the cell position plus the grid margins, minus the measured
			// ink offset.
			CurGraphics.DrawString(CurChar.ToString(), fnt, tmpFGBrush, new PointF(X - DrawStringOffset.X + H_offset, Y - DrawStringOffset.Y + V_offset));
		}

		/// <summary>
		/// Paints a cell background and, on colored cells, a bevel. The fill is skipped for
		/// transparent backgrounds and for the form's own color, which already shows there.
		/// </summary>
		private void ShowChar_draw(Graphics CurGraphics, int Y, int X, ref CharAttribStruct CurAttribs, int x, int y, int x1, int x2, int y1, int y2, ref Color CurBGColor, ref Color Upper_Shadow, ref Color Lower_Shadow)
		{
			if (CurBGColor.A > 0 && CurBGColor != this.BackColor)
			{
				EraseBuffer.Clear(CurBGColor);
				CurGraphics.DrawImageUnscaled(EraseBitmap, X + H_offset, Y + V_offset);
				// Bevel edges are drawn only where the neighbour's background differs, so a run of
				// equally colored cells looks like one raised block: light on top and left, dark
				// on bottom and right. White cells use a softer pair of shades.
				if (CurBGColor != TermCfg.ColoreSfondo && CurBGColor != Color.Black && !CurAttribs.IsInverse)
				{
					if (CurBGColor != Color.White)
					{
						Upper_Shadow = Color.FromArgb(200, 200, 200);
						Lower_Shadow = Color.FromArgb(80, 80, 80);
					}
					else
					{
						Upper_Shadow = Color.FromArgb(196 - 64, 196 - 64, 196 - 64);
						Lower_Shadow = Color.FromArgb(196, 196, 196);
					}

					Pen Upper_Pen = new Pen(Upper_Shadow, 1);
					Pen Lower_Pen = new Pen(Lower_Shadow, 1);
					// x == 0 is tested first so the left neighbour is never read at column 0; the
					// other three edges guard the first row, last column and last row the same
					// way.
					if (x == 0 || AttribGrid[y][x].BGColor != AttribGrid[y][x - 1].BGColor)
					{
						CurGraphics.DrawLine(Upper_Pen, x1, y1, x1, y2);
					}
					if (y == 0 || AttribGrid[y][x].BGColor != AttribGrid[y - 1][x].BGColor)
					{
						CurGraphics.DrawLine(Upper_Pen, x1 - 1, y1, x2 - 1, y1);
					}

					if (x == Cols - 1 || AttribGrid[y][x].BGColor != AttribGrid[y][x + 1].BGColor)
					{
						CurGraphics.DrawLine(Lower_Pen, x2 - 1, y1, x2 - 1, y2);
						CurGraphics.DrawLine(Lower_Pen, x2, y1 - 1, x2, y2);
					}
					if (y == Rows - 1 || AttribGrid[y][x].BGColor != AttribGrid[y + 1][x].BGColor)
					{
						CurGraphics.DrawLine(Lower_Pen, x1 - 1, y2 + 1, x2, y2 + 1);
						CurGraphics.DrawLine(Lower_Pen, x1, y2, x2, y2);
					}
					Upper_Pen.Dispose();
					Lower_Pen.Dispose();
				}
			}
		}

		/// <summary>
		/// Resolves the final colors. The all-zero color left by ClearCharAttribs means terminal
		/// default and becomes the configured text color or WhiteColor; Color.Black has alpha 255,
		/// so it is not a default. Inverse cells and Alt-highlighted key cells get indigo on dark
		/// backgrounds and dark violet elsewhere. With inverti_bg, black backgrounds take the
		/// configured background and white text may take the configured text color.
		/// </summary>
		private void ShowChar_set_color(ref CharAttribStruct CurAttribs, int x, int y, ref Color CurFGColor, ref Color CurBGColor)
		{
			if (CurFGColor.A == 0 && CurFGColor.R == 0 && CurFGColor.G == 0 && CurFGColor.B == 0)
			{
				if (TermCfg.inverti_fg)
				{
					CurFGColor = TermCfg.ColoreTesto;
				}
				else
				{
					CurFGColor = WhiteColor;
				}
			}

			if (CurAttribs.IsInverse || (ShowTouchFields && KeyGrid[y][x] != null))
			{
				if (CurBGColor == TermCfg.ColoreSfondo || CurBGColor == Color.Black)
				{
					CurBGColor = Color.Indigo;
				}
				else
				{
					CurBGColor = Color.DarkViolet;
				}
			}
			if (TermCfg.inverti_bg)
			{
				if (CurBGColor == Color.Black)
				{
					CurBGColor = TermCfg.ColoreSfondo;
					if (TermCfg.inverti_fg)
					{
						if (CurFGColor == WhiteColor || CurFGColor == WhiteBoldColor)
						{
							CurFGColor = TermCfg.ColoreTesto;
						}
					}
				}
			}
		}

		/// <summary>
		/// Telnet auto-login: uc_TelnetParser sets stato_login to 1 when a chunk holds ':' after
		/// its first character.
		/// </summary>
		private void ShowChar_check_login()
		{
			if (NvtParser.stato_login == 1)
			{
				if (TermCfg.ConnectionType == (int)ConnectionTypes.Telnet)
				{
					ShowChar_check_login_sleep();
				}
			}
		}

		/// <summary>
		/// Blocks the window thread for one second, sends the configured user name plus CR, or a
		/// fixed default when the name has at most one character, and sets stato_login to 2 so it
		/// is sent once and timer_login_Elapsed sees the login done.
		/// </summary>
		private void ShowChar_check_login_sleep()
		{
			Thread.Sleep(1000);
			if (TermCfg.Username == null || TermCfg.Username.Length <= 1)
			{
				DispatchMessage(this, "zentefen\r");
			}
			else
			{
				DispatchMessage(this, TermCfg.Username + "\r");
			}
			NvtParser.stato_login = 2;
		}

		/// <summary>
		/// Draws DEC special graphics line characters with 1 px lines through the cell center: 'q'
		/// horizontal, 'x' vertical, 'l' 'k' 'm' 'j' corners, 't' 'u' 'v' 'w' tees and 'n' a cross.
		/// Example: a 9×22 cell at (32, 6) draws 'q' from (32, 17) to (41, 17).
		/// </summary>
		private void ShowSpecialChar(Graphics CurGraphics, char CurChar, int Y, int X, Color CurFGColor, Color CurBGColor)
		{
			if (CurChar == 0)
			{
				return;
			}
			switch (CurChar)
			{
				// '`' is drawn as a mesh of lines every 3 px plus closing right and bottom lines.
				case '`':
					int VertCount = 0;
					while (VertCount < CharSize.Height)
					{
						CurGraphics.DrawLine(new Pen(CurFGColor, 1), X, Y + VertCount, X + CharSize.Width, Y + VertCount);
						VertCount += 3;
					}
					CurGraphics.DrawLine(new Pen(CurFGColor, 1), X, Y + CharSize.Height, X + CharSize.Width, Y + CharSize.Height);
					int HorzCount = 0;
					while (HorzCount < CharSize.Width)
					{
						CurGraphics.DrawLine(new Pen(CurFGColor, 1), X + HorzCount, Y, X + HorzCount, Y + CharSize.Height);
						HorzCount += 3;
					}
					CurGraphics.DrawLine(new Pen(CurFGColor, 1), X + CharSize.Width, Y, X + CharSize.Width, Y + CharSize.Height);
					break;
				case 'l':
					CurGraphics.DrawLine(new Pen(CurFGColor, 1), X + CharSize.Width / 2 - 1, Y + CharSize.Height / 2, X + CharSize.Width, Y + CharSize.Height / 2);
					CurGraphics.DrawLine(new Pen(CurFGColor, 1), X + CharSize.Width / 2, Y + CharSize.Height / 2, X + CharSize.Width / 2, Y + CharSize.Height);
					break;
				case 'q':
					CurGraphics.DrawLine(new Pen(CurFGColor, 1), X, Y + CharSize.Height / 2, X + CharSize.Width, Y + CharSize.Height / 2);
					break;
				case 'w':
					CurGraphics.DrawLine(new Pen(CurFGColor, 1), X, Y + CharSize.Height / 2, X + CharSize.Width, Y + CharSize.Height / 2);
					CurGraphics.DrawLine(new Pen(CurFGColor, 1), X + CharSize.Width / 2, Y + CharSize.Height / 2, X + CharSize.Width / 2, Y + CharSize.Height);
					break;
				case 'k':
					CurGraphics.DrawLine(new Pen(CurFGColor, 1), X, Y + CharSize.Height / 2, X + CharSize.Width / 2, Y + CharSize.Height / 2);
					CurGraphics.DrawLine(new Pen(CurFGColor, 1), X + CharSize.Width / 2, Y + CharSize.Height / 2, X + CharSize.Width / 2, Y + CharSize.Height);
					break;
				case 'x':
					CurGraphics.DrawLine(new Pen(CurFGColor, 1), X + CharSize.Width / 2, Y, X + CharSize.Width / 2, Y + CharSize.Height);
					break;
				case 't':
					CurGraphics.DrawLine(new Pen(CurFGColor, 1), X + CharSize.Width / 2, Y, X + CharSize.Width / 2, Y + CharSize.Height);
					CurGraphics.DrawLine(new Pen(CurFGColor, 1), X + CharSize.Width / 2, Y + CharSize.Height / 2, X + CharSize.Width, Y + CharSize.Height / 2);
					break;
				case 'n':
					CurGraphics.DrawLine(new Pen(CurFGColor, 1), X + CharSize.Width / 2, Y, X + CharSize.Width / 2, Y + CharSize.Height);
					CurGraphics.DrawLine(new Pen(CurFGColor, 1), X, Y + CharSize.Height / 2, X + CharSize.Width, Y + CharSize.Height / 2);
					break;
				case 'u':
					CurGraphics.DrawLine(new Pen(CurFGColor, 1), X, Y + CharSize.Height / 2, X + CharSize.Width / 2, Y + CharSize.Height / 2);
					CurGraphics.DrawLine(new Pen(CurFGColor, 1), X + CharSize.Width / 2, Y, X + CharSize.Width / 2, Y + CharSize.Height);
					break;
				case 'm':
					CurGraphics.DrawLine(new Pen(CurFGColor, 1), X + CharSize.Width / 2, Y + CharSize.Height / 2, X + CharSize.Width, Y + CharSize.Height / 2);
					CurGraphics.DrawLine(new Pen(CurFGColor, 1), X + CharSize.Width / 2, Y, X + CharSize.Width / 2, Y + CharSize.Height / 2);
					break;
				case 'v':
					CurGraphics.DrawLine(new Pen(CurFGColor, 1), X, Y + CharSize.Height / 2, X + CharSize.Width, Y + CharSize.Height / 2);
					CurGraphics.DrawLine(new Pen(CurFGColor, 1), X + CharSize.Width / 2, Y, X + CharSize.Width / 2, Y + CharSize.Height / 2);
					break;
				case 'j':
					CurGraphics.DrawLine(new Pen(CurFGColor, 1), X, Y + CharSize.Height / 2, X + CharSize.Width / 2, Y + CharSize.Height / 2);
					CurGraphics.DrawLine(new Pen(CurFGColor, 1), X + CharSize.Width / 2, Y, X + CharSize.Width / 2, Y + CharSize.Height / 2);
					break;
			}
		}
		#endregion

		#region Carattere_di_Controllo
		/// <summary>
		/// Clears part of the screen relative to the caret without moving it; cleared cells get NUL
		/// characters, default attributes and no key string, and values other than 0, 1 and 2 do
		/// nothing. Example: caret at row 3, column 10 with 0 clears row 3 from column 10 and all
		/// rows from 4 down.
		/// </summary>
		private void ClearDown(int Param)
		{
			int CurX = Caret.Pos.X;
			int CurY = Caret.Pos.Y;

			switch (Param)
			{
				case 0: // Erase to bottom
					Array.Clear(CharGrid[CurY], CurX, CharGrid[CurY].Length - CurX);
					Array.Clear(AttribGrid[CurY], CurX, AttribGrid[CurY].Length - CurX);
					Array.Clear(KeyGrid[CurY], CurX, KeyGrid[CurY].Length - CurX);
					int i = CurY + 1;
					while (i < Rows)
					{
						Array.Clear(CharGrid[i], 0, CharGrid[i].Length);
						Array.Clear(AttribGrid[i], 0, AttribGrid[i].Length);
						Array.Clear(KeyGrid[i], 0, KeyGrid[i].Length);
						++i;
					}
					break;
				case 1: // Erase to top
					Array.Clear(CharGrid[CurY], 0, CurX + 1);
					Array.Clear(AttribGrid[CurY], 0, CurX + 1);
					Array.Clear(KeyGrid[CurY], 0, CurX + 1);
					i = 0;
					while (i < CurY)
					{
						Array.Clear(CharGrid[i], 0, CharGrid[i].Length);
						Array.Clear(AttribGrid[i], 0, AttribGrid[i].Length);
						Array.Clear(KeyGrid[i], 0, KeyGrid[i].Length);
						++i;

					}
					break;
				case 2: // Erase all
					i = 0;
					while (i < Rows)
					{
						Array.Clear(CharGrid[i], 0, CharGrid[i].Length);
						Array.Clear(AttribGrid[i], 0, AttribGrid[i].Length);
						Array.Clear(KeyGrid[i], 0, KeyGrid[i].Length);
						++i;
					}
					break;
			}
		}

		/// <summary>
		/// Same clearing as ClearDown limited to the caret row; values other than 0, 1 and 2 do
		/// nothing.
		/// </summary>
		private void ClearRight(int Param)
		{
			int CurX = Caret.Pos.X;
			int CurY = Caret.Pos.Y;

			switch (Param)
			{
				case 0: // Erase to right
					Array.Clear(CharGrid[CurY], CurX, CharGrid[CurY].Length - CurX);
					Array.Clear(AttribGrid[CurY], CurX, AttribGrid[CurY].Length - CurX);
					Array.Clear(KeyGrid[CurY], CurX, KeyGrid[CurY].Length - CurX);
					break;
				case 1:  // Erase to left
					Array.Clear(CharGrid[CurY], 0, CurX + 1);
					Array.Clear(AttribGrid[CurY], 0, CurX + 1);
					Array.Clear(KeyGrid[CurY], 0, CurX + 1);
					break;
				case 2:  // Erase all
					Array.Clear(CharGrid[CurY], 0, CharGrid[CurY].Length);
					Array.Clear(AttribGrid[CurY], 0, AttribGrid[CurY].Length);
					Array.Clear(KeyGrid[CurY], 0, KeyGrid[CurY].Length);
					break;
			}
		}

		/// <summary>
		/// Handler of RefreshEvent; drawing happens later in OnPaint.
		/// </summary>
		private void ShowBuffer()
		{
			Invalidate();
		}

		/// <summary>
		/// Draws every non-empty cell row by row; empty cells keep the form background.
		/// </summary>
		private void Redraw(Graphics CurGraphics)
		{
			int row, column;
			for (row = 0; row < Rows; row++)
			{
				for (column = 0; column < Cols; column++)
				{
					char TmpChar = CharGrid[row][column];
					if (TmpChar != 0)
					{
						ShowChar(CurGraphics, TmpChar, row * CharSize.Height, column * CharSize.Width, AttribGrid[row][column], column, row);
					}
				}
			}
		}
		#endregion

		#region Nvt_Actions
		/// <summary>
		/// Telnet option replies: IAC, the verb and the option byte, sent as chars through
		/// DispatchMessage so each becomes one byte.
		/// </summary>
		private void NvtSendWill(char CurChar)
		{
			DispatchMessage(this, ((char)NvtCommand.IAC).ToString() + ((char)NvtCommand.WILL).ToString() + CurChar.ToString());
		}

		private void NvtSendWont(char CurChar)
		{
			DispatchMessage(this, ((char)NvtCommand.IAC).ToString() + ((char)NvtCommand.WONT).ToString() + CurChar.ToString());
		}

		private void NvtSendDont(char CurChar)
		{
			DispatchMessage(this, ((char)NvtCommand.IAC).ToString() + ((char)NvtCommand.DONT).ToString() + CurChar.ToString());
		}

		private void NvtSendDo(char CurChar)
		{
			DispatchMessage(this, ((char)NvtCommand.IAC).ToString() + ((char)NvtCommand.DO).ToString() + CurChar.ToString());
		}

		/// <summary>
		/// Subnegotiation reply IAC SB option IS(0) value IAC SE. Example for TTYPE: bytes 255 250
		/// 24 0, then "vt220", then 255 240.
		/// </summary>
		private void NvtSendSubNeg(char CurChar, string CurString)
		{
			DispatchMessage(this, ((char)NvtCommand.IAC).ToString() + ((char)NvtCommand.SB).ToString() + CurChar.ToString() + "\x00" + CurString + ((char)NvtCommand.IAC).ToString() + ((char)NvtCommand.SE).ToString());
		}

		/// <summary>
		/// Telnet commands delivered as Execute, such as NOP or GA, arrive here and are ignored.
		/// </summary>
		private void NvtExecuteChar(char CurChar)
		{
		}

		/// <summary>
		/// Handles each event of uc_TelnetParser. While a custom command is captured, every
		/// character except ESC is added to ZentefenSeq instead of being parsed; ESC ends the
		/// capture and is parsed, so ESC ( 9 is recognized. Data characters go to the VT parser,
		/// and negotiation replies accept only terminal type and server echo.
		/// </summary>
		private void TelnetInterpreter(object Sender, NvtParserEventArgs e)
		{
			if (InSeq)
			{
				if (e.CurChar != 27)
				{
					ZentefenSeq += e.CurChar.ToString();
					return;
				}

				InSeq = false;
			}
			switch (e.Action)
			{
				case NvtActions.SendUp:
					Parser.ParseString(e.CurChar.ToString());
					break;
				case NvtActions.Execute:
					NvtExecuteChar(e.CurChar);
					break;
			}
			// e.CurSequence is the verb byte followed by the option byte. DO TTYPE gets WILL; any
			// other DO gets WONT.
			if (e.CurSequence.StartsWith(((char)NvtCommand.DO).ToString()))
			{
				char CurCommand = System.Convert.ToChar(e.CurSequence.Substring(1, 1));
				if (CurCommand == (char)NvtOption.TTYPE)
				{
					NvtSendWill(CurCommand);
				}
				else
				{
					NvtSendWont(CurCommand);
				}
			}
			// WILL ECHO gets DO, so the host echoes typed characters; any other WILL gets DONT.
			if (e.CurSequence.StartsWith(((char)NvtCommand.WILL).ToString()))
			{
				char CurCommand = System.Convert.ToChar(e.CurSequence.Substring(1, 1));
				if (CurCommand == (char)NvtOption.ECHO)
				{
					NvtSendDo(CurCommand);
				}
				else
				{
					NvtSendDont(CurCommand);
				}
			}
			// A subnegotiation holds SB, the option and the value byte; only value 1 (SEND) is
			// answered. TTYPE gets "vt220", other options get an empty reply and a console note.
			if (e.CurSequence.StartsWith(((char)NvtCommand.SB).ToString()))
			{
				if (e.CurSequence[2] != 1)
				{
					return;
				}
				char CurCommand = System.Convert.ToChar(e.CurSequence.Substring(1, 1));
				if (CurCommand == (char)NvtOption.TTYPE)
				{
					NvtSendSubNeg(CurCommand, "vt220");
				}
				else
				{
					NvtSendSubNeg(CurCommand, "");
					System.Console.Write("unsupported telnet SUBNEG sequence {0} happened\n", System.Convert.ToInt32(System.Convert.ToChar(e.CurSequence.Substring(1, 1))));
				}
			}
		}

		#endregion

		/// <summary>
		/// True while a custom command is captured; set by ESC ( 5 or ESC ( 8 and cleared by the
		/// next ESC in TelnetInterpreter.
		/// </summary>
		private bool InSeq;
		#region Cursor_Control
		/// <summary>
		/// Moves to column 0 of the current row and clears any pending wrap.
		/// </summary>
		private void CarriageReturn()
		{
			CaretToAbs(Caret.Pos.Y, 0);
		}

		/// <summary>
		/// Moves to the next tab stop strictly right of the caret, or to the last column when none
		/// is left. Example: from column 10 with the default stops it goes to 16; from column 75 on
		/// 80 columns the stop at 80 is clamped to 79.
		/// </summary>
		private void Tab()
		{
			for (int i = 0; i < TabStops.Columns.Length; i++)
			{
				if (i > Caret.Pos.X && TabStops.Columns[i] == true)
				{
					{
						CaretToAbs(Caret.Pos.Y, i);
						return;
					}
				}
			}
			CaretToAbs(Caret.Pos.Y, Cols - 1);
		}

		/// <summary>
		/// HTS: sets a stop at the caret column; the table has 256 columns, more than the grid
		/// uses.
		/// </summary>
		private void TabSet()
		{
			TabStops.Columns[Caret.Pos.X] = true;
		}

		/// <summary>
		/// TBC: 0 or no parameter clears the stop at the caret column, 3 clears every stop, other
		/// values do nothing.
		/// </summary>
		private void ClearTabs(uc_Params CurParams)
		{
			int param = 0;
			if (CurParams.Count() > 0)
			{
				param = System.Convert.ToInt32(CurParams.Elements[0]);
			}
			switch (param)
			{
				case 0: // Clear current col.
					TabStops.Columns[Caret.Pos.X] = false;
					break;
				case 3: // Clear all.
					for (int i = 0; i < TabStops.Columns.Length; i++)
					{
						TabStops.Columns[i] = false;
					}
					break;
			}
		}

		/// <summary>
		/// RI: at the top margin the scroll region moves down one row by shifting row references,
		/// the bottom region row is dropped and a blank row appears at the top; CaretUp is then
		/// called in every case.
		/// </summary>
		private void ReverseLineFeed()
		{
			if (Caret.Pos.Y == TopMargin)
			{
				for (int i = BottomMargin; i > TopMargin; i--)
				{
					CharGrid[i] = CharGrid[i - 1];
					AttribGrid[i] = AttribGrid[i - 1];
					KeyGrid[i] = KeyGrid[i - 1];
				}
				CharGrid[TopMargin] = new char[Cols];
				AttribGrid[TopMargin] = new CharAttribStruct[Cols];
				KeyGrid[TopMargin] = new string[Cols];
			}
			CaretUp();
		}

		/// <summary>
		/// IL: inserts n blank rows at the caret, pushing the rows below down inside the scroll
		/// region; rows pushed past the bottom margin are lost. Default n is 1, an explicit 0
		/// inserts nothing, and a caret outside the region ignores the command. Example: caret row
		/// 5, bottom margin 24, n 2: old rows 5 to 22 become rows 7 to 24.
		/// </summary>
		private void InsertLine(uc_Params CurParams)
		{
			if (Caret.Pos.Y < TopMargin || Caret.Pos.Y > BottomMargin)
			{
				return;
			}
			int param = 1;
			if (CurParams.Count() > 0)
			{
				param = System.Convert.ToInt32(CurParams.Elements[0]);
			}
			while (param > 0)
			{
				// Rows move by reference, so no cells are copied; the caret row then gets fresh
				// arrays.
				for (int i = BottomMargin; i > Caret.Pos.Y; i--)
				{
					CharGrid[i] = CharGrid[i - 1];
					AttribGrid[i] = AttribGrid[i - 1];
					KeyGrid[i] = KeyGrid[i - 1];
				}
				CharGrid[Caret.Pos.Y] = new char[Cols];
				AttribGrid[Caret.Pos.Y] = new CharAttribStruct[Cols];
				KeyGrid[Caret.Pos.Y] = new string[Cols];
				--param;
			}
		}

		/// <summary>
		/// DL: removes n rows at the caret, pulling the rows below up within the scroll region and
		/// blanking the bottom margin row each time; defaults and the region rule are those of
		/// InsertLine.
		/// </summary>
		private void DeleteLine(uc_Params CurParams)
		{
			if (Caret.Pos.Y < TopMargin || Caret.Pos.Y > BottomMargin)
			{
				return;
			}
			int param = 1;
			if (CurParams.Count() > 0)
			{
				param = System.Convert.ToInt32(CurParams.Elements[0]);
			}
			while (param > 0)
			{
				for (int i = Caret.Pos.Y; i < BottomMargin; i++)
				{
					CharGrid[i] = CharGrid[i + 1];
					AttribGrid[i] = AttribGrid[i + 1];
					KeyGrid[i] = KeyGrid[i + 1];
				}
				CharGrid[BottomMargin] = new char[Cols];
				AttribGrid[BottomMargin] = new CharAttribStruct[Cols];
				KeyGrid[BottomMargin] = new string[Cols];
				--param;
			}
		}

		/// <summary>
		/// Moves the caret down one row, scrolling first when it is on the bottom margin or the
		/// last row. Scrolling shifts the region's row references up by one, dropping the top
		/// region row, and the loop leaves i at BottomMargin for the new blank row.
		/// </summary>
		private void LineFeed()
		{
			if (Caret.Pos.Y == BottomMargin || Caret.Pos.Y == Rows - 1)
			{
				int i;
				for (i = TopMargin; i < BottomMargin; i++)
				{
					CharGrid[i] = CharGrid[i + 1];
					AttribGrid[i] = AttribGrid[i + 1];
					KeyGrid[i] = KeyGrid[i + 1];
				}
				CharGrid[i] = new char[Cols];
				AttribGrid[i] = new CharAttribStruct[Cols];
				KeyGrid[i] = new string[Cols];
			}
			CaretDown();
		}

		/// <summary>
		/// Repeats LineFeed Param times; 0 counts as 1.
		/// </summary>
		private void Index(int Param)
		{
			if (Param == 0)
			{
				Param = 1;
			}
			for (int i = 0; i < Param; i++)
			{
				LineFeed();
			}
		}

		/// <summary>
		/// Repeats ReverseLineFeed Param times; 0 counts as 1.
		/// </summary>
		private void ReverseIndex(int Param)
		{
			if (Param == 0)
			{
				Param = 1;
			}
			for (int i = 0; i < Param; i++)
			{
				ReverseLineFeed();
			}
		}


		/// <summary>
		/// Draws the caret block, then redraws the cell's character over it in a contrasting color:
		/// black on colored backgrounds, or the cell's background color on dark ones, so the glyph
		/// shows cut out of the block. White cells use CursorColorInvers for the block.
		/// </summary>
		private void ShowCaret(Graphics CurGraphics)
		{
			int column = Caret.Pos.X;
			int row = Caret.Pos.Y;
			if (!Caret.Visible)
			{
				return;
			}
			if (AttribGrid[row][column].BGColor != Color.White)
			{
				Caret.Buffer.Clear(TermCfg.CursorColor);
			}
			else
			{
				Caret.Buffer.Clear(TermCfg.CursorColorInvers);
			}
			// The block is raised by half of DrawStringOffsetY to line up with text drawn with
			// that offset.
			CurGraphics.DrawImageUnscaled(Caret.Bitmap, column * CharSize.Width + H_offset, row * CharSize.Height + V_offset - TermCfg.DrawStringOffsetY / 2);
			if (CharGrid[row][column] == 0)
			{
				return;
			}
			CharAttribStruct CurAttribs;
			CurAttribs = new CharAttribStruct();
			CurAttribs.GL = AttribGrid[row][column].GL;
			CurAttribs.GR = AttribGrid[row][column].GR;
			CurAttribs.GS = AttribGrid[row][column].GS;
			if (AttribGrid[row][column].BGColor != TermCfg.ColoreSfondo && AttribGrid[row][column].BGColor != Color.Black)
			{
				CurAttribs.FGColor = Color.Black;
			}
			else
			{
				CurAttribs.FGColor = AttribGrid[row][column].BGColor;
			}
			CurAttribs.IsDECSG = AttribGrid[row][column].IsDECSG;
			CurAttribs.IsInverse = AttribGrid[row][column].IsInverse;
			ShowChar(CurGraphics, CharGrid[row][column], Caret.Pos.Y * CharSize.Height, Caret.Pos.X * CharSize.Width, CurAttribs, column, row);
		}

		/// <summary>
		/// Without origin mode the caret stops at row 0, with it at TopMargin; either way the
		/// pending wrap is cleared.
		/// </summary>
		private void CaretUp()
		{
			Caret.EOL = false;
			if (Caret.Pos.Y > 0 && (Modes.Flags & uc_Mode.OriginRelative) == 0)
			{
				Caret.Pos.Y -= 1;
			}
			else if (Caret.Pos.Y > TopMargin && (Modes.Flags & uc_Mode.OriginRelative) > 0)
			{
				Caret.Pos.Y -= 1;
			}
		}

		/// <summary>
		/// Without origin mode the caret stops at the last row, with it at BottomMargin.
		/// </summary>
		private void CaretDown()
		{
			Caret.EOL = false;
			if (Caret.Pos.Y < Rows - 1 && (Modes.Flags & uc_Mode.OriginRelative) == 0)
			{
				Caret.Pos.Y += 1;
			}
			else if (Caret.Pos.Y < BottomMargin && (Modes.Flags & uc_Mode.OriginRelative) > 0)
			{
				Caret.Pos.Y += 1;
			}
		}

		private void CaretLeft()
		{
			Caret.EOL = false;
			if (Caret.Pos.X > 0)
			{
				Caret.Pos.X -= 1;
			}
		}

		/// <summary>
		/// At the last column the caret stays and EOL records the wrap that PrintChar performs
		/// before the next character.
		/// </summary>
		private void CaretRight()
		{
			if (Caret.Pos.X < Cols - 1)
			{
				Caret.Pos.X += 1;
				Caret.EOL = false;
			}
			else
			{
				Caret.EOL = true;
			}
		}

		/// <summary>
		/// Cursor positioning in origin mode: Y counts from TopMargin and is clamped into the
		/// scroll region; without origin mode this is CaretToAbs.
		/// </summary>
		private void CaretToRel(int Y, int X)
		{
			Caret.EOL = false;
			if ((Modes.Flags & uc_Mode.OriginRelative) == 0)
			{
				CaretToAbs(Y, X);
				return;
			}
			Y += TopMargin;
			if (X < 0)
			{
				X = 0;
			}
			if (X > Cols - 1)
			{
				X = Cols - 1;
			}
			if (Y < TopMargin)
			{
				Y = TopMargin;
			}
			if (Y > BottomMargin)
			{
				Y = BottomMargin;
			}
			Caret.Pos.Y = Y;
			Caret.Pos.X = X;
		}

		/// <summary>
		/// Clamps to the screen, or to the scroll region rows in origin mode, and clears the
		/// pending wrap. Example: Y -3 becomes 0 and X 100 becomes 79 on an 80-column grid.
		/// </summary>
		private void CaretToAbs(int Y, int X)
		{
			Caret.EOL = false;
			if (X < 0)
			{
				X = 0;
			}
			if (X > Cols - 1)
			{
				X = Cols - 1;
			}
			if (Y < 0 && (Modes.Flags & uc_Mode.OriginRelative) == 0)
			{
				Y = 0;
			}
			if (Y < TopMargin && (Modes.Flags & uc_Mode.OriginRelative) > 0)
			{
				Y = TopMargin;
			}
			if (Y > Rows - 1 && (Modes.Flags & uc_Mode.OriginRelative) == 0)
			{
				Y = Rows - 1;
			}
			if (Y > BottomMargin && (Modes.Flags & uc_Mode.OriginRelative) > 0)
			{
				Y = BottomMargin;
			}
			Caret.Pos.Y = Y;
			Caret.Pos.X = X;
		}
		#endregion

		#region Parser_Commands
		/// <summary>
		/// Applies one parser event. The action part prints or executes the character; the sequence
		/// part matches e.CurSequence, which holds ESC, intermediates and the final character but
		/// not the numbers, which are in e.CurParams. Example: ESC [ 1 2 ; 5 H arrives as ESC [ H
		/// with parameters "012" and "05".
		/// </summary>
		private void CommandRouter(object Sender, ParserEventArgs e)
		{
			int param, param1;
			switch (e.Action)
			{
				case Actions.Dispatch:
					break;
				case Actions.Execute:
					ExecuteChar(e.CurChar);
					break;
				case Actions.Print:
					PrintChar(e.CurChar);
					break;
			}
			// Defaults: param 0 for the erase commands, param1 1 for cursor moves.
			param = 0;
			param1 = 1;
			switch (e.CurSequence)
			{
				// DECSC pushes the caret position, the four set selections and the attributes;
				// DECRC pops the newest entry and needs a previous save.
				case "\u001b7":
					SavedCarets.Add(new uc_CaretAttribs(Caret.Pos, G0.Set, G1.Set, G2.Set, G3.Set, CharAttribs));
					break;
				case "\u001b8":
					Caret.Pos = ((uc_CaretAttribs)SavedCarets[SavedCarets.Count - 1]).Pos;
					CharAttribs = ((uc_CaretAttribs)SavedCarets[SavedCarets.Count - 1]).Attribs;
					G0.Set = ((uc_CaretAttribs)SavedCarets[SavedCarets.Count - 1]).G0Set;
					G1.Set = ((uc_CaretAttribs)SavedCarets[SavedCarets.Count - 1]).G1Set;
					G2.Set = ((uc_CaretAttribs)SavedCarets[SavedCarets.Count - 1]).G2Set;
					G3.Set = ((uc_CaretAttribs)SavedCarets[SavedCarets.Count - 1]).G3Set;
					SavedCarets.RemoveAt(SavedCarets.Count - 1);
					break;
				// Locking shifts: ESC ~ maps G1 into GR, ESC n and ESC } map G2 into GL and GR,
				// ESC o and ESC | map G3 into GL and GR.
				case "\x1b~":
					CharAttribs.GR = G1;
					break;
				case "\x1bn":
					CharAttribs.GL = G2;
					break;
				case "\x1b}":
					CharAttribs.GR = G2;
					break;
				case "\x1bo":
					CharAttribs.GL = G3;
					break;
				case "\x1b|":
					CharAttribs.GR = G3;
					break;
				// DECALN: fills the screen with 'E' through PrintChar, leaving the caret on the
				// last cell with a pending wrap.
				case "\x1b#8":
					e.CurParams.Elements.Add("1");
					e.CurParams.Elements.Add(Rows.ToString());
					for (int i = 0; i < Rows; i++)
					{
						CaretToAbs(i, 0);
						for (int ii = 0; ii < Cols; ii++)
						{
							PrintChar('E');
						}
					}
					break;
				// Keypad application mode on and off; Modes.Flags is passed to the key map lookup.
				case "\x1b=":
					Modes.Flags = Modes.Flags | uc_Mode.KeypadAppln;
					break;
				case "\x1b>":
					Modes.Flags = Modes.Flags & ~uc_Mode.KeypadAppln;
					break;
				// Cursor down, up, right and left by n cells, default 1 and 0 counting as 1;
				// CaretToAbs clamps. Example: ESC [ 5 A on row 2 ends on row 0.
				case "\x1b[B":
					if (e.CurParams.Count() > 0)
					{
						param1 = System.Convert.ToInt32(e.CurParams.Elements[0]);
					}
					if (param1 == 0)
					{
						param1 = 1;
					}
					CaretToAbs(Caret.Pos.Y + param1, Caret.Pos.X);
					break;
				case "\x1b[A":
					if (e.CurParams.Count() > 0)
					{
						param1 = System.Convert.ToInt32(e.CurParams.Elements[0]);
					}
					if (param1 == 0)
					{
						param1 = 1;
					}
					CaretToAbs(Caret.Pos.Y - param1, Caret.Pos.X);
					break;
				case "\x1b[C":
					if (e.CurParams.Count() > 0)
					{
						param1 = System.Convert.ToInt32(e.CurParams.Elements[0]);
					}
					if (param1 == 0)
					{
						param1 = 1;
					}
					CaretToAbs(Caret.Pos.Y, Caret.Pos.X + param1);
					break;
				case "\x1b[D":
					if (e.CurParams.Count() > 0)
					{
						param1 = System.Convert.ToInt32(e.CurParams.Elements[0]);
					}
					if (param1 == 0)
					{
						param1 = 1;
					}
					CaretToAbs(Caret.Pos.Y, Caret.Pos.X - param1);
					break;
				case "\x1b[H":
				case "\x1b[f":
					{
						int tmp_x = 0;
						int tmp_y = 0;
						if (e.CurParams.Count() > 0)
						{
							// Parameters are 1-based and a missing one means 1. Example: ESC [ 5 ;
							// 10 H moves to row 4, column 9 in zero-based terms.
							tmp_y = System.Convert.ToInt32(e.CurParams.Elements[0]) - 1;
						}
						if (e.CurParams.Count() > 1)
						{
							tmp_x = System.Convert.ToInt32(e.CurParams.Elements[1]) - 1;
						}
						CaretToRel(tmp_y, tmp_x);
					}
					break;
				case "\x1b[J":
					if (e.CurParams.Count() > 0)
					{
						param = System.Convert.ToInt32(e.CurParams.Elements[0]);
					}
					ClearDown(param);
					break;
				case "\x1b[K":
					if (e.CurParams.Count() > 0)
					{
						param = System.Convert.ToInt32(e.CurParams.Elements[0]);
					}
					ClearRight(param);
					break;
				case "\x1b[L":
					InsertLine(e.CurParams);
					break;
				case "\x1b[M":
					DeleteLine(e.CurParams);
					break;
				case "\x1b[m":
					SetCharAttribs(e.CurParams);
					break;
				case "\x1b[r":
					SetScrollRegion(e.CurParams);
					break;
				// ESC ( 6 and ESC ( 7 show and hide the caret; these and the capture markers below
				// also reach SelectCharSet, which leaves G0 unchanged for them.
				case "\x1b(6":
					Caret.Visible = true;
					break;
				case "\x1b(7":
					Caret.Visible = false;
					break;
				// Starts capturing a custom command; TelnetInterpreter diverts the following
				// characters into ZentefenSeq.
				case "\x1b(5":
					InSeq = true;
					ZentefenSeq = "";
					break;
				case "\x1b(8":
					InSeq = true;
					ZentefenSeq = "";
					break;
				// Ends a custom command: TelnetInterpreter already cleared InSeq on the ESC, and
				// the collected text is run here.
				case "\x1b(9":
					InSeq = false;
					ProcessZENTEFENSeq(ZentefenSeq);
					ZentefenSeq = "";
					break;

				// Print and execute events carry an empty sequence; ESC ( 0 and ESC ( B only
				// designate G0, which the code below does.
				case "":
				case "\x1b(0":
				case "\x1b(B":
					break;
				default:
					System.Console.Write("unsupported sequence {0}\n", e.CurSequence);
					break;
			}
			// Designation: ESC ( sets G0, ESC ) or ESC - G1, ESC * or ESC . G2, ESC + or ESC / G3;
			// the character after the intermediate picks the set.
			if (e.CurSequence.StartsWith("\x1b("))
			{
				SelectCharSet(ref G0.Set, e.CurSequence.Substring(2));
			}
			else if (e.CurSequence.StartsWith("\x1b-") || e.CurSequence.StartsWith("\x1b)"))
			{
				SelectCharSet(ref G1.Set, e.CurSequence.Substring(2));
			}
			else if (e.CurSequence.StartsWith("\x1b.") || e.CurSequence.StartsWith("\x1b*"))
			{
				SelectCharSet(ref G2.Set, e.CurSequence.Substring(2));
			}
			else if (e.CurSequence.StartsWith("\x1b/") || e.CurSequence.StartsWith("\x1b+"))
			{
				SelectCharSet(ref G3.Set, e.CurSequence.Substring(2));
			}
		}

		/// <summary>
		/// Only "B" (ASCII) and "0" (DEC special graphics) are known; other designators leave the
		/// target unchanged.
		/// </summary>
		private void SelectCharSet(ref uc_Chars.Sets CurTarget, string CurString)
		{
			switch (CurString)
			{
				case "B":
					CurTarget = uc_Chars.Sets.ASCII;
					break;
				case "0":
					CurTarget = uc_Chars.Sets.DECSG;
					break;
			}
		}

		/// <summary>
		/// DECSTBM with 1-based rows. Example: ESC [ 5 ; 20 r gives TopMargin 4 and BottomMargin
		/// 19. A bottom of 0 or less, or past the screen, becomes the last row, and a negative top
		/// becomes 0.
		/// </summary>
		private void SetScrollRegion(uc_Params CurParams)
		{
			TopMargin = 0; // senza parametri la regione e' tutto lo schermo
			BottomMargin = Rows - 1;
			if (CurParams.Count() > 0)
			{
				TopMargin = System.Convert.ToInt32(CurParams.Elements[0]) - 1;
			}
			if (CurParams.Count() > 1)
			{
				BottomMargin = System.Convert.ToInt32(CurParams.Elements[1]) - 1;
			}
			if (BottomMargin <= 0 || BottomMargin > Rows - 1)
			{
				BottomMargin = Rows - 1;
			}
			if (TopMargin < 0)
			{
				TopMargin = 0;
			}
		}

		/// <summary>
		/// Resets bold, blink, inverse and both colors but keeps the shifts in GL, GR and GS, and
		/// forgets the color code used by SGR 22.
		/// </summary>
		private void ClearCharAttribs()
		{
			CharAttribs.IsBold = false;
			CharAttribs.IsBlinking = false;
			CharAttribs.IsInverse = false;
			CharAttribs.FGColor = new Color(); // colori del terminale
			CharAttribs.BGColor = new Color();
			color_code = 0;
		}

		/// <summary>
		/// Last foreground code 30 to 37 seen by SetCharAttribs, or 0 after a reset; SGR 22 uses it
		/// to return a bright color to its dim form.
		/// </summary>
		int color_code;
		/// <summary>
		/// SGR: no parameters resets, otherwise parameters apply in order. Bold only affects colors
		/// set after it: ESC [ 1 ; 31 m gives red 255, while ESC [ 31 ; 1 m keeps the dim red of
		/// TermCfg.rgb_dim. Unknown values are ignored.
		/// </summary>
		private void SetCharAttribs(uc_Params CurParams)
		{
			if (CurParams.Count() < 1)
			{
				ClearCharAttribs();
				return;
			}
			for (int i = 0; i < CurParams.Count(); i++)
			{
				int param = System.Convert.ToInt32(CurParams.Elements[i]);
				if (param >= 30 && param <= 37)
				{
					color_code = param;
				}
				switch (param)
				{
					case 0:
						ClearCharAttribs();
						break;
					case 1:
						CharAttribs.IsBold = true;
						break;
					case 5:
						CharAttribs.IsBlinking = true;
						break;
					case 7:
						CharAttribs.IsInverse = true;
						break;
					case 22:
						CharAttribs.IsBold = false;
						Reimposta_Bold_Color();
						break;
					case 25:
						CharAttribs.IsBlinking = false;
						break;
					case 27:
						CharAttribs.IsInverse = false;
						break;
					// With bold, black text becomes gray 92 instead of pure black.
					case 30:
						if (CharAttribs.IsBold)
						{
							CharAttribs.FGColor = Color.FromArgb(92, 92, 92);
						}
						else
						{
							CharAttribs.FGColor = Color.FromArgb(0, 0, 0);
						}
						break;
					case 31:
						if (CharAttribs.IsBold)
						{
							CharAttribs.FGColor = Color.FromArgb(255, 0, 0);
						}
						else
						{
							CharAttribs.FGColor = Color.FromArgb(TermCfg.rgb_dim, 0, 0);
						}
						break;
					case 32:
						if (CharAttribs.IsBold)
						{
							CharAttribs.FGColor = Color.FromArgb(0, 255, 0);
						}
						else
						{
							CharAttribs.FGColor = Color.FromArgb(0, TermCfg.rgb_dim, 0);
						}
						break;
					case 33:
						if (CharAttribs.IsBold)
						{
							CharAttribs.FGColor = Color.FromArgb(255, 255, 0);
						}
						else
						{
							CharAttribs.FGColor = Color.FromArgb(TermCfg.rgb_dim, TermCfg.rgb_dim, 0);
						}
						break;
					case 34:
						if (CharAttribs.IsBold)
						{
							CharAttribs.FGColor = Color.FromArgb(0, 0, 255);
						}
						else
						{
							CharAttribs.FGColor = Color.FromArgb(0, 0, TermCfg.rgb_dim);
						}
						break;
					case 35:
						if (CharAttribs.IsBold)
						{
							CharAttribs.FGColor = Color.FromArgb(255, 0, 255);
						}
						else
						{
							CharAttribs.FGColor = Color.FromArgb(TermCfg.rgb_dim, 0, TermCfg.rgb_dim);
						}
						break;
					case 36:
						if (CharAttribs.IsBold)
						{
							CharAttribs.FGColor = Color.FromArgb(0, 255, 255);
						}
						else
						{
							CharAttribs.FGColor = Color.FromArgb(0, TermCfg.rgb_dim, TermCfg.rgb_dim);
						}
						break;
					case 37:
						if (CharAttribs.IsBold)
						{
							CharAttribs.FGColor = WhiteBoldColor;
						}
						else
						{
							CharAttribs.FGColor = WhiteColor;
						}
						break;
					// Backgrounds 41 to 46 use the dim shade, 40 is pure black and 47 pure white;
					// ShowChar_draw, OnMouseClick and the caret treat white specially.
					case 40:
						CharAttribs.BGColor = Color.Black;
						break;
					case 41:
						CharAttribs.BGColor = Color.FromArgb(TermCfg.rgb_dim, 0, 0);
						break;
					case 42:
						CharAttribs.BGColor = Color.FromArgb(0, TermCfg.rgb_dim, 0);
						break;
					case 43:
						CharAttribs.BGColor = Color.FromArgb(TermCfg.rgb_dim, TermCfg.rgb_dim, 0);
						break;
					case 44:
						CharAttribs.BGColor = Color.FromArgb(0, 0, TermCfg.rgb_dim);
						break;
					case 45:
						CharAttribs.BGColor = Color.FromArgb(TermCfg.rgb_dim, 0, TermCfg.rgb_dim);
						break;
					case 46:
						CharAttribs.BGColor = Color.FromArgb(0, TermCfg.rgb_dim, TermCfg.rgb_dim);
						break;
					case 47:
						CharAttribs.BGColor = Color.White;
						break;
					default:
						break;
				}
			}
		}
		/// <summary>
		/// After bold is turned off, sets the dim form of the last 30 to 37 foreground; 37 becomes
		/// a gray of rgb_dim rather than WhiteColor. With no recorded code the color is left as is.
		/// </summary>
		private void Reimposta_Bold_Color()
		{
			switch (color_code)
			{
				case 0:
					return;
				case 30:
					CharAttribs.FGColor = Color.FromArgb(0, 0, 0);
					break;
				case 31:
					CharAttribs.FGColor = Color.FromArgb(TermCfg.rgb_dim, 0, 0);
					break;
				case 32:
					CharAttribs.FGColor = Color.FromArgb(0, TermCfg.rgb_dim, 0);
					break;
				case 33:
					CharAttribs.FGColor = Color.FromArgb(TermCfg.rgb_dim, TermCfg.rgb_dim, 0);
					break;
				case 34:
					CharAttribs.FGColor = Color.FromArgb(0, 0, TermCfg.rgb_dim);
					break;
				case 35:
					CharAttribs.FGColor = Color.FromArgb(TermCfg.rgb_dim, 0, TermCfg.rgb_dim);
					break;
				case 36:
					CharAttribs.FGColor = Color.FromArgb(0, TermCfg.rgb_dim, TermCfg.rgb_dim);
					break;
				case 37:
					CharAttribs.FGColor = Color.FromArgb(TermCfg.rgb_dim, TermCfg.rgb_dim, TermCfg.rgb_dim);
					break;
				default:
					return;
			}
		}

		/// <summary>
		/// C0 and C1 controls from the VT parser. LF, VT and FF only move down, CR comes as its own
		/// character.
		/// </summary>
		private void ExecuteChar(char CurChar)
		{
			switch (CurChar)
			{
				case '\x05':
					//answerback
					DispatchMessage(this, "vt220");
					break;
				// These controls, BEL included, are accepted and ignored; the audible bell is the
				// BELL custom command.
				case '\x06':
				case '\x07':
				case '\x10':
				case '\x12':
					// bell
					break;
				case '\x08':
					CaretLeft();
					break;
				case '\x09':
					Tab();
					break;
				case '\x0A':
				case '\x0B':
				case '\x0C':
					LineFeed();
					break;
				case '\x0D':
					CarriageReturn();
					break;
				// SO and SI switch GL between G1 and G0.
				case '\x0E':
					CharAttribs.GL = G1;
					break;
				case '\x0F':
					CharAttribs.GL = G0;
					break;
				// DC1 resumes output, and the empty send flushes whatever OutBuff queued while
				// paused.
				case '\x11':
					XOFF = false;
					DispatchMessage(this, "");
					break;
				case '\x13':
					XOFF = true;
					break;
				// C1 controls 0x80 to 0x9F reach here because the parser table maps them to
				// Execute.
				case '\x85': // Next Line (NEL)
					LineFeed();
					CaretToAbs(Caret.Pos.Y, 0);
					break;
				case '\x88': // Horizontal Tab Set (HTS)
					TabSet();
					break;
				case '\x8D': // Reverse Index (RI)
					ReverseLineFeed();
					break;
				case '\x8E': // Single Shift 2 (SS2)
					CharAttribs.GS = G2;
					break;
				case '\x8F': // Single Shift 3 (SS3)
					CharAttribs.GS = G3;
					break;
			}
		}
		#endregion

		#endregion

		/// <summary>
		/// Allocates each grid as an array of rows, so scrolling can move whole rows by reference,
		/// and resets the margins to the full screen and the caret to the origin.
		/// </summary>
		private void SetSize(int Rows, int Columns)
		{
			TopMargin = 0;
			BottomMargin = Rows - 1;
			CharGrid = new char[Rows][];
			KeyGrid = new string[Rows][];
			Caret.Pos.X = 0;
			Caret.Pos.Y = 0;
			for (int i = 0; i < CharGrid.Length; i++)
			{
				CharGrid[i] = new char[Columns];
				KeyGrid[i] = new string[Columns];
				Array.Clear(KeyGrid[i], 0, KeyGrid[i].Length);
			}
			AttribGrid = new CharAttribStruct[Rows][];
			for (int i = 0; i < AttribGrid.Length; i++)
			{
				AttribGrid[i] = new CharAttribStruct[Columns];
			}
		}

		/// <summary>
		/// Measures the cell with a bold font, stores the draw offset and cell size, and rebuilds
		/// the caret bitmap, 1 px narrower and 5 px shorter than the cell, and the cell-sized erase
		/// bitmap. The measured cell must exceed 1×5 px for the bitmaps to be created. The form
		/// font is left regular.
		/// </summary>
		private void GetFontInfo()
		{
			Graphics g = this.CreateGraphics();

			this.Font = new Font(TypeFace, TypeSize, FontStyle.Bold);
			DrawStringOffset = GetDrawStringOffset(g, 0, 0, 'A');
			Point TmpPoint = GetCharSize(g);
			CharSize.Width = TmpPoint.X;
			CharSize.Height = TmpPoint.Y;
			g.Dispose();

			Caret.Bitmap = new Bitmap(CharSize.Width - 1, CharSize.Height - 5);
			Caret.Buffer = Graphics.FromImage(Caret.Bitmap);
			Caret.Buffer.Clear(TermCfg.CursorColor);
			EraseBitmap = new Bitmap(CharSize.Width, CharSize.Height);
			EraseBuffer = Graphics.FromImage(EraseBitmap);
			this.Font = new Font(TypeFace, TypeSize, FontStyle.Regular);
		}

		private void TerminalEmulator_Load(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Runs a custom command collected between the capture sequences. Fields are split on
		/// '&amp;' and the first names the command; later fields are read by position without count
		/// checks, so a short command throws. Example: "UICLLS&amp;3&amp;7" calls Uic.ClearLines(3,
		/// 7). Unknown commands only repaint.
		/// </summary>
		private void ProcessZENTEFENSeq(string ZentefenSeq)
		{
			// Modifier flags are cleared so a key released while a dialog opened by the command
			// had focus is not left marked as held.
			Keyboard.AltIsDown = false;
			Keyboard.CtrlIsDown = false;
			Keyboard.ShiftIsDown = false;
			string[] pars = ZentefenSeq.Split('&');

			switch (pars[0])
			{
				case "BELL":
					if (Mono.IsRunningOnMono())
					{
						Console.Beep();
					}
					else
					{
						SystemSounds.Beep.Play();
					}
					break;
				// MK binds a rectangle of cells to a key string; SSC and RSC push and pop those
				// bindings.
				case "MK":
					AssignMouseKey(pars);
					break;
				case "SSC": /* Salva Schermo Corrente */
					SaveScreen(pars);
					break;
				case "RSC": /* Ripristina Schermo Corrente */
					RestoreScreen(pars);
					break;
				case "VERS":
					MandaVersione(pars);
					break;
				case "HOSTNAME":
					GetHostName(pars);
					break;
				case "NTERM":
					GetNTerm(pars);
					break;
				case "WEBSITE":
					if (Mono.IsRunningOnMono())
					{
						website_ext(pars,false);
					}
					else
					{
						website(pars);
					}
					break;
				case "WEBSITE_EXT":
					website_ext(pars,true);
					break;
				case "CHIUDI":
					uscita_abilitata = true;
					Close();
					break;
				case "BLACK_SCREEN":
					BackColor = Color.FromArgb(TermCfg.ColoreSfondoR, TermCfg.ColoreSfondoG, TermCfg.ColoreSfondoB);
					break;
				case "UI":
					Uic.ManageRequest(pars);
					break;
				// Forwards the first seven fields and fills the rest of a 17-field request with
				// fixed values.
				case "UICBR":
					string[] tmp_par;
					tmp_par = new string[17];
					tmp_par[0] = "UICBR";
					tmp_par[1] = pars[1];
					tmp_par[2] = pars[2];
					tmp_par[3] = pars[3];
					tmp_par[4] = pars[4];
					tmp_par[5] = pars[5];
					tmp_par[6] = pars[6];
					tmp_par[7] = pars[7];
					tmp_par[8] = "";
					tmp_par[9] = "5";
					tmp_par[10] = "16777215";
					tmp_par[11] = "8";
					tmp_par[12] = "SCAN";
					tmp_par[13] = "8";
					tmp_par[14] = "";
					tmp_par[15] = "0";
					tmp_par[16] = "2";
					Uic.ManageRequest(tmp_par);
					break;
				case "UICLS":
					Uic.ClearUi();
					this.BackColor = Uic.ColorFromPar(pars[1]);
					break;
				case "UICLLS":
					Uic.ClearLines(int.Parse(pars[1]), int.Parse(pars[2]));
					break;
				case "UISSC":
					Uic.save_screen();
					break;
				case "UIRSC":
					Uic.restore_screen();
					break;
				case "UIOFF":
					Uic.Off();
					break;
				// Restarts the Uic view with the given row and column counts and re-derives its
				// cell size.
				case "UION":
					Uic.Off();
					Uic.On();
					Uic.Rows = int.Parse(pars[1]);
					Uic.Cols = int.Parse(pars[2]);
					ResizeUis();
					break;
				// Captures the form into a bitmap and prints it, scaled to the page, after the
				// user confirms the print dialog.
				case "UISHC":
					ImmagineDaStampare = new Bitmap(this.Width, this.Height);
					this.DrawToBitmap(ImmagineDaStampare, new Rectangle(Point.Empty, ImmagineDaStampare.Size));
					PrintDocument pd = new PrintDocument();

					PrintDialog1.AllowSelection = false;
					PrintDialog1.AllowSomePages = false;
					PrintDialog1.ShowHelp = true;
					PrintDialog1.UseEXDialog = true;
					PrintDialog1.Document = pd;
					pd.PrintPage += document_PrintPage;

					DialogResult result = PrintDialog1.ShowDialog(this);
					if (result == DialogResult.OK)
					{
						pd.Print();
					}
					break;
				case "UIRESIZE":
					Uic.Imposta_resize(pars);
					ResizeUis();
					break;
				case "UIWEB":
					Uic.ManageRequestWeb(pars);
					break;
				case "UISCRL":
					Uic.Scroll(int.Parse(pars[1]), int.Parse(pars[2]), int.Parse(pars[3]));
					break;
				case "UIINS":
					Uic.SetIns(int.Parse(pars[1]) == 1);
					break;
				case "UIDEL":
					Uic.Delete(int.Parse(pars[1]), int.Parse(pars[2]), int.Parse(pars[3]), int.Parse(pars[4]));
					break;
				case "UITITLE":
					Window_Title(pars[1]);
					break;
			}
			// Every command, known or not, ends with a full repaint.
			this.Invalidate();
		}

		/// <summary>
		/// Screenshot printed by document_PrintPage; each UISHC replaces it.
		/// </summary>
		Bitmap ImmagineDaStampare;
		/// <summary>
		/// Scales the screenshot into the page margins keeping its aspect ratio. Example: an
		/// 800×600 image on 650×900 margins is wider in proportion, so the height becomes 600 / 800
		/// · 650 = 487. Each page also saves the bitmap to a new temporary file.
		/// </summary>
		private void document_PrintPage(object sender, PrintPageEventArgs e)
		{
			Rectangle pageBounds = e.MarginBounds;
			ImmagineDaStampare.Save(Path.GetTempFileName());

			//scale the image so that it fits
			if (ImmagineDaStampare.Width / (double)ImmagineDaStampare.Height > pageBounds.Width / (double)pageBounds.Height)
			{
				pageBounds.Height = (int)(ImmagineDaStampare.Height / (double)ImmagineDaStampare.Width * pageBounds.Width);
			}
			else
			{
				pageBounds.Width = (int)(ImmagineDaStampare.Width / (double)ImmagineDaStampare.Height * pageBounds.Height);
			}
			e.Graphics.DrawImage(ImmagineDaStampare, pageBounds);
		}

		/// <summary>
		/// Opens a host-supplied URL in the default browser. Splitting on '&amp;' broke any query
		/// string, so fields from 1 on are joined back with '&amp;'. Only absolute http and https
		/// URLs are opened, and with send_space a space is sent to the host afterwards.
		/// </summary>
		private void website_ext(string[] par,bool send_space)
		{
			string sito = "";
			for (int i = 1; i < par.Length; i++)
			{
				if (i != 1) {	sito += "&";}
				sito += par[i];
			}
			try
			{
				Uri uri;
				if (Uri.TryCreate(sito, UriKind.Absolute, out uri)
					&& (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps))
				{
					System.Diagnostics.Process.Start(uri.AbsoluteUri);
				}
			}
			catch (System.ComponentModel.Win32Exception w)
			{
				// Only Win32 errors with this code are shown; other Win32 errors pass silently.
				if (w.ErrorCode == -2147467259)
				{
					MessageBox.Show(w.Message);
				}
			}
			catch (Exception ww)
			{
				MessageBox.Show(ww.Message);
			}
			if (send_space)
			{
				DispatchMessage(this, " ");
			}
		}

		/// <summary>
		/// Same URL rebuilding as website_ext, but the page opens in a modal ZENTEFENShowWeb window
		/// sized like the client area, and a space is sent once it closes.
		/// </summary>
		private void website(string[] par)
		{
			string sito = "";
			for (int i = 1; i < par.Length; i++)
			{
				if (i != 1) {	sito += "&";}
				sito += par[i];
			}
			ZENTEFENShowWeb w = new ZENTEFENShowWeb(this.ClientSize, this.Location, this, sito);
			w.ShowDialog();
			DispatchMessage(this, " ");
		}

		/// <summary>
		/// Assigns a key string to cells (par[1], par[2]) through (par[3], par[4]), 1-based and
		/// inclusive. par[5] is a key code: 0 none, negatives pick fixed keys such as -1 CR, -11 to
		/// -14 arrows, -51 to -62 function keys, positives a character code. Each char of par[6]
		/// follows, separated by NUL. Example: code -1 with "AB" gives "\r\0A\0B"; code 0 with "AB"
		/// gives "A\0B".
		/// </summary>
		private void AssignMouseKey(string[] par)
		{
			string Output = "";
			string tmpStr = "";
			string tmpString = "";

			int tmpInt = System.Convert.ToInt32(par[5]);
			switch (tmpInt)
			{
				case 0:
					Output = null;
					break;
				case -1:
					Output = "\r";
					break;
				case -2:
					Output = "\x08";
					break;
				case -3:
					Output = "\x7F";
					break;
				case -4:
					Output = "\x09";
					break;
				case -11:
					Output = "\x1b[A";
					break;
				case -12:
					Output = "\x1b[B";
					break;
				case -13:
					Output = "\x1b[C";
					break;
				case -14:
					Output = "\x1b[D";
					break;
				case -15:
					Output = "\x1b[5~";
					break;
				case -16:
					Output = "\x1b[6~";
					break;
				case -17:
					Output = "\x1b[1~";
					break;
				case -18:
					Output = "\x1b[4~";
					break;
				case -19:
					Output = "\x1b[2~";
					break;
				case -51:
					Output = "\x1bOP";
					break;
				case -52:
					Output = "\x1bOQ";
					break;
				case -53:
					Output = "\x1bOR";
					break;
				case -54:
					Output = "\x1bOS";
					break;
				case -55:
					Output = "\x1b[15~";
					break;
				case -56:
					Output = "\x1b[17~";
					break;
				case -57:
					Output = "\x1b[18~";
					break;
				case -58:
					Output = "\x1b[19~";
					break;
				case -59:
					Output = "\x1b[20~";
					break;
				case -60:
					Output = "\x1b[21~";
					break;
				case -61:
					Output = "\x1b[23~";
					break;
				case -62:
					Output = "\x1b[24~";
					break;
				// Negative codes not listed leave Output null.
				default:
					if (tmpInt > 0)
					{
						Output = System.Convert.ToChar(tmpInt).ToString();
					}
					break;
			}
			if (par[6] != "")
			{
				for (int i = 0; i < par[6].Length; i++)
				{
					if (i > 0 || (i == 0 && Output != null))
					{
						tmpStr += "\x00";
					}
					tmpStr += par[6].Substring(i, 1);
				}
			}
			if (par[6] == "")
			{
				tmpString = Output;
			}
			else
			{
				if (Output == null)
				{
					tmpString = tmpStr;
				}
				else
				{
					tmpString = Output + tmpStr;
				}
			}

			// Every cell gets the same string, so OnMouseMove_set_inverse_cur highlights the
			// rectangle's cells together.
			for (int row = System.Convert.ToInt32(par[1]); row <= System.Convert.ToInt32(par[3]); row++)
			{
				for (int col = System.Convert.ToInt32(par[2]); col <= System.Convert.ToInt32(par[4]); col++)
				{
					KeyGrid[row - 1][col - 1] = tmpString;
				}
			}
		}

		/// <summary>
		/// Stores par[1] as nterm; a non-numeric value throws.
		/// </summary>
		private void GetNTerm(string[] par)
		{
			nterm = int.Parse(par[1]);
		}

		/// <summary>
		/// Stores par[1] as codice_farmacia, which crash reports then include.
		/// </summary>
		private void GetHostName(string[] par)
		{
			codice_farmacia = par[1];
		}

		/// <summary>
		/// Turns a dotted version into a number by dropping the first dot and parsing the rest as
		/// an it-IT decimal. Example: "2.1.5" becomes "21.5", which is 21.5. At most three parts
		/// are expected, since a fourth leaves a second comma that does not parse.
		/// </summary>
		private static double strVerToNumVer(string versione)
		{
			versione = versione.Remove(versione.IndexOf('.'), 1);
			return Convert.ToDouble(versione.Replace(".", ","), new System.Globalization.CultureInfo("it-IT"));
		}

		/// <summary>
		/// Answers the host's version check. It first sends a key sequence naming the platform: ESC
		/// [ 21 ~ on Windows, 17 ~ on Linux, 18 ~ on Mac. When the host's par[1] is newer and not
		/// on Mono, the user may download par[2] to the temp folder and run it; ESC [ 23 ~ then
		/// reports the setup started and the window closes. Every other outcome sends ESC [ 24 ~.
		/// </summary>
		private void MandaVersione(string[] par)
		{
			string VersioneExe = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
			string TipoApp = "ZENTEFENTerminal";
			double DV_versione = strVerToNumVer(VersioneExe.Substring(0, VersioneExe.Length - 2));
			double EV_versione = strVerToNumVer(par[1]);
			if (Mono.IsRunningOnWin())
			{
				DispatchMessage(this, "\x1b[21~");
			}
			else if (Mono.IsRunningOnLinux())
			{
				DispatchMessage(this, "\x1b[17~");
			}
			else if (Mono.IsRunningOnMac())
			{
				DispatchMessage(this, "\x1b[18~");
			}
			// A plain numeric comparison. Example: host "2.1.6" gives 21.6, greater than 21.5.
			if (EV_versione > DV_versione && !Mono.IsRunningOnMono())
			{
				string Url = par[2];
				string VersionMsg = "E' disponibile una nuova versione";
				if (Url != "")
				{
					DialogResult res = MessageBox.Show("E' disponibile una nuova versione di " + TipoApp + " vuoi procedere all'installazione?", "Aggiornamento", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
					if (res == DialogResult.Yes)
					{
						WebClient WC = new WebClient();
						try
						{
							WC.DownloadFile(Url, Path.GetTempPath() + "Setup-" + TipoApp + ".exe");
						}
						catch (Exception Exc)
						{
							MessageBox.Show("Aggiornamento non eseguito, controllare che internet sia attivato e riprovare.\r\nDescrizione: " + Exc.Message, "Impossibile completare l'aggiornamento", MessageBoxButtons.OK, MessageBoxIcon.Error);
							DispatchMessage(this, "\x1b[24~");
							return;
						}
						try
						{
							System.Diagnostics.Process.Start(Path.GetTempPath() + "Setup-" + TipoApp + ".exe");
						}
						catch (Exception Exc)
						{
							MessageBox.Show("Aggiornamento non eseguito, errore di accesso al file. \n Descrizione:" + Exc.Message, "Impossibile completare l'aggiornamento", MessageBoxButtons.OK, MessageBoxIcon.Error);
							DispatchMessage(this, "\x1b[24~");
							return;
						}
						DispatchMessage(this, "\x1b[23~");
						uscita_abilitata = true;
						Close();
						return;
					}
					else
					{
						DispatchMessage(this, "\x1b[24~");
						return;
					}
				}
				// Without a download address the user is only told that a new version exists.
				MessageBox.Show(VersionMsg, "Aggiornamento", MessageBoxButtons.OK, MessageBoxIcon.Information);
				DispatchMessage(this, "\x1b[24~");
			}
			else
			{
				DispatchMessage(this, "\x1b[24~");
			}
		}

		/// <summary>
		/// RSC: pops the newest KeyGrid copy back into place; only key bindings return, not
		/// characters, and a previous SSC is required.
		/// </summary>
		private void RestoreScreen(string[] par)
		{
			for (int r = 1; r <= Rows; r++)
			{
				for (int c = 1; c <= Cols; c++)
				{
					KeyGrid[r - 1][c - 1] = lstKeyGrid[lstKeyGrid.Count - 1][r - 1][c - 1];
				}
			}
			lstKeyGrid.Remove(lstKeyGrid[lstKeyGrid.Count - 1]);
		}

		/// <summary>
		/// SSC: pushes a copy of all key bindings and clears them, so whatever is drawn next starts
		/// with no clickable cells.
		/// </summary>
		private void SaveScreen(string[] par)
		{
			string[][] tmpGrid = new string[Rows][];
			for (int i = 0; i < KeyGrid.Length; i++)
			{
				tmpGrid[i] = new string[Cols];
				for (int ii = 0; ii < tmpGrid[i].Length; ii++)
				{
					tmpGrid[i][ii] = KeyGrid[i][ii];
				}
			}
			lstKeyGrid.Add(tmpGrid);
			for (int r = 1; r <= Rows; r++)
			{
				for (int c = 1; c <= Cols; c++)
				{
					KeyGrid[r - 1][c - 1] = null;
				}
			}
		}

		/// <summary>
		/// Remembers the window state in TermCfg.ws, storing minimized as maximized, and cancels
		/// the close unless uscita_abilitata was set by an explicit exit path such as the system
		/// menu, CHIUDI or an error.
		/// </summary>
		private void TerminalEmulator_FormClosing(object sender, FormClosingEventArgs e)
		{
			if (WindowState != FormWindowState.Minimized)
			{
				TermCfg.ws = this.WindowState;
			}
			else
			{
				TermCfg.ws = FormWindowState.Maximized;
			}

			if (uscita_abilitata)
			{
				e.Cancel = false;
				return;
			}
			e.Cancel = true;
		}

		/// <summary>
		/// Startup once the window is shown. It wires the data path, takes the configuration from
		/// command-line options or the saved file, connects, and on failure offers to edit the
		/// configuration and retry. It then starts the Telnet login timeout, measures the font,
		/// creates the Uic view, adds system menu items and resizes once before fine_load lets
		/// painting begin.
		/// </summary>
		private void TerminalEmulator_Shown(object sender, EventArgs e)
		{
			Logger.Log("Dopo initialize");

			// Events are attached before connecting, because received data can arrive as soon as
			// Connect returns.
			Parser.ParserEvent += CommandRouter;
			Keyboard.KeyboardEvent += DispatchMessage;
			NvtParser.NvtParserEvent += TelnetInterpreter;
			RefreshEvent += ShowBuffer;
			RxdTextEvent += NvtParser.ParseString;

			// Each pass rebuilds TermCfg and connects; continue after a failed connect runs it
			// again with the edited settings.
			while (true) /*Questo while serve a tentare n tentativi la connessione se fallisce*/
			{
				// More than one argument selects command-line options; a single argument falls
				// through to the saved configuration.
				if (Args.Length > 1)
				{
					Logger.Log("Parametri da linea di comando");
					connessione_linea_comando = true;
					TermCfg = new Config();

					// Options: -p port, -h host, -n user, -q password, -c protocol, where only
					// "ssh" or "SSH" switches to SSH2 and anything else keeps the new Config's
					// type.
					var p = new OptionSet() {
						{ "p|Porta=", v => TermCfg.Port = int.Parse(v) },

						{"h|Hostname=", v => TermCfg.Hostname = v},

						{"n|NomeUtente=", v => TermCfg.Username = v},

						{"q|Password=", v => TermCfg.Password = v},

						{"c|protocollo=",v => {if (v == "ssh" || v == "SSH"){
							TermCfg.ConnectionType = (int)ConnectionTypes.SSH2;
						}
						}}
					};
					p.Parse(Args);
				}
				else
				{
					Logger.Log("Parametri da file cfg");
					// Without a saved configuration the user must complete the setup dialog, or
					// the program exits.
					TermCfg = Config.Load();
					if (TermCfg == null)
					{
						Logger.Log("File cfg non caricato");
						TermCfg = new Config();
						FormCfg = new ZENTEFENConfigura(TermCfg, true, this);
						FormCfg.Location = new Point((this.ClientRectangle.Width - FormCfg.Width) / 2, (this.ClientRectangle.Height - FormCfg.Height) / 2);
						if (FormCfg.ShowDialog() != DialogResult.OK)
						{
							uscita_abilitata = true;
							Application.Exit();
							return;
						}
					}
				}
				Logger.Log("File Cfg caricato INIT");

				// FormCfg, used by the system menu and Alt+C, is recreated for the current
				// TermCfg.
				FormCfg = new ZENTEFENConfigura(TermCfg, this);
				TypeFace = TermCfg.TypeFace;
				Window_Title(null);

				Logger.Log("A");
				// Without inverti_bg the configured background is forced to black, which the color
				// rules compare against.
				if (TermCfg.inverti_bg == false)
				{
					TermCfg.ColoreSfondo = Color.Black;
				}
				else
				{
					this.BackColor = TermCfg.ColoreSfondo;
					if (TermCfg.inverti_fg)
					{
						FGColor = TermCfg.ColoreTesto;
					}
				}

				Logger.Log("E");
				// Initial sets: G0 and G1 ASCII, G2 and G3 DEC special graphics, with GL on G0 and
				// GR on G2. GL must be set before the first character is printed, because
				// PrintChar reads its Set.
				G0 = new uc_Chars(uc_Chars.Sets.ASCII);
				G1 = new uc_Chars(uc_Chars.Sets.ASCII);
				G2 = new uc_Chars(uc_Chars.Sets.DECSG);
				G3 = new uc_Chars(uc_Chars.Sets.DECSG);
				Logger.Log("F");
				CharAttribs.GL = G0;
				CharAttribs.GR = G2;
				CharAttribs.GS = null;

				Logger.Log("Finito configurazione inizio la connessione");
				try
				{
					Connect();
				}
				catch
				{

					// From the command line a failed connection just closes the window.
					if (connessione_linea_comando)
					{
						MessageBox.Show("Impossibile stabilire la connessione con il server", "Errore di connessione", MessageBoxButtons.OK);
						uscita_abilitata = true;
						Close();
						return;
					}
					DialogResult dlg_res = MessageBox.Show("Impossibile stabilire la connessione con il server, vuoi uscire?", "Errore di connessione", MessageBoxButtons.YesNo);
					if (dlg_res == DialogResult.Yes)
					{
						uscita_abilitata = true;
						Close();
						return;
					}
					// After No, the setup dialog edits TermCfg and the loop retries with it;
					// cancelling the dialog closes the window.
					FormCfg = new ZENTEFENConfigura(TermCfg, true, this);
					FormCfg.Location = new Point((this.ClientRectangle.Width - FormCfg.Width) / 2, (this.ClientRectangle.Height - FormCfg.Height) / 2);
					if (FormCfg.ShowDialog() != DialogResult.OK)
					{
						uscita_abilitata = true;
						Close();
						return;
					}
					continue;
				}
				break;
			}

			Logger.Log("Connesso");

			// Restores the window state saved at the last close.
			this.WindowState = TermCfg.ws;
			// Only Telnet has the automatic login, so only it gets the 25 s check.
			if (TermCfg.ConnectionType == (int)ConnectionTypes.Telnet)
			{
				timer_login = new System.Timers.Timer();
				timer_login.Interval = 25000.0;
				timer_login.SynchronizingObject = this; // Elapsed sul thread della finestra
				timer_login.Elapsed += timer_login_Elapsed;
				timer_login.Start();
			}


			GetFontInfo();
			if (Uic == null)
			{
				InitUi(this.CreateGraphics());
			}
			// From here OnResize runs, since the grids, fonts and Uic view it uses now exist.
			resize_enabled = true;
			Logger.Log("CreateGraphics");

			Logger.Log("Resize");

			// The items need the Win32 menu API, so they are skipped under Mono; the configuration
			// item is left out for command-line starts.
			if (!Mono.IsRunningOnMono())
			{
				IntPtr sysMenuHandle = GetSystemMenu(this.Handle, false);
				InsertMenu(sysMenuHandle, 5, MF_BYPOSITION | MF_SEPARATOR, 0, String.Empty);
				if(connessione_linea_comando == false)
				{
					InsertMenu(sysMenuHandle, 6, MF_BYPOSITION, IDM_CONFIGURA, "Configura...");
				}
				InsertMenu(sysMenuHandle, 7, MF_BYPOSITION, IDM_USCITA, "Uscita forzata");
				InsertMenu(sysMenuHandle, 8, MF_BYPOSITION, IDM_SCHERMO_INTERO, "Schermo intero");
				InsertMenu(sysMenuHandle, 9, MF_BYPOSITION, IDM_ASSISTENZA, "Assistenza");
				InsertMenu(sysMenuHandle, 10, MF_BYPOSITION, IDM_SALVA_UI, "Salva UI...");
			}

			// Sizes the font and grid to the window once before the first real paint.
			OnResize(null);
			Logger.Log("Fine Load()");
			fine_load = true;
		}
		#region Variabili
		/// <summary>
		/// Attributes and set shifts copied into each printed cell.
		/// </summary>
		private CharAttribStruct CharAttribs;
		/// <summary>
		/// Per-cell string sent to the host when the cell is clicked; null means the cell is not
		/// clickable.
		/// </summary>
		private string[][] KeyGrid;
		/// <summary>
		/// Scroll region, 0-based and inclusive; SetSize and SetScrollRegion set it.
		/// </summary>
		private int TopMargin;
		private int BottomMargin;
		private FontStyle TypeStyle;
		/// <summary>
		/// Pixel size of one cell; OnResize sets it to the window's exact share.
		/// </summary>
		private Size CharSize;
		private uc_Caret Caret;
		/// <summary>
		/// Stack of uc_CaretAttribs for ESC 7 and ESC 8.
		/// </summary>
		private ArrayList SavedCarets;
		/// <summary>
		/// Offset subtracted when drawing glyphs so their ink starts at the cell corner.
		/// </summary>
		private Point DrawStringOffset;
		public Color FGColor;
		private uc_Chars G0;
		private uc_Chars G1;
		private uc_Chars G2;
		private uc_Chars G3;
		private uc_Mode Modes;
		private Reader reader;
		private uc_Parser Parser;
		private uc_TelnetParser NvtParser;
		private uc_Keyboard Keyboard;
		private uc_TabStops TabStops;
		/// <summary>
		/// Cell-sized bitmap filled with the background color through EraseBuffer and drawn under
		/// colored cells.
		/// </summary>
		private Bitmap EraseBitmap;
		private Graphics EraseBuffer;
		/// <summary>
		/// Character per cell; NUL marks an empty cell that is not drawn.
		/// </summary>
		private char[][] CharGrid;
		private CharAttribStruct[][] AttribGrid;
		/// <summary>
		/// False until the end of TerminalEmulator_Shown; OnResize does nothing before that.
		/// </summary>
		private bool resize_enabled;
		/// <summary>
		/// Pixel margins that center the grid in the client area.
		/// </summary>
		private int H_offset;
		private int V_offset;
		/// <summary>
		/// Gate for closing: TerminalEmulator_FormClosing cancels every close while it is false.
		/// </summary>
		private bool uscita_abilitata;
		private Config TermCfg;
		private ZENTEFENConfigura FormCfg;
		private System.Timers.Timer timer_login;
		#endregion

		#region Struttura
		/// <summary>
		/// State for the Telnet receive loop: the socket and one buffer reused for every read.
		/// </summary>
		private class uc_CommsStateObject
		{
			public Socket Socket;
			public byte[] Buffer;

			public uc_CommsStateObject()
			{
				Buffer = new byte[8192];
			}
		}

		/// <summary>
		/// Tab stop flags per column, 256 columns, set at every 8th column from 8 to 128.
		/// </summary>
		private class uc_TabStops
		{
			public bool[] Columns;

			public uc_TabStops()
			{
				Columns = new bool[256];
				Columns[8] = true;
				Columns[16] = true;
				Columns[24] = true;
				Columns[32] = true;
				Columns[40] = true;
				Columns[48] = true;
				Columns[56] = true;
				Columns[64] = true;
				Columns[72] = true;
				Columns[80] = true;
				Columns[88] = true;
				Columns[96] = true;
				Columns[104] = true;
				Columns[112] = true;
				Columns[120] = true;
				Columns[128] = true;
			}
		}

		/// <summary>
		/// Attributes of one cell. Being a struct it is copied on assignment, so each cell owns its
		/// flags and colors, while GL, GR and GS refer to the shared uc_Chars objects. A default
		/// value has transparent colors, which ShowChar_set_color treats as terminal defaults.
		/// </summary>
		private struct CharAttribStruct
		{
			public bool IsBold;
			public bool IsBlinking;
			public bool IsInverse;
			public Color FGColor;
			public Color BGColor;
			public uc_Chars GL;
			public uc_Chars GR;
			public uc_Chars GS;
			public bool IsDECSG;

			public CharAttribStruct(bool p1, bool p2, bool p3, Color p4, Color p5, uc_Chars p6, uc_Chars p7, uc_Chars p8, bool p9)
			{
				IsBold = p1;
				IsBlinking = p2;
				IsInverse = p3;
				FGColor = p4;
				BGColor = p5;
				GL = p6;
				GR = p7;
				GS = p8;
				IsDECSG = p9;
			}
		}

		/// <summary>
		/// Snapshot pushed by ESC 7; the four sets are stored by value, so later designations do
		/// not change it.
		/// </summary>
		private class uc_CaretAttribs
		{
			public Point Pos;
			public uc_Chars.Sets G0Set;
			public uc_Chars.Sets G1Set;
			public uc_Chars.Sets G2Set;
			public uc_Chars.Sets G3Set;
			public CharAttribStruct Attribs;

			public uc_CaretAttribs(Point p1, uc_Chars.Sets p2, uc_Chars.Sets p3, uc_Chars.Sets p4, uc_Chars.Sets p5, CharAttribStruct p6)
			{
				Pos = p1;
				G0Set = p2;
				G1Set = p3;
				G2Set = p4;
				G3Set = p5;
				Attribs = p6;
			}
		}

		/// <summary>
		/// A character set slot: G0 to G3 each hold one, and its Set is changed in place by
		/// SelectCharSet or by ESC 8.
		/// </summary>
		private class uc_Chars
		{
			public Sets Set;

			public enum Sets
			{
				None,
				DECSG,
				ASCII
			}

			public uc_Chars(Sets p1)
			{
				Set = p1;
			}

			//UNICODE
			public static uc_CharSet[] DECSG = {new uc_CharSet(95,32), // Blank
				new uc_CharSet(97,0),
				new uc_CharSet(98,9225), // ␉
				new uc_CharSet(99,9228), // ␌
				new uc_CharSet(100,9229), // ␍
				new uc_CharSet(101,9226), // ␊
				new uc_CharSet(102,176), // °
				new uc_CharSet(103,177), // ±
				new uc_CharSet(104,9252), // ␤
				new uc_CharSet(105,9227), // ␋
				new uc_CharSet(111,9146), // ⎺
				new uc_CharSet(112,9659), // ▻
				new uc_CharSet(114,9148), // ⎼
				new uc_CharSet(115,9149), // ⎽
				new uc_CharSet(121,8804), // ≤
				new uc_CharSet(122,8805), // ≥
				new uc_CharSet(123,928), // Π
				new uc_CharSet(124,8800), // ≠
				new uc_CharSet(125,163), // £
				new uc_CharSet(126,183) // ·
			};

			public static uc_CharSet[] ASCII =
			{
				new uc_CharSet(0,0) // No conversion
			};

			/// <summary>
			/// Maps a character through the DEC special graphics table when GL is DECSG and the
			/// code is below 128; other characters pass through. Example: '_' (95) becomes a space
			/// (32). Line-drawing letters such as 'q' are not in the table and stay unchanged for
			/// ShowSpecialChar.
			/// </summary>
			public static char Get(char CurChar, Sets GL, Sets GR)
			{
				uc_CharSet[] CurSet;
				if (System.Convert.ToInt32(CurChar) < 128)
				{
					if (GL == Sets.DECSG)
					{
						CurSet = DECSG;
					}
					else
					{
						CurSet = ASCII;
					}
				}
				else
				{
					CurSet = ASCII;
				}
				for (int i = 0; i < CurSet.Length; i++)
				{
					if (CurSet[i].Location == System.Convert.ToInt32(CurChar))
					{
						// An entry with value 0 yields NUL, which leaves the cell empty when
						// drawn.
						byte[] TmpBytes = BitConverter.GetBytes(CurSet[i].UnicodeNo);
						return System.Text.Encoding.Unicode.GetChars(TmpBytes)[0];
					}
				}
				return CurChar;
			}

			public struct uc_CharSet
			{
				public int Location;
				public short UnicodeNo;

				public uc_CharSet(int p1, short p2)
				{
					Location = p1;
					UnicodeNo = p2;
				}
			}
		}

		/// <summary>
		/// Caret state: position, the pending wrap flag EOL, visibility from ESC ( 6 and ESC ( 7,
		/// and the bitmap GetFontInfo builds for drawing it.
		/// </summary>
		private class uc_Caret
		{
			public Color Color = Color.FromArgb(255, 181, 106);
			public Point Pos;
			public Bitmap Bitmap;
			public Graphics Buffer;
			public bool EOL;
			public bool Visible = true;

			public uc_Caret()
			{
				Pos = new Point(0, 0);
			}
		}
		#endregion




		/// <summary>
		/// Keyboard message ids compared by uc_Keyboard.KeyDown.
		/// </summary>
		private class WMCodes
		{
			public const int WM_KEYFIRST = 0x0100;
			public const int WM_KEYDOWN = 0x0100;
			public const int WM_KEYUP = 0x0101;
			public const int WM_CHAR = 0x0102;
			public const int WM_DEADCHAR = 0x0103;
			public const int WM_SYSKEYDOWN = 0x0104;
			public const int WM_SYSKEYUP = 0x0105;
			public const int WM_SYSCHAR = 0x0106;
			public const int WM_SYSDEADCHAR = 0x0107;
			public const int WM_KEYLAST = 0x0108;
		}

		/// <summary>
		/// Bit flags for terminal modes; as a key map flag, Any (the top bit) matches in every
		/// mode.
		/// </summary>
		private class uc_Mode
		{
			public static uint Locked = 1;
			public static uint BackSpace = 2;
			public static uint NewLine = 4;
			public static uint Repeat = 8;
			public static uint AutoWrap = 16;
			public static uint CursorAppln = 32;
			public static uint KeypadAppln = 64;
			public static uint DataProcessing = 128;
			public static uint PositionReports = 256;
			public static uint LocalEchoOff = 512;
			public static uint OriginRelative = 1024;
			public static uint LightBackground = 2048;
			public static uint National = 4096;
			public static uint Any = 2147483648;
			public uint Flags;

			public uc_Mode(uint InitialFlags)
			{
				Flags = InitialFlags;
			}

			public uc_Mode()
			{
				Flags = 0;
			}
		}

		/// <summary>
		/// Signature shared by uc_Keyboard.KeyboardEvent and DispatchMessage.
		/// </summary>
		private delegate void KeyboardEventHandler(object Sender, string e);

		/// <summary>
		/// Turns Win32 keyboard messages into host strings. A key-down whose scan code is in
		/// uc_KeyMap sends the mapped sequence and suppresses the character message that follows;
		/// otherwise the character message sends the typed character. Modifiers are tracked from
		/// down and up messages, and Alt also drives highlighting and local shortcuts.
		/// </summary>
		private class uc_Keyboard
		{
			/// <summary>
			/// True when the last key-down already sent a mapped sequence, so the next WM_CHAR is
			/// skipped.
			/// </summary>
			private bool LastKeyDownSent;
			public bool AltIsDown;
			public bool ShiftIsDown;
			public bool CtrlIsDown;
			private TerminalEmulator Parent;
			private uc_KeyMap KeyMap = new uc_KeyMap();
			public event KeyboardEventHandler KeyboardEvent;

			public uc_Keyboard(TerminalEmulator p1)
			{
				Parent = p1;
			}

			public void KeyDown(Message KeyMess)
			{
				byte[] KeyBytes, MessBytes;
				UInt16 ScanCode = 0;
				byte TmpScanCode = 0;
				byte CurChar = 0;
				byte ExtendFlag = 0;
				// In a key message lParam, byte 2 is the scan code and bit 0 of byte 3 the
				// extended-key flag; the low 16 bits of wParam are the virtual key code.
				KeyBytes = BitConverter.GetBytes(KeyMess.LParam.ToInt64());
				MessBytes = BitConverter.GetBytes(KeyMess.WParam.ToInt32());
				TmpScanCode = KeyBytes[2];
				// On Mac a zero scan code is replaced by the low byte of lParam.
				if (Mono.IsRunningOnMac() && TmpScanCode == 0)
				{
					TmpScanCode = KeyBytes[0];
				}
				ExtendFlag = KeyBytes[3];
				if (KeyMess.Msg == WMCodes.WM_SYSKEYDOWN || KeyMess.Msg == WMCodes.WM_KEYDOWN)
				{
					ScanCode = BitConverter.ToUInt16(MessBytes, 0);
					switch (ScanCode)
					{
						case (UInt16)Keys.ShiftKey:
						case (UInt16)Keys.LShiftKey:
						case (UInt16)Keys.RShiftKey:
							ShiftIsDown = true;
							break;

						case (UInt16)Keys.ControlKey:
						case (UInt16)Keys.LControlKey:
						case (UInt16)Keys.RControlKey:
							CtrlIsDown = true;
							break;

						// Alt shows the key cells highlighted until it is released.
						case (UInt16)Keys.Menu:
						case (UInt16)Keys.LMenu:
						case (UInt16)Keys.RMenu:
							AltIsDown = true;
							{
								Parent.ShowTouchFields = true;
								Parent.Refresh();
							}
							break;
						default:
							// One modifier name is looked up, Shift before Ctrl before Alt, so
							// combinations count as the first one held.
							string Modifier = "Key";
							if (ShiftIsDown)
							{
								Modifier = "Shift";
							}
							else if (CtrlIsDown)
							{
								Modifier = "Ctrl";
							}
							else if (AltIsDown)
							{
								Modifier = "Alt";
							}
							string Output = KeyMap.Find(TmpScanCode, Convert.ToBoolean(ExtendFlag & 0x1), Modifier, Parent.Modes.Flags, ScanCode);
							// While Alt is held nothing is sent to the host; only the scan codes
							// of the local shortcuts act.
							if (AltIsDown)
							{
								if (Mono.IsRunningOnLinux())
								{
									TmpScanCode = (byte)(TmpScanCode - 8); // su X il codice del tasto e' lo scan code PC piu' 8
								}
								if (TmpScanCode == 88) // F12: fullscreen
								{
									if (Parent.FormBorderStyle == FormBorderStyle.None)
									{
										Parent.FormBorderStyle = FormBorderStyle.Sizable;
										Parent.WindowState = Parent.old_window_state;
									}
									else
									{
										FullScreen();
									}
								}
								else if (TmpScanCode == 31) // alt+s: salva ui
								{
									Parent.SalvaUI();
								}
								else if (TmpScanCode == 46) // alt+c: configura
								{
									Parent.FormCfg.ShowDialog();
								}
								else if (TmpScanCode == 30)
								{
									System.Diagnostics.Process.Start(@"https://get.teamviewer.com/ufiassist");
								}
							}
							else
							{
								// Example on Windows: F1 has scan code 59 and maps to ESC O P,
								// which is sent; 'a' has no entry, Find returns "" and the
								// following WM_CHAR sends 'a'.
								LastKeyDownSent = false;
								if (Output != "")
								{
									LastKeyDownSent = true;
									KeyboardEvent.Invoke(this, Output);
								}
							}
							break;
					}
				}
				else if (KeyMess.Msg == WMCodes.WM_SYSKEYUP || KeyMess.Msg == WMCodes.WM_KEYUP)
				{
					{
						ScanCode = BitConverter.ToUInt16(MessBytes, 0);
						switch (ScanCode)
						{
							case (UInt16)Keys.ShiftKey:
							case (UInt16)Keys.LShiftKey:
							case (UInt16)Keys.RShiftKey:
								ShiftIsDown = false;
								break;

							case (UInt16)Keys.ControlKey:
							case (UInt16)Keys.LControlKey:
							case (UInt16)Keys.RControlKey:
								CtrlIsDown = false;
								break;

							case (UInt16)Keys.Menu:
							case (UInt16)Keys.LMenu:
							case (UInt16)Keys.RMenu:
								AltIsDown = false;
								{
									Parent.ShowTouchFields = false;
									Parent.Refresh();
								}
								break;
						}
					}
				}
				else if (KeyMess.Msg == WMCodes.WM_SYSCHAR || KeyMess.Msg == WMCodes.WM_CHAR)
				{
					{
						// Only the low byte of wParam is used, so the character sent is limited to
						// codes 0 to 255.
						CurChar = MessBytes[0];
						if (LastKeyDownSent == false)
						{
							{
								KeyboardEvent.Invoke(this, Convert.ToChar(CurChar).ToString());
							}
						}
					}
				}
			}

			/// <summary>
			/// Same steps as the form's FullScreen, used by the Alt+F12 shortcut.
			/// </summary>
			public void FullScreen()
			{
				Parent.FormBorderStyle = FormBorderStyle.None;
				Parent.old_window_state = Parent.WindowState;
				Parent.WindowState = FormWindowState.Maximized;
			}

			/// <summary>
			/// Table from scan code, extended flag, modifier and mode to an output sequence; Find
			/// returns the first match, so order decides between overlapping entries.
			/// </summary>
			private class uc_KeyMap
			{
				public ArrayList Elements = new ArrayList();

				public uc_KeyMap()
				{
					SetToDefault();
				}

				/// <summary>
				/// Fills the table for the detected platform: under Mono, separate entries for Mac,
				/// CentOS 7 and other systems, whose codes are the PC scan code plus 8; PC scan
				/// codes otherwise. Four Shift entries are added on every platform.
				/// </summary>
				public void SetToDefault()
				{
					Elements.Clear();
					if (Mono.IsRunningOnMono())
					{
						if (Mono.IsRunningOnMac())
						{
							// On Mac these keys are matched by their virtual key number stored as
							// the modifier string, since Find substitutes it for scan codes 16 and
							// 127.
							Elements.Add(new uc_KeyInfo(16, false, "112", "\x1bOP", uc_Mode.Any, 0)); //^P
							Elements.Add(new uc_KeyInfo(16, false, "113", "\x1bOQ", uc_Mode.Any, 0)); //^Q
							Elements.Add(new uc_KeyInfo(16, false, "114", "\x1bOR", uc_Mode.Any, 0)); //^R
							Elements.Add(new uc_KeyInfo(16, false, "115", "\x1bOS", uc_Mode.Any, 0)); //^S
							Elements.Add(new uc_KeyInfo(16, false, "116", "\x1b[15~", uc_Mode.Any, 0)); //^T
							Elements.Add(new uc_KeyInfo(16, false, "117", "\x1b[17~", uc_Mode.Any, 0)); //^U
							Elements.Add(new uc_KeyInfo(16, false, "118", "\x1b[18~", uc_Mode.Any, 0)); //^V
							Elements.Add(new uc_KeyInfo(16, false, "119", "\x1b[19~", uc_Mode.Any, 0)); //^W/
							Elements.Add(new uc_KeyInfo(16, false, "120", "\x1b[20~", uc_Mode.Any, 0)); //^X
							Elements.Add(new uc_KeyInfo(16, false, "109", "\x1b[21~", uc_Mode.Any, 0)); //^Y
							Elements.Add(new uc_KeyInfo(16, false, "103", "\x1b[23~", uc_Mode.Any, 0)); //^G
							Elements.Add(new uc_KeyInfo(16, false, "123", "\x1b[24~", uc_Mode.Any, 0)); //^{
							Elements.Add(new uc_KeyInfo(127, false, "46", "\x1b[3~", uc_Mode.Any, 0)); //delete

							Elements.Add(new uc_KeyInfo(30, false, "Key", "\x1b[A", uc_Mode.Any, 0));
							Elements.Add(new uc_KeyInfo(31, false, "Key", "\x1b[B", uc_Mode.Any, 0));
							Elements.Add(new uc_KeyInfo(29, false, "Key", "\x1b[C", uc_Mode.Any, 0));
							Elements.Add(new uc_KeyInfo(28, false, "Key", "\x1b[D", uc_Mode.Any, 0));

							Elements.Add(new uc_KeyInfo(98, true, "Key", "\x1b[A", uc_Mode.Any, 0));
							Elements.Add(new uc_KeyInfo(104, true, "Key", "\x1b[B", uc_Mode.Any, 0));
							Elements.Add(new uc_KeyInfo(102, true, "Key", "\x1b[C", uc_Mode.Any, 0));
							Elements.Add(new uc_KeyInfo(100, true, "Key", "\x1b[D", uc_Mode.Any, 0));

							// Entries flagged CursorAppln with FlagValue 0 match only while that
							// mode is off.
							Elements.Add(new uc_KeyInfo(79, true, "Key", "7", uc_Mode.CursorAppln, 0));
							Elements.Add(new uc_KeyInfo(80, true, "Key", "8", uc_Mode.CursorAppln, 0));
							Elements.Add(new uc_KeyInfo(81, true, "Key", "9", uc_Mode.CursorAppln, 0));
							Elements.Add(new uc_KeyInfo(87, true, "Key", "1", uc_Mode.CursorAppln, 0));
							Elements.Add(new uc_KeyInfo(88, true, "Key", "2", uc_Mode.CursorAppln, 0));
							Elements.Add(new uc_KeyInfo(89, true, "Key", "3", uc_Mode.CursorAppln, 0));
							Elements.Add(new uc_KeyInfo(85, true, "Key", "6", uc_Mode.CursorAppln, 0));
							Elements.Add(new uc_KeyInfo(84, true, "Key", "5", uc_Mode.CursorAppln, 0));
							Elements.Add(new uc_KeyInfo(83, true, "Key", "4", uc_Mode.CursorAppln, 0));
							Elements.Add(new uc_KeyInfo(90, true, "Key", "0", uc_Mode.CursorAppln, 0));
							Elements.Add(new uc_KeyInfo(91, true, "Key", ".", uc_Mode.CursorAppln, 0));

							Elements.Add(new uc_KeyInfo(118, true, "Key", "\x1b[2~", uc_Mode.Any, 0));
							Elements.Add(new uc_KeyInfo(119, true, "Key", "\x1b[3~", uc_Mode.Any, 0));

							Elements.Add(new uc_KeyInfo(1, false, "Key", "\x1b[1~", uc_Mode.Any, 0));//home
							Elements.Add(new uc_KeyInfo(4, false, "Key", "\x1b[4~", uc_Mode.Any, 0));//fine
							Elements.Add(new uc_KeyInfo(11, false, "Key", "\x1b[5~", uc_Mode.Any, 0));//pgsu
							Elements.Add(new uc_KeyInfo(12, false, "Key", "\x1b[6~", uc_Mode.Any, 0));//pgjg
						}
						else if (Mono.IsRunningOnCentos7())
						{
							Elements.Add(new uc_KeyInfo(9, false, "Key", "\x1b", uc_Mode.Any, 0));//escape
							Elements.Add(new uc_KeyInfo(67, false, "Key", "\x1bOP", uc_Mode.Any, 0));//f1
							Elements.Add(new uc_KeyInfo(68, false, "Key", "\x1bOQ", uc_Mode.Any, 0));
							Elements.Add(new uc_KeyInfo(69, false, "Key", "\x1bOR", uc_Mode.Any, 0));
							Elements.Add(new uc_KeyInfo(70, false, "Key", "\x1bOS", uc_Mode.Any, 0));
							Elements.Add(new uc_KeyInfo(71, false, "Key", "\x1b[15~", uc_Mode.Any, 0));
							Elements.Add(new uc_KeyInfo(72, false, "Key", "\x1b[17~", uc_Mode.Any, 0));
							Elements.Add(new uc_KeyInfo(73, false, "Key", "\x1b[18~", uc_Mode.Any, 0));
							Elements.Add(new uc_KeyInfo(74, false, "Key", "\x1b[19~", uc_Mode.Any, 0));
							Elements.Add(new uc_KeyInfo(75, false, "Key", "\x1b[20~", uc_Mode.Any, 0)); //^x
							Elements.Add(new uc_KeyInfo(76, false, "Key", "\x1b[21~", uc_Mode.Any, 0));
							Elements.Add(new uc_KeyInfo(95, false, "Key", "\x1b[23~", uc_Mode.Any, 0));
							Elements.Add(new uc_KeyInfo(96, false, "Key", "\x1b[24~", uc_Mode.Any, 0));//f12

							//freccine
							Elements.Add(new uc_KeyInfo(111, true, "Key", "\x1b[A", uc_Mode.Any, 0));//up
							Elements.Add(new uc_KeyInfo(116, true, "Key", "\x1b[B", uc_Mode.Any, 0));//down
							Elements.Add(new uc_KeyInfo(114, true, "Key", "\x1b[C", uc_Mode.Any, 0));//right
							Elements.Add(new uc_KeyInfo(113, true, "Key", "\x1b[D", uc_Mode.Any, 0));//left


							Elements.Add(new uc_KeyInfo(102, true, "Key", "\x1b[C", uc_Mode.Any, 0));
							Elements.Add(new uc_KeyInfo(100, true, "Key", "\x1b[D", uc_Mode.Any, 0));

							//Tastierino central
							Elements.Add(new uc_KeyInfo(79, true, "Key", "7", uc_Mode.CursorAppln, 0));
							Elements.Add(new uc_KeyInfo(80, true, "Key", "8", uc_Mode.CursorAppln, 0));
							Elements.Add(new uc_KeyInfo(81, true, "Key", "9", uc_Mode.CursorAppln, 0));
							Elements.Add(new uc_KeyInfo(87, true, "Key", "1", uc_Mode.CursorAppln, 0));
							Elements.Add(new uc_KeyInfo(88, true, "Key", "2", uc_Mode.CursorAppln, 0));
							Elements.Add(new uc_KeyInfo(89, true, "Key", "3", uc_Mode.CursorAppln, 0));
							Elements.Add(new uc_KeyInfo(85, true, "Key", "6", uc_Mode.CursorAppln, 0));
							Elements.Add(new uc_KeyInfo(84, true, "Key", "5", uc_Mode.CursorAppln, 0));
							Elements.Add(new uc_KeyInfo(83, true, "Key", "4", uc_Mode.CursorAppln, 0));
							Elements.Add(new uc_KeyInfo(90, true, "Key", "0", uc_Mode.CursorAppln, 0));
							Elements.Add(new uc_KeyInfo(91, true, "Key", ".", uc_Mode.CursorAppln, 0));

							Elements.Add(new uc_KeyInfo(79, false, "Key", "7", uc_Mode.Any, 0));
							Elements.Add(new uc_KeyInfo(80, false, "Key", "8", uc_Mode.Any, 0));
							Elements.Add(new uc_KeyInfo(81, false, "Key", "9", uc_Mode.Any, 0));
							Elements.Add(new uc_KeyInfo(87, false, "Key", "1", uc_Mode.Any, 0));
							Elements.Add(new uc_KeyInfo(88, false, "Key", "2", uc_Mode.Any, 0));
							Elements.Add(new uc_KeyInfo(89, false, "Key", "3", uc_Mode.Any, 0));
							Elements.Add(new uc_KeyInfo(85, false, "Key", "6", uc_Mode.Any, 0));
							Elements.Add(new uc_KeyInfo(84, false, "Key", "5", uc_Mode.Any, 0));
							Elements.Add(new uc_KeyInfo(83, false, "Key", "4", uc_Mode.Any, 0));
							Elements.Add(new uc_KeyInfo(90, false, "Key", "0", uc_Mode.Any, 0));
							Elements.Add(new uc_KeyInfo(91, false, "Key", ".", uc_Mode.Any, 0));
							Elements.Add(new uc_KeyInfo(86, false, "Key", "+", uc_Mode.Any, 0));
							Elements.Add(new uc_KeyInfo(82, false, "Key", "-", uc_Mode.Any, 0));
							Elements.Add(new uc_KeyInfo(63, false, "Key", "*", uc_Mode.Any, 0));

							Elements.Add(new uc_KeyInfo(106, false, "Key", "/", uc_Mode.Any, 0));

							Elements.Add(new uc_KeyInfo(106, true, "Key", "/", uc_Mode.Any, 0));

							//Tastierino ausiliare
							Elements.Add(new uc_KeyInfo(118, true, "Key", "\x1b[2~", uc_Mode.Any, 0));//insert
							Elements.Add(new uc_KeyInfo(119, true, "Key", "\x1b[3~", uc_Mode.Any, 0));//del
							Elements.Add(new uc_KeyInfo(110, true, "Key", "\x1b[1~", uc_Mode.Any, 0));//home
							Elements.Add(new uc_KeyInfo(115, true, "Key", "\x1b[4~", uc_Mode.Any, 0));//fine
							Elements.Add(new uc_KeyInfo(112, true, "Key", "\x1b[5~", uc_Mode.Any, 0));//pgp
							Elements.Add(new uc_KeyInfo(117, true, "Key", "\x1b[6~", uc_Mode.Any, 0));//pgg
							Elements.Add(new uc_KeyInfo(105, true, "Key", "\x1b[6~", uc_Mode.Any, 0));
						}
						else
						{
							Elements.Add(new uc_KeyInfo(67, false, "Key", "\x1bOP", uc_Mode.Any, 0));
							Elements.Add(new uc_KeyInfo(68, false, "Key", "\x1bOQ", uc_Mode.Any, 0));
							Elements.Add(new uc_KeyInfo(69, false, "Key", "\x1bOR", uc_Mode.Any, 0));
							Elements.Add(new uc_KeyInfo(70, false, "Key", "\x1bOS", uc_Mode.Any, 0));
							Elements.Add(new uc_KeyInfo(71, false, "Key", "\x1b[15~", uc_Mode.Any, 0));
							Elements.Add(new uc_KeyInfo(72, false, "Key", "\x1b[17~", uc_Mode.Any, 0));
							Elements.Add(new uc_KeyInfo(73, false, "Key", "\x1b[18~", uc_Mode.Any, 0));
							Elements.Add(new uc_KeyInfo(74, false, "Key", "\x1b[19~", uc_Mode.Any, 0));
							Elements.Add(new uc_KeyInfo(75, false, "Key", "\x1b[20~", uc_Mode.Any, 0)); //^x
							Elements.Add(new uc_KeyInfo(76, false, "Key", "\x1b[21~", uc_Mode.Any, 0));
							Elements.Add(new uc_KeyInfo(95, false, "Key", "\x1b[23~", uc_Mode.Any, 0));
							Elements.Add(new uc_KeyInfo(96, false, "Key", "\x1b[24~", uc_Mode.Any, 0));

							Elements.Add(new uc_KeyInfo(111, true, "Key", "\x1b[A", uc_Mode.Any, 0));
							Elements.Add(new uc_KeyInfo(116, true, "Key", "\x1b[B", uc_Mode.Any, 0));
							Elements.Add(new uc_KeyInfo(114, true, "Key", "\x1b[C", uc_Mode.Any, 0));
							Elements.Add(new uc_KeyInfo(113, true, "Key", "\x1b[D", uc_Mode.Any, 0));

							Elements.Add(new uc_KeyInfo(98, true, "Key", "\x1b[A", uc_Mode.Any, 0));
							Elements.Add(new uc_KeyInfo(104, true, "Key", "\x1b[B", uc_Mode.Any, 0));
							Elements.Add(new uc_KeyInfo(102, true, "Key", "\x1b[C", uc_Mode.Any, 0));
							Elements.Add(new uc_KeyInfo(100, true, "Key", "\x1b[D", uc_Mode.Any, 0));

							Elements.Add(new uc_KeyInfo(79, true, "Key", "7", uc_Mode.CursorAppln, 0));
							Elements.Add(new uc_KeyInfo(80, true, "Key", "8", uc_Mode.CursorAppln, 0));
							Elements.Add(new uc_KeyInfo(81, true, "Key", "9", uc_Mode.CursorAppln, 0));
							Elements.Add(new uc_KeyInfo(87, true, "Key", "1", uc_Mode.CursorAppln, 0));
							Elements.Add(new uc_KeyInfo(88, true, "Key", "2", uc_Mode.CursorAppln, 0));
							Elements.Add(new uc_KeyInfo(89, true, "Key", "3", uc_Mode.CursorAppln, 0));
							Elements.Add(new uc_KeyInfo(85, true, "Key", "6", uc_Mode.CursorAppln, 0));
							Elements.Add(new uc_KeyInfo(84, true, "Key", "5", uc_Mode.CursorAppln, 0));
							Elements.Add(new uc_KeyInfo(83, true, "Key", "4", uc_Mode.CursorAppln, 0));
							Elements.Add(new uc_KeyInfo(90, true, "Key", "0", uc_Mode.CursorAppln, 0));
							Elements.Add(new uc_KeyInfo(91, true, "Key", ".", uc_Mode.CursorAppln, 0));

							Elements.Add(new uc_KeyInfo(118, true, "Key", "\x1b[2~", uc_Mode.Any, 0));
							Elements.Add(new uc_KeyInfo(119, true, "Key", "\x1b[3~", uc_Mode.Any, 0));
							Elements.Add(new uc_KeyInfo(110, true, "Key", "\x1b[1~", uc_Mode.Any, 0));
							Elements.Add(new uc_KeyInfo(115, true, "Key", "\x1b[4~", uc_Mode.Any, 0));
							Elements.Add(new uc_KeyInfo(112, true, "Key", "/", uc_Mode.CursorAppln, 0));
							Elements.Add(new uc_KeyInfo(117, true, "Key", "\x1b[6~", uc_Mode.Any, 0));
							Elements.Add(new uc_KeyInfo(99, true, "Key", "\x1b[5~", uc_Mode.Any, 0));
							Elements.Add(new uc_KeyInfo(105, true, "Key", "\x1b[6~", uc_Mode.Any, 0));
						}
					}
					else
					{
						Elements.Add(new uc_KeyInfo(59, false, "Key", "\x1bOP", uc_Mode.Any, 0));
						Elements.Add(new uc_KeyInfo(60, false, "Key", "\x1bOQ", uc_Mode.Any, 0));
						Elements.Add(new uc_KeyInfo(61, false, "Key", "\x1bOR", uc_Mode.Any, 0));
						Elements.Add(new uc_KeyInfo(62, false, "Key", "\x1bOS", uc_Mode.Any, 0));
						Elements.Add(new uc_KeyInfo(63, false, "Key", "\x1b[15~", uc_Mode.Any, 0));
						Elements.Add(new uc_KeyInfo(64, false, "Key", "\x1b[17~", uc_Mode.Any, 0));
						Elements.Add(new uc_KeyInfo(65, false, "Key", "\x1b[18~", uc_Mode.Any, 0));
						Elements.Add(new uc_KeyInfo(66, false, "Key", "\x1b[19~", uc_Mode.Any, 0));
						Elements.Add(new uc_KeyInfo(67, false, "Key", "\x1b[20~", uc_Mode.Any, 0)); //^x
						Elements.Add(new uc_KeyInfo(68, false, "Key", "\x1b[21~", uc_Mode.Any, 0));
						Elements.Add(new uc_KeyInfo(87, false, "Key", "\x1b[23~", uc_Mode.Any, 0));
						Elements.Add(new uc_KeyInfo(88, false, "Key", "\x1b[24~", uc_Mode.Any, 0));

						Elements.Add(new uc_KeyInfo(72, true, "Key", "\x1b[A", uc_Mode.CursorAppln, 0));
						Elements.Add(new uc_KeyInfo(80, true, "Key", "\x1b[B", uc_Mode.CursorAppln, 0));
						Elements.Add(new uc_KeyInfo(77, true, "Key", "\x1b[C", uc_Mode.CursorAppln, 0));
						Elements.Add(new uc_KeyInfo(75, true, "Key", "\x1b[D", uc_Mode.CursorAppln, 0));

						Elements.Add(new uc_KeyInfo(71, true, "Key", "\x1b[1~", uc_Mode.Any, 0));
						Elements.Add(new uc_KeyInfo(82, true, "Key", "\x1b[2~", uc_Mode.Any, 0));
						Elements.Add(new uc_KeyInfo(83, true, "Key", "\x1b[3~", uc_Mode.Any, 0));
						Elements.Add(new uc_KeyInfo(79, true, "Key", "\x1b[4~", uc_Mode.Any, 0));
						Elements.Add(new uc_KeyInfo(73, true, "Key", "\x1b[5~", uc_Mode.Any, 0));
						Elements.Add(new uc_KeyInfo(81, true, "Key", "\x1b[6~", uc_Mode.Any, 0));
					}
					// Shift plus scan codes 61 to 64 send ESC [ 25 ~, 26 ~, 28 ~ and 29 ~.
					Elements.Add(new uc_KeyInfo(61, false, "Shift", "\x1b[25~", uc_Mode.Any, 0));
					Elements.Add(new uc_KeyInfo(62, false, "Shift", "\x1b[26~", uc_Mode.Any, 0));
					Elements.Add(new uc_KeyInfo(63, false, "Shift", "\x1b[28~", uc_Mode.Any, 0));
					Elements.Add(new uc_KeyInfo(64, false, "Shift", "\x1b[29~", uc_Mode.Any, 0));
				}

				/// <summary>
				/// Returns the first entry whose scan code, extended flag and modifier match and
				/// whose mode test holds: Any always, FlagValue 1 when all Flag bits are set,
				/// FlagValue 0 when none are. Returns "" when nothing matches, which lets the
				/// character message carry the key.
				/// </summary>
				public string Find(UInt16 ScanCode, bool ExtendFlag, string Modifier, uint ModeFlags, UInt16 KeyValue)
				{
					// Mac reports some keys with scan code 16 or 127; their virtual key number
					// then replaces the modifier name. Example: key value 112 makes Modifier
					// "112", matching the ESC O P entry.
					if (Mono.IsRunningOnMac())
					{
						if (ScanCode == (UInt16)Keys.ShiftKey || ScanCode == 127)
						{
							if (KeyValue > 0)
							{
								Modifier = KeyValue.ToString();
							}
						}
					}
					for (int CurIndex = 0; CurIndex < Elements.Count; CurIndex++)
					{
						uc_KeyInfo Curinfo = (uc_KeyInfo)Elements[CurIndex];
						if (Curinfo.ScanCode == ScanCode && Curinfo.ExtendFlag == ExtendFlag && Curinfo.Modifier == Modifier)
						{
							if (Curinfo.Flag == uc_Mode.Any || ((Curinfo.Flag & ModeFlags) == Curinfo.Flag && Curinfo.FlagValue == 1) || ((Curinfo.Flag & ModeFlags) == 0 && Curinfo.FlagValue == 0))
							{
								return Curinfo.OutString;
							}
						}
					}
					return "";
				}

				/// <summary>
				/// One key map row; FlagValue says whether the Flag bits must be set (1) or clear
				/// (0).
				/// </summary>
				private class uc_KeyInfo
				{
					public UInt16 ScanCode;
					public bool ExtendFlag;
					public string Modifier;
					public string OutString;
					public uint Flag;
					public uint FlagValue;

					public uc_KeyInfo(UInt16 p1, bool p2, string p3, string p4, uint p5, uint p6)
					{
						ScanCode = p1;
						ExtendFlag = p2;
						Modifier = p3;
						OutString = p4;
						Flag = p5;
						FlagValue = p6;
					}
				}
			}
		}

		/// <summary>
		/// Numeric parameters of a sequence, kept as strings built one character at a time.
		/// </summary>
		private class uc_Params
		{
			public ArrayList Elements = new ArrayList();

			public int Count()
			{
				return Elements.Count;
			}

			public void Clear()
			{
				Elements.Clear();
			}

			/// <summary>
			/// The first character opens an entry "0", each ';' opens another, and digits are
			/// appended. Example: "12;;3" gives "012", "0" and "03", read as 12, 0 and 3.
			/// </summary>
			public void Add(char CurChar)
			{
				if (Count() < 1)
				{
					Elements.Add("0");
				}
				if (CurChar == ';')
				{
					Elements.Add("0");
					return;
				}
				int Index = Elements.Count - 1;
				Elements[Index] = (string)Elements[Index] + CurChar.ToString();
			}
		}

		private delegate void ParserEventHandler(object Sender, ParserEventArgs e);


		/// <summary>
		/// Table-driven parser for VT escape sequences. For each character it looks up the action
		/// and next state for the current state; on a state change the old state's exit action
		/// runs, then the action, then the new state is entered. Print, Execute, Dispatch and the
		/// string actions go to ParserEvent with the collected sequence and parameters.
		/// </summary>
		private class uc_Parser
		{
			private States State = States.Ground;
			private string CurSequence = "";
			private char CurChar;
			private uc_CharEvents CharEvents = new uc_CharEvents();
			private uc_StateChangeEvents StateChangeEvents = new uc_StateChangeEvents();
			private uc_Params CurParams = new uc_Params();
			public event ParserEventHandler ParserEvent;

			public uc_Parser()
			{
			}

			public void ParseString(string InString)
			{
				States NextState = States.None;
				Actions NextAction = Actions.None;
				Actions NextStateAction = Actions.None;
				Actions EntryAction = Actions.None;
				for (int i = 0; i < InString.Length; i++)
				{
					CurChar = InString[i];
					CharEvents.GetStateEventAction(State, CurChar, ref NextState, ref NextAction);
					if (NextState != States.None && NextState != State)
					{
						StateChangeEvents.GetStateChangeAction(State, Transitions.Exit, ref NextStateAction);
						if (NextStateAction != Actions.None)
						{
							DoAction(NextStateAction);
						}
					}
					if (NextAction != Actions.None)
					{
						DoAction(NextAction);
					}
					if (NextState != States.None && NextState != State)
					{
						State = NextState;
						StateChangeEvents.GetStateChangeAction(State, Transitions.Entry, ref NextStateAction);
						if (EntryAction != Actions.None)
						{
							DoAction(EntryAction);
						}
					}
				}
			}

			/// <summary>
			/// Collect appends the character to CurSequence, NewCollect restarts it with this
			/// character and clears the parameters, Param adds to the parameters. Dispatch also
			/// appends the final character before the event, then both are reset after the handler
			/// returns.
			/// </summary>
			private void DoAction(Actions NextAction)
			{
				switch (NextAction)
				{
					case Actions.Dispatch:
					case Actions.Collect:
						CurSequence = CurSequence + CurChar.ToString();
						break;
					case Actions.NewCollect:
						CurSequence = CurChar.ToString();
						CurParams.Clear();
						break;
					case Actions.Param:
						CurParams.Add(CurChar);
						break;
				}

				switch (NextAction)
				{
					case Actions.Dispatch:
					case Actions.Execute:
					case Actions.OscStart:
					case Actions.OscPut:
					case Actions.OscEnd:
					case Actions.Hook:
					case Actions.Unhook:
					case Actions.Put:
					case Actions.Print:
						ParserEvent.Invoke(this, new ParserEventArgs(NextAction, CurChar, CurSequence, CurParams));
						break;
				}
				// CurParams is the same object the handler received, so handlers must read it
				// during the event.
				if (NextAction == Actions.Dispatch)
				{
					CurSequence = "";
					CurParams.Clear();
				}
			}

			/// <summary>
			/// Exit and entry actions for OSC strings and DCS passthrough; other states have none.
			/// </summary>
			private class uc_StateChangeEvents
			{
				private struct uc_StateChangeInfo
				{
					public States State;
					public Transitions Transition;
					public Actions NextAction;

					public uc_StateChangeInfo(States p1, Transitions p2, Actions p3)
					{
						State = p1;
						Transition = p2;
						NextAction = p3;
					}
				}

				private uc_StateChangeInfo[] Elements = {new uc_StateChangeInfo(States.OscString,Transitions.Entry,Actions.OscStart),
					new uc_StateChangeInfo(States.OscString,Transitions.Exit,Actions.OscEnd),
					new uc_StateChangeInfo(States.DcsPassthrough,Transitions.Entry,Actions.Hook),
					new uc_StateChangeInfo(States.DcsPassthrough,Transitions.Exit,Actions.Unhook)
				};

				public uc_StateChangeEvents()
				{
				}

				public bool GetStateChangeAction(States State, Transitions Transition, ref Actions NextAction)
				{
					for (int i = 0; i < Elements.Length; i++)
					{
						uc_StateChangeInfo CurInfo = Elements[i];
						if (State == CurInfo.State)
						{
							if (Transition == CurInfo.Transition)
							{
								NextAction = CurInfo.NextAction;
								return true;
							}
						}
					}
					return false;
				}
			}


			/// <summary>
			/// Transition table. The first matching row wins, so the Anywhere rows at the top take
			/// priority: ESC always starts a new sequence and CAN or SUB return to ground. In
			/// ground, 0x20 to 0x7F print and C0 controls execute.
			/// </summary>
			private class uc_CharEvents
			{
				public static uc_CharEventInfo[] Elements = {new uc_CharEventInfo(States.Anywhere, (char)0x1B, (char)0x1B, Actions.NewCollect, States.Escape),
					new uc_CharEventInfo(States.Anywhere, (char)0x18, (char)0x18, Actions.Execute, States.Ground),
					new uc_CharEventInfo(States.Anywhere, (char)0x1A, (char)0x1A, Actions.Execute, States.Ground),
					new uc_CharEventInfo(States.Anywhere, (char)0x1A, (char)0x1A, Actions.Execute, States.Ground),
					new uc_CharEventInfo(States.Anywhere, (char)0x80, (char)0x8F, Actions.Execute, States.Ground),
					new uc_CharEventInfo(States.Anywhere, (char)0x91, (char)0x97, Actions.Execute, States.Ground),
					new uc_CharEventInfo(States.Anywhere, (char)0x99, (char)0x99, Actions.Execute, States.Ground),
					new uc_CharEventInfo(States.Anywhere, (char)0x9A, (char)0x9A, Actions.Execute, States.Ground),
					new uc_CharEventInfo(States.Anywhere, (char)0x9C, (char)0x9C, Actions.Execute, States.Ground),
					new uc_CharEventInfo(States.Anywhere, (char)0x98, (char)0x98, Actions.None, States.SosPmApcString),
					new uc_CharEventInfo(States.Anywhere, (char)0x9E, (char)0x9F, Actions.None, States.SosPmApcString),
					new uc_CharEventInfo(States.Anywhere, (char)0x90, (char)0x90, Actions.NewCollect, States.DcsEntry),
					new uc_CharEventInfo(States.Anywhere, (char)0x9D, (char)0x9D, Actions.None, States.OscString),
					new uc_CharEventInfo(States.Anywhere, (char)0x9B, (char)0x9B, Actions.NewCollect, States.CsiEntry),
					new uc_CharEventInfo(States.Ground, (char)0x00, (char)0x17, Actions.Execute, States.None),
					new uc_CharEventInfo(States.Ground, (char)0x00, (char)0x17, Actions.Execute, States.None),
					new uc_CharEventInfo(States.Ground, (char)0x19, (char)0x19, Actions.Execute, States.None),
					new uc_CharEventInfo(States.Ground, (char)0x1C, (char)0x1F, Actions.Execute, States.None),
					new uc_CharEventInfo(States.Ground, (char)0x20, (char)0x7F, Actions.Print, States.None),
					new uc_CharEventInfo(States.Ground, (char)0x80, (char)0x8F, Actions.Execute, States.None),
					new uc_CharEventInfo(States.Ground, (char)0x91, (char)0x9A, Actions.Execute, States.None),
					new uc_CharEventInfo(States.Ground, (char)0x9C, (char)0x9C, Actions.Execute, States.None),
					new uc_CharEventInfo(States.EscapeIntrmdt, (char)0x00, (char)0x17, Actions.Execute, States.None),
					new uc_CharEventInfo(States.EscapeIntrmdt, (char)0x19, (char)0x19, Actions.Execute, States.None),
					new uc_CharEventInfo(States.EscapeIntrmdt, (char)0x1C, (char)0x1F, Actions.Execute, States.None),
					new uc_CharEventInfo(States.EscapeIntrmdt, (char)0x20, (char)0x2F, Actions.Collect, States.None),
					new uc_CharEventInfo(States.EscapeIntrmdt, (char)0x30, (char)0x7E, Actions.Dispatch, States.Ground),
					new uc_CharEventInfo(States.Escape, (char)0x00, (char)0x17, Actions.Execute, States.None),
					new uc_CharEventInfo(States.Escape, (char)0x19, (char)0x19, Actions.Execute, States.None),
					new uc_CharEventInfo(States.Escape, (char)0x1C, (char)0x1F, Actions.Execute, States.None),
					new uc_CharEventInfo(States.Escape, (char)0x58, (char)0x58, Actions.None, States.SosPmApcString),
					new uc_CharEventInfo(States.Escape, (char)0x5E, (char)0x5F, Actions.None, States.SosPmApcString),
					new uc_CharEventInfo(States.Escape, (char)0x50, (char)0x50, Actions.Collect, States.DcsEntry),
					new uc_CharEventInfo(States.Escape, (char)0x5D, (char)0x5D, Actions.None, States.OscString),
					new uc_CharEventInfo(States.Escape, (char)0x5B, (char)0x5B, Actions.Collect, States.CsiEntry),
					new uc_CharEventInfo(States.Escape, (char)0x30, (char)0x4F, Actions.Dispatch, States.Ground),
					new uc_CharEventInfo(States.Escape, (char)0x51, (char)0x57, Actions.Dispatch, States.Ground),
					new uc_CharEventInfo(States.Escape, (char)0x59, (char)0x5A, Actions.Dispatch, States.Ground),
					new uc_CharEventInfo(States.Escape, (char)0x5C, (char)0x5C, Actions.Dispatch, States.Ground),
					new uc_CharEventInfo(States.Escape, (char)0x60, (char)0x7E, Actions.Dispatch, States.Ground),
					new uc_CharEventInfo(States.Escape, (char)0x20, (char)0x2F, Actions.Collect, States.EscapeIntrmdt),
					new uc_CharEventInfo(States.CsiEntry, (char)0x00, (char)0x17, Actions.Execute, States.None),
					new uc_CharEventInfo(States.CsiEntry, (char)0x19, (char)0x19, Actions.Execute, States.None),
					new uc_CharEventInfo(States.CsiEntry, (char)0x1C, (char)0x1F, Actions.Execute, States.None),
					new uc_CharEventInfo(States.CsiEntry, (char)0x20, (char)0x2F, Actions.Collect, States.CsiIntrmdt),
					new uc_CharEventInfo(States.CsiEntry, (char)0x3A, (char)0x3A, Actions.None, States.CsiIgnore),
					new uc_CharEventInfo(States.CsiEntry, (char)0x3C, (char)0x3F, Actions.Collect, States.CsiParam),
					new uc_CharEventInfo(States.CsiEntry, (char)0x3C, (char)0x3F, Actions.Collect, States.CsiParam),
					new uc_CharEventInfo(States.CsiEntry, (char)0x30, (char)0x39, Actions.Param, States.CsiParam),
					new uc_CharEventInfo(States.CsiEntry, (char)0x3B, (char)0x3B, Actions.Param, States.CsiParam),
					new uc_CharEventInfo(States.CsiEntry, (char)0x3C, (char)0x3F, Actions.Collect, States.CsiParam),
					new uc_CharEventInfo(States.CsiEntry, (char)0x40, (char)0x7E, Actions.Dispatch, States.Ground),
					new uc_CharEventInfo(States.CsiParam, (char)0x00, (char)0x17, Actions.Execute, States.None),
					new uc_CharEventInfo(States.CsiParam, (char)0x19, (char)0x19, Actions.Execute, States.None),
					new uc_CharEventInfo(States.CsiParam, (char)0x1C, (char)0x1F, Actions.Execute, States.None),
					new uc_CharEventInfo(States.CsiParam, (char)0x30, (char)0x39, Actions.Param, States.None),
					new uc_CharEventInfo(States.CsiParam, (char)0x3B, (char)0x3B, Actions.Param, States.None),
					new uc_CharEventInfo(States.CsiParam, (char)0x3A, (char)0x3A, Actions.None, States.CsiIgnore),
					new uc_CharEventInfo(States.CsiParam, (char)0x3C, (char)0x3F, Actions.None, States.CsiIgnore),
					new uc_CharEventInfo(States.CsiParam, (char)0x20, (char)0x2F, Actions.Collect, States.CsiIntrmdt),
					new uc_CharEventInfo(States.CsiParam, (char)0x40, (char)0x7E, Actions.Dispatch, States.Ground),
					new uc_CharEventInfo(States.CsiIgnore, (char)0x00, (char)0x17, Actions.Execute, States.None),
					new uc_CharEventInfo(States.CsiIgnore, (char)0x19, (char)0x19, Actions.Execute, States.None),
					new uc_CharEventInfo(States.CsiIgnore, (char)0x1C, (char)0x1F, Actions.Execute, States.None),
					new uc_CharEventInfo(States.CsiIgnore, (char)0x40, (char)0x7E, Actions.None, States.Ground),
					new uc_CharEventInfo(States.CsiIntrmdt, (char)0x00, (char)0x17, Actions.Execute, States.None),
					new uc_CharEventInfo(States.CsiIntrmdt, (char)0x19, (char)0x19, Actions.Execute, States.None),
					new uc_CharEventInfo(States.CsiIntrmdt, (char)0x1C, (char)0x1F, Actions.Execute, States.None),
					new uc_CharEventInfo(States.CsiIntrmdt, (char)0x20, (char)0x2F, Actions.Collect,States.None),
					new uc_CharEventInfo(States.CsiIntrmdt, (char)0x30, (char)0x3F, Actions.None, States.CsiIgnore),
					new uc_CharEventInfo(States.CsiIntrmdt, (char)0x40, (char)0x7E, Actions.Dispatch, States.Ground),
					new uc_CharEventInfo(States.SosPmApcString, (char)0x9C, (char)0x9C, Actions.None, States.Ground),
					new uc_CharEventInfo(States.DcsEntry, (char)0x20, (char)0x2F, Actions.Collect, States.DcsIntrmdt),
					new uc_CharEventInfo(States.DcsEntry, (char)0x3A, (char)0x3A, Actions.None, States.DcsIgnore),
					new uc_CharEventInfo(States.DcsEntry, (char)0x30, (char)0x39, Actions.Param, States.DcsParam),
					new uc_CharEventInfo(States.DcsEntry, (char)0x3B, (char)0x3B, Actions.Param, States.DcsParam),
					new uc_CharEventInfo(States.DcsEntry, (char)0x3C, (char)0x3F, Actions.Collect, States.DcsParam),
					new uc_CharEventInfo(States.DcsEntry, (char)0x40, (char)0x7E, Actions.None, States.DcsPassthrough),
					new uc_CharEventInfo(States.DcsIntrmdt, (char)0x30, (char)0x3F, Actions.None, States.DcsIgnore),
					new uc_CharEventInfo(States.DcsIntrmdt, (char)0x40, (char)0x7E, Actions.None, States.DcsPassthrough),
					new uc_CharEventInfo(States.DcsIgnore, (char)0x9C, (char)0x9C, Actions.None, States.Ground),
					new uc_CharEventInfo(States.DcsParam, (char)0x30, (char)0x39, Actions.Param, States.None),
					new uc_CharEventInfo(States.DcsParam, (char)0x3B, (char)0x3B, Actions.Param, States.None),
					new uc_CharEventInfo(States.DcsParam, (char)0x20, (char)0x2F, Actions.Collect, States.DcsIntrmdt),
					new uc_CharEventInfo(States.DcsParam, (char)0x3A, (char)0x3A, Actions.None, States.DcsIgnore),
					new uc_CharEventInfo(States.DcsParam, (char)0x3C, (char)0x3F, Actions.None, States.DcsIgnore),
					new uc_CharEventInfo(States.DcsPassthrough, (char)0x00, (char)0x17, Actions.Put, States.None),
					new uc_CharEventInfo(States.DcsPassthrough, (char)0x19, (char)0x19, Actions.Put, States.None),
					new uc_CharEventInfo(States.DcsPassthrough, (char)0x1C, (char)0x1F, Actions.Put, States.None),
					new uc_CharEventInfo(States.DcsPassthrough, (char)0x20, (char)0x7E, Actions.Put, States.None),
					new uc_CharEventInfo(States.DcsPassthrough, (char)0x9C, (char)0x9C, Actions.None, States.Ground),
					new uc_CharEventInfo(States.OscString, (char)0x20, (char)0x7F, Actions.OscPut, States.None),
					new uc_CharEventInfo(States.OscString, (char)0x9C, (char)0x9C, Actions.None, States.Ground)
				};

				/// <summary>
				/// Finds the first row whose range contains the character and whose state is the
				/// current one or Anywhere; returns false, changing nothing, when no row matches.
				/// </summary>
				public bool GetStateEventAction(States CurState, char CurChar, ref States NextState, ref Actions NextAction)
				{
					if (CurChar >= 160 && CurChar <= 255) // Spurius CSIs!!!
					{
						// The shift changes only this local copy used for the lookup: 'é' (233) is
						// looked up as 'i' (105), found printable, and the parser still prints
						// 'é'.
						CurChar -= (char)0x80;
					}
					for (int i = 0; i < Elements.Length; i++)
					{
						uc_CharEventInfo CurEvent = Elements[i];
						if (CurChar >= CurEvent.CharFrom && CurChar <= CurEvent.CharTo)
						{
							if (CurState == CurEvent.CurState || CurEvent.CurState == States.Anywhere)
							{
								NextState = CurEvent.NextState;
                                NextAction = CurEvent.NextAction;
								return true;
							}
						}
					}
					return false;
				}

				public struct uc_CharEventInfo
				{
					public States CurState;
					public char CharFrom;
					public char CharTo;
					public Actions NextAction;
					public States NextState;

					public uc_CharEventInfo(States p1, char p2, char p3, Actions p4, States p5)
					{
						CurState = p1;
						CharFrom = p2;
						CharTo = p3;
						NextAction = p4;
						NextState = p5;
					}
				}
			}

			/// <summary>
			/// Parser states; Anywhere marks rows valid in every state and None means no state
			/// change.
			/// </summary>
			private enum States
			{
				None = 0,
				Ground = 1,
				EscapeIntrmdt = 2,
				Escape = 3,
				CsiEntry = 4,
				CsiIgnore = 5,
				CsiParam = 6,
				CsiIntrmdt = 7,
				OscString = 8,
				SosPmApcString = 9,
				DcsEntry = 10,
				DcsParam = 11,
				DcsIntrmdt = 12,
				DcsIgnore = 13,
				DcsPassthrough = 14,
				Anywhere = 16
			}

			private enum Transitions
			{
				None,
				Entry,
				Exit
			}
		}

		/// <summary>
		/// Actions of the telnet parser, separate from the VT parser's Actions.
		/// </summary>
		private enum NvtActions
		{
			None = 0x00000000,
			SendUp = 0x00000001,
			Dispatch = 0x00000002,
			Collect = 0x00000004,
			NewCollect = 0x00000005,
			Param = 0x00000006,
			Execute = 0x00000007
		}

		/// <summary>
		/// Telnet command bytes.
		/// </summary>
		private enum NvtCommand
		{
			SE = 240,
			NOP = 241,
			DM = 242,
			BREAK = 243,
			IP = 244,
			AO = 245,
			AYT = 246,
			EC = 247,
			EL = 248,
			GA = 249,
			SB = 250,
			WILL = 251,
			WONT = 252,
			DO = 253,
			DONT = 254,
			IAC = 255
		}

		/// <summary>
		/// Telnet option codes; TelnetInterpreter accepts only TTYPE and ECHO.
		/// </summary>
		private enum NvtOption
		{
			ECHO = 1,
			SGA = 3,
			STATUS = 5,
			TM = 6,
			TTYPE = 24,
			NAWS = 31,
			TSPEED = 32,
			LFLOW = 33,
			LINEMODE = 34,
			ENVIRON = 36
		}

		private delegate void NvtParserEventHandler(object Sender, NvtParserEventArgs e);

		/// <summary>
		/// Separates telnet protocol bytes from terminal data with a state machine shaped like
		/// uc_Parser. Data bytes become SendUp events, finished negotiations and subnegotiations
		/// Dispatch events, other commands Execute events.
		/// </summary>
		private class uc_TelnetParser
		{
			/// <summary>
			/// Login progress shared with the form: 0 before a prompt, 1 once a chunk with ':'
			/// after its first character arrived, 2 after the user name was sent.
			/// </summary>
			public int stato_login = 0;

			private States State = States.Ground;
			private string CurSequence = "";
			private char CurChar;
			private uc_CharEvents CharEvents = new uc_CharEvents();
			private uc_StateChangeEvents StateChangeEvents = new uc_StateChangeEvents();
			private uc_Params CurParams = new uc_Params();
			public event NvtParserEventHandler NvtParserEvent;

			public uc_TelnetParser()
			{
			}

			public void ParseString(string InString)
			{
				States NextState = States.None;
				NvtActions NextAction = NvtActions.None;
				NvtActions NextStateAction = NvtActions.None;
				NvtActions EntryAction = NvtActions.None;
				for (int i = 0; i < InString.Length; i++)
				{
					CurChar = InString[i];
					CharEvents.GetStateEventAction(State, CurChar, ref NextState, ref NextAction);
					if (NextState != States.None && NextState != State)
					{
						StateChangeEvents.GetStateChangeAction(State, Transitions.Exit, ref NextStateAction);
						if (NextStateAction != NvtActions.None)
						{
							DoAction(NextStateAction);
						}
					}
					if (NextAction != NvtActions.None)
					{
						DoAction(NextAction);
					}
					if (NextState != States.None && NextState != State)
					{
						State = NextState;
						StateChangeEvents.GetStateChangeAction(State, Transitions.Entry, ref NextStateAction);
						if (EntryAction != NvtActions.None)
						{
							DoAction(EntryAction);
						}
					}
				}
				// Checked once per chunk on the raw text, telnet bytes included. Example: "login:
				// " has ':' at index 5 and sets state 1, while a ':' at index 0 does not.
				if (stato_login == 0 && InString.IndexOf(":") > 0)
				{
					stato_login = 1;
				}
			}

			/// <summary>
			/// Same sequence collection as uc_Parser.DoAction; only Dispatch, SendUp and Execute
			/// raise NvtParserEvent.
			/// </summary>
			private void DoAction(NvtActions NextAction)
			{
				switch (NextAction)
				{
					case NvtActions.Dispatch:
					case NvtActions.Collect:
						CurSequence = CurSequence + CurChar.ToString();
						break;
					case NvtActions.NewCollect:
						CurSequence = CurChar.ToString();
						CurParams.Clear();
						break;
					case NvtActions.Param:
						CurParams.Add(CurChar);
						break;
				}
				switch (NextAction)
				{
					case NvtActions.Dispatch:
						{
							NvtParserEvent.Invoke(this, new NvtParserEventArgs(NextAction, CurChar, CurSequence, CurParams));
						}
						break;
					case NvtActions.SendUp:
					case NvtActions.Execute:
						{
							NvtParserEvent.Invoke(this, new NvtParserEventArgs(NextAction, CurChar, CurSequence, CurParams));
						}
						break;
				}
				if (NextAction == NvtActions.Dispatch)
				{
					CurSequence = "";
					CurParams.Clear();
				}
			}

			/// <summary>
			/// Its single entry uses state None, which the parser never holds, so no exit or entry
			/// action ever runs.
			/// </summary>
			private class uc_StateChangeEvents
			{
				private struct uc_StateChangeInfo
				{
					public States State;
					public Transitions Transition;
					public NvtActions NextAction;

					public uc_StateChangeInfo(States p1, Transitions p2, NvtActions p3)
					{
						State = p1;
						Transition = p2;
						NextAction = p3;
					}
				}

				private uc_StateChangeInfo[] Elements = {new uc_StateChangeInfo(States.None,Transitions.None,NvtActions.None)
				};

				public uc_StateChangeEvents()
				{
				}

				public bool GetStateChangeAction(States State, Transitions Transition, ref NvtActions NextAction)
				{
					for (int i = 0; i < Elements.Length; i++)
					{
						uc_StateChangeInfo CurInfo = Elements[i];
						if (State == CurInfo.State)
						{
							if (Transition == CurInfo.Transition)
							{
								NextAction = CurInfo.NextAction;
								return true;
							}
						}
					}
					return false;
				}
			}

			private struct uc_CharEventInfo
			{
				public States CurState;
				public char CharFrom;
				public char CharTo;
				public NvtActions NextAction;
				public States NextState;

				public uc_CharEventInfo(States p1, char p2, char p3, NvtActions p4, States p5)
				{
					CurState = p1;
					CharFrom = p2;
					CharTo = p3;
					NextAction = p4;
					NextState = p5;
				}
			}

			private class uc_CharEvents
			{
				/// <summary>
				/// Ground passes bytes 0 to 254 up and enters Command on IAC (255). IAC IAC sends a
				/// literal 255 up; IAC WILL, WONT, DO or DONT dispatches with the next byte. IAC SB
				/// collects option and value, only value 0 or 1 continues to the parameters, which
				/// end at IAC SE, and IAC IAC inside them is kept as data.
				/// </summary>
				public static uc_CharEventInfo[] Elements = {new uc_CharEventInfo(States.Ground, (char)0x00, (char)0xFE, NvtActions.SendUp, States.None),
					new uc_CharEventInfo(States.Ground, (char)0xFF, (char)0xFF, NvtActions.None, States.Command),
					new uc_CharEventInfo(States.Command, (char)0x00, (char)0xEF, NvtActions.SendUp, States.Ground),
					new uc_CharEventInfo(States.Command, (char)0xF0, (char)0xF1, NvtActions.None, States.Ground),
					new uc_CharEventInfo(States.Command, (char)0xF2, (char)0xF9, NvtActions.Execute, States.Ground),
					new uc_CharEventInfo(States.Command, (char)0xFA, (char)0xFA, NvtActions.NewCollect, States.SubNegotiate),
					new uc_CharEventInfo(States.Command, (char)0xFB, (char)0xFE, NvtActions.NewCollect, States.Negotiate),
					new uc_CharEventInfo(States.Command, (char)0xFF, (char)0xFF, NvtActions.SendUp, States.Ground),
					new uc_CharEventInfo(States.SubNegotiate, (char)0x00, (char)0xFF, NvtActions.Collect, States.SubNegValue),
					new uc_CharEventInfo(States.SubNegValue, (char)0x00, (char)0x01, NvtActions.Collect, States.SubNegParam),
					new uc_CharEventInfo(States.SubNegValue, (char)0x02, (char)0xFF, NvtActions.None, States.Ground),
					new uc_CharEventInfo(States.SubNegParam, (char)0x00, (char)0xFE, NvtActions.Param, States.None),
					new uc_CharEventInfo(States.SubNegParam, (char)0xFF, (char)0xFF, NvtActions.None, States.SubNegEnd),
					new uc_CharEventInfo(States.SubNegEnd, (char)0x00, (char)0xEF, NvtActions.None, States.Ground),
					new uc_CharEventInfo(States.SubNegEnd, (char)0xF0, (char)0xF0, NvtActions.Dispatch, States.Ground),
					new uc_CharEventInfo(States.SubNegEnd, (char)0xF1, (char)0xFE, NvtActions.None, States.Ground),
					new uc_CharEventInfo(States.SubNegEnd, (char)0xFF, (char)0xFF, NvtActions.Param, States.SubNegParam),
					new uc_CharEventInfo(States.Negotiate, (char)0x00, (char)0xFF, NvtActions.Dispatch, States.Ground)
				};

				/// <summary>
				/// First matching row wins; with no match it returns false and leaves the outputs
				/// unchanged.
				/// </summary>
				public bool GetStateEventAction(States CurState, char CurChar, ref States NextState, ref NvtActions NextAction)
				{
					for (int i = 0; i < Elements.Length; i++)
					{
						uc_CharEventInfo CurEvent = Elements[i];
						if (CurChar >= CurEvent.CharFrom && CurChar <= CurEvent.CharTo)
						{
							if (CurState == CurEvent.CurState || CurEvent.CurState == States.Anywhere)
							{
								NextState = CurEvent.NextState;
								NextAction = CurEvent.NextAction;
								return true;
							}
						}
					}
					return false;
				}
			}

			private enum States
			{
				None = 0,
				Ground = 1,
				Command = 2,
				Anywhere = 3,
				Synch = 4,
				Negotiate = 5,
				SynchNegotiate = 6,
				SubNegotiate = 7,
				SubNegValue = 8,
				SubNegParam = 9,
				SubNegEnd = 10,
				SynchSubNegotiate = 11
			}

			private enum Transitions
			{
				None,
				Entry,
				Exit
			}
		}

		/// <summary>
		/// Event data of the VT parser; CurParams refers to the parser's own list, which is cleared
		/// after a Dispatch.
		/// </summary>
		private struct ParserEventArgs
		{
			public Actions Action;
			public char CurChar;
			public string CurSequence;
			/// <summary>
			/// Same instance for every event, so a handler that keeps it sees later changes.
			/// </summary>
			public uc_Params CurParams;

			public ParserEventArgs(Actions p1, char p2, string p3, uc_Params p4)
			{
				Action = p1;
				CurChar = p2;
				CurSequence = p3;
				CurParams = p4;
			}
		}

		/// <summary>
		/// Actions of the VT parser table; CommandRouter acts on Print and Execute by action and on
		/// everything else by sequence text.
		/// </summary>
		private enum Actions
		{
			None = 0x00000000,
			Dispatch = 0x00000001,
			Execute = 0x00000002,
			Ignore = 0x00000003,
			Collect = 0x00000004,
			NewCollect = 0x00000005,
			Param = 0x00000006,
			OscStart = 0x00000008,
			OscPut = 0x00000009,
			OscEnd = 0x0000000A,
			Hook = 0x0000000B,
			Unhook = 0x0000000C,
			Put = 0x0000000D,
			Print = 0x0000000E
		}

		/// <summary>
		/// Event data of the telnet parser, sharing CurParams the same way.
		/// </summary>
		private struct NvtParserEventArgs
		{
			public NvtActions Action;
			public char CurChar;
			public string CurSequence;
			public uc_Params CurParams;

			public NvtParserEventArgs(NvtActions p1, char p2, string p3, uc_Params p4)
			{
				Action = p1;
				CurChar = p2;
				CurSequence = p3;
				CurParams = p4;
			}
		}

		/// <summary>
		/// Values line up with the integer TermCfg.ConnectionType: 0 Telnet, 1 SSH1, 2 SSH2.
		/// </summary>
		public enum ConnectionTypes
		{
			Telnet,
			SSH1,
			SSH2
		}

		/// <summary>
		/// Handler type of RefreshEvent, raised after each received chunk.
		/// </summary>
		private delegate void RefreshEventHandler();

		/// <summary>
		/// Handler type of RxdTextEvent, which carries one decoded chunk.
		/// </summary>
		private delegate void RxdTextEventHandler(string sReceived);
	}
}
