/*
 * Downloads every URL in a ListFileDownload into a save folder, rebuilding as subfolders the part
 * of each URL after "uploads/". StartDownload runs NUMBER_THREADS coroutines on a MonoBehaviour
 * that the caller supplies. Each coroutine takes items from the shared list until it reports
 * IsDone, and a failed item is handed back with AddTemp. Each coroutine calls OnFinishDownload as
 * it ends, and the last one to end either starts a single resume pass over the collected failures
 * or fires the completion callback and SendMessage. Progress and error counts are static fields,
 * so every instance shares them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.IO;
using System;
using SimpleJSON;

public class FileDownloader
{
    /// <summary>
    /// Callback fired when the run ends: after the download coroutines finish with nothing left to
    /// retry, or after the resume pass.
    /// </summary>
    public delegate void CompleteDownload();
    /// <summary>
    /// Number of coroutines StartDownload launches; OnFinishDownload acts only when this many have
    /// reported in.
    /// </summary>
    public const int NUMBER_THREADS = 4;

    ListFileDownload list;
    /// <summary>
    /// Static counters shared by every FileDownloader. currentFile and errorFile count first-pass
    /// successes and failures and are never reset here. The ...Temp counters cover the resume pass,
    /// and only currentFileTemp is reset there.
    /// </summary>
    public static int currentFile;
    public static int errorFile;
    public static int maxFileTemp;
    public static int currentFileTemp;
    public static int errorFileTemp;
    public static int maxFile = 0; 
    /// <summary>
    /// Optional SendMessage target. updateMethod receives list.ProgressPercent after each saved
    /// file, and completeMethod is sent with no argument. A null or empty method name turns that
    /// message off.
    /// </summary>
    public GameObject target;
    public string updateMethod;
    public string completeMethod;

    /// <summary>
    /// Keeps the running enumerators so StopDownload can stop them. The resume coroutine reuses
    /// slot 0.
    /// </summary>
    IEnumerator[] threads = new IEnumerator[NUMBER_THREADS];
    /// <summary>
    /// Counts DownloadThread coroutines that have ended. StartDownload resets it.
    /// </summary>
    int count_finish_thread = 0;
    string path;
    CompleteDownload oncomplete;
    MonoBehaviour behaviourDownload;

    /// <summary>
    /// A null or empty save_location_path falls back to "Documents/" under
    /// Application.persistentDataPath.
    /// </summary>
    public FileDownloader(string save_location_path, ListFileDownload list, CompleteDownload oncomplete)
    {
        this.oncomplete = oncomplete;

        if (save_location_path == null || save_location_path == string.Empty)
            path = Path.Combine(Application.persistentDataPath, "Documents/");
        else
            path = save_location_path;

        this.list = list;
    }

    public int Count
    {
        get { return list.list_files.Count; }
    }

    /// <summary>
    /// Throws IOException unless file_path, fully resolved, lies under folder. Resolving both paths
    /// removes ".." segments before the comparison. Forcing a trailing separator onto the root
    /// means a sibling such as ".../Documents2" does not match the prefix ".../Documents/".
    /// </summary>
    private static void CheckInsideFolder(string folder, string file_path)
    {
        string root = Path.GetFullPath(folder + "/");
        if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()) && !root.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
            root += Path.DirectorySeparatorChar;
        if (!Path.GetFullPath(file_path).StartsWith(root, StringComparison.Ordinal))
            throw new IOException("Download path leaves the save folder: " + file_path);
    }
    /// <summary>
    /// Keeps behaviour for later use, so OnResumeDownload and StopDownload only work after this
    /// call. If the list is already done, no coroutines start and control goes straight to a resume
    /// pass or to completion.
    /// </summary>
    public void StartDownload(MonoBehaviour behaviour)
    {
        count_finish_thread = 0;

        behaviourDownload = behaviour;

        if (!list.IsDone)
        {
            // All coroutines share one list, and GetDownloadItem hands each of them its next item.
            for (int index = 0; index < NUMBER_THREADS; index++)
            {
                behaviourDownload.StartCoroutine(threads[index] = DownloadThread());
            }
        }
        else
        {
            Debug.Log("List file download = 0");
            //INSERT FILES TO RESUME
            if (list.list_files_temp.Count > 0)
            {
                OnResumeDownload();
            }
            else
            {
                list.DeletePlayerPrefsFileTemp();
                if (oncomplete != null) { oncomplete(); }
                if (target != null && completeMethod != null && !completeMethod.Equals(string.Empty))
                {
                    target.SendMessage(completeMethod);
                }
            }
        }
    }

    /// <summary>
    /// A stopped coroutine never reaches OnFinishDownload, so count_finish_thread stays below
    /// NUMBER_THREADS until the next StartDownload resets it.
    /// </summary>
    public void StopDownload()
    {
        for (int index = 0; index < NUMBER_THREADS; index++)
        {
            if (threads[index] != null)
            {
                behaviourDownload.StopCoroutine(threads[index]);
            }
        }
    }   

    /// <summary>
    /// Called once by each DownloadThread as it ends. Only the call that brings the count to
    /// NUMBER_THREADS acts: with 4 coroutines, the first three calls only log.
    /// </summary>
    public void OnFinishDownload()
    {
        count_finish_thread++;
        if (count_finish_thread == NUMBER_THREADS)
        {
            //INSERT FILES TO RESUME
            if (list.list_files_temp.Count > 0)
            {
                OnResumeDownload();
            }
            else
            {
                list.DeletePlayerPrefsFileTemp();
                if (oncomplete != null) { oncomplete(); }
                if (target != null && completeMethod != null && !completeMethod.Equals(string.Empty))
                {
                    target.SendMessage(completeMethod);
                }
            }

        }
        else
        {
            Debug.Log(" OnFinishDownload false :" + count_finish_thread + "<=>" + NUMBER_THREADS);
        } 
    }

    /// <summary>
    /// Does nothing before StartDownload has supplied a MonoBehaviour to host the coroutine.
    /// </summary>
    public void OnResumeDownload()
    {
        if (behaviourDownload != null)
        {
            behaviourDownload.StartCoroutine(threads[0] = ResumeDownloadThread());
        } 
    }

    /// <summary>
    /// Single-coroutine retry pass over the items the first pass queued with AddTemp. Each item
    /// gets up to three attempts. Example: three failures in a row queue the item again, add one to
    /// errorFileTemp and move on, while a success resets the attempt count.
    /// </summary>
    IEnumerator ResumeDownloadThread()
    {
        int index_download = 0;
        int num_Error = 0;
        // The queue is copied and then cleared before the loop, so items that fail again collect
        // in a fresh list_files_temp for SaveListURLNotDownload to store.
        List<DownloadItem> list_temp = new List<DownloadItem>();
        list_temp.AddRange(list.list_files_temp);
        list.list_files_temp.Clear();
        Debug.Log("Count Download resume  list.list_files_temp : " + list.list_files_temp.Count);
        Debug.Log("Count Download resume list_temp : " + list_temp.Count);
        
        // Progress for this pass is measured against the copied list, not the full download list.
        maxFileTemp = list_temp.Count;
        currentFileTemp = 0;
        

        while (index_download < list_temp.Count)
        {   
            DownloadItem downloadItem = list_temp[index_download];

            WWW www = new WWW(downloadItem.Url);
            // Suspends the coroutine until the request has finished.
            yield return www != null ? www : null;

            if (www != null)
            {
                // Counts as success only when the request is done, has no error and returned a
                // non-empty body. A zero-byte response is treated as a failed attempt.
                if (www.isDone && string.IsNullOrEmpty(www.error) && www.bytes != null && www.bytes.Length > 0)
                {
                    //WRITE INTO FILE
                    
                    try
                    {
                        // The local path comes from the text after the first "uploads/". Example:
                        // ".../uploads/a/b/c.png" splits into [a, b, c.png], giving full_path =
                        // path + "/a/b" and file_name "c.png". With a single segment, the file
                        // goes directly into path.
                        int i = downloadItem.Url.IndexOf("uploads/");
                        string[] sub_dirs = downloadItem.Url.Substring(i + "uploads/".Length, downloadItem.Url.Length - i - "uploads/".Length).Split(new string[] { "/" }, StringSplitOptions.RemoveEmptyEntries);

                        string full_path = sub_dirs.Length > 1 ? sub_dirs[0] : string.Empty;

                        for (int index = 1; index < (sub_dirs.Length - 1); index++)
                        {
                            full_path += "/" + sub_dirs[index];
                        }

                        full_path = path + "/" + full_path;
                        string file_name = sub_dirs[sub_dirs.Length - 1];
                        // Both checks run before any directory is created, so a rejected URL
                        // creates nothing on disk.
                        CheckInsideFolder(path, full_path);
                        CheckInsideFolder(path, full_path + "/" + file_name);

                        if (!Directory.Exists(full_path))
                        {
                            Directory.CreateDirectory(full_path);
                        }

                        list.SaveTexture(full_path + "/" + file_name, (www.bytes));

                        if (target != null && updateMethod != null && !updateMethod.Equals(string.Empty))
                        {

                            target.SendMessage(updateMethod, list.ProgressPercent);
                        }

                        num_Error = 0;
                        index_download++;
                        currentFileTemp++;
                    }
                    catch (IOException e)
                    {
                        // An IOException from the path check or from the write counts as a failed
                        // attempt, under the same three-try rule as a failed request.
                        Debug.LogError("Error catch dowload Resume " + num_Error + ">>" + e.Message);
                        ++num_Error;
                        if (num_Error >= 3)
                        {
                            num_Error = 0;                            
                            list.AddTemp(downloadItem);

                            index_download++;
                            currentFileTemp++;
                            errorFileTemp++;
                        }
                    }
                    //dispose memory
                    www.Dispose();
                    www = null;
                }
                else
                {
                    Debug.LogError("Error dowload Resume " + num_Error + ">>" + www.error);
                    www.Dispose();
                    ++num_Error;
                    if (num_Error >= 3)
                    {
                        num_Error = 0;
                        list.AddTemp(downloadItem);

                        index_download++;
                        currentFileTemp++;
                        errorFileTemp++;
                    }
                }
            }
            else
            {
                Debug.LogError("Error www= null dowload Resume" + num_Error + ">>" + www.error);
                ++num_Error;
                if (num_Error >= 3)
                {
                    num_Error = 0;
                    list.AddTemp(downloadItem);

                    index_download++;
                    currentFileTemp++;
                    errorFileTemp++;
                }
            }
        }
        //finish file and update lisfile download
        list.SaveListURLNotDownload();
        // Unlike OnFinishDownload, this fires unconditionally. Items that still fail are stored
        // for a later run and are not retried again here.
        if (oncomplete != null) { oncomplete(); }
        if (target != null && completeMethod != null && !completeMethod.Equals(string.Empty))
        {
            target.SendMessage(completeMethod);
        }
    }

    /// <summary>
    /// Download loop run by each of the NUMBER_THREADS coroutines until the shared list is done.
    /// Failures are not retried here; they go to the temp queue for the resume pass.
    /// </summary>
    IEnumerator DownloadThread()
    {
        maxFile = list.list_files.Count;

        while (!list.IsDone)
        {
            
            // Each coroutine pulls its next item from the shared list, so no two coroutines handle
            // the same item.
            DownloadItem downloadItem = list.GetDownloadItem();

            WWW www = new WWW(downloadItem.Url);
            yield return www != null ? www : null;

            if (www != null)
            {                
                if (www.isDone && string.IsNullOrEmpty(www.error) && www.bytes != null && www.bytes.Length > 0)
                {
                    //WRITE INTO FILE
                    try
                    {
                        string key = "uploads/";
                        int i = downloadItem.Url.IndexOf(key);
                        string[] sub_dirs = downloadItem.Url.Substring(i + key.Length, downloadItem.Url.Length - i - key.Length).Split(new string[] { "/" }, StringSplitOptions.RemoveEmptyEntries);

                        string full_path = sub_dirs.Length > 1 ? sub_dirs[0] : string.Empty;
                        
                        for (int index = 1; index < (sub_dirs.Length - 1); index++)
                        {
                            full_path += "/" + sub_dirs[index];
                        }

                        full_path = path + "/" + full_path;
                        string file_name = sub_dirs[sub_dirs.Length - 1];
                        CheckInsideFolder(path, full_path);
                        CheckInsideFolder(path, full_path + "/" + file_name);

                        if (!Directory.Exists(full_path))
                        {
                            Directory.CreateDirectory(full_path);
                        }

                        list.SaveTexture(full_path + "/" + file_name, (www.bytes));
                        // Counted only after SaveTexture returns without throwing.
                        currentFile++;

                        if (target != null && updateMethod != null && !updateMethod.Equals(string.Empty))
                        {
                            target.SendMessage(updateMethod, list.ProgressPercent);
                        }
                    }
                    catch (IOException e)
                    {
                        Debug.LogError("Error catch dowload " + e.Message);
                        // The item is queued for the resume pass, but errorFile is not incremented
                        // here, unlike in the two failure branches below.
                        list.AddTemp(downloadItem);
                    }
                    //dispose memory
                    www.Dispose();
                    www = null;
                }
                else
                {
                    Debug.LogError("Error dowload " + www.error);
                    www.Dispose();
                    list.AddTemp(downloadItem);
                    errorFile++;
                }
            }
            else
            {
                Debug.LogError("wwww = null Error dowload ");
                list.AddTemp(downloadItem);
                errorFile++;
            }
        }
        Debug.Log("list.IsDone");

        // Reports this coroutine's end so that the last one to finish can trigger resume or
        // completion.
        OnFinishDownload();
    }
}
