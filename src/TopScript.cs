/*
 * Drives the title screen's start-up sequence. Start builds a TopAPIController, then reloadScene
 * checks the master data. On a usable answer the table, zip and file downloads run one after
 * another through OnDownloaded, and OnDownloading shows progress from (1/3) to (3/3). After the
 * file step, the device check decides what comes next. A known device downloads its user database
 * and shows the start button, and an unknown one shows the register or restore menu. Any network
 * failure opens a popup whose retry reruns reloadScene from the top.
 */
using System.Collections;
using UnityEngine;

public class TopScript : MonoBehaviour
{
    public SpriteButton buttonTapStart;
    public SpritePopup popupUpdate;
    public SpriteButton prologue1;
    public SpriteButton prologue2;
    public GameObject update;
    public GameObject loading;
    public RegisterScript groupRegister;
    public RestoreScript groupRestore;
    public GameObject menuSelect;
    /// <summary>
    /// Defaults to ClearAll, which makes Start delete every PlayerPrefs key. The stored update
    /// times are lost, so the next check starts from empty values.
    /// </summary>
    public ClearStatus clearStatus = ClearStatus.ClearAll;
    public SpriteButton buttonRegister;
    public SpriteButton buttonRestore;
    public GameObject appVersion;
    /// <summary>
    /// Holds the last file progress from updateDownloadFile. completeDownloadFile treats anything
    /// below 1 as failure.
    /// </summary>
    private float percentDownloadFile = 0;
    public TextMesh percentTextmesh;
    public enum ClearStatus
    {
        none,
        ClearAll
    }

    private CheckDeviceExisted checkDeviceExisted;
    public enum CheckDeviceExisted
    {
        DeviceExisted,
        DeviceNotExisted
    }
    private TopAPIController topAPIController;
    private TR_USERS tr_user;

    private void Start()
    {
        if (clearStatus == ClearStatus.ClearAll)
        {
            PlayerPrefs.DeleteAll();
        }
        // topMonoBehaviour must be set before any download runs, because the zip and file steps
        // hand it on and the file step names methods of this object.
        topAPIController = new TopAPIController();
        topAPIController.topMonoBehaviour = this;
        reloadScene();

        buttonTapStart.onClick = OnTapStartButton;
        groupRegister.onregistercomplete = OnRegisterComplete;
        groupRestore.onrestorecomplete = OnRestoreComplete;
        
        buttonRegister.onClick = OnTap_buttonRegister;
        buttonRestore.onClick = OnTap_buttonRestore;
    }

    void OnTap_buttonRegister(object sender)
    {
        groupRegister.gameObject.SetActive(true);
        menuSelect.SetActive(false);
        
    }
    void OnTap_buttonRestore(object sender)
    {
        groupRestore.gameObject.SetActive(true);
        menuSelect.SetActive(false);
        
    }

    public void CheckDeviceExist()
    {
        reloadScene();
    }

    /// <summary>
    /// A fresh registration reveals prologue2 and then loads the user database, and GetUserDB ends
    /// the flow.
    /// </summary>
    void OnRegisterComplete(string user_id, string token)
    {
        prologue2.gameObject.SetActive(true);
        MainAPIController.DownloadUserDB(user_id, token, GetUserDB);
    }
    void OnRestoreComplete()
    {
        this.SetTapButtonVisible(true, 0);
    }

    /// <summary>
    /// Runs after the user database download. On Success it reads the user through
    /// TopDataController, sets the tutorial pref when tutorial equals 1, and shows the start
    /// button. Codes other than Success, Failed and RequestTimeOut do nothing.
    /// </summary>
    void GetUserDB(StatusCode status_code)
    {
        if (status_code == StatusCode.Success)
        {
            if (TopDataController.getUser().tutorial == 1)
            {
                PlayerPrefs.SetInt("tutorial35", 1);
            }
            this.SetTapButtonVisible(true, 0);
        }
        else if (status_code == StatusCode.Failed || status_code == StatusCode.RequestTimeOut)
        {
            showNetworkError();
        }
    }

    IEnumerator SetPopupLoadingVisible(bool visible, float time)
    {
        yield return new WaitForSeconds(time);
        popupUpdate.SetVisible(visible);
        loading.SetActive(visible);
    }
    IEnumerator SetUpdateVisible(bool visible, float time)
    {
        yield return new WaitForSeconds(time);
        loading.SetActive(visible);
        update.SetActive(!visible);
    }
    void SetTapButtonVisible(bool visible, float time)
    {
        buttonTapStart.gameObject.SetActive(visible);
    }

    void OnTapPrologue1(object sender)
    {
        prologue1.gameObject.SetActive(false);
        buttonTapStart.gameObject.SetActive(false);
        menuSelect.SetActive(true);
    }
    void OnTapStartButton(object sender)
    {
        SceneLevel.Load("2-MainScene");
    }
    void CheckStatusDeviceExist()
    {
        if (checkDeviceExisted == CheckDeviceExisted.DeviceExisted)
        {
        }
        else if (checkDeviceExisted == CheckDeviceExisted.DeviceNotExisted)
        {
            buttonTapStart.gameObject.SetActive(false);
            menuSelect.SetActive(true);
        }
        buttonTapStart.gameObject.SetActive(false);
    }
    /// <summary>
    /// The loading popup is hidden first in every case. DeviceExisted starts the user database
    /// download and DeviceNotExisted opens the menu. Invalid id or type and request failures all
    /// show the network popup.
    /// </summary>
    private void OnCompleteCheckDeviceExist(string user_id, string token, int new_ap, StatusCode status_code)
    {
        StartCoroutine(SetPopupLoadingVisible(false, 0));
        if (status_code == StatusCode.DeviceExisted)
        {
            MainAPIController.DownloadUserDB(user_id, token, GetUserDB);
            checkDeviceExisted = CheckDeviceExisted.DeviceExisted;
        }
        else if (status_code == StatusCode.DeviceNotExisted)
        {
            checkDeviceExisted = CheckDeviceExisted.DeviceNotExisted;
            menuSelect.SetActive(true);
        }
        else if (status_code == StatusCode.DeviceIDInvalid)
        {
            showNetworkError();
        }
        else if (status_code == StatusCode.DeviceTypeInvalid)
        {
            showNetworkError();
        }
        else if (status_code == StatusCode.RequestTimeOut || status_code == StatusCode.Failed)
        {
            showNetworkError();
        }
    }

