/*
 * Plugin entry point: constructing it starts the HTTP server through EvdarexApi, and disposing it
 * stops every pushed subscription.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Remoting;
using Brarovo.Front.Api.Attributes;

namespace Brarovo.Front.Api.ElbeVio
{
	[PluginLicenseModuleId(21016318)]
    public sealed class ElbeVio : IFrontPlugin
    {
	    private readonly Stack<IDisposable> subscriptions = new Stack<IDisposable>();
	    
		public ElbeVio()
		{
			PluginContext.Log.Info("Initializing ElbeVio");

			subscriptions.Push(new EvdarexApi());

			PluginContext.Log.Info("ElbeVio started");
		}

		public void Dispose()
		{
			// Popping disposes in reverse order of creation; a RemotingException from one Dispose
			// is swallowed so the rest still run.
			while (subscriptions.Any())
			{
				var subscription = subscriptions.Pop();

				try
				{
					subscription.Dispose();
				}
				catch (RemotingException)
				{
					// ignored
				}
			}

			PluginContext.Log.Info("ElbeVio stopped");
		}
	}
}
