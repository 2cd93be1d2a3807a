/*
 * Plays a host that sends raw telnet commands and escape sequences, then checks the bytes the
 * terminal answers with and the screen grid it keeps. Rows are read through Riga and cell
 * attributes through the private AttribGrid, after Sincronizza has let the UI thread take in the
 * bytes. Mouse and wheel input go through the form's non-public handlers by reflection, and keys
 * go through xdotool. The last tests drive the ESC ( 5 ... ESC ( 9 commands and the
 * unhandled-error report.
 */
using System.Diagnostics;
using System.Drawing;
using Xunit;

namespace RenlaNo.Tests
{
    public class TelnetTests
    {
        /// <summary>
        /// Telnet command bytes as Latin-1 characters, so HostFinto sends and finds each one as a
        /// single byte.
        /// </summary>
        const string IAC = "\xff", DO = "\xfd", WILL = "\xfb", WONT = "\xfc", DONT = "\xfe", SB = "\xfa", SE = "\xf0";

        [Fact]
        public void Negoziazione_e_login()
        {
            using (HostFinto host = new HostFinto())
            using (Terminale t = new Terminale("-h", "127.0.0.1", "-p", host.Porta.ToString(), "-n", "mario"))
            {
                host.Accetta();
                // The host asks DO for an option and the terminal must agree with WILL; the
                // subnegotiation that follows is answered with the name vt220.
                host.Invia(IAC + DO + "\x18");
                host.Attendi(IAC + WILL + "\x18");
                host.Invia(IAC + SB + "\x18\x01" + IAC + SE);
                host.Attendi(IAC + SB + "\x18\x00vt220" + IAC + SE);
                host.Invia(IAC + WILL + "\x01");
                host.Attendi(IAC + DO + "\x01");
                // The terminal must refuse these two requests, answering the DO with WONT and the
                // WILL with DONT, while the WILL just before was accepted with DO.
                host.Invia(IAC + DO + "\x1f" + IAC + WILL + "\x03");
                host.Attendi(IAC + WONT + "\x1f");
                host.Attendi(IAC + DONT + "\x03");
                host.Invia("login: ");
                host.Attendi("mario\r");
            }
        }

        [Fact]
        public void Schermo()
        {
            using (HostFinto host = new HostFinto())
            using (Terminale t = Terminale.Connesso(host))
            {
                // Cursor positions are 1-based while Riga is 0-based, so ESC[5;10H puts qui on
                // index 4 after nine blanks. lqqk, drawn between ESC(0 and ESC(B, is still read
                // back as those letters.
                host.Invia("\x1b[2J\x1b[1;1Hriga uno\r\nriga due\x1b[5;10Hqui\x1b[3;1H\x1b(0lqqk\x1b(B");
                t.Sincronizza();
                Assert.Equal("riga uno", t.Riga(0));
                Assert.Equal("riga due", t.Riga(1));
                Assert.Equal("         qui", t.Riga(4));
                Assert.Equal("lqqk", t.Riga(2));

                // insert and delete line, erase to end of line
                host.Invia("\x1b[2;1H\x1b[L\x1b[1;5H\x1b[K");
                t.Sincronizza();
                Assert.Equal("riga", t.Riga(0));
                Assert.Equal("", t.Riga(1));
                Assert.Equal("riga due", t.Riga(2));
                host.Invia("\x1b[1;1H\x1b[M");
                t.Sincronizza();
                Assert.Equal("", t.Riga(0));
                Assert.Equal("riga due", t.Riga(1));

                // scroll region rows 2-3: a line feed on row 3 scrolls only rows 2-3
                host.Invia("\x1b[2J\x1b[1;1Huno\x1b[2;1Hdue\x1b[3;1Htre\x1b[4;1Hquattro\x1b[2;3r\x1b[3;1H\n");
                t.Sincronizza();
                Assert.Equal("uno", t.Riga(0));
                Assert.Equal("tre", t.Riga(1));
                Assert.Equal("", t.Riga(2));
                Assert.Equal("quattro", t.Riga(3));

                // ESC [ r gives the whole screen back, and a bottom past the screen stops at its last row
                host.Invia("\x1b[r\x1b[2J\x1b[2;1Hdue\x1b[3;1H\n\x1b[1;99r\x1b[25;1Hultima\n");
                t.Sincronizza();
                Assert.Equal("due", t.Riga(0));
                Assert.Equal("ultima", t.Riga(23));

                // SGR colours on the cells they set
                host.Invia("\x1b[r\x1b[2J\x1b[1;1H\x1b[1;31mR\x1b[0m\x1b[22;32mG\x1b[44mB\x1b[0mD");
                t.Sincronizza();
                Assert.Equal(Color.FromArgb(255, 0, 0), Cella(t, 0, 0, "FGColor"));
                Assert.Equal(true, Cella(t, 0, 0, "IsBold"));
                Assert.Equal(Color.FromArgb(0, 196, 0), Cella(t, 0, 1, "FGColor"));
                Assert.Equal(Color.FromArgb(0, 0, 196), Cella(t, 0, 2, "BGColor"));
                // SGR 0 gives the terminal's own colours back
                Assert.Equal(new Color(), Cella(t, 0, 3, "FGColor"));
                Assert.Equal(new Color(), Cella(t, 0, 3, "BGColor"));
            }
        }