    private void GetTypeTutorial()
    { 
    }
    /// <summary>
    /// Both MTHasChanged and MTNoChanges go on to the table step, because DownloadData reports an
    /// unneeded step as finished at once. Codes such as DatimeInvalid match neither check, so
    /// nothing further happens.
    /// </summary>
    private void OnCompleteCheckMasterModify(StatusCode status_code)
    {
        if (status_code == StatusCode.MTHasChanged || status_code == StatusCode.MTNoChanges)
        {

            StartCoroutine(SetPopupLoadingVisible(true, 0));
            topAPIController.DownloadData(TopAPIController.DownloadType.DLTable, OnDownloading, OnDownloaded);
        }
        if (status_code == StatusCode.Failed || status_code == StatusCode.RequestTimeOut)
        {
            showNetworkError();
        }
    }

    /// <summary>
    /// Maps 0, 1 and 2 to the table, zip and file steps, and ignores other values.
    /// </summary>
    private void DownloadData(int downloadIndexFlag)
    {
        switch (downloadIndexFlag)
        {
            case 0:
                topAPIController.DownloadData(TopAPIController.DownloadType.DLTable, OnDownloading, OnDownloaded);
                break;
            case 1:
                topAPIController.DownloadData(TopAPIController.DownloadType.DLZip, OnDownloading, OnDownloaded);
                break;
            case 2:
                topAPIController.DownloadData(TopAPIController.DownloadType.DLFile, OnDownloading, OnDownloaded);
                break;
        }

    }

    private void OnDownloading(float percent, TopAPIController.DownloadType downloadType)
    {
        if (downloadType == TopAPIController.DownloadType.DLTable)
        {
            // The value is truncated: 0.456 becomes 45, shown as (1/3) 45%.
            percentTextmesh.text = "(1/3) " + ((int)(percent * 100) + "%");

        }
        if (downloadType == TopAPIController.DownloadType.DLZip)
        {
            percentTextmesh.text = "(2/3) " + ((int)(percent * 100) + "%");
        }
        if (downloadType == TopAPIController.DownloadType.DLFile)
        {
            percentTextmesh.text = "(3/3) " + ((int)(percent * 100) + "%");
        }
    }

    /// <summary>
    /// Chains the steps in the order table, zip, file. After the files succeed, the image cache is
    /// cleared and the device check runs, leading to OnCompleteCheckDeviceExist. A failed step
    /// stops the chain and shows the network popup.
    /// </summary>
    private void OnDownloaded(TopAPIController.DownloadType downloadType, StatusCode status_code)
    {

        if (status_code == StatusCode.Success)
        {
            if (downloadType == TopAPIController.DownloadType.DLTable)
            {
                DownloadData(1);
            }
            if (downloadType == TopAPIController.DownloadType.DLZip)
            {
                DownloadData(2);
            }
            if (downloadType == TopAPIController.DownloadType.DLFile)
            {
                ImageCache.GetInstance().clearCache();
                topAPIController.CheckDeviceExist(DeviceIDManager.GetDeviceID(), DeviceIDManager.GetDeviceType(), OnCompleteCheckDeviceExist);
            }
        }
        else
            if (status_code == StatusCode.Failed || status_code == StatusCode.RequestTimeOut)
            {
                showNetworkError();
            }
    }

    private void showNetworkError()
    {
        StartCoroutine(SetPopupLoadingVisible(false, 0));
        // The retry action is reloadScene, so a retry restarts from the master check rather than
        // from the failed step.
        PopupNetwork.popup.ShowPopup(StatusCode.Failed, reloadScene);
    }

    private void reloadScene()
    {
        // Sends the stored timestamps, which each completed download step updates in PlayerPrefs.
        topAPIController.CheckMasterModify(PlayerPrefs.GetString("zip_last_update"), PlayerPrefs.GetString("last_update"), PlayerPrefs.GetString("file_last_update"), OnCompleteCheckMasterModify);
    }
    /// <summary>
    /// Its name matches the updateMethod string set in TopAPIController's file step, so keep the
    /// two in step.
    /// </summary>
    private void updateDownloadFile(float percent)
    {
        percentDownloadFile = percent;
        OnDownloading(percent, TopAPIController.DownloadType.DLFile);
    }
    /// <summary>
    /// Its name matches the completeMethod string. The last reported progress decides the outcome,
    /// so a run ending at 0.99 is reported as Failed.
    /// </summary>
    private void completeDownloadFile()
    {
        if (percentDownloadFile < 1)
        {
            OnDownloaded(TopAPIController.DownloadType.DLFile, StatusCode.Failed);
        }
        else
        {
            OnDownloaded(TopAPIController.DownloadType.DLFile, StatusCode.Success);
        }
    }
}
