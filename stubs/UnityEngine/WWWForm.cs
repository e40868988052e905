// Stand-in for UnityEngine.WWWForm (Unity 4 engine): form fields that WWW posts as application/x-www-form-urlencoded.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> _fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value)
		{
			_fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
		}
	}
}
