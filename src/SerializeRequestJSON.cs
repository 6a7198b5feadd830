using System;
using System.Collections.Generic;
using System.Text.Json;
using GameKit;

/// <summary>
/// Turns a dictionary into a JSON string as a TimeSliceTask request.
/// </summary>
public class SerializeRequestJSON : TimeSliceTaskRequest
{
	private Dictionary<string, object> mDictionary;
	private bool mIsDone;

	public SerializeRequestJSON(Dictionary<string, object> dictionary, Action<TimeSliceTaskResponse> completeAction)
	{
		REQUESTTAG = "SerializeJSON";
		mDictionary = dictionary;
		this.completeAction = completeAction;
	}

	public override void doRequest()
	{
		response = new SerializeResponseJSON(JsonSerializer.Serialize(mDictionary));
		mIsDone = true;
	}

	public override bool isDone()
	{
		return mIsDone;
	}
}

public class SerializeResponseJSON : TimeSliceTaskResponse
{
	public string json;

	public SerializeResponseJSON(string json)
	{
		this.json = json;
	}
}
