/*
 * Drives the program's dialog forms on the shared UI thread and checks what they return. The forms
 * covered are the report viewer's search, zoom, save and print; the alert box's buttons and letter
 * keys; and the command codes and enabling rules of VBQuanForm and VBSavootForm. Controls and
 * private handlers are reached by reflection, so the tests depend on the forms' field and method
 * names. Clicks that open a further modal dialog are posted with BeginInvoke, because an Invoke
 * would not return until that inner dialog closed.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace RenlaNo.Tests
{
    public class DialoghiTests
    {
        /// <summary>
        /// Reads a field of the form by name, public or not, and casts it; a wrong name fails
        /// inside Terminale.Campo.
        /// </summary>
        static T C<T>(Form f, string nome)
        {
            return (T)Terminale.Campo(f, nome);
        }

        static void Clicca(Form f, string pulsante)
        {
            C<Button>(f, pulsante).PerformClick();
        }

        /// <summary>
        /// Calls a non-public instance method, used here to feed event handlers synthetic events.
        /// </summary>
        static void Chiama(Form f, string metodo, params object[] argomenti)
        {
            f.GetType().GetMethod(metodo, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(f, argomenti);
        }

        /// <summary>
        /// Three lines with \n ends, so the expected saved file is this text with \r\n ends.
        /// Case-insensitively, riga occurs three times: Riga at 0, RIGA, and riga,.
        /// </summary>
        const string REPORT = "Riga uno del report\nseconda RIGA\nterza riga, ultima";

        [Fact]
        public void ShowFile_cerca_zoom_e_stampa()
        {
            using (HostFinto host = new HostFinto())
            using (Terminale t = Terminale.Connesso(host))
            {
                Dialoghi.Mostra(() => new ZENTEFENShowFile(REPORT, new Font("DejaVu Sans Mono", 12), new Size(800, 600), Point.Empty, t.te), f =>
                {
                    RichTextBox testo = C<RichTextBox>(f, "textBox");
                    TextBox cerca = C<TextBox>(f, "txtCerca");
                    Label avviso = C<Label>(f, "lblAlert");
                    // Typing starts the search at once: riga selects Riga at index 0, length 4,
                    // and btnCerca then moves to RIGA on the second line.
                    cerca.Text = "riga";
                    Assert.Equal(0, testo.SelectionStart);
                    Assert.Equal(4, testo.SelectionLength);
                    Clicca(f, "btnCerca");
                    Assert.Equal(REPORT.IndexOf("RIGA"), testo.SelectionStart);

                    // a new search starts again from its first match
                    cerca.Text = "a";
                    Assert.Equal(REPORT.IndexOf("a"), testo.SelectionStart);
                    Clicca(f, "btnCerca");
                    Assert.Equal(REPORT.IndexOf("a", REPORT.IndexOf("a") + 1), testo.SelectionStart);

                    // a text typed while a search still runs gets its own matches alone
                    f.BeginInvoke(new System.Action(() => cerca.Text = "terza"));
                    cerca.Text = "riga";
                    Assert.Equal(REPORT.IndexOf("terza"), testo.SelectionStart);
                    Clicca(f, "btnCerca");
                    // terza has a single match, so the next search wraps and shows the alert
                    // label.
                    Assert.True(avviso.Visible);

                    cerca.Text = "riga";
                    // Return through the key handler acts like btnCerca. From Riga at 0, two
                    // presses reach riga, on the last line, and one more search wraps back to 0
                    // with the alert shown.
                    Chiama(f, "txtCerca_KeyDown", null, new KeyEventArgs(Keys.Return));
                    Chiama(f, "txtCerca_KeyDown", null, new KeyEventArgs(Keys.Return));
                    Assert.Equal(REPORT.IndexOf("riga,"), testo.SelectionStart);
                    Assert.False(avviso.Visible);
                    Clicca(f, "btnCerca");
                    Assert.Equal(0, testo.SelectionStart);
                    Assert.True(avviso.Visible);
                    cerca.Text = "nessuna";
                    Assert.Equal(Color.Red, cerca.BackColor);

                    Clicca(f, "btnOpt");
                    Button indietro = C<Button>(f, "btnZoomI"), avanti = C<Button>(f, "btnZoomA");
                    float dimensione = testo.Font.Size;
                    // Zoom-in starts disabled at the original size. All eight zoom-out steps must
                    // be allowed, after which zoom-out is refused, and the size ends near 0.43 of
                    // the start, checked to one decimal place.
                    Assert.False(avanti.Enabled);
                    for (int i = 0; i < 8; i++)
                    {
                        Assert.True(indietro.Enabled);
                        indietro.PerformClick();
                    }
                    Assert.False(indietro.Enabled);
                    Assert.Equal(dimensione * 0.43, testo.Font.Size, 1);
                    avanti.PerformClick();
                    Assert.True(indietro.Enabled);
                    Clicca(f, "btnRet");
                    Clicca(f, "btnStampa");
                });
                // Stampa sends S to the host; the buffer is then emptied, so the later wait for a
                // space sees only what the second dialog sends.
                host.Attendi("S");
                host.Svuota();

                // Opzioni: Salva writes the report with Windows line ends, Stampa Locale prints it
                int pdf = Stampante.Stampati();
                string stampato = null;
                string salvato = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "renlano-" + System.Guid.NewGuid().ToString("N") + ".txt");
                DialogResult esito = Dialoghi.Mostra(() => new ZENTEFENShowFile(REPORT, new Font("DejaVu Sans Mono", 12), new Size(800, 600), Point.Empty, t.te), f =>
                {
                    Clicca(f, "btnOpt");
                    f.BeginInvoke(new System.Action(() => Clicca(f, "btnCopia")));
                    // This runs off the UI thread because each click below opens a modal dialog
                    // that must be found and answered while the viewer waits for it.
                    System.Threading.Tasks.Task.Run(() =>
                    {
                        Dialoghi.Attendi<Form>(d =>
                        {
                            foreach (Control c in d.Controls)
                            {
                                // The editable combo box of the Save As dialog takes the file
                                // name, set here to the temporary path checked at the end.
                                if (c is ComboBox && ((ComboBox)c).DropDownStyle == ComboBoxStyle.DropDown) c.Text = salvato;
                            }
                            d.BeginInvoke(new System.Action(() => Dialoghi.Pulsante(d, "Save").PerformClick()));
                        }, d => d.Text == "Save As");
                        f.BeginInvoke(new System.Action(() => Clicca(f, "btnPrintWin")));
                        Dialoghi.Attendi<Form>(d => d.BeginInvoke(new System.Action(() => Dialoghi.Pulsante(d, "OK").PerformClick())), d => d.Text == "Print");
                        stampato = Stampante.Attendi(pdf);
                        // btnRet and then btnOk close the viewer, which the assertion below
                        // expects to report Cancel.
                        f.BeginInvoke(new System.Action(() => { Clicca(f, "btnRet"); Clicca(f, "btnOk"); }));
                    });
                });
                Assert.Equal(DialogResult.Cancel, esito);
                host.Attendi(" ");
                Assert.Equal(REPORT.Replace("\n", "\r\n"), System.IO.File.ReadAllText(salvato));
                Assert.Contains("seconda RIGA", stampato);
            }
        }

        [Fact]
        public void AlertBox_pulsanti_lettere_e_niente_chiusura_senza_scelta()
        {
            ZENTEFENAlertBoxForm box = null;
            // The third element lists the shown buttons by letter. NUS hides Ok, Annulla and Tutti
            // and places No, the user button and Si from left to right; the fourth element labels
            // the user button.
            Dialoghi.Mostra(() => box = new ZENTEFENAlertBoxForm(new[] { "", "Confermi la vendita?", "NUS", "Ulteriore" }), f =>
            {
                Assert.False(C<Button>(f, "buttonOk").Visible);
                Assert.False(C<Button>(f, "buttonAnnulla").Visible);
                Assert.False(C<Button>(f, "buttonTutti").Visible);
                Assert.True(C<Button>(f, "buttonNo").Left < C<Button>(f, "buttonUserDef").Left);
                Assert.True(C<Button>(f, "buttonUserDef").Left < C<Button>(f, "buttonSi").Left);
                Assert.Equal("Ulteriore", C<Button>(f, "buttonUserDef").Text);
                // Close without a chosen button leaves the box open; only a button ends it.
                f.Close();
                Assert.True(f.Visible);
                Clicca(f, "buttonSi");
            });
            Assert.Equal("1", box.Exit_value);

            Dictionary<string, string> codici = new Dictionary<string, string> {
                { "buttonOk", "0" }, { "buttonSi", "1" }, { "buttonNo", "2" }, { "buttonAnnulla", "3" }, { "buttonTutti", "4" }, { "buttonUserDef", "5" } };
            foreach (KeyValuePair<string, string> codice in codici)
            {
                Dialoghi.Mostra(() => box = new ZENTEFENAlertBoxForm(new[] { "", "Testo", "OSNATU", "Utente" }), f => Clicca(f, codice.Key));
                Assert.Equal(codice.Value, box.Exit_value);
            }
            // Each letter, in either case, picks the button whose name starts with it after
            // button, with U for the user button.
            foreach (char lettera in "osnatuOSNATU")
            {
                Dialoghi.Mostra(() => box = new ZENTEFENAlertBoxForm(new[] { "", "Testo", "OSNATU", "Utente" }), f => Chiama(f, "ZENTEFENAlertBoxForm_KeyPress", f, new KeyPressEventArgs(lettera)));
                Assert.Equal(codici["button" + new Dictionary<char, string> { { 'O', "Ok" }, { 'S', "Si" }, { 'N', "No" }, { 'A', "Annulla" }, { 'T', "Tutti" }, { 'U', "UserDef" } }[char.ToUpper(lettera)]], box.Exit_value);
            }
            // a letter whose button is hidden picks the user button when the user text starts with it
            Dialoghi.Mostra(() => box = new ZENTEFENAlertBoxForm(new[] { "", "Testo", "OU", "Nuovo" }), f =>
            {
                // x matches no shown button and no user text, so Exit_value stays empty and the
                // box stays open.
                Chiama(f, "ZENTEFENAlertBoxForm_KeyPress", f, new KeyPressEventArgs('x'));
                Assert.Equal("", box.Exit_value);
                // N's button is hidden under OU, but the user text Nuovo starts with N, so the
                // user button's code 5 is chosen.
                Chiama(f, "ZENTEFENAlertBoxForm_KeyPress", f, new KeyPressEventArgs('n'));
            });
            Assert.Equal("5", box.Exit_value);
        }

        [Fact]
        public void QuanForm_comandi_Farmaco_e_Descr()
        {
            // Each button stores its command as Exit_value: mostly its letter, a control character
            // for the CTRL_ buttons, 1? for Find and ESC for Annulla.
            Dictionary<string, string> comandi = new Dictionary<string, string> {
                { "buttonH", "H" }, { "buttonG", "G" }, { "buttonCTRL_H", "\x08" }, { "buttonJ", "J" }, { "buttonS", "S" },
                { "buttonV", "V" }, { "buttonCTRL_C", "\x03" }, { "buttonCTRL_U", "\x15" }, { "buttonFind", "1?" }, { "buttonQ", "Q" },
                { "buttonZ", "Z" }, { "buttonY", "Y" }, { "buttonU", "U" }, { "buttonX", "X" },
                { "buttonN", "N" }, { "buttonF", "F" }, { "buttonI", "I" }, { "buttonK", "K" }, { "buttonCTRL_K", "\x0b" },
                { "buttonAnnulla", "\x1b" } };
            VBQuanForm quan = null;
            foreach (KeyValuePair<string, string> comando in comandi)
            {
                Dialoghi.Mostra(() => quan = new VBQuanForm { Farmaco = true, Descr = "Tachipirina" }, f => Clicca(f, comando.Key));
                Assert.Equal(comando.Value, quan.Exit_value);
            }

            // With Farmaco false, the title shows Descr and the H, CTRL_H, G and J commands are
            // disabled while S stays usable. Closing the window sets ESC, as Annulla does.
            Dialoghi.Mostra(() => quan = new VBQuanForm { Farmaco = false, Descr = "Crema solare" }, f =>
            {
                Assert.Equal("Crema solare", f.Text);
                foreach (string nome in new[] { "buttonH", "buttonCTRL_H", "buttonG", "buttonJ" })
                {
                    Assert.False(C<Button>(f, nome).Enabled);
                }
                Assert.True(C<Button>(f, "buttonS").Enabled);
                f.Close();
            });
            Assert.Equal("\x1b", quan.Exit_value);
        }

        [Fact]
        public void SavootForm_codici_e_regole()
        {
            string[] codici = { "SC", "TS", "S", "VV", "VA", "FC", "FF", "FB", "SV", "RV", "VP", "F", "COF", "FID", "TP", "VS", "TB", "RR", "NO", "LO", "REG", "Annulla" };
            VBSavootForm savoot = null;
            foreach (string codice in codici)
            {
                // Righe_presenti is false only for REG, whose button is enabled only when no rows
                // are present. Annulla leaves Exit_value empty.
                Dialoghi.Mostra(() => savoot = new VBSavootForm { Righe_presenti = codice != "REG" }, f => Clicca(f, "button" + codice));
                Assert.Equal(codice == "Annulla" ? "" : codice, savoot.Exit_value);
            }

            // Across these three flag pairs, SC, TS and SV need both rows and an open sale, REG
            // needs no rows, and RV stays enabled.
            foreach (bool[] regola in new[] { new[] { false, true }, new[] { true, false }, new[] { true, true } })
            {
                Dialoghi.Mostra(() => new VBSavootForm { Righe_presenti = regola[0], Vendita_aperta = regola[1] }, f =>
                {
                    foreach (string nome in new[] { "buttonSC", "buttonTS", "buttonSV" })
                    {
                        Assert.Equal(regola[0] && regola[1], C<Button>(f, nome).Enabled);
                    }
                    Assert.Equal(!regola[0], C<Button>(f, "buttonREG").Enabled);
                    Assert.True(C<Button>(f, "buttonRV").Enabled);
                    f.Close();
                });
            }
        }
    }
}
