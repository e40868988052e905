// Stand-in for Prime31's P31Error: an error a plugin reports, read from its JSON form.
using System.Text.Json;

namespace Prime31
{
	public class P31Error
	{
		public string message { get; private set; }

		internal P31Error(string pMessage)
		{
			message = pMessage;
		}

		public static P31Error errorFromJson(string json)
		{
			string msg = json;
			try
			{
				using(JsonDocument doc = JsonDocument.Parse(json))
				{
					JsonElement m;
					if(doc.RootElement.ValueKind == JsonValueKind.Object && doc.RootElement.TryGetProperty("message", out m))
						msg = m.ToString();
				}
			}
			catch(JsonException)
			{
			}
			return new P31Error(msg);
		}

		public override string ToString()
		{
			return "[P31Error] " + message;
		}
	}
}
