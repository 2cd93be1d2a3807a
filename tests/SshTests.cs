/*
 * Runs a real SSH session. A local sshd is started on a free loopback port, the terminal logs in
 * with a password, and the screen is polled until a shell prompt and a command's output appear.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;

namespace RenlaNo.Tests
{
    // Needs the account renlano (password renlano-prova) and the host keys that .ci/run makes.
    public class SshTests
    {
        static string Schermo(Terminale t)
        {
            // Joins the scraped rows with newlines so one Contains searches the whole screen.
            return string.Join("\n", t.Esegui(() => t.te.ScreenScrape(0, 0, 24, 79)).Cast<string>());
        }

        static void AttendiSchermo(Terminale t, string atteso)
        {
            Stopwatch sw = Stopwatch.StartNew();
            while (!Schermo(t).Contains(atteso) && sw.ElapsedMilliseconds < 15000)
            {
                Thread.Sleep(100);
            }
            Assert.Contains(atteso, Schermo(t));
        }

        static bool Risponde(int porta)
        {
            try
            {
                // A successful connect means sshd is listening; a refused one throws and counts as
                // not ready.
                using (TcpClient c = new TcpClient("127.0.0.1", porta)) { return true; }
            }
            catch (SocketException)
            {
                return false;
            }
        }

        [Fact]
        public void Sessione_SSH2_con_password()
        {
            // Binding port 0 and stopping at once leaves a port number that was free a moment ago,
            // for sshd to take.
            TcpListener libera = new TcpListener(IPAddress.Loopback, 0);
            libera.Start();
            int porta = ((IPEndPoint)libera.LocalEndpoint).Port;
            libera.Stop();
            // -D keeps sshd in the foreground as a child that Kill can stop, and -e sends its log
            // to standard error.
            using (Process sshd = Process.Start("/usr/sbin/sshd", "-D -e -p " + porta + " -o ListenAddress=127.0.0.1"))
            {
                try
                {
                    Stopwatch sw = Stopwatch.StartNew();
                    while (!Risponde(porta) && sw.ElapsedMilliseconds < 10000)
                    {
                        Thread.Sleep(100);
                    }
                    using (Terminale t = new Terminale("-h", "127.0.0.1", "-p", porta.ToString(), "-n", "renlano", "-q", "renlano-prova", "-c", "ssh"))
                    {
                        AttendiSchermo(t, "$ ");
                        // The echoed command line holds ciao$((6*7)), so ciao42 can only come from
                        // the shell evaluating 6*7 as 42.
                        t.te.DispatchMessage(t.te, "echo ciao$((6*7))\r");
                        AttendiSchermo(t, "ciao42");
                    }
                }
                finally
                {
                    sshd.Kill();
                }
            }
        }
    }
}
