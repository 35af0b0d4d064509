// Stand-in for the platform's component model (Welririx.Core.Business): components, collections of
// components loaded from the store and ordered by property, creation by moniker, the localized
// strings, the clock and the signed-in user.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Reflection;
using System.Resources;
using Welririx.Core.Data;

namespace Welririx.Core.Business
{
	public interface IComponent { }

	/// <summary>A component that knows whether it was changed since it was loaded.</summary>
	public interface IStateManager
	{
		bool IsDirty();
	}

	public interface IReadOnlyComponent : IComponent
	{
		Result Load();
	}

	public interface IComponentCollection : IComponent, IEnumerable
	{
		int Count { get; }
		Result Add(IComponent component);
		Result Clear();
		Result SetOrderBy(params object[] fieldsAndDirections);
	}

	/// <summary>Base of the business components: knows the user it was created for.</summary>
	[Serializable]
	public abstract class Component : IComponent
	{
		public CurrentUser CurrentUser { get; set; }

		protected Result NotFound()
		{
			return new Result { IsNoDataFound = true };
		}

		protected Result Failure(string message)
		{
			return new Result(this, 1, ResultSeverity.Error, message);
		}
	}

	/// <summary>A collection of components, filled by Load and ordered by SetOrderBy.</summary>
	[Serializable]
	public class ComponentCollection<T> : Component, IComponentCollection, IReadOnlyComponent, IEnumerable<T> where T : class
	{
		protected readonly List<T> Items = new List<T>();
		object[] m_orderBy = new object[0];

		public int Count { get { return Items.Count; } }
		public T this[int index] { get { return Items[index]; } }
		public int MaxCollectionRecords { get; set; }
		public int MaxRecords { get; set; }

		public Result Add(T component) { Items.Add(component); return Result.Success; }
		public Result Add(IComponent component) { return Add((T)component); }
		public Result Clear() { Items.Clear(); return Result.Success; }
		public IEnumerator<T> GetEnumerator() { return Items.GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return Items.GetEnumerator(); }

		public Result SetOrderBy(params object[] fieldsAndDirections)
		{
			m_orderBy = fieldsAndDirections ?? new object[0];
			Sort();
			return Result.Success;
		}

		/// <summary>Loads the members from the store; a collection that has a source overrides LoadItems.</summary>
		public virtual Result Load()
		{
			Items.Clear();
			Items.AddRange(LoadItems());
			Sort();
			return Result.Success;
		}

		protected virtual IEnumerable<T> LoadItems() { return new T[0]; }

		void Sort()
		{
			if (m_orderBy.Length == 0) return;
			var keys = new List<KeyValuePair<PropertyInfo, bool>>();
			for (int i = 0; i < m_orderBy.Length; i += 2)
			{
				PropertyInfo p = typeof(T).GetProperty(Convert.ToString(m_orderBy[i]),
					BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
				bool descending = i + 1 < m_orderBy.Length && !Equals(m_orderBy[i + 1], OrderByDirection.Ascending);
				if (p != null) keys.Add(new KeyValuePair<PropertyInfo, bool>(p, descending));
			}
			var sorted = new List<T>(Items);
			sorted.Sort((a, b) =>
			{
				foreach (var key in keys)
				{
					int c = Comparer.Default.Compare(key.Key.GetValue(a, null), key.Key.GetValue(b, null));
					if (c != 0) return key.Value ? -c : c;
				}
				return Items.IndexOf(a).CompareTo(Items.IndexOf(b));
			});
			Items.Clear();
			Items.AddRange(sorted);
		}
	}

	/// <summary>The application services the applets reach through ServerApplication.</summary>
	public static class ServerApplication
	{
		public static readonly StringsProvider Strings = new StringsProvider();
		public static readonly SystemConfiguration SysConfig = new SystemConfiguration();

		public static DateTime GetDateToday() { return DateTime.Today; }
		public static DateTime GetDateNow() { return DateTime.Now; }

