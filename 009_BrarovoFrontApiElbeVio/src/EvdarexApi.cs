/*
 * Ties the HTTP server's lifetime to this object: construction starts it and blocks until hosted,
 * and Dispose stops it.
 */
using System;
using Brarovo.Front.Api.ElbeVio.API;

namespace Brarovo.Front.Api.ElbeVio
{
	sealed class EvdarexApi : IDisposable
	{
		public HttpServer HttpServer { get; set; }

		public EvdarexApi()
		{
			HttpServer = new HttpServer();
			HttpServer.Start();
		}

		public void Dispose()
		{
			HttpServer?.Stop();
		}
	}
}
