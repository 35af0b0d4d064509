// Stand-in for the Resources module's data access (Welririx.Resources): row reads and writes of the
// Contact, ContactIdentity and Address tables in the in-memory store, and the field-path resolver
// that lets the where-conditions of the contact collections ("Contact.Identity.LastName", ...) be
// evaluated against a component.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;

namespace Welririx.Resources
{
	internal static class ResourcesStore
	{
		/// <summary>Text compared the way addresses and names are matched: trimmed, case ignored.</summary>
		public static bool Same(string p_sLeft, string p_sRight)
		{
			return String.Equals((p_sLeft ?? "").Trim(), (p_sRight ?? "").Trim(), StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>True when a value of a list (ints or their text) equals the key.</summary>
		public static bool ListContains(IEnumerable p_list, int p_iKey)
		{
			if (p_list == null) return false;
			foreach (object l_item in p_list)
				if (Converter.CastToInt(l_item) == p_iKey) return true;
			return false;
		}

		/// <summary>
		/// Resolves a field path such as "Contact.Identity.LastName" against a component whose class
		/// the first part names: each further part is a property (case ignored). A path that ends on
		/// the identity ("Contact.Identity") gives the identity's key.
		/// </summary>
		public static object Resolve(object p_objRoot, string p_sRootName, string p_sPath)
		{
			if (p_objRoot == null || string.IsNullOrEmpty(p_sPath)) return null;
			string[] l_parts = p_sPath.Split('.');
			int l_iStart = String.Equals(l_parts[0], p_sRootName, StringComparison.OrdinalIgnoreCase) ? 1 : 0;
			object l_objValue = p_objRoot;
			for (int i = l_iStart; i < l_parts.Length && l_objValue != null; i++)
			{
				PropertyInfo l_prop = l_objValue.GetType().GetProperty(l_parts[i],
					BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
				if (l_prop == null) return null;
				l_objValue = l_prop.GetValue(l_objValue, null);
			}
			IContactIdentity l_identity = l_objValue as IContactIdentity;
			if (l_identity != null) return l_identity.IdentityKey;
			IContact l_contact = l_objValue as IContact;
			if (l_contact != null) return l_contact.ContactKey;
			return l_objValue;
		}
	}
}
