/*
 * Starts the site once for the Site test collection and gives tests an HTTP session that imitates
 * WebForms postbacks by scraping the last response. SiteFixture runs start.sh from the folder
 * found by walking up from the test binaries, and runs it again with stop on dispose. Browser
 * sends every request through Keep, which stores the response's HTML and final address and fails
 * the test on an error status. PostBack rebuilds the form from that HTML, sets the event fields
 * and posts to the form's action. Click finds the postback call behind a link or button text.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Web;
using Xunit;

namespace Welririx.Billing.Tests
{
	/// <summary>Starts the site (start.sh: fastcgi-mono-server4 and nginx) on test ports for the tests, and stops it after.</summary>
	public class SiteFixture : IDisposable
	{
		/// <summary>
		/// TEST_PORT overrides the default 18080; the FastCGI server takes the next port, e.g.
		/// 18081.
		/// </summary>
		public static readonly int Port = int.Parse(Environment.GetEnvironmentVariable("TEST_PORT") ?? "18080");
		static readonly string Top = FindTop();

		public SiteFixture()
		{
			Run("start.sh", Port);
		}

		public void Dispose()
		{
			Run("start.sh stop", Port);
		}

		static string FindTop()
		{
			string dir = AppDomain.CurrentDomain.BaseDirectory;
			while (dir != null && !File.Exists(Path.Combine(dir, "start.sh"))) dir = Path.GetDirectoryName(dir);
			return dir;
		}

		/// <summary>Runs start.sh for a site on the port (its FastCGI server on the next one), in the locale given or the caller's.</summary>
		public static void Run(string command, int port, string locale = null)
		{
			// The command goes inside bash -c, so "start.sh stop" runs the script with stop as its
			// argument.
			var info = new ProcessStartInfo("bash", "-c \"./" + command + "\"")
			{
				WorkingDirectory = Top, UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true
			};
			info.EnvironmentVariables["PORT"] = port.ToString();
			info.EnvironmentVariables["FCGI_PORT"] = (port + 1).ToString();
			if (locale != null) info.EnvironmentVariables["LC_ALL"] = locale;
			using (Process p = Process.Start(info))
			{
				string output = p.StandardOutput.ReadToEnd() + p.StandardError.ReadToEnd();
				p.WaitForExit();
				// A non-zero exit throws with both outputs, so a site that fails to start fails
				// the whole collection.
				if (p.ExitCode != 0) throw new InvalidOperationException(command + " failed: " + output);
			}
		}
	}

	/// <summary>
	/// Classes marked Collection("Site") share this one fixture, so one server serves them all and
	/// xUnit does not run them in parallel with each other.
	/// </summary>
	[CollectionDefinition("Site")]
	public class SiteCollection : ICollectionFixture<SiteFixture> { }

	/// <summary>A browser session on the site: GET pages and post back events as __doPostBack does, keeping the cookie.</summary>
	public class Browser
	{
		readonly HttpClient m_client;
		public string Html { get; private set; }
		public Uri Address { get; private set; }

		public Browser(int port = 0)
		{
			// The cookie container keeps the session cookie across requests; redirects are
			// followed, so Address ends on the final page.
			var handler = new HttpClientHandler { CookieContainer = new CookieContainer(), AllowAutoRedirect = true };
			m_client = new HttpClient(handler) { BaseAddress = new Uri("http://127.0.0.1:" + (port == 0 ? SiteFixture.Port : port) + "/"), Timeout = TimeSpan.FromSeconds(120) };
		}

		public Browser Get(string path)
		{
			return Keep(m_client.GetAsync(path).Result);
		}

		/// <summary>Posts the form back with the event; values override inputs whose name ends with the key.</summary>
		public Browser PostBack(string target, string argument, IDictionary<string, string> values = null)
		{
			// Starting from the page's own inputs posts hidden fields such as view state back
			// unchanged.
			var fields = Inputs();
			if (values != null)
				foreach (var v in values)
				{
					// A key matches a full name or one ending in "$" plus the key, e.g.
					// "ctl00$Main$ebName" for "ebName"; the first match wins and an unmatched key
					// is added as given.
					string name = fields.Keys.FirstOrDefault(k => k == v.Key || k.EndsWith("$" + v.Key)) ?? v.Key;
					fields[name] = v.Value;
				}
			fields["__EVENTTARGET"] = target;
			fields["__EVENTARGUMENT"] = argument;
			string action = Regex.Match(Html, "<form[^>]*action=\"([^\"]*)\"").Groups[1].Value;
			// The action is HTML-decoded, so "&amp;" becomes "&", and resolved against the current
			// page's address.
			var url = new Uri(Address, HttpUtility.HtmlDecode(action));
			return Keep(m_client.PostAsync(url, new FormUrlEncodedContent(fields)).Result);
		}

		/// <summary>Clicks the link or button whose text is given, as the browser would.</summary>
		public Browser Click(string text)
		{
			// Decoding first turns encoded quotes in onclick attributes into the literal quotes
			// the patterns expect.
			string html = HttpUtility.HtmlDecode(Html);
			// First tries a link whose __doPostBack call is followed by the text as its content,
			// then an input whose value is the text.
			Match m = Regex.Match(html, "__doPostBack\\('([^']*)','([^']*)'\\)\"[^>]*>" + Regex.Escape(text) + "<");
			if (!m.Success) m = Regex.Match(html, "value=\"" + Regex.Escape(text) + "\"[^>]*onclick=\"__doPostBack\\('([^']*)','([^']*)'\\)");
			Assert.True(m.Success, "No link or button '" + text + "' on " + Address + ":\n" + Text);
			return PostBack(m.Groups[1].Value, m.Groups[2].Value);
		}

		public Dictionary<string, string> Inputs()
		{
			var fields = new Dictionary<string, string>();
			foreach (Match m in Regex.Matches(Html, "<input[^>]*>"))
			{
				string tag = m.Value;
				string name = Attr(tag, "name"), type = Attr(tag, "type") ?? "text";
				if (name == null || type == "button") continue;
				// Like a browser, unchecked checkboxes and radios are left out; a tag counts as
				// checked if "checked" appears anywhere in it.
				if ((type == "checkbox" || type == "radio") && !tag.Contains("checked")) continue;
				fields[name] = HttpUtility.HtmlDecode(Attr(tag, "value") ?? "");
			}
			foreach (Match m in Regex.Matches(Html, "<textarea[^>]*name=\"([^\"]*)\"[^>]*>([^<]*)</textarea>"))
				fields[m.Groups[1].Value] = HttpUtility.HtmlDecode(m.Groups[2].Value);
			return fields;
		}

		/// <summary>The value of the input whose name ends with the control ID.</summary>
		public string Field(string id)
		{
			return Inputs().Where(f => f.Key == id || f.Key.EndsWith("$" + id)).Select(f => f.Value).FirstOrDefault();
		}

		public string Text
		{
			// Scripts are dropped, then each tag becomes a space so adjacent words do not merge,
			// and entities are decoded last.
			get { return HttpUtility.HtmlDecode(Regex.Replace(Regex.Replace(Html, "<script.*?</script>", "", RegexOptions.Singleline), "<[^>]*>", " ")); }
		}

		public string Page { get { return Path.GetFileName(Address.AbsolutePath); } }

		static string Attr(string tag, string name)
		{
			// Needs whitespace before the attribute and double quotes, so "name" does not match
			// inside "data-name".
			Match m = Regex.Match(tag, "\\s" + name + "=\"([^\"]*)\"");
			return m.Success ? m.Groups[1].Value : null;
		}

		Browser Keep(HttpResponseMessage response)
		{
			// Html and Address are set before the status check so the failure message can show the
			// page's text.
			Html = response.Content.ReadAsStringAsync().Result;
			Address = response.RequestMessage.RequestUri;
			Assert.True(response.IsSuccessStatusCode, (int)response.StatusCode + " on " + Address + ":\n" + Text);
			return this;
		}
	}
}
