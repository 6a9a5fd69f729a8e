using System;
using System.Collections.Generic;

namespace TabTale
{
	/// <summary>
	/// What identifies an HTTP request: URL, method, headers and body.
	/// </summary>
	public class HttpKey
	{
		public enum Methods
		{
			Get,
			Post
		}

		public string Url { get; private set; }
		public Methods Method { get; private set; }
		public Dictionary<string, string> Headers { get; private set; }
		public string Body { get; set; }

		/// <summary>
		/// The method is read case-insensitively ("GET", "Post", ...).
		/// </summary>
		public HttpKey(string url, string method)
		{
			Url = url;
			Method = (Methods)Enum.Parse(typeof(Methods), method, true);
			Headers = new Dictionary<string, string>();
			Body = string.Empty;
		}
	}
}
