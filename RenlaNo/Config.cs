/*
 * Keeps the terminal's connection and display settings in one object that XmlSerializer writes to,
 * and reads from, a per-user application-data file. Load returns null until Save has written the
 * file once, so the caller must supply defaults in that case. The serializer skips the Color
 * fields and stores them through int properties that convert to and from ARGB, so a loaded file
 * sets the colours through those setters.
 */
namespace RenlaNo
{
	using System;
	using System.Drawing;
	using System.IO;
	using System.Windows.Forms;
	using System.Xml.Serialization;

	/// <summary>
	/// Impostazioni del terminale, salvate in XML nel file NomeFile (i colori come numeri ARGB).
	/// </summary>
	public class Config
	{
		/// <summary>
		/// Static, so XmlSerializer does not write it; Save creates its directory part.
		/// </summary>
		public static string NomeFile = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "RenlaNo"), "RenlaNo.xml");

		public int ConnectionType = 0; /* 0 telnet, 2 SSH2 */
		public string Hostname = "";
		public int Port = 23;
		public string Username = "";
		public string Password = "";
		public string TypeFace = FontFamily.GenericMonospace.GetName(0);
		public bool inverti_bg = false;
		public bool inverti_fg = false;
		public int ColoreSfondoR = 0;
		public int ColoreSfondoG = 0;
		public int ColoreSfondoB = 0;
		public int rgb_dim = 196;
		public int DrawStringOffsetX = 0;
		public int DrawStringOffsetY = 0;
		public int CharSizeOffsetX = 0;
		public int CharSizeOffsetY = 0;
		public FormWindowState ws = FormWindowState.Maximized;

		[XmlIgnore] public Color ColoreSfondo = Color.Black;
		[XmlIgnore] public Color ColoreTesto = Color.FromArgb(196, 196, 196);
		[XmlIgnore] public Color BlinkColor = Color.FromArgb(255, 255, 255);
		[XmlIgnore] public Color CursorColor = Color.FromArgb(255, 181, 106);
		[XmlIgnore] public Color CursorColorInvers = Color.FromArgb(255, 181, 106);

		/// <summary>
		/// Color.Black is stored as -16777216 (0xFF000000), and the default text colour 196,196,196
		/// as -3881788 (0xFFC4C4C4).
		/// </summary>
		public int ColoreSfondoArgb { get { return ColoreSfondo.ToArgb(); } set { ColoreSfondo = Color.FromArgb(value); } }
		public int ColoreTestoArgb { get { return ColoreTesto.ToArgb(); } set { ColoreTesto = Color.FromArgb(value); } }
		public int BlinkColorArgb { get { return BlinkColor.ToArgb(); } set { BlinkColor = Color.FromArgb(value); } }
		public int CursorColorArgb { get { return CursorColor.ToArgb(); } set { CursorColor = Color.FromArgb(value); } }
		public int CursorColorInversArgb { get { return CursorColorInvers.ToArgb(); } set { CursorColorInvers = Color.FromArgb(value); } }

		/// <summary>
		/// Legge il file di configurazione, null quando non c'e'.
		/// </summary>
		public static Config Load()
		{
			// The serializer builds a new Config first, so elements missing from the file keep the
			// field initialisers' values.
			if (!File.Exists(NomeFile))
			{
				return null;
			}
			using (FileStream fs = File.OpenRead(NomeFile))
			{
				return (Config)new XmlSerializer(typeof(Config)).Deserialize(fs);
			}
		}

		/// <summary>
		/// File.Create truncates an existing file, and CreateDirectory does nothing when the folder
		/// already exists.
		/// </summary>
		public void Save()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(NomeFile));
			using (FileStream fs = File.Create(NomeFile))
			{
				new XmlSerializer(typeof(Config)).Serialize(fs, this);
			}
		}
	}
}
