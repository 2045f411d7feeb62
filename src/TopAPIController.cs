/*
 * Wraps the server calls of the start-up flow and the download of master data. CheckMasterModify
 * sends the three stored update timestamps and records which parts changed, the new server times,
 * and the zip and resource links. DownloadData reads that state, so it needs a prior successful
 * check. Requests go through ServiceAPI.shared and answer through delegates. The zip step reports
 * through the stored mOnDownloading and mOnCompleteDownload fields, and the file step through
 * method names set on topMonoBehaviour's object. A step writes its timestamp to PlayerPrefs only
 * after it completes, and the next check sends those values back.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using Object = UnityEngine.Object;

public class TopAPIController
{
    #region device_api
    public const string API_CHECK_DEVICE_EXIST = "Users/checkDeviceExist";
    public delegate void CheckDeviceExistDelegate(string user_id, string token_id, int new_ap, StatusCode status_code);

    /// <summary>
    /// Asks the server whether this device is registered. The outer Success only means the request
    /// itself worked. The code then replaces status_code with the server's own status_code element,
    /// so oncomplete gets codes such as DeviceExisted or DeviceNotExisted. User id, token and
    /// new_ap are filled only for DeviceExisted and otherwise stay empty or 0. A non-numeric new_ap
    /// or status_code makes int.Parse throw inside the callback.
    /// </summary>
    public void CheckDeviceExist(string device_id, string device_type, CheckDeviceExistDelegate oncomplete)
    {
        string url = Settings.ServerURL + API_CHECK_DEVICE_EXIST;
        Dictionary<string, string> data = new Dictionary<string, string>();
        data.Add("device_id", device_id);
        data.Add("device_type", device_type);

        ServiceAPI.shared.api_request(url, data, RequestMethod.POST, (XmlNode node_data, StatusCode status_code) =>
        {
            string user_id = string.Empty;
            string token_id = string.Empty;
            int new_ap = 0;
            if (status_code == StatusCode.Success)
            {
                XmlNode error_code = Utilities.GetNode(node_data, "status_code");
                status_code = (StatusCode)int.Parse(error_code.InnerText);
                if (status_code == StatusCode.DeviceIDInvalid)
                {
                }
                if (status_code == StatusCode.DeviceTypeInvalid)
                {
                }
                if (status_code == StatusCode.DatabaseWasProblem)
                {
                }
                if (status_code == StatusCode.DeviceExisted)
                {
                    XmlNode rs = Utilities.GetNode(node_data, "results");
                    user_id = Utilities.GetNodeText(rs, "user_id");
                    token_id = Utilities.GetNodeText(rs, "token_id");
                    new_ap = int.Parse(Utilities.GetNodeText(rs, "new_ap"));
                }
                if (status_code == StatusCode.DeviceNotExisted)
                {
                }
            }

            if (oncomplete != null)
            {
                oncomplete(user_id, token_id, new_ap, status_code);
            }
        });
    }
    #endregion device_api

    #region call_api_check_master_modify

    public const string API_CHECK_MASTER_MODIFY = "Masters/checkMasterTablesModify";
    public delegate void CheckMasterModifyDelegate(
        StatusCode status_code);
    /// <summary>
    /// CheckMasterModify sets these to true when the table, resource files or zips need
    /// downloading. This class only ever sets them to true, so a later check that shows no changes
    /// does not clear them.
    /// </summary>
    public bool isDLTable = false;
    public bool isDLFile = false;
    public bool isDLZip = false;

    private XmlNodeList dlFileNodeList;
    private XmlNodeList dlZipNodeList;
    /// <summary>
    /// Must be assigned before DownloadData runs for DLZip or DLFile. It is handed to UnZipUtils
    /// and FileDownloader, and its game object is the target of the file step's updateDownloadFile
    /// and completeDownloadFile names.
    /// </summary>
    public MonoBehaviour topMonoBehaviour;
    private string tbServerTime = string.Empty;
    /// <summary>
    /// These hold times from the last check. DownloadData stores each one under last_update,
    /// file_last_update or zip_last_update once its step completes, and the next check sends them
    /// back.
    /// </summary>
    private string lastUpdateTime = string.Empty;
    private string fileLastUpdateTime = string.Empty;
    private string zipLastUpdateTime = string.Empty;
    /// <summary>
    /// The parameter order differs from the posted fields: zip first, then table, then file
    /// timestamps.
    /// </summary>
    public void CheckMasterModify(string zip_last_update, string last_update, string file_last_update,
     CheckMasterModifyDelegate oncomplete)
    {
        string url = Settings.ServerURL + API_CHECK_MASTER_MODIFY;
        Dictionary<string, string> data = new Dictionary<string, string>();
        data.Add("last_update", last_update);
        data.Add("file_last_update", file_last_update);
        data.Add("zip_last_update", zip_last_update);

        ServiceAPI.shared.api_request(url, data, RequestMethod.POST, (XmlNode node_data, StatusCode status_code) =>
        {
            if (status_code == StatusCode.Success)
            {
                XmlNode error_code = Utilities.GetNode(node_data, "status_code");
                // Replaces the transport result with the server's code, so oncomplete sees
                // MTHasChanged, MTNoChanges, DatimeInvalid or another server value rather than
                // Success.
                status_code = (StatusCode)int.Parse(error_code.InnerText);

                if (status_code == StatusCode.MTNoChanges)
                {

                }

                if (status_code == StatusCode.MTHasChanged)
                {
                    isDLTable = true;
                    tbServerTime = Utilities.GetNode(node_data, "server_time").InnerText;
                }

                if (status_code == StatusCode.DatimeInvalid)
                {

                }
                // The resource and zip lists and their timestamps are read whatever server code
                // came back, so files or zips can be flagged even when the table is unchanged. A
                // list with at least one link element sets its flag.
                XmlNode rsDLFile = Utilities.GetNode(node_data, "results_resource");
                dlFileNodeList = Utilities.GetNodeList(rsDLFile, "link");
                lastUpdateTime = Utilities.GetNode(node_data, "last_update").InnerText;
                fileLastUpdateTime = Utilities.GetNode(node_data, "file_last_update").InnerText;
                if ((dlFileNodeList).Count > 0)
                    isDLFile = true;
                XmlNode rsDlZip = Utilities.GetNode(node_data, "results_zip");
                dlZipNodeList = Utilities.GetNodeList(rsDlZip, "link");
                zipLastUpdateTime = Utilities.GetNode(node_data, "zip_last_update").InnerText;
                if ((dlZipNodeList).Count > 0)
                    isDLZip = true;

            }

            if (oncomplete != null)
            {
                oncomplete(status_code);
            }
        });
    }
    #endregion call_api_check_master_modify

    #region call_download

    public const string API_GENERATE_MASTER = "Masters/generateMasterTablesForSqlite3";

    public delegate void DownloadingDelegate(float percent, DownloadType downloadType);
    public delegate void DownloadedDelegate(DownloadType downloadType, StatusCode status_code);

    public enum DownloadType
    {
        DLFile,
        DLTable,
        DLZip,
    }

    private DownloadingDelegate mOnDownloading;
    private DownloadedDelegate mOnCompleteDownload;

    /// <summary>
    /// Runs one download step and reports through the two delegates. They are also stored in fields
    /// for the zip callbacks, so a later call replaces them. When a step's flag is false, the step
    /// is reported finished at once with progress 1 and Success. This is how a no-change check
    /// still walks through all three steps in TopScript.
    /// </summary>
    public void DownloadData(DownloadType downloadType, DownloadingDelegate onDownloading, DownloadedDelegate onCompleteDownload)
    {
        mOnDownloading = onDownloading;
        mOnCompleteDownload = onCompleteDownload;
        if (downloadType == DownloadType.DLTable)
        {

            if (isDLTable)
            {
                string url = Settings.ServerURL + API_GENERATE_MASTER;

                ServiceAPI.shared.api_request_download(url, null, RequestMethod.GET, (byte[] data, StatusCode status_code) =>
                {
                    if (status_code == StatusCode.Success)
                    {
                        // On Success the downloaded bytes become the master database. Any other
                        // code falls back to cloneDB, and the failure code is still passed on.
                        ILocalData.MasterDBQuery().saveDB(data);
                    }
                    else
                    {
                        ILocalData.MasterDBQuery().cloneDB();
                    }

                    if (onDownloading != null)
                        onDownloading(1, downloadType);

                    if (onCompleteDownload != null)
                    {
                        onCompleteDownload(downloadType, status_code);
                        // last_update advances only on success and only when a completion delegate
                        // was given, so a failed table download is retried by the next check.
                        if (status_code == StatusCode.Success)
                        {
                            PlayerPrefs.SetString("last_update", lastUpdateTime);
                        }
                    }

                });
            }
            else
            {
                if (onDownloading != null)
                    onDownloading(1, downloadType);
                if (onCompleteDownload != null)
                {
                    onCompleteDownload(downloadType, StatusCode.Success);
                    // Nothing was downloaded, but the check's time is still recorded as the
                    // table's last update.
                    PlayerPrefs.SetString("last_update", lastUpdateTime);
                }

            }
        }
        if (downloadType == DownloadType.DLZip)
        {
            if (isDLZip)
            {
                // Builds one entry per non-empty link, all sharing the zip timestamp. They are
                // unpacked under the persistent data folder, and progress returns through
                // updateDownloadZip and completeDownloadZip.
                List<ZipDownloadEntry> list = new List<ZipDownloadEntry>();
                foreach (var dlZipNode in dlZipNodeList)
                {
                    if (dlZipNode != null && !string.IsNullOrEmpty(((XmlNode)dlZipNode).InnerText))
                    {
                        string link_dl = ((XmlNode)dlZipNode).InnerText;
                        ZipDownloadEntry entry = new ZipDownloadEntry(link_dl, zipLastUpdateTime);
                        string namezip = entry.file_name.ToLower();

                        list.Add(entry);
                    }
                }
                Debug.Log("still dl zip");
                UnZipUtils utils = new UnZipUtils(topMonoBehaviour);
                string direc = Application.persistentDataPath + "/";
                utils.StartDownloadAndUnzip(list, direc, updateDownloadZip, completeDownloadZip);
            }
            else
            {
                // Unlike the table step, skipping zips does not write zip_last_update.
                Debug.Log("pass dl zip");
                if (onDownloading != null)
                    onDownloading(1, downloadType);
                if (onCompleteDownload != null)
                {
                    onCompleteDownload(downloadType, StatusCode.Success);

                }
            }
        }
        if (downloadType == DownloadType.DLFile)
        {
            if (isDLFile)
            {
                // Indices count only accepted links: for links a, empty, b the items get 0 and 1.
                List<DownloadItem> list = new List<DownloadItem>();
                int i = 0;
                foreach (var node in dlFileNodeList)
                {
                    if (node != null && !string.IsNullOrEmpty(((XmlNode)node).InnerText))
                    {
                        DownloadItem item = new DownloadItem();
                        item.index = i;
                        item.link = ((XmlNode)node).InnerText;
                        list.Add(item);
                        i++;
                    }
                }
                string destination = Path.Combine(Application.persistentDataPath, string.Empty);
                // The download list starts with the items from ListFileDownload.GetListItem and
                // then adds the new links. For a check time T, its serialized form and count are
                // saved under FileDownload_T and FileDownload_T_Count.
                var files = new ListFileDownload();
                files.timeDownload = fileLastUpdateTime;
                var listglobal = ListFileDownload.GetListItem();
                if (listglobal != null && listglobal.Count > 0)
                {
                    files.AddRange(listglobal);
                }
                if (list != null && list.Count > 0)
                {
                    files.AddRange(list);
                }

                if (files.list_files != null && files.list_files.Count > 0)
                {
                    PlayerPrefs.SetString("FileDownload_"+fileLastUpdateTime, files.GetListFileDownload());
                }

                PlayerPrefs.SetString("FileDownload_"+fileLastUpdateTime+"_Count", files.list_files.Count.ToString());
                
                // file_last_update is written in this completion delegate, apart from the
                // completeDownloadFile name that TopScript uses to judge success.
                FileDownloader downloader = new FileDownloader(destination, files, new FileDownloader.CompleteDownload(() =>
                {
                    PlayerPrefs.SetString("file_last_update", fileLastUpdateTime);

                }));
                // These strings equal the names of TopScript's private progress and completion
                // methods on topMonoBehaviour's object, so renaming either side breaks the match.
                downloader.updateMethod = "updateDownloadFile";
                downloader.target = topMonoBehaviour.gameObject;
                downloader.completeMethod = "completeDownloadFile";
                downloader.StartDownload(topMonoBehaviour);

            }
            else
            {
                if (onDownloading != null)
                    onDownloading(1, downloadType);
                if (onCompleteDownload != null)
                {
                    onCompleteDownload(downloadType, StatusCode.Success);
                }
            }
        }



    }

    /// <summary>
    /// Holds the last progress reported by UnZipUtils, which completeDownloadZip reads to decide
    /// the outcome.
    /// </summary>
    private float percentDownloadZip = 0;
    private void updateDownloadZip(float percent)
    {
        percentDownloadZip = percent;
        mOnDownloading(percent, DownloadType.DLZip);
    }
    private void completeDownloadZip()
    {
        // A completion below full progress counts as failure. A last report of 0.98 gives Failed
        // and leaves zip_last_update unchanged, while 1 gives Success and stores the zip time.
        if (percentDownloadZip < 1)
        {
            mOnCompleteDownload(DownloadType.DLZip, StatusCode.Failed);
        }
        else {

            mOnCompleteDownload(DownloadType.DLZip, StatusCode.Success);
            PlayerPrefs.SetString("zip_last_update", zipLastUpdateTime);
        }
    }


    #endregion call_download
}
