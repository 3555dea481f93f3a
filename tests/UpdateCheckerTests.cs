/*
 * Starts a local Python web host that serves a temporary directory and routes web requests through
 * it as a proxy. It then checks that UpdateChecker lets a 404 surface as a WebException and, once
 * update.xml exists, returns the url attribute of its DownLoadsite element.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UpdateCheck;
using Xunit;

public class UpdateCheckerTests
{
	[Fact]
	public void FetchRemoteAttributeReadsTheDownloadSiteFromTheWebHostStandIn()
	{
		string root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
		Directory.CreateDirectory(Path.Combine(root, "updates.example"));
		// Binding to port 0 makes the operating system pick a free port; the listener is stopped
		// at once so the host process can bind that port.
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		ProcessStartInfo start = new ProcessStartInfo("python3", "webhost.py " + port + " \"" + root + "\"");
		start.UseShellExecute = false;
		start.WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory;
		using (Process host = Process.Start(start))
		{
			try
			{
				WaitForPort(port);
				// Setting the process-wide default proxy sends WebRequests that use it to the
				// local host.
				WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", port);

				WebException missing = Assert.Throws<WebException>(() => new UpdateChecker().FetchRemoteAttribute());
				Assert.Equal(HttpStatusCode.NotFound, ((HttpWebResponse)missing.Response).StatusCode);

				File.WriteAllText(Path.Combine(root, "updates.example", "update.xml"),
					"<?xml version=\"1.0\"?><Update><Version number=\"2\" /><DownLoadsite url=\"http://updates.example/new.zip\" /></Update>");
				Assert.Equal("http://updates.example/new.zip", new UpdateChecker().FetchRemoteAttribute());
			}
			finally
			{
				// Killing the host in finally stops it from outliving a failed assertion.
				host.Kill();
			}
		}
	}

	private static void WaitForPort(int port)
	{
		// Polls up to 100 times at 100 ms intervals, about ten seconds, until a TCP connection
		// succeeds.
		for (int i = 0; i < 100; i++)
		{
			try
			{
				using (new TcpClient("127.0.0.1", port))
				{
					return;
				}
			}
			catch (SocketException)
			{
				Thread.Sleep(100);
			}
		}
		throw new TimeoutException("webhost.py did not start on port " + port);
	}
}
