/*
 * Mirrors every Unity log message into a log file under the persistent data path and uploads that
 * file on request. Awake registers CaptureLog so that early messages are caught. Start keeps a
 * short id in PlayerPrefs, makes sure the file exists and appends a dated header. Setting submit,
 * or calling SubmitLog, posts the whole file in a coroutine and opens a form page carrying the
 * same id and version.
 */
using UnityEngine;
using System.Collections;
using System.IO;

public class DebugLogger : MonoBehaviour 
{	
	public LevelController LCS;	
	public string log_data;
	
	public bool submit;
	
	
	public string postURL = "http://www.games.example/game_requests/farming_usa_bugreporter.php";
	
	
	void Awake()
	{
        Application.RegisterLogCallback(CaptureLog);
	}
	
	
	// Use this for initialization
	void Start() 
	{				
		//Create Debug ID
		if(!PlayerPrefs.HasKey("debug_id"))
		{
			// The first eight hex digits of a new GUID, stored once so that every later upload
			// from this install carries the same id.
			PlayerPrefs.SetString("debug_id", System.Guid.NewGuid().ToString().Substring(0,8));
		}

		//Create File If Doesn't Exist
		if(!File.Exists(Application.persistentDataPath + "/debug_log.log"))
		{
			StreamWriter writer = File.CreateText(Application.persistentDataPath + "/debug_log.log");			
			writer.Close();
		}
		
		//Begin Log
		log_data = "-----------------" + System.DateTime.Now.ToLongDateString() + " " + 
			System.DateTime.Now.ToLongTimeString() + "------------------\r\n";
		SaveLog();
	}
	
		
	// Update is called once per frame
	void Update() 
	{		
		if(submit)
		{
			//Submit To Server
			StartCoroutine(SendDebugToServer());
			Application.OpenURL(postURL + 
				"?debug_id=" + 
				PlayerPrefs.GetString("debug_id") + 
				"&version=" + 
				PlayerPrefs.GetString("version") + 
				"&action=form_submit");
			
			submit = false;
		}
	}
	
	
	void CaptureLog(string condition, string stacktrace, LogType type)
	{
		// This replaces log_data rather than appending to it, so each SaveLog call writes only
		// this one entry.
		log_data = "(" + Time.timeSinceLevelLoad + ") " +
		type.ToString() + ": " +		
		condition + "\r\n" + stacktrace + "\r\n";
		
		// An exception's entry is written once, before the alert is shown.
		if(type == LogType.Exception)
		{
			//Write Immediately
			SaveLog();
			
			//Display Alert
			LCS.ShowMessage("Possible Error Occured, Use Help Menu To Submit Error Report!", true);
			return;
		}
		
		//Write Data To File	
		SaveLog();
	}
	
	
	void SaveLog()
	{
		System.IO.File.AppendAllText(Application.persistentDataPath + "/debug_log.log", log_data);
	}
	
	
	public void SubmitLog()
	{
		//Submit To Server
		StartCoroutine(SendDebugToServer());
		Application.OpenURL(postURL + 
			"?debug_id=" + 
			PlayerPrefs.GetString("debug_id") + 
			"&version=" + 
			PlayerPrefs.GetString("version") + 
			"&action=form_submit");
	}
	
	
    IEnumerator SendDebugToServer() 
	{
        // Giving WWW a byte body makes it send a POST carrying the raw file, and action=log_submit
        // tells this request apart from the form_submit page.
        WWW www = new WWW    
		(
			postURL + 
			"?debug_id=" + 
			PlayerPrefs.GetString("debug_id") + 
			"&version=" + 
			PlayerPrefs.GetString("version") + 
			"&action=log_submit",
			File.ReadAllBytes(Application.persistentDataPath + "/debug_log.log")
		);
			
        yield return www;
					
		if(!string.IsNullOrEmpty(www.error))
            Debug.Log(www.error);
				
	}	
}
