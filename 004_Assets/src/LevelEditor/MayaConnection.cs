/*
 * Runs in the editor as well as in play mode. Ticking doSomit opens a TCP connection to localhost
 * port 1234 and sends one text line, and ticking closeSocket closes the connection. Connection
 * wraps the client with a stream writer.
 */
using System;
using System.IO;
using System.Net.Sockets;

namespace LevelEditor
{
	using UnityEngine;

	[ExecuteInEditMode]
	public class MayaConnection : MonoBehaviour {

		public string stringToSend = string.Empty;
		public bool doSomit;
		public bool closeSocket;

		Connection c;


		public Connection connect() {

			int iPort = 1234;
			string strHost = "localhost";

			c = new Connection (strHost, iPort);

			return c;
		}


		void Update () {
			// doSomit is cleared after the send, so each tick of the box opens a new connection
			// and sends a single line.
			if (doSomit) {
				c = connect ();
				c.sendData (string.Format("polyCube()", stringToSend));
				doSomit = false;
			}
			if (closeSocket) {
				c.closeConnection ();
			}
		}
	}

	public class Connection
	{
		private TcpClient m_client;
		private Stream m_stream;
		private StreamWriter m_writer;

		public Connection(string strHost, int iPort)
		{
			// The TcpClient constructor connects right away; if getting the stream or writer then
			// fails, the error is logged, the connection is closed, and the writer stays null.
			m_client = new TcpClient(strHost, iPort);
			try {
				m_stream = m_client.GetStream();
				m_writer = new StreamWriter(m_stream);

			} catch (Exception e) {
				Debug.Log (e.StackTrace);
					
				Debug.Log ("Can't connect");
				closeConnection ();
			}

		}

		public void closeConnection() {
			// Close everything.
			if(m_client.Connected == true)
				m_client.Close();
			if(m_writer!=null)
				m_writer.Close();
			if(m_stream != null)
				m_stream.Close();
		}

		/// <summary>
		/// Flushes after each line so the text is sent at once instead of waiting in the writer's
		/// buffer.
		/// </summary>
		public void sendData(string strData)
		{
			Debug.Log( "Send data " + strData );
			m_writer.WriteLine(strData);
			m_writer.Flush();
		}

		public bool isConnected()
		{
			return m_client.Connected;
		}


	}
}
