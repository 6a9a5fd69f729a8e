namespace TabTale.CityGirl
{
	/// <summary>
	/// One request to the game server as ConnectionHandler builds it: URL, method ("GET" or
	/// "POST"), body, whether the token goes along, and a name for the logs. The setters chain.
	/// </summary>
	public class RequestInfo
	{
		public string url;
		public string method = "GET";
		public string body = string.Empty;
		public bool addToken;
		public string name = string.Empty;

		public RequestInfo(string url)
		{
			this.url = url;
		}

		public RequestInfo Post()
		{
			method = "POST";
			return this;
		}

		public RequestInfo SetToken()
		{
			addToken = true;
			return this;
		}

		public RequestInfo SetBody(string body)
		{
			this.body = body ?? string.Empty;
			return this;
		}

		public RequestInfo SetName(string name)
		{
			this.name = name;
			return this;
		}
	}
}
