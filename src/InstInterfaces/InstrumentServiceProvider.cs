using System;
using System.Collections.Generic;
using Agilent.SA.ResourceMgr;

namespace Agilent.SA.InstInterfaces
{
	/// <summary>
	/// The instrument's services, registered by the host before any logical license is created.
	/// </summary>
	public static class InstrumentServiceProvider
	{
		private static readonly Dictionary<Type, object> s_services = new Dictionary<Type, object>();

		public static void RegisterService<T>(T service) where T : class
		{
			lock (s_services)
				s_services[typeof(T)] = service;
		}

		/// <summary>The registered service, or null.</summary>
		public static T GetService<T>() where T : class
		{
			object service;
			lock (s_services)
				s_services.TryGetValue(typeof(T), out service);
			return (T)service;
		}
	}

	public interface ISAResourceManagerFactory
	{
		ISAResourceManager GetResourceManager(string name);
	}

	/// <summary>
	/// Shows messages to the instrument's user.
	/// </summary>
	public interface IMessageService
	{
	}

	public interface IApplicationFinder
	{
		/// <summary>The installed application of that name, or null.</summary>
		IApplicationInfo GetApplicationInfo(string appName);
	}

	public interface IApplicationInfo
	{
		string Title { get; }
		/// <summary>Comma-separated display titles, or null.</summary>
		string Titles { get; }
	}
}
