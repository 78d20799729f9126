// Stand-in for the daytime server (time.nist.gov, port 13) that GameData reads the login date from, and for the web
// page (google.com) that NetworkHelp fetches to check the connection. Two listeners on loopback: the daytime one answers
// each connection with the current UTC time in NIST's daytime form and closes it; the web one reads each HTTP request
// and answers "200 OK" with a short page. Once disposed, both ports refuse.
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

public sealed class DaytimeServer : IDisposable
{
	readonly TcpListener m_daytime = new TcpListener(IPAddress.Loopback, 0);
	readonly TcpListener m_web = new TcpListener(IPAddress.Loopback, 0);

	public readonly string Host = IPAddress.Loopback.ToString();
	public readonly int DaytimePort;
	public readonly string Url;

	public DaytimeServer()
	{
		m_daytime.Start();
		m_web.Start();
		DaytimePort = ((IPEndPoint)m_daytime.LocalEndpoint).Port;
		Url = "http://" + Host + ":" + ((IPEndPoint)m_web.LocalEndpoint).Port + "/";
		Serve(m_daytime, reader => Daytime(DateTime.UtcNow));
		Serve(m_web, WebPage);
	}

	// NIST's line: "\nJJJJJ YY-MM-DD HH:MM:SS TT L H msADV UTC(NIST) *\n", JJJJJ the Modified Julian Day.
	static string Daytime(DateTime utc)
	{
		int mjd = (utc.Date - new DateTime(1858, 11, 17)).Days;
		return "\n" + mjd + " " + utc.ToString("yy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) + " 00 0 0   0.0 UTC(NIST) * \n";
	}

	// The request line and headers are read up to the blank line; the answer closes the connection.
	static string WebPage(StreamReader reader)
	{
		while (!string.IsNullOrEmpty(reader.ReadLine())) { }
		string body = "<html><body>" + DateTime.UtcNow.ToString("R", CultureInfo.InvariantCulture) + "</body></html>";
		return "HTTP/1.1 200 OK\r\nContent-Type: text/html\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n" + body;
	}

	async void Serve(TcpListener listener, Func<StreamReader, string> answer)
	{
		while (true)
		{
			TcpClient client;
			try { client = await listener.AcceptTcpClientAsync(); }
			catch (Exception) { return; }
			_ = Task.Run(() =>
			{
				using (client)
				{
					NetworkStream stream = client.GetStream();
					byte[] reply = Encoding.ASCII.GetBytes(answer(new StreamReader(stream, Encoding.ASCII)));
					stream.Write(reply, 0, reply.Length);
				}
			});
		}
	}

	public void Dispose()
	{
		m_daytime.Stop();
		m_web.Stop();
	}
}