        [Fact]
        public void Tabulazioni_cursore_salvato_answerback_XON_XOFF_e_ridimensionamento()
        {
            using (HostFinto host = new HostFinto())
            using (Terminale t = Terminale.Connesso(host))
            {
                // Tab stops every eight columns put b at index 8. ESC 7 saves row 3 column 5, and
                // after X is written elsewhere ESC 8 returns there, so Y lands at index 4. Z at
                // index 5 carries blink and inverse from ESC[5;7m.
                host.Invia("\x1b[2J\x1b[1;1Ha\tb\x1b[3;5H\u001b7\x1b[10;10HX\u001b8Y\x1b[5;7mZ");
                t.Sincronizza();
                Assert.Equal("a       b", t.Riga(0));
                Assert.Equal("    YZ", t.Riga(2));
                Assert.Equal(true, Cella(t, 2, 5, "IsBlinking"));
                Assert.Equal(true, Cella(t, 2, 5, "IsInverse"));

                // ENQ from the host must bring back an answer containing vt220.
                host.Invia("\x05");
                host.Attendi("vt220");
                host.Svuota();
                // After XOFF typed text is held back, so nothing reaches the host until XON
                // releases abc.
                host.Invia("\x13");
                t.Sincronizza();
                t.te.DispatchMessage(t.te, "abc");
                t.Sincronizza();
                Assert.Equal("", host.Ricevuto);
                host.Invia("\x11");
                host.Attendi("abc");

                float prima = t.Esegui(() => t.te.TypeSize);
                // Growing the client area by half each way, in integer arithmetic, must raise the
                // font size the terminal picks.
                t.Esegui(() => t.te.ClientSize = new Size(t.te.ClientSize.Width * 3 / 2, t.te.ClientSize.Height * 3 / 2));
                Assert.True(t.Esegui(() => t.te.TypeSize) > prima);
            }
        }

        static object Cella(Terminale t, int riga, int colonna, string campo)
        {
            object griglia = t.Campo("AttribGrid");
            // AttribGrid is indexed row first, then column; each element's fields are read by
            // name.
            object cella = ((System.Array)((System.Array)griglia).GetValue(riga)).GetValue(colonna);
            return Terminale.Campo(cella, campo);
        }

        [Fact]
        public void Tasti_premuti_nella_finestra()
        {
            using (HostFinto host = new HostFinto())
            using (Terminale t = Terminale.Connesso(host))
            {
                // xdotool key names: a types itself, and F1 and Up are expected as ESC O P and ESC
                // [ A.
                t.Tasti("a F1 Up");
                host.Attendi("a\x1bOP\x1b[A");
            }
        }

