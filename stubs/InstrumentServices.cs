// Stand-ins for the instrument host's services: the application finder (titles read from applications.txt),
// the resource manager factory and the message service.
using System;
using System.Collections.Generic;
using System.IO;
using Agilent.SA.InstInterfaces;
using Agilent.SA.LicenseHandlerInterfaces;
using Agilent.SA.ResourceMgr;

namespace Stubs
{
	public static class InstrumentServices
	{
		/// <summary>Registers the stand-ins with InstrumentServiceProvider, as the host firmware does at start.</summary>
		public static LicenseStore Register()
		{
			var store = new LicenseStore();
			InstrumentServiceProvider.RegisterService<ILicenseHandler>(store);
			InstrumentServiceProvider.RegisterService<IApplicationFinder>(new ApplicationFinder(
				Path.Combine(Path.GetDirectoryName(typeof(InstrumentServices).Assembly.Location), "applications.txt")));
			InstrumentServiceProvider.RegisterService<ISAResourceManagerFactory>(new ResourceManagerFactory());
			InstrumentServiceProvider.RegisterService<IMessageService>(new MessageService());
			return store;
		}
	}

	/// <summary>Reads lines "name|Title|Titles" (Titles comma-separated, may be empty).</summary>
	public class ApplicationFinder : IApplicationFinder
	{
		private readonly Dictionary<string, ApplicationInfo> m_applications = new Dictionary<string, ApplicationInfo>();

		public ApplicationFinder(string path)
		{
			foreach (string line in File.ReadAllLines(path))
			{
				string[] parts = line.Split('|');
				if (parts.Length == 3)
					m_applications[parts[0]] = new ApplicationInfo(parts[1], parts[2].Length > 0 ? parts[2] : null);
			}
		}

		public IApplicationInfo GetApplicationInfo(string appName)
		{
			ApplicationInfo info;
			return m_applications.TryGetValue(appName, out info) ? info : null;
		}

		private class ApplicationInfo : IApplicationInfo
		{
			public ApplicationInfo(string title, string titles)
			{
				Title = title;
				Titles = titles;
			}

			public string Title { get; private set; }
			public string Titles { get; private set; }
		}
	}

	public class ResourceManagerFactory : ISAResourceManagerFactory
	{
		private readonly Dictionary<string, ISAResourceManager> m_managers = new Dictionary<string, ISAResourceManager>();

		public ISAResourceManager GetResourceManager(string name)
		{
			ISAResourceManager manager;
			if (!m_managers.TryGetValue(name, out manager))
				m_managers[name] = manager = new ResourceManager();
			return manager;
		}

		private class ResourceManager : ISAResourceManager
		{
		}
	}

	public class MessageService : IMessageService
	{
	}
}
