using System;
using System.IO;
using System.Net.Sockets;
using System.Text;

namespace TabTale
{
	/// <summary>
	/// Writes each log line to the console provider it wraps and, once connected, to a log server
	/// as one text line over TCP ("level module: message"). The debug panel sets the address and
	/// connects; a failed write drops the connection.
	/// </summary>
	public class ServerLoggerProvider : ILoggerProvider
	{
		private readonly object _lock = new object();
		private readonly ILoggerProvider _local;
		private readonly ServerAddress _address = new ServerAddress();
		private TcpClient _client;
		private StreamWriter _writer;

		public ServerLoggerProvider(ILoggerProvider local)
		{
			_local = local;
		}

		public ServerAddress GetServerAddress()
		{
			return _address;
		}

		public void SetServerAddress(string ip, int port)
		{
			lock (_lock)
			{
				_address.ip = ip;
				_address.port = port;
			}
		}

		/// <summary>
		/// Connects to the address set (dropping any earlier connection); false, logged locally,
		/// when the server can't be reached.
		/// </summary>
		public bool Connect()
		{
			lock (_lock)
			{
				Disconnect();
				try
				{
					_client = new TcpClient();
					_client.Connect(_address.ip, _address.port);
					_writer = new StreamWriter(_client.GetStream(), new UTF8Encoding(false)) { AutoFlush = true };
					return true;
				}
				catch (Exception e)
				{
					Disconnect();
					_local.Write(Logger.Warning, "Logger", string.Format("cannot reach the log server at {0}: {1}", _address, e.Message));
					return false;
				}
			}
		}

		public bool IsConnected()
		{
			lock (_lock)
			{
				return _client != null && _client.Connected;
			}
		}

		public void Write(int level, string module, string message)
		{
			_local.Write(level, module, message);
			lock (_lock)
			{
				if (_writer == null)
					return;
				try
				{
					_writer.WriteLine(string.Format("{0} {1}: {2}", level, module, message.Replace('\n', ' ')));
				}
				catch (Exception)
				{
					Disconnect();
				}
			}
		}

		private void Disconnect()
		{
			if (_writer != null)
				_writer.Dispose();
			if (_client != null)
				_client.Dispose();
			_writer = null;
			_client = null;
		}
	}
}
