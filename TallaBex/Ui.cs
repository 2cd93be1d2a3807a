/*
 * Represents one rectangular box on a grid-based display and draws it with System.Drawing, along
 * with static font setup shared by every box. The static part loads three font families, measures
 * a test string in each at a fixed size, and derives the text, big, fixed and label font sizes
 * from those measurements and the TablePosition values. ComputeTestStringSize, which also loads
 * the families on its first call, has to run before GeneralResize. ImpostaStile builds fonts from
 * the static families and sizes, so families must exist before a box is built, and sizes stay 10
 * until GeneralResize runs. Each Draw recomputes the box rectangle and colours, then paints the
 * background, border, label, text, cursor, a downloaded image or an embedded browser. ToTesto and
 * ToTestoC write the box's settings back out as a '&'-separated record and as a C-style
 * constructor call.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;
using System.Runtime.InteropServices;
using System.IO;
using System.Text.RegularExpressions;
using TallaBex.Properties;
using System.Windows.Forms;
using System.Net;

namespace TallaBex
{
    // classe che rappresenta un box sul display
    public class Ui
    {
        /// <summary>
        /// Set by GeneralResize to TablePosition.L / 4 and zero before that; Draw uses it as the
        /// horizontal inset of text and as the gap between label and text.
        /// </summary>
        private static int marg_O_box;    // padding testo in pixel verso l'orizzontale
        /// <summary>
        /// Set by GeneralResize to TablePosition.A / 6; Draw subtracts it twice from the text
        /// height and adds it once to the text's top edge.
        /// </summary>
        private static int marg_V_box;    // padding testo in pixel verso la verticale

        /// <summary>
        /// Three characters, so GeneralResize divides each measured width by 3 to get a width for
        /// one character at TestFontSize.
        /// </summary>
        private static string testString = "lpM";    // stringa di calcolo font size
        private static float TestFontSize = 10.0f;   // dimensione font utilizzata per il calcolo
        /// <summary>
        /// Zero until ComputeTestStringSize runs; GeneralResize divides by these widths and
        /// heights, so the measurement must happen first.
        /// </summary>
        private static SizeF FixTestStringSize;      // ingombro in pixel della stringa testString con il font size TestFontSize
        private static SizeF VarTestStringSize;      // ingombro in pixel della stringa testString con il font size TestFont TestFontSize
        private static SizeF LabelTestStringSize;    // ingombro in pixel della stringa testString con il font size labelFont TestFontSize

        /// <summary>
        /// Written only by GeneralResize; ImpostaStile reads them when it builds each box's fonts.
        /// </summary>
        private static float fixFontSize = 10.0f;    // dimensioni calcolate dei font
        private static float varFontSize = 10.0f;
        private static float bigFontSize = 10.0f;
        private static float labelFontSize = 10.0f;
        private static float labelFontSizeReduced = 10.0f;

        /// <summary>
        /// Multiplied in near the end of GeneralResize, so a new value takes effect only after the
        /// next GeneralResize and ImpostaStile.
        /// </summary>
        public static float fixFontSizeCorr = 1.0f;    // correzioni manuali per le dimensioni dei font
        public static float varFontSizeCorr = 1.0f;
        public static float bigFontSizeCorr = 1.0f;
        public static float labelFontSizeCorr = 1.0f;
        public static float labelFontSizeReducedCorr = 1.0f;

        /// <summary>
        /// Set by InitUiFonts; GeneralResize later points varFontName at either varFontNameNormal
        /// or varFontNameStrong.
        /// </summary>
        public static FontFamily fixFontName;
        public static FontFamily bigFontName;
        public static FontFamily varFontNameNormal;
        public static FontFamily varFontNameStrong;
        public static FontFamily labelFontName;
        public static FontFamily varFontName;

        private static PrivateFontCollection pfc;
        /// <summary>
        /// Only the first two collections are added here; the third one stays referenced through
        /// the pfc field.
        /// </summary>
        private static List<PrivateFontCollection> pfc_caricate = new List<PrivateFontCollection>(); // tiene vive le famiglie delle raccolte precedenti
        /// <summary>
        /// Filled with embedded font bytes by InitUiFonts, which appends on every call; it is
        /// called only while fixFontName is null.
        /// </summary>
        private static List<byte[]> fonts_var = new List<byte[]>();
        private static List<byte[]> fonts_fix = new List<byte[]>();
        private static List<byte[]> fonts_label = new List<byte[]>();

        /// <summary>
        /// Scratch length of the font being copied in InitUiFonts.
        /// </summary>
        private static int fontLength;

        /// <summary>
        /// Static and shared by all boxes: each ImpostaStile call disposes and recreates both label
        /// fonts, so every box draws labels with the fonts from the most recent call.
        /// </summary>
        private static Font labelFont;
        private static Font labelFontReduced;

        /// <summary>
        /// On its first call it loads the font families, then measures testString at TestFontSize
        /// in the fixed, variable and label families. The results depend on the resolution of the
        /// Graphics passed in and feed GeneralResize. Each temporary font is disposed right after
        /// it is measured.
        /// </summary>
        public static void ComputeTestStringSize(Graphics g)
        {
            // Only fixFontName is checked; under Mono, InitUiFonts builds families by name, so
            // this also sets them on the first call.
            if (fixFontName == null)
            {
                InitUiFonts();
            }
            // calcola l'ingombro della string testString
            Font tmpFont = new Font(fixFontName, TestFontSize, FontStyle.Regular);
            FixTestStringSize = g.MeasureString(testString, tmpFont);
            tmpFont.Dispose();
            tmpFont = new Font(varFontName, TestFontSize, FontStyle.Regular);
            VarTestStringSize = g.MeasureString(testString, tmpFont);
            tmpFont.Dispose();
            tmpFont = new Font(labelFontName, TestFontSize, FontStyle.Regular);
            LabelTestStringSize = g.MeasureString(testString, tmpFont);
            tmpFont.Dispose();
        }

        // alcuni vincoli relativi al layout di rendering
        public TablePosition tp;        // posizione
        /// <summary>
        /// Size of the box in grid cells: Draw multiplies righe by TablePosition.A and colonne by
        /// TablePosition.L.
        /// </summary>
        public int righe;               // numero di righe
        public int colonne;             // numero di colonne
        public Color colore_bordo;      // colore del bordo
        /// <summary>
        /// The *_sav fields keep the colours given to update_ui. Draw rebuilds colore_bordo,
        /// colore_sfondo and colore_testo from them on every call, so writing the current colours
        /// directly lasts only until the next Draw.
        /// </summary>
        public Color colore_bordo_sav;  // colore del bordo original
        public Color colore_sfondo;     // colore dello sfondo
        public Color colore_sfondo_sav; // colore dello sfondo original
        public Color colore_testo;      // colore del testo
        public Color colore_testo_sav;  // colore del testo original
        /// <summary>
        /// 255 draws the saved colours; any other value makes Draw paint the box in gray. update_ui
        /// resets it to 255.
        /// </summary>
        public int alfa;

        // padding del blocco
        public int lower_padding;
        /// <summary>
        /// The paddings shrink Tbox in Draw. ToTesto and padding_to_c also concatenate them as
        /// digits in the order lower, left, upper, right.
        /// </summary>
        public int left_padding;
        public int upper_padding;
        public int right_padding;

        public string etichetta;        // testo etichetta
        /// <summary>
        /// retkeys_l and retkeys_r are the parts of the retkeys argument before and after the first
        /// '|'.
        /// </summary>
        public string retkeys_l;
        public string retkeys_r;
        public stili_testo stile_testo; // stile del sottotitolo
        public string testo;            // sottotitolo a destra
        public allineamento all_etichetta; // flags di allineamento testofisso
        public allineamento all_testo;  // flags di allineamento testovar

        /// <summary>
        /// Per-box text font, replaced by ImpostaStile according to stile_testo and the current
        /// static sizes.
        /// </summary>
        private Font FontTesto;         // font ricalcolato con eventuali correzioni per il piattorma/dimensione caratteri
        private Brush BrushTesto;
        private Brush BrushSfondo;      // come sopra per lo sfondo
        private Brush BrushBordo;       // come sopra per il bordo

        /// <summary>
        /// Label size measured during Draw with labelFont; Draw reads it only when etichetta is not
        /// empty.
        /// </summary>
        SizeF ingombroEtichetta;

        private StringFormat formato_testo;
        private StringFormat formato_etichetta;

        /// <summary>
        /// Created by Draw while cursor_offset &gt; 0. Its handler only flips cursor_visible, so
        /// each blink phase shows up at the next Draw.
        /// </summary>
        private Timer cursor_timer = null;
        private bool cursor_visible = false;

        /// <summary>
        /// 1-based position of the cursor in testo: 1 puts it before the first character, and 0
        /// means no cursor and no timer.
        /// </summary>
        public int cursor_offset;

        public bool campo_input = false;

        public int screen_num;

        public bool InsOn;

        public bool shadow;

        /// <summary>
        /// Pixel rectangle of the box, rebuilt on every Draw; update_ui resets it to empty, and
        /// Draw also uses it to place wb.
        /// </summary>
        public Rectangle Tbox;

        /// <summary>
        /// A non-null value makes is_web true, and Draw then creates a WebBrowser that navigates to
        /// it.
        /// </summary>
        public String link;

        /// <summary>
        /// Created, navigated and placed by Draw; rimosso removes it from its parent's Controls and
        /// disposes it.
        /// </summary>
        public WebBrowser wb;

        /// <summary>
        /// When true, Draw strokes the border with magenta instead of the border colour.
        /// </summary>
        public bool Selezionato = false;

        /// <summary>
        /// Number of following Draw calls that paint an orange background; e.g. 2 gives two orange
        /// draws before the normal colour returns.
        /// </summary>
        public int clicked = 0;

        /// <summary>
        /// All arguments go straight to update_ui, so a new box and an updated box are set up the
        /// same way.
        /// </summary>
        public Ui(TablePosition tp_iniziale,
            int righe,
            int colonne,
            int lower_padding,
            int left_padding,
            int upper_padding,
            int right_padding,
            Color colore_bordo,
            Color colore_sfondo,
            string testo,
            stili_testo stile_testo,
            Color colore_testo,
            allineamento all_testo,
            string etichetta,
            allineamento all_etichetta,
            string retkeys,
            int cursor_offset,
            int current_screen,
            bool stato_ins_on,
            bool campo_input,
            bool shadow)
        {
            update_ui(tp_iniziale,
               righe,
               colonne,
               lower_padding,
               left_padding,
               upper_padding,
               right_padding,
               colore_bordo,
               colore_sfondo,
               testo,
               stile_testo,
               colore_testo,
               all_testo,
               etichetta,
               all_etichetta,
               retkeys,
               cursor_offset,
               current_screen,
               stato_ins_on,
               campo_input,
               shadow);
        }

        /// <summary>
        /// Overwrites every setting of the box and returns the same instance. It resets alfa to 255
        /// and Tbox to empty. It builds new StringFormat objects, then rebuilds the font, brushes
        /// and alignments. If a blink timer exists, it restarts it in the visible phase.
        /// </summary>
        internal Ui update_ui(TablePosition tp_iniziale,
            int righe,
            int colonne,
            int lower_padding,
            int left_padding,
            int upper_padding,
            int right_padding,
            Color colore_bordo,
            Color colore_sfondo,
            string testo,
            stili_testo stile_testo,
            Color colore_testo,
            allineamento all_testo,
            string etichetta,
            allineamento all_etichetta,
            string retkeys,
            int cursor_offset,
            int current_screen,
            bool stato_ins_on,
            bool campo_input,
            bool shadow)
        {

            this.tp = tp_iniziale;

            this.righe = righe;
            this.colonne = colonne;

            this.lower_padding = lower_padding;
            this.left_padding = left_padding;
            this.right_padding = right_padding;
            this.upper_padding = upper_padding;

            this.colore_bordo = colore_bordo;
            this.colore_sfondo = colore_sfondo;
            this.colore_testo = colore_testo;

            // Saved copies that Draw uses as the source for normal or grayed colours.
            this.colore_bordo_sav = colore_bordo;
            this.colore_sfondo_sav = colore_sfondo;
            this.colore_testo_sav = colore_testo;

            this.alfa = 255;

            // Regex.Unescape turns escape sequences in the incoming text into real characters, so
            // a "\n" becomes the newline that Draw looks for in etichetta. A null string throws
            // here.
            this.testo = Regex.Unescape(testo);

            this.stile_testo = stile_testo;

            this.colore_testo = colore_testo;

            this.all_etichetta = all_etichetta;
            this.all_testo = all_testo;
            this.etichetta = Regex.Unescape(etichetta);
            // E.g. "A|B" gives retkeys_l "A" and retkeys_r "B"; "A" gives retkeys_r ""; anything
            // after a second '|' is dropped. A null retkeys throws.
            string[] retkeys_array = retkeys.Split('|');
            retkeys_l = retkeys_array[0];
            if (retkeys_array.Length > 1)
            {
                retkeys_r = retkeys_array[1];
            }
            else
            {
                retkeys_r = "";
            }

            this.cursor_offset = cursor_offset;

            this.screen_num = current_screen;

            this.InsOn = stato_ins_on;

            this.shadow = shadow;

            this.campo_input = campo_input;

            this.Tbox = new Rectangle(0, 0, 0, 0);

            // Under Mono both formats get font fallback off, trailing spaces measured, whole lines
            // only, no clipping, no trimming and the given language code; elsewhere they use
            // default StringFormat settings.
            if (Mono.IsRunningOnMono())
            {
                this.formato_testo = new StringFormat(StringFormatFlags.NoFontFallback | StringFormatFlags.MeasureTrailingSpaces | StringFormatFlags.LineLimit | StringFormatFlags.NoClip, 1040)
                {
                    Trimming = StringTrimming.None
                };
                this.formato_etichetta = new StringFormat(StringFormatFlags.NoFontFallback | StringFormatFlags.MeasureTrailingSpaces | StringFormatFlags.LineLimit | StringFormatFlags.NoClip, 1040)
                {
                    Trimming = StringTrimming.None
                };
            }
            else
            {
                this.formato_testo = new StringFormat();
                this.formato_etichetta = new StringFormat();
            }
            // Must follow creation of the two formats, because ImpostaAllinamenti writes their
            // alignments.
            this.ImpostaProprieta();
            // Stopping and starting the timer restarts its 500 ms interval, so the cursor shows at
            // once after an update.
            if (cursor_timer != null)
            {
                cursor_timer.Stop();
                cursor_visible = true;
                cursor_timer.Start();
            }
            return this;
        }

        // funzione che ridefinisce tutte le caratteristiche di stile
        public void ImpostaProprieta()
        {
            // Rebuilds the text and label fonts, the three brushes, and the label and text
            // alignments, in that order.
            ImpostaStile();
            AggiornaPennelli();
            ImpostaAllinamenti();
        }

        // crea nuovi pennelli in base ai colori di testo, sfondo e bordo
        public void AggiornaPennelli()
        {
            // The three brushes are always created together, so one null check covers all three
            // before they are disposed.
            if (BrushSfondo != null)
            {
                BrushSfondo.Dispose();
                BrushBordo.Dispose();
                BrushTesto.Dispose();
            }
            BrushSfondo = new SolidBrush(this.colore_sfondo);
            BrushBordo = new SolidBrush(this.colore_bordo);
            BrushTesto = new SolidBrush(this.colore_testo);
        }

        // configura l'allineamento dell'etichetta
        public void ImpostaAllinamenti()
        {
            // In each allineamento name, the vertical part sets LineAlignment and the horizontal
            // part sets Alignment. For example, LOWER_RIGHT gives Far and Far. A value not listed
            // here leaves the format as it was.
            switch (all_etichetta)
            {
                case allineamento.UPPER_LEFT:
                    formato_etichetta.Alignment = StringAlignment.Near;
                    formato_etichetta.LineAlignment = StringAlignment.Near;
                    break;
                case allineamento.UPPER:
                    formato_etichetta.Alignment = StringAlignment.Center;
                    formato_etichetta.LineAlignment = StringAlignment.Near;
                    break;
                case allineamento.UPPER_RIGHT:
                    formato_etichetta.Alignment = StringAlignment.Far;
                    formato_etichetta.LineAlignment = StringAlignment.Near;
                    break;
                case allineamento.LEFT:
                    formato_etichetta.Alignment = StringAlignment.Near;
                    formato_etichetta.LineAlignment = StringAlignment.Center;
                    break;
                case allineamento.CENTER:
                    formato_etichetta.Alignment = StringAlignment.Center;
                    formato_etichetta.LineAlignment = StringAlignment.Center;
                    break;
                case allineamento.RIGHT:
                    formato_etichetta.Alignment = StringAlignment.Far;
                    formato_etichetta.LineAlignment = StringAlignment.Center;
                    break;
                case allineamento.LOWER_LEFT:
                    formato_etichetta.Alignment = StringAlignment.Near;
                    formato_etichetta.LineAlignment = StringAlignment.Far;
                    break;
                case allineamento.LOWER:
                    formato_etichetta.Alignment = StringAlignment.Center;
                    formato_etichetta.LineAlignment = StringAlignment.Far;
                    break;
                case allineamento.LOWER_RIGHT:
                    formato_etichetta.Alignment = StringAlignment.Far;
                    formato_etichetta.LineAlignment = StringAlignment.Far;
                    break;
            }
            // Draw also reads formato_testo.Alignment to choose where the text rectangle starts
            // and how wide it is.
            switch (all_testo)
            {
                case allineamento.UPPER_LEFT:
                    formato_testo.Alignment = StringAlignment.Near;
                    formato_testo.LineAlignment = StringAlignment.Near;
                    break;
                case allineamento.UPPER:
                    formato_testo.Alignment = StringAlignment.Center;
                    formato_testo.LineAlignment = StringAlignment.Near;
                    break;
                case allineamento.UPPER_RIGHT:
                    formato_testo.Alignment = StringAlignment.Far;
                    formato_testo.LineAlignment = StringAlignment.Near;
                    break;
                case allineamento.LEFT:
                    formato_testo.Alignment = StringAlignment.Near;
                    formato_testo.LineAlignment = StringAlignment.Center;
                    break;
                case allineamento.CENTER:
                    formato_testo.Alignment = StringAlignment.Center;
                    formato_testo.LineAlignment = StringAlignment.Center;
                    break;
                case allineamento.RIGHT:
                    formato_testo.Alignment = StringAlignment.Far;
                    formato_testo.LineAlignment = StringAlignment.Center;
                    break;
                case allineamento.LOWER_LEFT:
                    formato_testo.Alignment = StringAlignment.Near;
                    formato_testo.LineAlignment = StringAlignment.Far;
                    break;
                case allineamento.LOWER:
                    formato_testo.Alignment = StringAlignment.Center;
                    formato_testo.LineAlignment = StringAlignment.Far;
                    break;
                case allineamento.LOWER_RIGHT:
                    formato_testo.Alignment = StringAlignment.Far;
                    formato_testo.LineAlignment = StringAlignment.Far;
                    break;
            }
        }

        /// <summary>
        /// Only rebuilds the fonts from the current static sizes, so it picks up new sizes only
        /// after GeneralResize has run.
        /// </summary>
        public void ResizeFonts()
        {
            ImpostaStile();
        }

        /// <summary>
        /// Paints the box at the grid position given by tp and the outer margins. Colours come from
        /// the saved values, gray when alfa is not 255, and orange while clicked counts down. After
        /// the background and border, it draws either an image downloaded from the URL in testo or
        /// the label, cursor and text. It then manages the blink timer and the WebBrowser.
        /// </summary>
        public void Draw(Graphics g, int marg_O, int marg_V)
        {
            Tbox = new Rectangle();
            // E.g. colonne 3, TablePosition.L 10, left_padding 2 and right_padding 0 give a width
            // of 3*10 - 0 - 2 = 28 pixels, starting 2 pixels right of the cell position.
            Tbox.X = tp.pos(marg_O, marg_V).X + left_padding;
            Tbox.Y = tp.pos(marg_O, marg_V).Y + upper_padding;
            Tbox.Width = (colonne * (TablePosition.L)) - right_padding - left_padding;
            Tbox.Height = (righe * (TablePosition.A)) - upper_padding - lower_padding;

            // Brightness added to grayed colours when the sum stays below 255.
            int soglia = 20;
            int lum;

            // At 255 the saved colours are used, made fully opaque.
            if (alfa == 255)
            {
                this.colore_sfondo = Color.FromArgb(alfa, colore_sfondo_sav.R, colore_sfondo_sav.G, colore_sfondo_sav.B);
                this.colore_testo = Color.FromArgb(alfa, colore_testo_sav.R, colore_testo_sav.G, colore_testo_sav.B);
                this.colore_bordo = Color.FromArgb(alfa, colore_bordo_sav.R, colore_bordo_sav.G, colore_bordo_sav.B);
            }
            else
            {
                // Weighted luminance 0.3 R + 0.59 G + 0.11 B. E.g. pure red gives 76, plus 20
                // gives a (96,96,96) gray. A luminance of 235 or more is not raised, because the
                // sum would reach 255.
                lum = (int)(colore_sfondo_sav.R * 0.3 + colore_sfondo_sav.G * 0.59 + colore_sfondo_sav.B * 0.11);
                if (lum + soglia < 255)
                {
                    lum += soglia;
                }
                this.colore_sfondo = Color.FromArgb(255, lum, lum, lum);
                lum = (int)(colore_testo_sav.R * 0.3 + colore_testo_sav.G * 0.59 + colore_testo_sav.B * 0.11);
                if (lum + soglia < 255)
                {
                    lum += soglia;
                }
                this.colore_testo = Color.FromArgb(255, lum, lum, lum);
                lum = (int)(colore_bordo_sav.R * 0.3 + colore_bordo_sav.G * 0.59 + colore_bordo_sav.B * 0.11);
                if (lum + soglia < 255)
                {
                    lum += soglia;
                }
                this.colore_bordo = Color.FromArgb(255, lum, lum, lum);
            }

            // Applied after graying, so a clicked box shows orange even when alfa is not 255.
            if (clicked > 0)
            {
                clicked--;
                this.colore_sfondo = System.Drawing.Color.Orange;
            }
            // Brushes are rebuilt on every draw because the colours were just recomputed.
            AggiornaPennelli();

            // roba per la dimensione
            float max_h = righe * (TablePosition.A) - (2 * marg_V_box);
            float start_w, max_w;

            g.FillRectangle(this.BrushSfondo, Tbox);

            // Near starts the text marg_O_box in from the cell and shrinks the width by it; Center
            // uses the whole cell width; Far keeps the start and shrinks only the right side. The
            // start comes from tp.pos, not Tbox, so paddings do not move the text.
            switch (formato_testo.Alignment)
            {
                case StringAlignment.Near:
                    start_w = tp.pos(marg_O, marg_V).X + marg_O_box;
                    max_w = (colonne * (TablePosition.L)) - marg_O_box;
                    break;
                case StringAlignment.Center:
                    start_w = tp.pos(marg_O, marg_V).X;
                    max_w = (colonne * (TablePosition.L));
                    break;
                case StringAlignment.Far:
                default:
                    start_w = tp.pos(marg_O, marg_V).X;
                    max_w = (colonne * (TablePosition.L)) - marg_O_box;
                    break;
            }

            float start_h = tp.pos(marg_O, marg_V).Y + marg_V_box;

            // The magenta pen replaces the border pen; it does not add to it.
            if (Selezionato)
            {
                g.DrawRectangle(Pens.Magenta, Tbox);
            }
            else
            {
                using (Pen PenBordo = new Pen(this.BrushBordo))
                {
                    g.DrawRectangle(PenBordo, Tbox);
                }
            }

            // Sets the single pixel just outside the top-left corner of Tbox to the border colour.
            g.FillRectangle(this.BrushBordo, Tbox.X-1, Tbox.Y-1, 1, 1);
                
            // The white line runs one pixel below the top edge and the gray line along the inside
            // of the right edge. It is skipped when the current border and background colours are
            // equal, which can happen after graying.
            if (shadow && colore_bordo!=colore_sfondo)
            {
                g.DrawLine(Pens.White, Tbox.X, Tbox.Y + 1, Tbox.X + Tbox.Width - 1, Tbox.Y + 1);
                g.DrawLine(Pens.Gray, Tbox.X + Tbox.Width - 1, Tbox.Y + 1, Tbox.X + Tbox.Width - 1, Tbox.Y + Tbox.Height - 1);
            }

            // A text starting with "~http" is treated as a URL, without the '~'. The image is
            // fetched synchronously on every Draw with a 3-second timeout and stretched over Tbox,
            // and no label or text is drawn. A failed request throws out of Draw before the timer
            // and browser steps.
            if (testo.StartsWith("~http"))
            {
                WebRequest request = WebRequest.Create(testo.Substring(1));
                request.Timeout = 3000;
                request.UseDefaultCredentials = false;
                request.Proxy.Credentials = CredentialCache.DefaultCredentials;
                using (WebResponse response = request.GetResponse())
                using (Stream stream = response.GetResponseStream())
                using (Image immagine = Image.FromStream(stream))
                {
                    g.DrawImage(immagine, Tbox);
                }
            }
            else
            {
                // Measured with labelFont even when the reduced font is used below; the width is
                // used to shift the text beside a LEFT or RIGHT label.
                if (etichetta != "")
                    ingombroEtichetta = g.MeasureString(etichetta, labelFont);

                if (etichetta != "") {
                    float EtichettaMax_w = max_w;
                    // Under Mono, a right-aligned label loses another marg_O_box from its width.
                    if (formato_etichetta.Alignment == StringAlignment.Far && Mono.IsRunningOnMono())
                    {
                        EtichettaMax_w -= marg_O_box;
                    }

                    RectangleF RectLabel = new RectangleF(start_w, start_h, EtichettaMax_w, max_h);
                    // A one-row box whose label has a line break uses the smaller label font.
                    if (righe == 1 && etichetta.IndexOf('\n') != -1)
                    {
                        g.DrawString(etichetta, labelFontReduced, BrushTesto, RectLabel, formato_etichetta);
                    }
                    else
                    {
                        g.DrawString(etichetta, labelFont, BrushTesto, RectLabel, formato_etichetta);
                    }
                }
                float max_h_area_input = (righe * (TablePosition.A)) - (2 * marg_V_box);

                // E.g. a 40-pixel LEFT label with marg_O_box 5, start_w 105 and max_w 300 gives
                // start_w 150 and max_w 255. A RIGHT label only shrinks the width. Other label
                // alignments leave the text area over the label.
                if (etichetta != "" && all_etichetta == allineamento.LEFT)
                {
                    max_w -= (ingombroEtichetta.Width + marg_O_box);
                    start_w += (ingombroEtichetta.Width + marg_O_box);
                }
                else if (etichetta != "" && all_etichetta == allineamento.RIGHT)
                {
                    max_w -= (ingombroEtichetta.Width + marg_O_box);
                }

                RectangleF rectangle = new RectangleF(start_w, start_h, max_w, max_h);

                // The cursor is drawn only for input fields with a positive offset, during the
                // visible blink phase.
                if (this.campo_input && this.cursor_offset > 0 && cursor_visible)
                {
                    float spacer;
                    float cursor_height, cursor_spacer;
                    // With one row the cursor spans the whole text height from the top. With more
                    // rows it is one row tall, TablePosition.A minus twice marg_V_box, centred
                    // vertically in max_h.
                    if (this.righe == 1)
                    {
                        cursor_height = max_h_area_input;
                        cursor_spacer = start_h;
                    }
                    else
                    {
                        cursor_height = TablePosition.A - 2 * marg_V_box;
                        cursor_spacer = (start_h + ((max_h - cursor_height) / 2.0f));
                    }
                    // Default block width, 85% of the width of "1", used when the text is empty or
                    // the cursor is past its end.
                    float char_width = MeasureDisplayStringWidth(g, "1", FontTesto) * 0.85f;
                    if (testo.Length > 0)
                    {
                        // Past the end the cursor sits after the whole text; e.g. "abc" with
                        // offset 5 puts it at the width of "abc".
                        if (testo.Length < this.cursor_offset)
                        {
                            spacer = MeasureDisplayStringWidth(g, testo, FontTesto);
                        }
                        else
                        {
                            // E.g. "abc" with offset 3 puts the cursor at the width of "ab", and
                            // the block is 85% of the width of "c"; offset 1 puts it at 0.
                            if (this.cursor_offset == 1)
                            {
                                spacer = 0f;
                            }
                            else
                            {
                                spacer = MeasureDisplayStringWidth(g, testo.Substring(0, this.cursor_offset - 1), FontTesto);
                            }
                            char_width = MeasureDisplayStringWidth(g, testo[this.cursor_offset - 1].ToString(), FontTesto) * 0.85f;
                        }
                    }
                    else
                    {
                        spacer = 0f;
                    }
                    // With InsOn the cursor is a 2-pixel vertical line; otherwise it is a filled
                    // block over the character.
                    if (InsOn)
                    {
                        g.DrawLine(new Pen(Brushes.Magenta, 2.0f), new PointF(start_w + spacer, cursor_spacer), new PointF(start_w + spacer, cursor_spacer + cursor_height));
                    }
                    else
                    {
                        g.FillRectangle(Brushes.Magenta, start_w + spacer, cursor_spacer - 1, char_width, cursor_height);
                    }
                }
                // Drawn after the cursor so the glyph lies on top of the magenta block.
                g.DrawString(this.testo, FontTesto, BrushTesto, rectangle, formato_testo);
            }
            // The timer exists only while cursor_offset is positive: it is created once with a 500
            // ms interval and dropped when the offset returns to 0.
            if (cursor_offset > 0)
            {
                if (cursor_timer == null)
                {
                    cursor_visible = true;
                    cursor_timer = new Timer();
                    cursor_timer.Tick += new EventHandler(cursor_timer_Tick);
                    cursor_timer.Interval = 500;
                    cursor_timer.Start();
                }
            }
            else if (cursor_timer != null)
            {
                cursor_timer.Stop();
                cursor_timer = null;
            }

            // The browser is created and navigated only once; every Draw moves and sizes it to
            // match Tbox.
            if (is_web()) {
                if (wb == null)
                {
                    wb = new WebBrowser();
                    wb.ScriptErrorsSuppressed = true;
                    wb.Navigate(link);
                }
                wb.Location = Tbox.Location;
                wb.Size = Tbox.Size;
            }
        }

        /// <summary>
        /// A box is a web box exactly when link is not null.
        /// </summary>
        public bool is_web() {
            return (link != null);
        }

       /// <summary>
       /// Measures text with MeasureCharacterRanges over the whole string in a 2000x2000 layout.
       /// Spaces become '.' so that trailing spaces count toward the width. The result is the right
       /// edge of the measured region, truncated to an int, so it includes any offset of the first
       /// glyph from x = 0.
       /// </summary>
       public static int MeasureDisplayStringWidth(System.Drawing.Graphics graphics, string text, System.Drawing.Font font) {
            string tempString = text.Replace(" ", ".");
            System.Drawing.StringFormat format = new System.Drawing.StringFormat();
            System.Drawing.RectangleF rect = new System.Drawing.RectangleF(0, 0, 2000, 2000);
            System.Drawing.CharacterRange[] ranges = {
                new System.Drawing.CharacterRange( 0, tempString.Length ) };
            format.SetMeasurableCharacterRanges(ranges);

            System.Drawing.Region[] stringRegions = graphics.MeasureCharacterRanges(tempString, font, rect, format);
            rect = stringRegions[0].GetBounds(graphics);
            stringRegions[0].Dispose();
            format.Dispose();

            return (int)rect.Right;
        }

        //gestione temporizzazione cursore lampeggiante
        private void cursor_timer_Tick(object sender, EventArgs e)
        {
            cursor_visible = !cursor_visible;
        }

        // ricalcolo di tutti i parametri di dimensione di rendering in base alle dimensioni del display
        public static void GeneralResize()
        {
            marg_O_box = TablePosition.L / 4;    // padding testo in pixel verso l'orizzontale
            marg_V_box = TablePosition.A / 6;    // padding testo in pixel verso la verticale

            // calcolo dei rapporti fra le dimensioni del rettangolo tipico di qesto piattaforma e quelle utilizzate per calcolare i rapporti fra le dimensioni dei caratteri
            float L_corr = FixTestStringSize.Width / 3.0f;  // divisione per tre deriva dal calcolo "da codice C" della larghezza stringa
            // questi sono i rapporti, il valore utilizzato è il minore dei due in modo da non sbordare
            float W_rapporto = TestFontSize * TablePosition.L / L_corr;
            // Assuming size scales linearly, 10 * TablePosition.L / L_corr is the size at which
            // one test character's width equals TablePosition.L; H_corr does the same with the
            // test string's height and TablePosition.A.
            float H_rapporto = FixTestStringSize.Height;
            float H_corr = TestFontSize * TablePosition.A / H_rapporto;
            // utilizzo il fattore relativo alla riducibilità minima del text field
            fixFontSize = (W_rapporto < H_corr ? W_rapporto : H_corr) * 0.87f;
            fixFontSize *= 0.8f;

            L_corr = VarTestStringSize.Width / 3.0f;
            // For the variable font, marg_O_box and marg_V_box are subtracted from the ratios
            // themselves, lowering the result.
            W_rapporto = TestFontSize * TablePosition.L / L_corr - marg_O_box;
            H_rapporto = VarTestStringSize.Height;
            H_corr = TestFontSize * TablePosition.A / H_rapporto - marg_V_box;
            // The choice of family depends only on whether 80 * TablePosition.L - 2 * marg_O_box
            // exceeds 916.
            if (80 * TablePosition.L - (2 * marg_O_box) > 916) {
                varFontName = varFontNameStrong;
            } else {
                varFontName = varFontNameNormal;
            }
            // The big font is 1.28 and the normal 0.88 times the same base, so big text is about
            // 1.45 times the normal size.
            if (H_corr - W_rapporto > 5) {
                varFontSize = W_rapporto * 0.88f;
                bigFontSize = W_rapporto * 1.28f;
            } else {
                varFontSize = (W_rapporto < H_corr ? W_rapporto : H_corr) * 0.88f;
                bigFontSize = (W_rapporto < H_corr ? W_rapporto : H_corr) * 1.28f;
            }

            L_corr = LabelTestStringSize.Width / 3.0f;
            W_rapporto = TestFontSize * TablePosition.L / L_corr;
            H_rapporto = LabelTestStringSize.Height;
            H_corr = TestFontSize * TablePosition.A / H_rapporto;
            // Label fonts use the same smaller-ratio rule, at 0.46 for the reduced size and 0.58
            // for the normal one.
            labelFontSizeReduced = (W_rapporto < H_corr ? W_rapporto : H_corr) * 0.46f;
            labelFontSize = (W_rapporto < H_corr ? W_rapporto : H_corr) * 0.58f;

            // correzione manuale delle dimensioni dei font in base ad un altro rapporto dipendente dal piattaforma
            // correzione per renderizzatori con update ridotto della dimensione rispetto a quella nominale (es: cfb)
            varFontSize *= varFontSizeCorr;
            fixFontSize *= fixFontSizeCorr;
            bigFontSize *= bigFontSizeCorr;
            labelFontSize *= labelFontSizeCorr;
            labelFontSizeReduced *= labelFontSizeReducedCorr;

            // On CentOS 7 all five sizes shrink by a further 20%.
            if (Mono.IsRunningOnCentos7())
            {
                varFontSize *= 0.8f;
                fixFontSize *= 0.8f;
                bigFontSize *= 0.8f;
                labelFontSize *= 0.8f;
                labelFontSizeReduced *= 0.8f;
            }

            // Font rejects a zero size, so an exact 0 is replaced by 0.01.
            if (varFontSize == 0.0f) varFontSize = 0.01f;
            if (bigFontSize == 0.0f) bigFontSize = 0.01f;
            if (fixFontSize == 0.0f) fixFontSize = 0.01f;
            if (labelFontSize == 0.0f) labelFontSize = 0.01f;
            if (labelFontSizeReduced == 0.0f) labelFontSizeReduced = 0.01f;
        }

        /// <summary>
        /// Outside Mono, it loads three groups of embedded font files into three
        /// PrivateFontCollections: variable and big text, fixed-width text, and labels. Only the
        /// first family of each collection is used. Under Mono, families are looked up by installed
        /// name. Both the Normal and Strong variable families are set to the same family in both
        /// branches.
        /// </summary>
        private static void InitUiFonts()
        {
            if (!Mono.IsRunningOnMono())
            {
                Logger.Log("InitUiFonts");

                pfc = new PrivateFontCollection();
                Logger.Log("carico fonts");
                fonts_var.Add(Properties.Resources.ZENTEFENArialMT);
                fonts_var.Add(Properties.Resources.ZENTEFENArial_BoldMT);
                fonts_var.Add(Properties.Resources.ZENTEFENArial_ItalicMT);
                Logger.Log("0 font memory load fonts count: "+fonts_var.Count);
                foreach (byte[] FontByteArray in fonts_var)
                {
                    fontLength = FontByteArray.Length;
                    // Each font's bytes are copied into unmanaged memory, because AddMemoryFont
                    // takes a pointer and a length.
                    IntPtr ptrMeFont = Marshal.AllocCoTaskMem(fontLength);
                    Marshal.Copy(FontByteArray, 0, ptrMeFont, fontLength);
                    pfc.AddMemoryFont(ptrMeFont, fontLength);
                    Marshal.FreeCoTaskMem(ptrMeFont);
                    Logger.Log("Aggiunto font " + FontByteArray.ToString());
                }
                bigFontName = pfc.Families[0];
                varFontNameNormal = pfc.Families[0];
                varFontNameStrong = pfc.Families[0];
                // The finished collection is stored before pfc is replaced by a new one.
                pfc_caricate.Add(pfc);
                pfc = new PrivateFontCollection();
                fonts_fix.Add(Resources.ZENTEFENDejaVuSansMono);
                fonts_fix.Add(Resources.ZENTEFENDejaVuSansMono_Bold);
                fonts_fix.Add(Resources.ZENTEFENDejaVuSansMono_Oblique);
                Logger.Log("1 font memory load fonts count: "+fonts_fix.Count);
                foreach (byte[] FontByteArray in fonts_fix)
                {
                    fontLength = FontByteArray.Length;
                    IntPtr ptrMeFont = Marshal.AllocCoTaskMem(fontLength);
                    Marshal.Copy(FontByteArray, 0, ptrMeFont, fontLength);
                    pfc.AddMemoryFont(ptrMeFont, fontLength);
                    Marshal.FreeCoTaskMem(ptrMeFont);
                    Logger.Log("Aggiunto font " + FontByteArray.ToString());
                }
                fixFontName = pfc.Families[0];
                pfc_caricate.Add(pfc);
                pfc = new PrivateFontCollection();
                fonts_label.Add(Resources.ZENTEFENSegoeUI);
                fonts_label.Add(Resources.ZENTEFENSegoeUI_Bold);
                fonts_label.Add(Resources.ZENTEFENSegoeUI_Italic);
                Logger.Log("2 font memory load fonts count: "+fonts_label.Count);
                foreach (byte[] FontByteArray in fonts_label)
                {
                    fontLength = FontByteArray.Length;
                    IntPtr ptrMeFont = Marshal.AllocCoTaskMem(fontLength);
                    Marshal.Copy(FontByteArray, 0, ptrMeFont, fontLength);
                    pfc.AddMemoryFont(ptrMeFont, fontLength);
                    Marshal.FreeCoTaskMem(ptrMeFont);
                    Logger.Log("Aggiunto font " + FontByteArray.ToString());
                }
                labelFontName = pfc.Families[0];
                varFontName = varFontNameNormal;
            }
            else
            {
                fixFontName = new FontFamily("ZENTEFENDejavu sans mono");
                bigFontName = new FontFamily("ZENTEFENArial");
                varFontNameNormal = new FontFamily("ZENTEFENArial");
                varFontNameStrong = new FontFamily("ZENTEFENArial");
                labelFontName = new FontFamily("ZENTEFENSegoeUI");
                varFontName = varFontNameNormal;
            }
        }

        /// <summary>
        /// Builds an '&amp;'-separated record starting with "UI". Colours are written as R*65536 +
        /// G*256 + B, so (255,128,0) becomes 16744448. The four paddings are concatenated without
        /// separators. '&amp;' in text and label is replaced by (char)0x86 so it cannot split
        /// fields. The field before cursor_offset is always empty.
        /// </summary>
        public string ToTesto()
        {
            return (
                "UI&" +
                (tp.riga).ToString() + "&" +
                (tp.colonna).ToString() + "&" +
                (righe).ToString() + "&" +
                (colonne).ToString() + "&" +
                (lower_padding).ToString() + (left_padding).ToString() + (upper_padding).ToString() + (right_padding).ToString() + "&" +
                ((colore_bordo.R) * 65536 + (colore_bordo.G) * 256 + (colore_bordo.B)).ToString() + "&" +
                ((colore_sfondo.R) * 65536 + (colore_sfondo.G) * 256 + (colore_sfondo.B)).ToString() + "&" +
                this.testo.Replace('&', (char)0x86) + "&" + // non sono riusciti ad inserire la & a meno di non usare la jni
                ((int)this.stile_testo).ToString() + "&" +
                ((colore_testo.R) * 65536 + (colore_testo.G) * 256 + (colore_testo.B)).ToString() + "&" +
                ((int)this.all_testo).ToString() + "&" +
                this.etichetta.Replace('&', (char)0x86) + "&" + // non sono riusciti ad inserire la & a meno di non usare la jni
                ((int)this.all_etichetta).ToString() + "&" +
                "&" +
                this.cursor_offset.ToString()
                );
        }

        /// <summary>
        /// Picks the family and size from stile_testo: variable, fixed or big, each in bold,
        /// regular or italic. A style not listed keeps the previous font. The label fonts are
        /// static and are rebuilt on every call, so the sizes from the latest GeneralResize apply
        /// to all boxes.
        /// </summary>
        public void ImpostaStile()
        {
            Font FontVecchio = this.FontTesto;
            switch (this.stile_testo)
            {
                case stili_testo.STYLE_BOLD:
                    this.FontTesto = new Font(varFontName, varFontSize, FontStyle.Bold);
                    break;
                case stili_testo.STYLE_REGULAR:
                    this.FontTesto = new Font(varFontName, varFontSize, FontStyle.Regular);
                    break;
                case stili_testo.STYLE_ITALIC:
                    this.FontTesto = new Font(varFontName, varFontSize, FontStyle.Italic);
                    break;
                case stili_testo.STYLE_FIXED_REGULAR:
                    this.FontTesto = new Font(fixFontName, fixFontSize, FontStyle.Regular);
                    break;
                case stili_testo.STYLE_FIXED_BOLD:
                    this.FontTesto = new Font(fixFontName, fixFontSize, FontStyle.Bold);
                    break;
                case stili_testo.STYLE_FIXED_ITALIC:
                    this.FontTesto = new Font(fixFontName, fixFontSize, FontStyle.Italic);
                    break;
                case stili_testo.STYLE_BIG_BOLD:
                    this.FontTesto = new Font(varFontName, bigFontSize, FontStyle.Bold);
                    break;
                case stili_testo.STYLE_BIG_REGULAR:
                    this.FontTesto = new Font(varFontName, bigFontSize, FontStyle.Regular);
                    break;
                case stili_testo.STYLE_BIG_ITALIC:
                    this.FontTesto = new Font(varFontName, bigFontSize, FontStyle.Italic);
                    break;
            }
            // The reference check keeps a font that was not replaced from being disposed while it
            // is still in use.
            if (FontVecchio != null && FontVecchio != this.FontTesto)
            {
                FontVecchio.Dispose();
            }
            // Both label fonts are always created together, so checking one is enough.
            if (labelFont != null)
            {
                labelFont.Dispose();
                labelFontReduced.Dispose();
            }
            labelFont = new Font(labelFontName, labelFontSize, FontStyle.Regular);
            labelFontReduced = new Font(labelFontName, labelFontSizeReduced, FontStyle.Regular);
        }

        /// <summary>
        /// Joins the paddings as digits in the order lower, left, upper, right and maps the known
        /// patterns to names; e.g. lower 2 with the rest 0 gives "2000", which becomes
        /// PADDING_LOWER. Any other combination, including multi-digit paddings, is returned as the
        /// raw digit string.
        /// </summary>
        private string padding_to_c()
        {
            string paddings = this.lower_padding.ToString() + this.left_padding.ToString() + this.upper_padding.ToString() + this.right_padding.ToString();
            switch (paddings)
            {
                case "0000":
                    return "NO_PADDING";
                case "2000":
                    return "PADDING_LOWER";
                case "2200":
                    return "PADDING_LOWER_LEFT";
                case "0200":
                    return "PADDING_LEFT";
                case "0220":
                    return "PADDING_UPPER_LEFT";
                case "0020":
                    return "PADDING_UPPER";
                case "0022":
                    return "PADDING_UPPER_RIGHT";
                case "0002":
                    return "PADDING_RIGHT";
                case "2002":
                    return "PADDING_LOWER_RIGHT";
                default:
                    return paddings;
            }
        }

        private string style_to_c()
        {
            return this.stile_testo.ToString();
        }

        /// <summary>
        /// Writes the enum member's name as it is.
        /// </summary>
        private string allineamento_to_c(allineamento all)
        {
            return all.ToString();
        }

        /// <summary>
        /// Named colours become "COLOR_" plus the upper-case underscored name, e.g. DarkRed gives
        /// COLOR_DARK_RED; others become UiColor("#RRGGBB") through ColorTranslator.ToHtml. Draw
        /// rebuilds colours with Color.FromArgb, which makes them unnamed, so after a Draw they use
        /// the hex form unless the background was set to Orange.
        /// </summary>
        private string colore_to_c(Color c)
        {
            if (c.IsKnownColor || c.IsNamedColor || c.IsSystemColor)
                return "COLOR_"+ToUppercaseNamingConvention(c.Name);
            else
                return "UiColor(\"" + System.Drawing.ColorTranslator.ToHtml(c).ToString()+"\")";
        }

        /// <summary>
        /// Builds a C-style "Ui (...);" call from the current settings. testo and etichetta are
        /// placed between quotes as they are, and the empty string before cursor_offset matches the
        /// empty field in ToTesto.
        /// </summary>
        internal string ToTestoC()
        {
            return (
                "Ui (" +
                (tp.riga).ToString() + ", " +
                (tp.colonna).ToString() + ", " +
                (righe).ToString() + ", " +
                (colonne).ToString() + ", " +
                padding_to_c() + ", " +
                colore_to_c(colore_bordo) + ", " +
                colore_to_c(colore_sfondo) + ", \"" +
                this.testo + "\", " +
                style_to_c() + ", " +
                colore_to_c(colore_testo) + ", " +
                allineamento_to_c(all_testo) + ", \"" +
                this.etichetta + "\", " +
                allineamento_to_c(all_etichetta) + ", \"" +
                "\", " +
                this.cursor_offset.ToString()+");"
                );
        }

        // Converts a "CamelCase" identifier to an upper-case,
        // underscore-separated one, e.g. "DarkRed" -> "DARK_RED".
        private static string ToUppercaseNamingConvention(string s)
        {
            // Three zero-width split points: before an uppercase letter that starts a new word
            // after uppercase letters ("HTMLColor" to HTML_Color), before any uppercase letter
            // that follows a non-uppercase character, and between a letter and a non-letter
            // ("Gray2" to Gray_2). Position 0 never matches, so no leading underscore appears.
            var r = new System.Text.RegularExpressions.Regex(@"
                (?<=[A-Z])(?=[A-Z][a-z]) |
                 (?<=[^A-Z])(?=[A-Z]) |
                 (?<=[A-Za-z])(?=[^A-Za-z])", System.Text.RegularExpressions.RegexOptions.IgnorePatternWhitespace);

            return r.Replace(s, "_").ToUpper();
        }

        /// <summary>
        /// For a web box, detaches the browser from its parent, disposes it and clears wb, so a
        /// later Draw would create a new one.
        /// </summary>
        internal void rimosso()
        {
            if (is_web())
            {
                if (wb != null)
                {
                    wb.Parent.Controls.Remove(wb);
                    wb.Dispose();
                    this.wb = null;
                }
            }
        }
    }
}
