// Sta al posto della libreria SSH di Routrek (Routrek.SSHC): solo i membri che RenlaNo chiama,
// scritti a partire da quelle chiamate, con il lavoro vero passato a SSH.NET.
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Renci.SshNet;

namespace Routrek.SSHC
{
    public enum SSHProtocol
    {
        SSH2
    }

    // solo l'accesso con password
    public enum AuthenticationType
    {
        Password
    }

    public class SSHConnectionParameter
    {
        public string UserName;
        public string Password;
        public SSHProtocol Protocol = SSHProtocol.SSH2;
        public AuthenticationType AuthenticationType = AuthenticationType.Password;
        public int WindowSize = 4096;
    }

    // ricevitore degli eventi della connessione: la libreria non ne chiama nessuno
    public interface ISSHConnectionEventReceiver
    {
    }

    // ricevitore dei dati che l'host manda sul canale
    public interface ISSHChannelEventReceiver
    {
        void OnData(byte[] data, int offset, int length);
    }

    public class SSHConnection
    {
        private SshClient client;
        private SSHConnectionParameter param;

        // accede con nome utente e password all'host e alla porta del socket ricevuto
        public static SSHConnection Connect(SSHConnectionParameter param, ISSHConnectionEventReceiver receiver, Socket s)
        {
            IPEndPoint remoto = (IPEndPoint)s.RemoteEndPoint;
            s.Close();
            SSHConnection conn = new SSHConnection();
            conn.param = param;
            conn.client = new SshClient(remoto.Address.ToString(), remoto.Port, param.UserName, param.Password);
            conn.client.Connect();
            return conn;
        }

        // shell su un terminale vt220; un thread passa al ricevitore, in ordine, quello che l'host manda
        public SSHChannel OpenShell(ISSHChannelEventReceiver receiver)
        {
            ShellStream stream = client.CreateShellStream("vt220", 80, 25, 0, 0, param.WindowSize);
            AutoResetEvent arrivati = new AutoResetEvent(true);
            stream.DataReceived += delegate { arrivati.Set(); };
            new Thread(() =>
            {
                byte[] buffer = new byte[param.WindowSize];
                try
                {
                    while (client.IsConnected)
                    {
                        arrivati.WaitOne(1000);
                        int n;
                        while ((n = stream.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            receiver.OnData(buffer, 0, n);
                        }
                    }
                }
                catch (Exception)
                {
                    // il ricevitore non c'e' piu' (finestra chiusa) o la connessione e' caduta: la lettura finisce
                }
            }) { IsBackground = true }.Start();
            return new SSHChannel(stream);
        }
    }

    public class SSHChannel
    {
        private ShellStream stream;

        internal SSHChannel(ShellStream stream)
        {
            this.stream = stream;
        }

        public void Transmit(byte[] data)
        {
            stream.Write(data, 0, data.Length);
            stream.Flush();
        }
    }
}
