// Stand-in for the MiniJSON helper shipped with the Amazon plugins (AmazonCommon.MiniJSON). Parsing and writing
// are handed on to LitJson; the shapes are MiniJSON's: objects are Hashtables, arrays ArrayLists, numbers doubles.
// Text that does not parse decodes to null.
using System;
using System.Collections;
using LitJson;

namespace AmazonCommon
{
	public class MiniJSON
	{
		public static object jsonDecode(string json)
		{
			if (string.IsNullOrEmpty(json))
				return null;
			try
			{
				return FromJson(JsonMapper.ToObject(json));
			}
			catch (JsonException)
			{
				return null;
			}
		}

		public static string jsonEncode(object json)
		{
			JsonWriter writer = new JsonWriter();
			Write(writer, json);
			return writer.ToString();
		}

		static object FromJson(JsonData data)
		{
			if (data == null)
				return null;
			if (data.IsObject)
			{
				Hashtable table = new Hashtable();
				foreach (string key in data.Keys)
					table[key] = FromJson(data[key]);
				return table;
			}
			if (data.IsArray)
			{
				ArrayList list = new ArrayList();
				for (int i = 0; i < data.Count; i++)
					list.Add(FromJson(data[i]));
				return list;
			}
			if (data.IsString)
				return (string)data;
			if (data.IsBoolean)
				return (bool)data;
			if (data.IsInt)
				return (double)(int)data;
			if (data.IsLong)
				return (double)(long)data;
			return (double)data;
		}

		static void Write(JsonWriter writer, object value)
		{
			if (value == null)
				writer.Write((string)null);
			else if (value is string s)
				writer.Write(s);
			else if (value is bool b)
				writer.Write(b);
			else if (value is IDictionary dictionary)
			{
				writer.WriteObjectStart();
				foreach (DictionaryEntry entry in dictionary)
				{
					writer.WritePropertyName(entry.Key.ToString());
					Write(writer, entry.Value);
				}
				writer.WriteObjectEnd();
			}
			else if (value is IList list)
			{
				writer.WriteArrayStart();
				foreach (object item in list)
					Write(writer, item);
				writer.WriteArrayEnd();
			}
			else if (value is int || value is long || value is short || value is byte || value is uint)
				writer.Write(Convert.ToInt64(value));
			else if (value is IConvertible && !(value is char))
				writer.Write(Convert.ToDouble(value));
			else
				writer.Write(value.ToString());
		}
	}
}
