/*
 * Downloads a list of zip URLs one after another and unpacks each into a folder, recording each
 * unpacked URL in PlayerPrefs so later runs skip it. Two coroutines on the supplied MonoBehaviour
 * share the current request and counters: one downloads and unzips, the other reports overall
 * progress and restarts the pair when progress stalls. A failed download or unzip puts the URL
 * back at the end of the queue.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;

internal class UnZipFile
{
	/// <summary>
	/// Seconds, 900 in all, that progress may stay on the same whole percent before the download is
	/// restarted.
	/// </summary>
	private const float TimeOutForDownloading = 15 * 60;

	private MonoBehaviour behaviour;
	private WWW www;
	private Action<float> onupdate;
	private Action oncomplete;
	private Queue<string> queue_url;
	private string save_location;
	/// <summary>
	/// index counts URLs finished or skipped; timeOut is when percentage last changed.
	/// </summary>
	private int index;
	private int count;
	private int percentage;
	private float timeOut;

	private bool running = true;
	private IEnumerator download;

	public UnZipFile(MonoBehaviour behaviour)
	{
		this.behaviour = behaviour;
	}

	public void StartDownloadAndUnzip(List<string> url_files, string save_location, Action<float> onupdate, Action oncomplete)
	{
		queue_url = new Queue<string> ();

		this.onupdate = onupdate;
		this.oncomplete = oncomplete;
		index = 0;
		count = url_files.Count;
		percentage = 0;

		foreach (string url in url_files) {
			queue_url.Enqueue (url);
		}

		this.save_location = save_location;
		this.ResumeDownload ();
	}

	IEnumerator IEUpdateProgress() {
		float step = 1f / count;

		while (running) {
			if (www != null && !www.isDone) {
				// Each file is an equal share: with 4 files, 1 done and the current one at 0.5,
				// progress is 1.5 * 0.25 = 0.375, or 37 percent.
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
						// On a stall the URL goes to the back of the queue, the download coroutine
						// is stopped and ResumeDownload starts a fresh pair that continues with
						// what is left.
						queue_url.Enqueue (www.url);

						behaviour.StopCoroutine (download);

						//释放www
						www.Dispose ();
						www = null;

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

		while (queue_url.Count > 0) {
				
			string url = queue_url.Dequeue ();

			// GetInt gives 0 for an unknown key, so only a URL stored as 1 after a successful
			// unzip is skipped.
			int done = PlayerPrefs.GetInt (url);
			if (done == 1) {
				index++;
				continue;
			}

			www = new WWW (url);
			timeOut = Time.time;
			Debug.Log ("1. Downloading:" + url);
			yield return www;
			
			if (www != null && www.isDone) {
				//下载完成
				if (string.IsNullOrEmpty (www.error)) {
					Debug.Log ("2. Unzipping:" + url);
					try {
						UnZip (new MemoryStream (www.bytes), save_location);
					} catch (Exception) {
						// A corrupt archive goes back in the queue, as a failed download does.
						queue_url.Enqueue (url);
						www.Dispose ();
						www = null;
						continue;
					}
					Debug.Log ("3. Done:" + url);
					PlayerPrefs.SetInt (url, 1);
					index++;
				} else {
					queue_url.Enqueue (url);
				}
				www.Dispose ();
				www = null;
			}
		}

		running = false;

		if (queue_url.Count == 0) {
			if (oncomplete != null) {
				oncomplete ();
			}
		}
	}
	//::: UNZIP RUNTIME
	public static void UnZip(Stream stream, string outputPath)
	{
		// Entries are written under outputPath by plain string concatenation, so it needs a
		// trailing separator: out/ plus maps/a.png gives the folder out/maps and the file
		// out/maps/a.png.
		using (ZipInputStream zis = new ZipInputStream(stream)) 
		{
			ZipEntry entry;
			while ((entry = zis.GetNextEntry()) != null)
			{
				if (!IsRelativeEntryName(entry.Name)) {
					continue;
				}
				string dir = outputPath + Path.GetDirectoryName(entry.Name);
				string file = Path.GetFileName(entry.Name);
				if (dir.Length > 0 && !Directory.Exists(dir)) {
					Directory.CreateDirectory(dir);
				}
				// Folder entries have an empty file name and only create their folder.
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
		// Rejects empty, rooted or colon-containing names and any .. segment under either
		// separator, so a/../b is skipped.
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
