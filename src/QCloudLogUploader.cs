/*
 * Uploads local play, wave and event log files and deletes each file once its upload succeeds.
 * TryToUpload reads every log file that exists and names the upload with a version, player ID and
 * timestamp suffix. It posts the bytes with an authorization header through a coroutine run on
 * Game.instance; on success the callback for that log removes the local file. Nothing is sent
 * while the host setting is empty.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;

public class QCloudLogUploader {

	private string _host;
	private string _endpoint;
	private string _appId;
	private string _bucketId;
	private string _sign;
	private string _playerGuid;

	private Dictionary<string, Action> _targetLogFiles; // log file name -> OnXXXLogUploadSuccess

	public QCloudLogUploader() {
		this._targetLogFiles = new Dictionary<string,Action> ();
		this._targetLogFiles.Add ("play", OnUploadPayLogSuccess);
		this._targetLogFiles.Add ("wave", OnUploadWaveLogSuccess);
		this._targetLogFiles.Add ("event", OnUploadEventLogSuccess);

		// The upload host ("host[:port]") comes from the setting LOG_UPLOAD_HOST, which points it at
		// a server on this machine; without the setting nothing is sent and the logs stay.
		this._host = Environment.GetEnvironmentVariable("LOG_UPLOAD_HOST");
		this._endpoint = "/files/v1";
		this._appId = "YOUR_QCLOUD_APP_ID";
		this._bucketId = "YOUR_QCLOUD_BUCKET_ID";
		this._sign = "YOUR_QCLOUD_SIGNATURE";
	}

	public void TryToUploadEventLog() {
		TryToUpload("event");
	}

	public void TryToUploadPlayLog() {
		TryToUpload("play");
	}

	public void TryToUploadWaveLog() {
		TryToUpload("wave");
	}

	/// <summary>
	/// An empty target_log uploads all three logs. Any other value must be "play", "wave" or
	/// "event", because an unknown key makes the dictionary lookup throw.
	/// </summary>
	public void TryToUpload(string target_log = "") {
		// Strips hyphens and underscores, the suffix separator: "ab-c_d" becomes "abcd".
		_playerGuid = Game.instance.playerData.GuidOrOpenID.Replace("-", string.Empty).Replace ("_", string.Empty);

		Dictionary<string, Action> logToUpload;
		if (string.IsNullOrEmpty (target_log)) {
			logToUpload = this._targetLogFiles;
		} else {
			logToUpload = new Dictionary<string, Action>();
			logToUpload.Add(target_log, this._targetLogFiles[target_log]);
		}

		foreach (var t in logToUpload) {
			string logType = t.Key;
			string logFilename =  logType + "_log.txt";
			if (IsLogFileExists (logFilename)) {
				var OnUploadSuccess = t.Value;
				byte[] fileBytes = ReadLogFileData (logFilename);
				// For the wave log this gives wave_1.0.6_<id>_<yyyyMMddHHmmss>.txt, uploaded into
				// the wave_log folder.
				var outputFilename = logType + "_" + GetUniqueFileSuffix() + ".txt";
				var outputUrl = GetFileUploadUrl (logType+"_log", outputFilename);
				// An exception from one upload is caught and ignored, so the remaining logs are
				// still tried.
				try {
					UploadLogData (outputUrl, fileBytes, OnUploadSuccess);
				}catch(Exception) {
				}
			}
		}
	}



	public void UploadLogData(string url, byte[] data, Action OnUploadSuccess) {
		if (string.IsNullOrEmpty(this._host)) {
			return;
		}
		Hashtable headers = new Hashtable();
		headers.Add("Authorization", this._sign);
		Game.instance.StartCoroutine(WaitForUpload(new WWW(url, data, headers), OnUploadSuccess));
	}

	/// <summary>
	/// The local file is deleted only when the server accepted the upload.
	/// </summary>
	IEnumerator WaitForUpload(WWW www, Action OnUploadSuccess) {
		yield return www;
		if (string.IsNullOrEmpty(www.error)) {
			OnUploadSuccess();
		} else {
			Debug.Log("log upload failed: " + www.url + " " + www.error);
		}
	}

	void OnUploadPayLogSuccess () {
		File.Delete (GetLocalFilePath ("play_log.txt"));
	}

	void OnUploadWaveLogSuccess () {
		File.Delete (GetLocalFilePath ("wave_log.txt"));
	}

	void OnUploadEventLogSuccess () {
		File.Delete (GetLocalFilePath ("event_log.txt"));
	}

	/// <summary>
	/// Reads the whole file into a single buffer sized to its length.
	/// </summary>
	byte[] ReadLogFileData (string filename) {
		FileStream fileStream = File.Open(GetLocalFilePath(filename), FileMode.Open, FileAccess.Read);
		byte[] fileBytes = new byte[fileStream.Length];
		fileStream.Read (fileBytes, 0, Convert.ToInt32 (fileStream.Length));
		fileStream.Close ();
		return fileBytes;
	}

	bool IsLogFileExists (string filename) {
		return File.Exists (Application.persistentDataPath + "/" + Game.instance.GenLogFileName (filename));
	}

	string GetUniqueFileSuffix () {
		string appVersion = "1.0.6";
		return appVersion + "_" + this._playerGuid +"_" + DateTime.Now.ToString ("yyyyMMddHHmmss");
	}

	string GetFileUploadUrl (string folderName, string filename) {
		return "http://" + this._host + this._endpoint + "/" + this._appId + "/" + this._bucketId + "/" + folderName + "/" + filename;
	}

	/// <summary>
	/// This and IsLogFileExists both pass the bare name through Game.instance.GenLogFileName before
	/// joining it to persistentDataPath.
	/// </summary>
	string GetLocalFilePath (string filename) {
		return Application.persistentDataPath + System.IO.Path.DirectorySeparatorChar	+ Game.instance.GenLogFileName (filename);
	}

}
