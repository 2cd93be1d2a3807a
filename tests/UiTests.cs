/*
 * UI-box commands are driven through a fake host and the terminal's container is checked: boxes
 * are created, updated in place, cleared, scrolled, stacked, clicked, dragged, printed and saved.
 * Each test sends framed command strings through HostFinto, calls t.Sincronizza before reading
 * state, and then reads the box list through reflection helpers. Window state such as clicks and
 * Refresh is reached through t.Esegui. Ui.varFontSizeCorr is static, so a test that changes it
 * sets it back before ending.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using TallaBex;
using Xunit;

namespace RenlaNo.Tests
{
    public class UiTests
    {
        /// <summary>
        /// BOX1 sits at row 2 and BOX2 at row 10, so row-range commands can pick one of them. The
        /// "\r|X" field of BOX1 is its key: the click test expects "\r" for a left click and "X"
        /// for a right click.
        /// </summary>
        const string BOX1 = "UI&2&2&3&30&0000&16777215&255&Vendita \x86 banco&1&16777215&4&Cassa&0&\r|X&0";
        const string BOX2 = "UI&10&2&3&60&2020&32768&13434828&Tachipirina&7&0&4&Prezzo&8&P&0";

        /// <summary>
        /// Each command is wrapped in its own "\x1b(5" … "\x1b(9" frame, so several commands passed
        /// together arrive as separate sequences in the order given.
        /// </summary>
        static void Comando(HostFinto host, params string[] comandi)
        {
            foreach (string comando in comandi)
            {
                host.Invia("\x1b(5" + comando + "\x1b(9");
            }
        }

        static Ui_container Uic(Terminale t)
        {
            return (Ui_container)t.Campo("Uic");
        }

        static List<Ui> Box(Terminale t)
        {
            // Reads the private "lista" field of the container, so the list's order is the order
            // the tests index into.
            return (List<Ui>)Terminale.Campo(Uic(t), "lista");
        }

        static string[] Righe(Terminale t)
        {
            // The text form has one box per line. TrimEnd drops the final line break, so the split
            // gives no empty last element.
            return t.Esegui(() => Uic(t).Testo()).TrimEnd().Split('\n');
        }

        // the centre of a box, once the window has drawn it
        static Point Centro(Terminale t, int indice)
        {
            // Refresh comes first because Tbox is read afterwards. The midpoint is then computed:
            // a Tbox of (100, 40, 200, 30) gives the point (200, 55).
            t.Esegui(() => t.te.Refresh());
            Rectangle r = t.Esegui(() => Box(t)[indice].Tbox);
            return new Point(r.X + r.Width / 2, r.Y + r.Height / 2);
        }

        [Fact]
        public void Box_creati_aggiornati_e_cancellati()
        {
            using (HostFinto host = new HostFinto())
            using (Terminale t = Terminale.Connesso(host))
            {
                Comando(host, "UION&25&80", BOX1, BOX2);
                t.Sincronizza();
                Assert.True(Uic(t).active);
                Assert.Equal(2, Box(t).Count);
                Assert.Equal("Vendita & banco", Box(t)[0].testo);
                Assert.Equal(Color.FromArgb(0, 0, 255), Box(t)[0].colore_sfondo_sav);
                Assert.Equal(allineamento.CENTER, Box(t)[0].all_testo);
                Assert.Equal(stili_testo.STYLE_BIG_REGULAR, Box(t)[1].stile_testo);
                Assert.Equal(2, Box(t)[1].lower_padding);
                Assert.Equal(2, Box(t)[1].upper_padding);

                // same row and column: updated in place
                Comando(host, BOX1.Replace("Vendita \x86 banco", "Reso"));
                t.Sincronizza();
                Assert.Equal(2, Box(t).Count);
                Assert.Equal("Reso", Box(t)[0].testo);

                // UICLLS clears the boxes of rows 5-12, UICLS all of them and colours the window
                Comando(host, "UICLLS&5&12");
                t.Sincronizza();
                Assert.Single(Box(t));
                Comando(host, "UICLS&3355443");
                t.Sincronizza();
                Assert.Empty(Box(t));
                // 3355443 is 0x333333, so each channel is 51. ToArgb is compared because Color
                // equality would also compare how the colour was built.
                Assert.Equal(Color.FromArgb(51, 51, 51).ToArgb(), t.Esegui(() => t.te.BackColor).ToArgb());

                Comando(host, "UIOFF");
                t.Sincronizza();
                Assert.False(Uic(t).active);
            }
        }

        [Fact]
        public void Testo_rifa_gli_stessi_box()
        {
            string[] righe;
            using (HostFinto host = new HostFinto())
            using (Terminale t = Terminale.Connesso(host))
            {
                Comando(host, "UION&25&80", BOX1, BOX2);
                t.Sincronizza();
                righe = Righe(t);
                Assert.Equal(2, righe.Length);
                // The line written back keeps every field of BOX1 but leaves the "\r|X" key field
                // empty.
                Assert.Equal("UI&2&2&3&30&0000&16777215&255&Vendita \x86 banco&1&16777215&4&Cassa&0&&0", righe[0].TrimEnd('\r'));
                // ToTestoC is not public, so it is reached by reflection on the instance.
                string c = (string)typeof(Ui).GetMethod("ToTestoC", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(Box(t)[0], null);
                Assert.StartsWith("Ui (2, 2, 3, 30, NO_PADDING, UiColor(\"#FFFFFF\"), UiColor(\"#0000FF\"), \"Vendita & banco\", ", c);

                // After the window is cleared, each saved line is sent back as a command. The
                // result must produce the same text, which proves the text form is enough to
                // rebuild the boxes.
                Comando(host, "UICLS&0");
                foreach (string riga in righe)
                {
                    Comando(host, riga.TrimEnd('\r'));
                }
                t.Sincronizza();
                Assert.Equal(righe, Righe(t));
            }
        }

        [Fact]
        public void Click_nel_box_manda_il_suo_tasto()
        {
            using (HostFinto host = new HostFinto())
            using (Terminale t = Terminale.Connesso(host))
            {
                Comando(host, "UION&25&80", BOX1);
                t.Sincronizza();
                Point dentro = Centro(t, 0);
                t.Esegui(() => TelnetTests.Invoca(t.te, "OnMouseClick", new MouseEventArgs(MouseButtons.Left, 1, dentro.X, dentro.Y, 0)));
                host.Attendi("\r");
                // the right key, and the orange highlight for the next two draws
                Assert.Equal("X2", t.Esegui(() => Uic(t).UiRetClick(dentro, MouseButtons.Right, true) + Box(t)[0].clicked));
                // A point 300 pixels below the centre falls outside the only box, so no key is
                // returned.
                Assert.Null(t.Esegui(() => Uic(t).UiRetClick(new Point(dentro.X, dentro.Y + 300), MouseButtons.Left, true)));
                Assert.True(t.Esegui(() => Uic(t).UiCliccabile(dentro)));

                // Ctrl+click copies the box's text instead
                host.Svuota();
                object tastiera = t.Campo("Keyboard");
                // CtrlIsDown is set directly on the keyboard object found by reflection, with no
                // key event sent.
                tastiera.GetType().GetField("CtrlIsDown").SetValue(tastiera, true);
                t.Esegui(() => TelnetTests.Invoca(t.te, "OnMouseClick", new MouseEventArgs(MouseButtons.Left, 1, dentro.X, dentro.Y, 0)));
                Assert.Equal("Vendita & banco", t.Esegui(() => Clipboard.GetText()));
                Assert.Equal("", host.Ricevuto);
            }
        }

        [Fact]
        public void Pressione_lunga_e_trascinamento()
        {
            using (HostFinto host = new HostFinto())
            using (Terminale t = Terminale.Connesso(host))
            {
                Comando(host, "UION&25&80", BOX1);
                t.Sincronizza();
                Point dentro = Centro(t, 0);
                t.Esegui(() => TelnetTests.Invoca(t.te, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, dentro.X, dentro.Y, 0)));
                // No mouse-up has been sent yet, so receiving the right key "X" here is the
                // long-press result. The mouse-up is sent afterwards and the buffer is emptied
                // before the drag checks.
                host.Attendi("X");
                t.Esegui(() => TelnetTests.Invoca(t.te, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, dentro.X, dentro.Y, 0)));
                host.Svuota();

                // a drag down a tenth of the window pages up, a drag up pages down
                int passo = t.Esegui(() => t.te.Height) / 10 + 5;
                t.Esegui(() => TelnetTests.Invoca(t.te, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, dentro.X, dentro.Y, 0)));
                t.Esegui(() => TelnetTests.Invoca(t.te, "OnMouseClick", new MouseEventArgs(MouseButtons.Left, 1, dentro.X, dentro.Y + passo, 0)));
                host.Attendi("\x1b[5~");
                t.Esegui(() => TelnetTests.Invoca(t.te, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, dentro.X, dentro.Y + passo, 0)));
                t.Esegui(() => TelnetTests.Invoca(t.te, "OnMouseClick", new MouseEventArgs(MouseButtons.Left, 1, dentro.X, dentro.Y, 0)));
                host.Attendi("\x1b[6~");
            }
        }

        [Fact]
        public void UISCRL_UIDEL_UIINS_UIRESIZE_e_UIWEB()
        {
            using (HostFinto host = new HostFinto())
            using (Terminale t = Terminale.Connesso(host))
            {
                Comando(host, "UION&25&80", BOX1, BOX2);
                Comando(host, "UISCRL&10&12&2");
                Comando(host, "UIDEL&1&1&5&40");
                t.Sincronizza();
                // UISCRL moves BOX2 from row 10 to row 12, and UIDEL removes BOX1. The single line
                // left is BOX2 with its row changed and its "P" field empty.
                Assert.Equal(new[] { BOX2.Replace("UI&10&", "UI&12&").Replace("&P&", "&&") }, Righe(t));

                Comando(host, "UI&20&2&1&20&0000&0&16777215&123&3&0&3&&3&&2&1");
                Comando(host, "UIINS&1");
                Comando(host, "UI&22&2&1&20&0000&0&16777215&456&3&0&3&&3&&2&1");
                t.Sincronizza();
                // The boxes sent around UIINS&1, at rows 20 and 22, have InsOn set. BOX2 at index
                // 0, sent earlier, does not.
                Assert.True(Box(t)[1].InsOn);
                Assert.True(Box(t)[2].InsOn);
                Assert.False(Box(t)[0].InsOn);

                Comando(host, "UIRESIZE&1.0&1.5&1.0&1.0&1.0");
                t.Sincronizza();
                Assert.Equal(1.5f, Ui.varFontSizeCorr);
                // The static correction is set back to 1 so later tests are not drawn at the wrong
                // scale.
                Comando(host, "UIRESIZE&1&1&1&1&1");

                // The link contains '&', and the assertion below expects it whole, so the last
                // field takes the rest of the line.
                Comando(host, "UIWEB&5&5&10&40&0000&0&16777215&&1&0&4&&4&&0&http://127.0.0.1:9/pagina?a=1&b=2");
                t.Sincronizza();
                t.Esegui(() => t.te.Refresh());
                Ui web = t.Esegui(() => Uic(t).Include_web());
                Assert.Equal("http://127.0.0.1:9/pagina?a=1&b=2", web.link);
                Assert.True(t.Esegui(() => t.te.Controls.Contains(web.wb)));
                Comando(host, "UICLS&0");
                t.Sincronizza();
                // Clearing the window sets wb to null in the same Ui object captured earlier.
                Assert.Null(web.wb);
            }
        }

        [Fact]
        public void UISHC_stampa_la_finestra()
        {
            using (HostFinto host = new HostFinto())
            using (Terminale t = Terminale.Connesso(host))
            {
                // The printed count is taken before the command, and Stampante.Attendi waits on
                // that starting value once OK has been pressed in the "Print" dialog.
                int pdf = Stampante.Stampati();
                Comando(host, "UISHC");
                Dialoghi.Attendi<Form>(d => d.BeginInvoke(new System.Action(() => Dialoghi.Pulsante(d, "OK").PerformClick())), d => d.Text == "Print");
                Stampante.Attendi(pdf);
            }
        }

        [Fact]
        public void Schermate_sovrapposte_UISSC_UIRSC()
        {
            using (HostFinto host = new HostFinto())
            using (Terminale t = Terminale.Connesso(host))
            {
                Comando(host, "UION&25&80", BOX1);
                Comando(host, "UISSC");
                // The key field becomes "S", so a click tells the top box apart from the one saved
                // below it.
                Comando(host, BOX1.Replace("Vendita \x86 banco", "Sopra").Replace("\r|X", "S"));
                t.Sincronizza();
                Assert.Equal(2, Box(t).Count);
                Assert.True(Box(t)[0].alfa < 255);
                Assert.Equal(255, Box(t)[1].alfa);
                t.Esegui(() => t.te.Refresh());
                // After Refresh, the covered box is drawn at full alpha with the grey (48, 48, 48)
                // background, while its alfa field stays below 255.
                Assert.Equal(Color.FromArgb(255, 48, 48, 48), Box(t)[0].colore_sfondo);
                // a click goes to the box of the screen on top
                Point centro = Centro(t, 1);
                Assert.Equal("S", t.Esegui(() => Uic(t).UiRetClick(centro, MouseButtons.Left, false)));

                Comando(host, "UIRSC");
                t.Sincronizza();
                Assert.Single(Box(t));
                Assert.Equal(255, Box(t)[0].alfa);
                // Once the screen is restored, the same point hits BOX1 again and returns its left
                // key "\r".
                Assert.Equal("\r", t.Esegui(() => Uic(t).UiRetClick(centro, MouseButtons.Left, false)));
            }
        }
    
        [Fact]
        public void Alt_S_salva_i_box_e_tiene_il_vecchio_file()
        {
            // A unique temporary name keeps parallel runs apart. The file is written first so the
            // save has an old file to move to ".bak".
            string file = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "renlano-" + System.Guid.NewGuid().ToString("N") + ".ui");
            System.IO.File.WriteAllText(file, "vecchio");
            using (HostFinto host = new HostFinto())
            using (Terminale t = Terminale.Connesso(host))
            {
                Comando(host, "UION&25&80", BOX1, BOX2);
                t.Sincronizza();
                t.Tasti("alt+s");
                Dialoghi.Attendi<Form>(d =>
                {
                    foreach (Control c in d.Controls)
                    {
                        // Only the editable drop-down holds the file name, so the path goes there.
                        if (c is ComboBox && ((ComboBox)c).DropDownStyle == ComboBoxStyle.DropDown) c.Text = file;
                    }
                    // the overwrite prompt is modal: the click must not hold this call
                    d.BeginInvoke(new System.Action(() => Dialoghi.Pulsante(d, "Save").PerformClick()));
                }, d => d.Text == "Save As");
                // The file already exists, so a "Save" prompt appears and must be confirmed before
                // anything is written.
                Dialoghi.Attendi<Form>(m => Dialoghi.Pulsante(m, "OK").PerformClick(), m => m.Text == "Save");
                t.Sincronizza();
                Assert.Equal("vecchio", System.IO.File.ReadAllText(file + ".bak"));
                // The saved file must match the terminal's own text form line by line.
                Assert.Equal(Righe(t), System.IO.File.ReadAllText(file).TrimEnd().Split('\n'));
            }
        }

        [Fact]
        public void Alt_C_configura_e_Alt_F12_schermo_intero()
        {
            using (HostFinto host = new HostFinto())
            using (Terminale t = Terminale.Connesso(host))
            {
                // Each alt+F12 toggles between a borderless window and a sizable one, so two
                // presses return to the start.
                t.Tasti("alt+F12");
                t.Sincronizza();
                Assert.Equal(FormBorderStyle.None, t.Esegui(() => t.te.FormBorderStyle));
                t.Tasti("alt+F12");
                t.Sincronizza();
                Assert.Equal(FormBorderStyle.Sizable, t.Esegui(() => t.te.FormBorderStyle));
                t.Tasti("alt+c");
                // The configuration dialog is closed with its cancel button, so no setting is
                // changed.
                Dialoghi.Attendi<ZENTEFENConfigura>(c => c.btnAnnulla.PerformClick());
            }
        }
    }
}
