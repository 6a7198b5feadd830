using System;
using System.Collections.Generic;
using System.Text.Json;
using GameKit;

/// <summary>
/// Reads a JSON string back as a TimeSliceTask request: objects as Dictionary&lt;string, object&gt;,
/// whole numbers as long and strings as string, which is all the save data holds.
/// </summary>
public class DeSerializeRequestJSON : TimeSliceTaskRequest
{
	private string mJson;
	private bool mIsDone;

	public DeSerializeRequestJSON(string json, Action<TimeSliceTaskResponse> completeAction)
	{
		REQUESTTAG = "DeSerializeJSON";
		mJson = json;
		this.completeAction = completeAction;
	}

	public override void doRequest()
	{
		using (JsonDocument document = JsonDocument.Parse(mJson))
		{
			response = new DeSerializeResponseJSON((Dictionary<string, object>)ToObject(document.RootElement));
		}
		mIsDone = true;
	}

	public override bool isDone()
	{
		return mIsDone;
	}

	private static object ToObject(JsonElement element)
	{
		switch (element.ValueKind)
		{
		case JsonValueKind.Object:
			var dictionary = new Dictionary<string, object>();
			foreach (JsonProperty property in element.EnumerateObject())
			{
				dictionary[property.Name] = ToObject(property.Value);
			}
			return dictionary;
		case JsonValueKind.String:
			return element.GetString();
		case JsonValueKind.Number:
			return element.GetInt64();
		default:
			return null;
		}
	}
}

public class DeSerializeResponseJSON : TimeSliceTaskResponse
{
	public Dictionary<string, object> dictionary;

	public DeSerializeResponseJSON(Dictionary<string, object> dictionary)
	{
		this.dictionary = dictionary;
	}
}
