/*
 * Scaffolding shared by all the test classes. It provides a loopback listener that stands in for
 * the host and records the terminal's bytes, a watcher for the PDF print folder, helpers that
 * find, drive and close dialogs, and a wrapper that builds the real TerminalEmulator. Windows are
 * created on the one thread FilaUi owns and reached through Invoke and BeginInvoke, while waits
 * poll with timeouts and end in an assertion. Parallel runs are switched off for the assembly, so
 * test collections do not share that thread, the settings file or the clipboard at once.
 */
using System;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using RenlaNo;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RenlaNo.Tests
{
    // A loopback listener that plays the host byte by byte.
    public class HostFinto : IDisposable
    {
        /// <summary>
        /// Latin-1 maps each byte 0-255 to the character with the same code and back, so strings
        /// such as \xff carry exact bytes on the wire.
        /// </summary>
        public static readonly Encoding Latin1 = Encoding.GetEncoding("ISO-8859-1");
        /// <summary>
        /// Port 0 lets the system choose a free port, read into Porta once the listener has
        /// started.
        /// </summary>
        private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        private readonly StringBuilder ricevuto = new StringBuilder();
        private Socket client;
        public int Porta;

        public HostFinto()
        {
            listener.Start();
            Porta = ((IPEndPoint)listener.LocalEndpoint).Port;
        }

        public void Accetta()
        {
            // Blocks until the terminal connects, so it is called after the terminal starts. A
            // background thread then appends each received chunk to ricevuto until the socket
            // closes or fails.
            client = listener.AcceptSocket();
            new Thread(() =>
            {
                byte[] buf = new byte[4096];
                int n;
                try
                {
                    while ((n = client.Receive(buf)) > 0)
                    {
                        lock (ricevuto) { ricevuto.Append(Latin1.GetString(buf, 0, n)); }
                    }
                }
                catch (SocketException) { }
                catch (ObjectDisposedException) { }
            }) { IsBackground = true }.Start();
        }

        public void Invia(string testo)
        {
            client.Send(Latin1.GetBytes(testo));
        }

        public string Ricevuto
        {
            get { lock (ricevuto) { return ricevuto.ToString(); } }
        }

        public void Svuota()
        {
            lock (ricevuto) { ricevuto.Clear(); }
        }

        // Waits until the terminal has sent the given bytes; returns all it sent.
        public string Attendi(string atteso, int ms = 8000)
        {
            Stopwatch sw = Stopwatch.StartNew();
            while (!Ricevuto.Contains(atteso) && sw.ElapsedMilliseconds < ms)
            {
                Thread.Sleep(20);
            }
            Assert.Contains(atteso, Ricevuto);
            return Ricevuto;
        }

        public void Dispose()
        {
            // Closing the socket ends the receive thread, through a zero read or one of the caught
            // exceptions.
            if (client != null) client.Close();
            listener.Stop();
        }
    }

    // The PDF printer that .ci/run adds to CUPS writes each job to ~/PDF.
    public static class Stampante
    {
        static readonly string cartella = System.IO.Path.Combine(Environment.GetEnvironmentVariable("HOME"), "PDF");

        public static int Stampati()
        {
            return System.IO.Directory.Exists(cartella) ? System.IO.Directory.GetFiles(cartella, "*.pdf").Length : 0;
        }

        // Waits for one more printed job and returns its text.
        public static string Attendi(int prima)
        {
            Stopwatch sw = Stopwatch.StartNew();
            while (Stampati() <= prima && sw.ElapsedMilliseconds < 20000)
            {
                Thread.Sleep(200);
            }
            Assert.True(Stampati() > prima, "nothing was printed");
            Thread.Sleep(500);
            string ultimo = null;
            // The newest file by last write time is taken as the new job.
            foreach (string f in System.IO.Directory.GetFiles(cartella, "*.pdf"))
            {
                if (ultimo == null || System.IO.File.GetLastWriteTime(f) > System.IO.File.GetLastWriteTime(ultimo)) ultimo = f;
            }
            Process p = Process.Start(new ProcessStartInfo("pdftotext", "\"" + ultimo + "\" -") { RedirectStandardOutput = true, UseShellExecute = false });
            // Output is read to the end before WaitForExit, so a full pipe cannot stall the child
            // process.
            string testo = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            return testo;
        }
    }

    public static class Dialoghi
    {
        // Waits until a form of type T is open and runs azione on the UI thread.
        public static T Attendi<T>(Action<T> azione, Func<T, bool> quale = null) where T : Form
        {
            Stopwatch sw = Stopwatch.StartNew();
            T form = null;
            // OpenForms and Visible are read on the UI thread through FilaUi. The search retries
            // every 50 ms for up to 20 s and takes the first visible form of type T that passes
            // quale.
            while (form == null && sw.ElapsedMilliseconds < 20000)
            {
                Thread.Sleep(50);
                form = FilaUi.Esegui(() =>
                {
                    foreach (Form f in Application.OpenForms)
                    {
                        if (f is T && f.Visible && (quale == null || quale((T)f))) return (T)f;
                    }
                    return null;
                });
            }
            Assert.NotNull(form);
            // Invoke waits for azione, so azione must not open a modal dialog directly.
            form.Invoke(new Action(() => azione(form)));
            return form;
        }

        // The button of a form, such as a message box, by its text.
        public static Button Pulsante(Control c, string testo)
        {
            foreach (Control figlio in c.Controls)
            {
                // Searches nested controls depth first. Mnemonic ampersands are dropped, so &Save
                // matches Save, and the result is null when nothing matches.
                if (figlio is Button && figlio.Text.Replace("&", "") == testo) return (Button)figlio;
                Button b = Pulsante(figlio, testo);
                if (b != null) return b;
            }
            return null;
        }

        // Shows the form as a modal dialog, runs azione on it and waits for it to close.
        public static DialogResult Mostra(Func<Form> crea, Action<Form> azione)
        {
            DialogResult risultato = DialogResult.None;
            Form form = null;
            ManualResetEvent aperto = new ManualResetEvent(false), chiuso = new ManualResetEvent(false);
            // ShowDialog blocks until the form closes, so it is started with BeginInvoke and the
            // test thread waits on the two events instead.
            FilaUi.Avvia(() =>
            {
                form = crea();
                form.Shown += (s, e) => aperto.Set();
                risultato = form.ShowDialog();
                chiuso.Set();
            });
            Assert.True(aperto.WaitOne(20000), "the dialog did not open");
            // The modal loop of ShowDialog serves this Invoke. azione must end by closing the
            // form, or the 10 s wait below fails.
            form.Invoke(new Action(() => azione(form)));
            Assert.True(chiuso.WaitOne(10000), "the dialog did not close");
            return risultato;
        }
    }

    // All the tests' windows live on one UI thread: Mono's X11 driver crashes with several at once.
    public static class FilaUi
    {
        /// <summary>
        /// A hidden form whose handle lives on the UI thread; its Invoke and BeginInvoke carry work
        /// onto that thread.
        /// </summary>
        private static Form ancora;
        private static Thread thread;

        private static Form Ancora()
        {
            lock (typeof(FilaUi))
            {
                // A thread and anchor are made on first use, and again if the thread ended or the
                // anchor was disposed.
                if (thread == null || !thread.IsAlive || ancora.IsDisposed)
                {
                    ManualResetEvent pronto = new ManualResetEvent(false);
                    thread = new Thread(() =>
                    {
                        ancora = new Form();
                        // Reading Handle creates the window handle here, on this thread, before
                        // anyone can Invoke on it.
                        IntPtr handle = ancora.Handle;
                        pronto.Set();
                        // The loop has no main form, so it lasts as long as the thread. STA is
                        // required for the clipboard and common dialogs, and the background flag
                        // lets the test process exit.
                        Application.Run();
                    });
                    thread.SetApartmentState(ApartmentState.STA);
                    thread.IsBackground = true;
                    thread.Start();
                    pronto.WaitOne();
                }
                return ancora;
            }
        }

        public static void Avvia(Action a)
        {
            Ancora().BeginInvoke(a);
        }

        public static T Esegui<T>(Func<T> f)
        {
            return (T)Ancora().Invoke(f);
        }
    }

    // The real TerminalEmulator, built as Main builds it, shown on the UI thread.
    public class Terminale : IDisposable
    {
        public TerminalEmulator te;

        public Terminale(params string[] args)
        {
            ManualResetEvent pronto = new ManualResetEvent(false);
            FilaUi.Avvia(() =>
            {
                te = new TerminalEmulator(args);
                te.Shown += (s, e) => pronto.Set();
                te.Show();
            });
            Assert.True(pronto.WaitOne(20000), "the terminal window did not open");
        }

        // Starts a terminal against a new host and logs in as the host expects.
        public static Terminale Connesso(HostFinto host, string utente = "mario")
        {
            // After the host's login prompt, the terminal is expected to answer with the user name
            // and CR. The buffer is then cleared so later waits see only newer bytes.
            Terminale t = new Terminale("-h", "127.0.0.1", "-p", host.Porta.ToString(), "-n", utente);
            host.Accetta();
            host.Invia("login: ");
            host.Attendi(utente + "\r");
            host.Svuota();
            return t;
        }

        public T Esegui<T>(Func<T> f)
        {
            return (T)te.Invoke(f);
        }

        public void Esegui(Action a)
        {
            te.Invoke(a);
        }

        // Real key events: xdotool types them into the focused window.
        public void Tasti(string tasti)
        {
            // The handle is read on the UI thread; windowfocus --sync waits until focus has moved
            // before the keys are sent.
            Process.Start("xdotool", "windowfocus --sync " + Esegui(() => te.Handle.ToString())).WaitForExit();
            Process.Start("xdotool", "key " + tasti).WaitForExit();
        }

        public object Campo(string nome)
        {
            return Campo(te, nome);
        }

        public static object Campo(object o, string nome)
        {
            // Looks only at instance fields of the runtime type; a missing name gives null from
            // GetField, and GetValue then throws.
            return o.GetType().GetField(nome, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(o);
        }

        // Waits until the host's bytes are shown: the UI thread has drained its queue.
        public void Sincronizza(int ms = 300)
        {
            Thread.Sleep(ms);
            Esegui(() => 0);
        }

        public string Riga(int riga)
        {
            // Row is zero-based and spans columns 0-79. Trailing blanks are trimmed, so an empty
            // row reads as an empty string.
            return Esegui(() => te.ScreenScrape(riga, 0, riga, 79)[0]).TrimEnd();
        }

        public void Dispose()
        {
            if (!te.IsDisposed)
            {
                try
                {
                    Esegui(() =>
                    {
                        // The private flag is set and the window closed on the UI thread. The
                        // caught exceptions cover a window already gone, such as one closed by a
                        // host command.
                        te.GetType().GetField("uscita_abilitata", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(te, true);
                        te.Close();
                    });
                }
                catch (ObjectDisposedException) { }
                catch (InvalidOperationException) { }
            }
        }
    }
}
