/*
 * Turns finished Firebase tasks and callable-function payloads into plain result objects. A
 * FirebaseResponse handler reads a completed task and records a status, an error message and, on
 * success, a value: the raw snapshot value, a JSON-deserialized object or the callable's data.
 * CallableResponse then splits a callable's dictionary into its data, status and error entries.
 * CommonPair is a serializable id/value pair that can be turned into a string dictionary.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using Firebase.Auth;
using Firebase.Database;
using Firebase;
using WelviLio.GoogleMusts;
using Firebase.Functions;

[Serializable]
public class CommonPair {

	public string id;
	public string value;

	public CommonPair(string id, string value) {
		this.id = id;
		this.value = value;
	}

	/// <summary>
	/// Builds a new two-entry dictionary on each call, e.g. ("a", "b") gives {"id": "a", "value":
	/// "b"}.
	/// </summary>
	public Dictionary<string, string> ToDict() {
		Dictionary<string, string> retDict = new Dictionary<string, string>();
		retDict.Add ("id", id);
		retDict.Add ("value", value);

		return retDict;
	}
}

public class FirebaseResponse {
	public object response;
    public string error;
    public FirebaseTaskStatus status;

    public FirebaseResponse()
    {
    }

    /// <summary>
    /// Success is recorded only if status is Running when this runs, so the caller must set Running
    /// before handing the task over; a cancelled or faulted task keeps that status.
    /// </summary>
    public void HandleSetResult (Task task)
    {
    	if (task.IsCanceled)
    	{
    		status = FirebaseTaskStatus.Cancelled;
    		error = "Task is cancelled.";
    	}
    	if (task.IsFaulted)
    	{
    		status = FirebaseTaskStatus.Faulted;
    		error = "Task encountered an error: " + task.Exception;
    	}

    	if (status == FirebaseTaskStatus.Running)
    	{
    		status = FirebaseTaskStatus.Done;
    	}
    }

    public void HandleGetResult (Task<DataSnapshot> task)
    {
    	if (task.IsCanceled)
    	{
    		status = FirebaseTaskStatus.Cancelled;
    		error = "Task is cancelled.";
    	}
    	if (task.IsFaulted)
    	{
    		status = FirebaseTaskStatus.Faulted;
    		error = "Task encountered an error: " + task.Exception;
    	}

    	// Reading task.Result stays inside this branch because status is no longer Running once
    	// either failure check above has matched.
    	if (status == FirebaseTaskStatus.Running)
    	{
    		status = FirebaseTaskStatus.Done;
    		response = task.Result.Value;
    	}
    }

    public void HandleJsonResult<T> (Task<DataSnapshot> task)
    {
    	if (task.IsCanceled)
    	{
    		status = FirebaseTaskStatus.Cancelled;
    		error = "Task is cancelled.";
    	}
    	if (task.IsFaulted)
    	{
    		status = FirebaseTaskStatus.Faulted;
    		error = "Task encountered an error: " + task.Exception;
    	}

    	if (status == FirebaseTaskStatus.Running)
    	{
    		status = FirebaseTaskStatus.Done;
    		// GetRawJsonValue gives the snapshot as JSON text, which JsonUtility maps onto the
    		// fields of T.
    		response = JsonUtility.FromJson<T>(task.Result.GetRawJsonValue());
    	}
    }

    public void HandleCallableResult (Task<HttpsCallableResult> task)
    {
    	if (task.IsCanceled)
    	{
    		status = FirebaseTaskStatus.Cancelled;
    		error = "Task is cancelled.";
    	}

    	if (task.IsFaulted)
    	{
    		status = FirebaseTaskStatus.Faulted;

    		// Only FunctionsException entries are logged one by one; every inner exception still
    		// ends up in the error string below.
    		foreach (Exception exception in task.Exception.InnerExceptions) {
    			if (exception is FunctionsException) {
    				FunctionsException functionsException = (FunctionsException)exception;
			       
			        // Function error code, will be INTERNAL if the failure
			        // was not handled properly in the function call.
					Debug.Log(functionsException.ErrorCode + " " + functionsException.Message);
				}
    		}

    		error = "Task encountered an error: " + task.Exception;
    	}

    	if (status == FirebaseTaskStatus.Running)
    	{
    		status = FirebaseTaskStatus.Done;
    		response = task.Result.Data;
    	}
    }
}

[Serializable]
public class CallableResponse {
	public Dictionary<object, object> responseDict;

	private Dictionary<object, object> _data;
	private string _status;
	private string _error;

	/// <summary>
	/// A non-null object that is not a Dictionary&lt;object, object&gt; makes this cast throw; null
	/// leaves every field null.
	/// </summary>
	public CallableResponse(object data) {
		responseDict = (Dictionary<object, object>)data;

		if (responseDict != null) {
			if (responseDict.ContainsKey ("data")) {
				// With 'as', a "data" entry that is not a dictionary gives null rather than
				// throwing.
				_data = responseDict ["data"] as Dictionary<object, object>;
			} else {
				_data = null;
				AppDebug.LogWarning ("Response does not have 'data' field.");
			}
			if (responseDict.ContainsKey ("status")) {
				_status = responseDict ["status"] != null? responseDict ["status"].ToString() : null;
			}
			if (responseDict.ContainsKey ("error")) {
				_error = responseDict ["error"] != null? responseDict ["error"].ToString() : null;
			}
		} else {
			Debug.LogWarning (data);
		}
	}

	public Dictionary<object, object> Data {
		get { return _data; }
	}

	public string Status {
		get { return _status; }
	}

	public string Error {
		get { return _error; }
	}
}
