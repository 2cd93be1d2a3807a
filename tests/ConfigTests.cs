/*
 * Checks how the settings file and the settings dialog work together. Each test points
 * Config.NomeFile at a fresh path. It then either drives ZENTEFENConfigura through
 * Dialoghi.Mostra, or starts a Terminale against a HostFinto host and expects a login with the
 * saved user. When the terminal opens the dialog itself, a background task waits for it and fills
 * it in, because the Terminale constructor holds the test thread until the window is shown.
 */
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace RenlaNo.Tests
{
    public class ConfigTests
    {
        public ConfigTests()
        {
            // xUnit builds a new instance for each test, so every test gets a file name under a
            // new random folder and starts with no saved settings.
            Config.NomeFile = Path.Combine(Path.GetTempPath(), "renlano-" + System.Guid.NewGuid().ToString("N"), "RenlaNo.xml");
        }

        [Fact]
        public void Dialogo_salva_il_file_e_Annulla_no()
        {
            Assert.Null(Config.Load());

            Config cfg = new Config();
            DialogResult annullato = Dialoghi.Mostra(() => new ZENTEFENConfigura(cfg, null), f => ((ZENTEFENConfigura)f).btnAnnulla.PerformClick());
            Assert.Equal(DialogResult.Cancel, annullato);
            Assert.False(File.Exists(Config.NomeFile));

            DialogResult confermato = Dialoghi.Mostra(() => new ZENTEFENConfigura(cfg, true, null), f =>
            {
                ZENTEFENConfigura c = (ZENTEFENConfigura)f;
                c.txtHost.Text = "10.1.2.3";
                c.numPorta.Value = 2222;
                c.txtUtente.Text = "banco1";
                c.txtPassword.Text = "segreta";
                // Protocol index 1 is expected back from Load as ConnectionType 2.
                c.cmbProtocollo.SelectedIndex = 1;
                c.btnSalva.PerformClick();
            });
            Assert.Equal(DialogResult.OK, confermato);
            Config letto = Config.Load();
            Assert.Equal("10.1.2.3", letto.Hostname);
            Assert.Equal(2222, letto.Port);
            Assert.Equal("banco1", letto.Username);
            Assert.Equal("segreta", letto.Password);
            Assert.Equal(2, letto.ConnectionType);
            // Colours are compared through ToArgb because Color equality also looks at whether a
            // colour is named. The cursor colour was never edited, so its default must survive the
            // save.
            Assert.Equal(cfg.CursorColor.ToArgb(), letto.CursorColor.ToArgb());
        }

        [Fact]
        public void Senza_file_il_dialogo_configura_e_il_terminale_si_collega()
        {
            using (HostFinto host = new HostFinto())
            {
                // The dialog appears while the Terminale constructor below is still waiting, so it
                // is answered from another thread. The port typed here is later read back from the
                // file.
                System.Threading.Tasks.Task.Run(() => Dialoghi.Attendi<ZENTEFENConfigura>(c =>
                {
                    c.txtHost.Text = "127.0.0.1";
                    c.numPorta.Value = host.Porta;
                    c.txtUtente.Text = "banco2";
                    c.btnSalva.PerformClick();
                }));
                using (Terminale t = new Terminale())
                {
                    host.Accetta();
                    host.Invia("login: ");
                    host.Attendi("banco2\r");
                }
                Assert.Equal(host.Porta, Config.Load().Port);
            }
        }

        [Fact]
        public void Con_il_file_si_collega_subito()
        {
            using (HostFinto host = new HostFinto())
            {
                Config cfg = new Config();
                cfg.Hostname = "127.0.0.1";
                cfg.Port = host.Porta;
                cfg.Username = "banco3";
                cfg.Save();
                using (Terminale t = new Terminale())
                {
                    host.Accetta();
                    host.Invia("login: ");
                    host.Attendi("banco3\r");
                }
            }
        }
    
        [Fact]
        public void Connessione_fallita_riapre_il_dialogo()
        {
            using (HostFinto host = new HostFinto())
            {
                Config cfg = new Config();
                // An unresolvable host makes the first connection fail. The task first answers No
                // to the box titled Errore di connessione, then fills in the dialog that reopens,
                // in that order.
                cfg.Hostname = "server.sbagliato";
                cfg.Username = "banco4";
                cfg.Save();
                System.Threading.Tasks.Task.Run(() =>
                {
                    Dialoghi.Attendi<Form>(m => Dialoghi.Pulsante(m, "No").PerformClick(), m => m.Text == "Errore di connessione");
                    Dialoghi.Attendi<ZENTEFENConfigura>(c =>
                    {
                        c.txtHost.Text = "127.0.0.1";
                        c.numPorta.Value = host.Porta;
                        c.btnSalva.PerformClick();
                    });
                });
                using (Terminale t = new Terminale())
                {
                    host.Accetta();
                    host.Invia("login: ");
                    // The user name still comes from the file saved above, since the reopened
                    // dialog only changes host and port.
                    host.Attendi("banco4\r");
                    host.Invia("\r\nuna volta");
                    t.Sincronizza();
                    // After CR LF the text lands on row 1, below the login prompt on row 0.
                    Assert.Equal("una volta", t.Riga(1));
                }
            }
        }
    }
}
