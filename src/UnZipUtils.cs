/*
 * Downloads zip archives described by ZipDownloadEntry items in turn and unpacks each with
 * UnZipFile.UnZip, using the same two coroutines, shared counters and stall restart as UnZipFile.
 * Freshness is kept per file name: after a successful unzip the entry's JSON is stored in
 * PlayerPrefs, and an entry is downloaded again only when its update stamp compares later than the
 * stored one. An unzip failure ends the run early and reports zero progress.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;

internal class UnZipUtils
{
	private const float TimeOutForDownloading = 15 * 60;

	private MonoBehaviour behaviour;
	private WWW www;
	/// <summary>
	/// The entry being downloaded, kept so a stall can put it back in the queue.
	/// </summary>
	private ZipDownloadEntry currentEntry;
	private Action<float> onupdate;
	private Action oncomplete;
	private Queue<ZipDownloadEntry> queue_url;
	private string save_location;
	private int index;
	private int count;
	private int percentage;
	private float timeOut;

	private bool running = true;
	private IEnumerator download;

	public UnZipUtils(MonoBehaviour behaviour)
	{
		this.behaviour = behaviour;
	}

	public void StartDownloadAndUnzip(List<ZipDownloadEntry> url_files, string save_location, Action<float> onupdate, Action oncomplete)
	{
		queue_url = new Queue<ZipDownloadEntry> ();

		this.onupdate = onupdate;
		this.oncomplete = oncomplete;
		index = 0;
		count = url_files.Count;
		percentage = 0;

		foreach (ZipDownloadEntry entry in url_files) {
			Debug.Log ("Add to queue: " + entry.file_name);
			queue_url.Enqueue (entry);
		}

		this.save_location = save_location;
		this.ResumeDownload ();
	}

	IEnumerator IEUpdateProgress() {
		float step = 1f / count;

		while (running) {
			if (www != null && !www.isDone) {
				float per_float_value = (index + www.progress) * step;
				int per_int_value = (int)(per_float_value * 100);

				if (onupdate != null) {
					onupdate (per_float_value);
				}

				int progress = per_int_value - percentage;
				float time = Time.time - timeOut;
				//在规定时间内进度没动,视为网络无响应,重新下载
				if (progress == 0) {
					if (time > TimeOutForDownloading) {
						queue_url.Enqueue (currentEntry);

						behaviour.StopCoroutine (download);

						//释放www
						www.Dispose ();
						www = null;
						currentEntry = null;

						//停止刷新量的线程
						running = false;
						ResumeDownload ();
						yield break;
					}
				} else {
					percentage = per_int_value;
					timeOut = Time.time;
				}
			}
			yield return new WaitForSeconds (0.1f);
		}
	}

	public void ResumeDownload()
	{
		running = true;

		behaviour.StartCoroutine (IEUpdateProgress());

		behaviour.StartCoroutine (download = IEStartDownloadAndUnzip());
	}

	private IEnumerator IEStartDownloadAndUnzip() {
		bool isComplete = true;
		while (queue_url.Count > 0) {

			currentEntry = queue_url.Dequeue ();

			// An int flag under the URL, as UnZipFile writes, counts as done only when no record
			// is stored under the file name; a stored record lets the dates decide.
			int done = PlayerPrefs.GetInt (currentEntry.url);

			string json = PlayerPrefs.GetString (currentEntry.file_name);
			if (!string.IsNullOrEmpty (json)) {
				ZipDownloadEntry entry = ZipDownloadEntry.Parse (json);
				// A positive CompateDateTime result for the new stamp against the stored one
				// forces a new download; any other result skips the entry.
				if (Utilities.CompateDateTime (currentEntry.file_last_update, entry.file_last_update) > 0) {
					done = 0;
				} else {
					done = 1;
				}
			}
			if (done == 1) {
				index++;
				continue;
			}

				string url = currentEntry.url;
				www = new WWW (url);
				timeOut = Time.time;
				Debug.Log ("1. Downloading:" + url);
				yield return www;

				if (www != null && www.isDone) {
					//下载完成
					if (string.IsNullOrEmpty (www.error)) {
						Debug.Log ("2. Unzipping:" + url);
						try {
							UnZipFile.UnZip (new MemoryStream (www.bytes), save_location);
						} catch (Exception) {
							// A corrupt archive stays in the queue and ends the loop, which reports it as failed.
							queue_url.Enqueue (currentEntry);
							www.Dispose ();
							www = null;
							break;
						}
						Debug.Log ("3. Done:" + url);

						// The record is stored only after the unzip succeeds, so an interrupted
						// entry is downloaded again next time.
						PlayerPrefs.SetString (currentEntry.file_name, currentEntry.ToJSON ());

						index++;
					} else {
						queue_url.Enqueue (currentEntry);
					}
				
					www.Dispose ();
					www = null;
					currentEntry = null;
				} else {
					// A request that ended without being done marks the run incomplete; the entry
					// is not requeued.
					isComplete = false;
				}
		}

		running = false;

		// Three outcomes: an empty queue with a complete run reports 1 and calls oncomplete; an
		// empty queue with an incomplete run calls neither callback; entries left after an unzip
		// failure report 0 and still call oncomplete.
		if (queue_url.Count == 0) {
			if (isComplete) {
				if (onupdate != null) {
					onupdate (1f);
				}
				if (oncomplete != null) {
					oncomplete ();
				}
			}
		} else {
			if (onupdate != null) {
				onupdate (0f);
			}
			if (oncomplete != null) {
				oncomplete ();
			}
		}
	}
	//::: UNZIP RUNTIME
	public static void UnZip(Stream stream, string outputPath)
	{
		// Same extraction as UnZipFile.UnZip, with each entry name logged.
		using (ZipInputStream zis = new ZipInputStream(stream)) 
		{
			ZipEntry entry;
			while ((entry = zis.GetNextEntry()) != null)
			{
				Debug.Log (entry.Name);
				if (!IsRelativeEntryName(entry.Name)) {
					continue;
				}
				string dir = outputPath + Path.GetDirectoryName(entry.Name);
				string file = Path.GetFileName(entry.Name);
				if (dir.Length > 0 && !Directory.Exists(dir)) {
					Directory.CreateDirectory(dir);
				}
				if (file != string.Empty) {
					long size = 0;
					int blockSize = 2048;
					byte[] data = new byte[blockSize];
					using (FileStream fs = File.Create(outputPath + entry.Name)) {
						while (true) {
							blockSize = zis.Read(data, 0, data.Length);
							size += blockSize;
							if (blockSize > 0) {
								fs.Write(data, 0, blockSize);
							} else {
								break;
							}
						}
					}
				}
			}
		}
	}

	private static bool IsRelativeEntryName(string name)
	{
		if (string.IsNullOrEmpty(name) || Path.IsPathRooted(name) || name.IndexOf(':') >= 0) {
			return false;
		}
		foreach (string part in name.Split('/', '\\')) {
			if (part == "..") {
				return false;
			}
		}
		return true;
	}
}
