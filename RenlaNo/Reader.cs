namespace RenlaNo
{
	using Routrek.SSHC;

	/// <summary>
	/// Riceve i dati della sessione SSH2 e li passa al terminale.
	/// </summary>
	public class Reader : ISSHConnectionEventReceiver, ISSHChannelEventReceiver
	{
		public SSHConnection _conn;
		public SSHChannel _pf;
		private TerminalEmulator te;

		public Reader(TerminalEmulator te)
		{
			this.te = te;
		}

		public void OnData(byte[] data, int offset, int length)
		{
			te.Write(data, offset, length);
		}
	}
}