        [Fact]
        public void Mouse_tasti_MK_SSC_RSC_e_rotella()
        {
            using (HostFinto host = new HostFinto())
            using (Terminale t = Terminale.Connesso(host))
            {
                // rows 2-3, columns 5-10 send F1 followed by "ok"
                host.Invia("\x1b[2J\x1b(5MK&2&5&3&10&-51&ok\x1b(9");
                t.Sincronizza();
                // Row 2 column 6 lies inside the area just defined, so a click there sends its
                // bytes.
                Point cella = t.Esegui(() => PuntoCella(t, 2, 6));
                Clicca(t, cella);
                host.Attendi("\x1bOP\0o\0k");
                host.Svuota();

                // SSC empties the areas, RSC gives them back
                host.Invia("\x1b(5SSC\x1b(9");
                t.Sincronizza();
                Clicca(t, cella);
                t.Sincronizza();
                Assert.Equal("", host.Ricevuto);
                host.Invia("\x1b(5RSC\x1b(9");
                t.Sincronizza();
                Clicca(t, cella);
                host.Attendi("\x1bOP\0o\0k");
                host.Svuota();

                // A delta of -120, one notch down, must send the down-arrow sequence ESC[B.
                t.Esegui(() => Invoca(t.te, "OnMouseWheel", new System.Windows.Forms.MouseEventArgs(System.Windows.Forms.MouseButtons.None, 0, 0, 0, -120)));
                host.Attendi("\x1b[B");
                host.Svuota();

                // a white cell sends Enter, the middle button pastes
                host.Invia("\x1b[7;1H\x1b[47m  \x1b[0m");
                t.Sincronizza();
                Clicca(t, t.Esegui(() => PuntoCella(t, 7, 2)));
                host.Attendi("\r");
                host.Svuota();
                t.Esegui(() => System.Windows.Forms.Clipboard.SetText("incolla"));
                t.Esegui(() => Invoca(t.te, "OnMouseClick", new System.Windows.Forms.MouseEventArgs(System.Windows.Forms.MouseButtons.Middle, 1, 5, 5, 0)));
                host.Attendi("incolla");
                // a character outside Latin-1 goes as '?', and the session stays
                t.te.BeginInvoke(new System.Action(() =>
                {
                    System.Windows.Forms.Clipboard.SetText("5 €");
                    Invoca(t.te, "OnMouseClick", new System.Windows.Forms.MouseEventArgs(System.Windows.Forms.MouseButtons.Middle, 1, 5, 5, 0));
                }));
                // The euro sign has no Latin-1 code and must arrive as ?.
                host.Attendi("5 ?");
            }
        }

        static Point PuntoCella(Terminale t, int riga, int colonna)
        {
            Size cella = (Size)t.Campo("CharSize");
            // Rows and columns are 1-based, and the extra 2 pixels keep the point inside the cell.
            // With offsets 0 and a 10 by 20 cell, row 2 column 6 gives (52, 22).
            return new Point((int)t.Campo("H_offset") + (colonna - 1) * cella.Width + 2, (int)t.Campo("V_offset") + (riga - 1) * cella.Height + 2);
        }

        static void Clicca(Terminale t, Point p)
        {
            // Calls OnMouseClick directly with a left click, so no real mouse event is needed.
            t.Esegui(() => Invoca(t.te, "OnMouseClick", new System.Windows.Forms.MouseEventArgs(System.Windows.Forms.MouseButtons.Left, 1, p.X, p.Y, 0)));
        }