		/// <summary>Creates a component by the full name of its class.</summary>
		public static object NewComponent(string moniker, CurrentUser user)
		{
			Type type = FindType(moniker);
			if (type == null) return null;
			object component = Activator.CreateInstance(type);
			var c = component as Component;
			if (c != null) c.CurrentUser = user;
			return component;
		}

		public static Type FindType(string fullName)
		{
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type t = a.GetType(fullName, false);
				if (t != null) return t;
			}
			return null;
		}

		public static void LogEntry(string message, Result result)
		{
			Console.Error.WriteLine(message + " " + (result == null ? "" : result.Message));
		}
	}

	public class SystemConfiguration
	{
		public int MaximumUnPagedLookups { get { return 500; } }
	}

	/// <summary>The module's localized strings: the string table of the caller's assembly.</summary>
	public class StringsProvider
	{
		/// <summary>The owner's own text of the key ("OwnerClass.Key"), else the key's text in the owner's
		/// assembly, or null when no table has it.</summary>
		public static string Find(string key, object owner)
		{
			if (owner == null || key == null) return null;
			Type type = owner as Type ?? owner.GetType();
			Assembly assembly = owner as Assembly ?? type.Assembly;
			return (owner is Assembly ? null : FindIn(type.Name + "." + key, assembly)) ?? FindIn(key, assembly);
		}

		static string FindIn(string key, Assembly assembly)
		{
			foreach (string name in assembly.GetManifestResourceNames())
			{
				if (!name.EndsWith(".resources")) continue;
				string text = new ResourceManager(name.Substring(0, name.Length - ".resources".Length), assembly).GetString(key);
				if (text != null) return text;
			}
			return null;
		}

		/// <summary>The text of the key for the caller; the key itself when it has none.</summary>
		public string LoadLocalString(string key, object owner)
		{
			return Find(key, owner) ?? key;
		}

		public string LoadLocalString(string key)
		{
			return Find(key, Assembly.GetCallingAssembly()) ?? key;
		}

		/// <summary>Replaces the text by the key's text, formatted with the arguments; the text stays when the key is missing.</summary>
		public Result LoadLocalString(ref string text, object owner, string key, params string[] args)
		{
			string found = Find(key, owner);
			if (found == null) return new Result { Severity = ResultSeverity.Information, Message = "No text for " + key };
			text = args != null && args.Length > 0 ? string.Format(found, args) : found;
			return Result.Success;
		}

		public Result LoadLocalString(ref string text, object owner, string key, bool keepMarkup)
		{
			return LoadLocalString(ref text, owner, key);
		}
	}

	/// <summary>The signed-in user: rights come from the AccessRights setting; no licence is ever granted here.</summary>
	[Serializable]
	public class CurrentUser
	{
		public CurrentUser() { Employee = new Employee(); }

		public Employee Employee { get; set; }

		public bool HasAccess(int right)
		{
			string setting = ConfigurationManager.AppSettings["AccessRights"] ?? "";
			foreach (string r in setting.Split(',', ';', ' '))
				if (r.Trim() == right.ToString()) return true;
			return false;
		}

		/// <summary>The licence check: the stand-in has no licence server, so it always refuses.</summary>
		public bool HasLicense(string feature) { return false; }
	}

	[Serializable]
	public class Employee
	{
		public Employee() { EmployeeID = Environment.UserName; }
		public string EmployeeID { get; set; }
	}
}

namespace Welririx.Core.ServerApplication
{
	/// <summary>The same strings as ServerApplication.Strings, reached through the namespace.</summary>
	public static class Strings
	{
		public static string LoadLocalString(string key, object owner)
		{
			return Business.ServerApplication.Strings.LoadLocalString(key, owner);
		}

		public static Result LoadLocalString(ref string text, object owner, string key, params string[] args)
		{
			return Business.ServerApplication.Strings.LoadLocalString(ref text, owner, key, args);
		}
	}
}
