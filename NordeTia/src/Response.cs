/*
 * Plain data holders for the socket layer. Response carries a parsed incoming message, Request
 * carries a sent message with its send time and resend count for the retry cache, and GameStateObj
 * pairs a state number with JSON data.
 */
using UnityEngine;
using SimpleJSON;

public class Response{
	public int                   command
	{
		get;
		set;
	}
	

	public int                   flag
	{
		get;
		set;
	}
	
	public string                packagekey
	{
		get;
		set;
	}
	

	public JSONNode  data
	{
		get;
		set;
	}
}

public class Request
{
	public int                   mSendCount
	{
		get;
		set;
	}

	public System.DateTime mSendTime;	
	
	public int                   command
	{
		get;
		set;
	}
	
	public string                packagekey
	{
		get;
		set;
	}
	

	/// <summary>
	/// Raw JSON text, spliced unquoted into the envelope when the message is resent.
	/// </summary>
	public string                data
	{
		get;
		set;
	}
}

public class GameStateObj
{
	public  int mGameState;
	public  JSONNode mData;

	public GameStateObj(int state,JSONNode data)
	{
		this.mGameState = state;
		this.mData = data;
	}
}