        internal static void Invoca(object o, string metodo, params object[] argomenti)
        {
            // Looks up a non-public instance method, including protected ones inherited from base
            // classes.
            o.GetType().GetMethod(metodo, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(o, argomenti);
        }

        [Fact]
        public void Comandi_host_VERS_UITITLE_CHIUDI()
        {
            using (HostFinto host = new HostFinto())
            using (Terminale t = Terminale.Connesso(host))
            {
                // VERS is expected to make the terminal send back these two fixed sequences.
                host.Invia("\x1b(5VERS&0.0.1&\x1b(9");
                host.Attendi("\x1b[17~\x1b[24~");
                host.Invia("\x1b(5UITITLE&Banco 1\x1b(9");
                t.Sincronizza();
                Assert.Equal("Banco 1", t.Esegui(() => t.te.Text));
                host.Invia("\x1b(5CHIUDI\x1b(9");
                Stopwatch sw = Stopwatch.StartNew();
                // CHIUDI must dispose the window within 5 s; Terminale.Dispose then finds it
                // disposed and skips closing.
                while (!t.te.IsDisposed && sw.ElapsedMilliseconds < 5000)
                {
                    System.Threading.Thread.Sleep(50);
                }
                Assert.True(t.te.IsDisposed);
            }
        }
    
        [Fact]
        public void Errore_non_gestito_manda_il_rapporto_avvisa_e_chiude()
        {
            // the proxy setting points the error address at a listener on this machine
            System.Net.IWebProxy proxy = System.Net.WebRequest.DefaultWebProxy;
            System.Net.Sockets.TcpListener ascolto = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            ascolto.Start();
            // The program's HTTP requests go through this proxy, so the report reaches the local
            // listener with the full target URL on its request line.
            System.Net.WebRequest.DefaultWebProxy = new System.Net.WebProxy("http://127.0.0.1:" + ((System.Net.IPEndPoint)ascolto.LocalEndpoint).Port);
            try
            {
                using (HostFinto host = new HostFinto())
                using (Terminale t = Terminale.Connesso(host))
                {
                    // The value given with HOSTNAME must show up in the report as codice_farmacia.
                    host.Invia("\x1b(5HOSTNAME&F0042\x1b(9");
                    t.Sincronizza();
                    // The static handler is posted to the UI thread with BeginInvoke, which leaves
                    // the test thread free to accept the report request.
                    t.te.BeginInvoke(new System.Action(() => typeof(TerminalEmulator).GetMethod("Application_ThreadException", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static)
                        .Invoke(null, new object[] { null, new System.Threading.ThreadExceptionEventArgs(new System.InvalidOperationException("guasto di prova")) })));
                    string richiesta = "";
                    using (System.Net.Sockets.Socket s = ascolto.AcceptSocket())
                    {
                        s.ReceiveTimeout = 10000;
                        byte[] buf = new byte[65536];
                        Stopwatch sw = Stopwatch.StartNew();
                        // Reads until the last expected field arrives, then answers 200 with an
                        // empty body so the request completes.
                        while (!richiesta.Contains("codice_farmacia") && sw.ElapsedMilliseconds < 10000)
                        {
                            richiesta += System.Text.Encoding.ASCII.GetString(buf, 0, s.Receive(buf));
                        }
                        s.Send(System.Text.Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: 0\r\nConnection: close\r\n\r\n"));
                    }
                    Assert.StartsWith("POST http://errors.example/error", richiesta);
                    Assert.Contains("program=RenlaNoinal", richiesta);
                    Assert.Contains("Exception.Message=guasto+di+prova", richiesta);
                    Assert.Contains("codice_farmacia=F0042", richiesta);

                    // After the report, a message box with an empty title and an OK button must
                    // appear, and pressing OK is expected to close the terminal within 5 s.
                    Dialoghi.Attendi<System.Windows.Forms.Form>(m => Dialoghi.Pulsante(m, "OK").PerformClick(), m => m.Text == "" && Dialoghi.Pulsante(m, "OK") != null);
                    Stopwatch fine = Stopwatch.StartNew();
                    while (!t.te.IsDisposed && fine.ElapsedMilliseconds < 5000)
                    {
                        System.Threading.Thread.Sleep(50);
                    }
                    Assert.True(t.te.IsDisposed);
                }
            }
            finally
            {
                // The process-wide default proxy is restored and the listener stopped even when an
                // assertion failed.
                System.Net.WebRequest.DefaultWebProxy = proxy;
                ascolto.Stop();
            }
        }
    }
}
