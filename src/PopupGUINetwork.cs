/*
 * Shows a network error popup drawn in OnGUI, which slides down from above the screen to a centred
 * position through an iTween value animation. Awake stores the first instance in the static popup
 * field so other code can call ShowPopupGUI. Pressing OK plays a sound effect, hides the popup and
 * runs the optional callback.
 */
using UnityEngine;

public class PopupGUINetwork : MonoBehaviour {
    public static PopupGUINetwork popup = null;

    private Rect rectUpdate;
    private Rect rectFrom;
    private Rect rectTo;

    public bool isShowNetworkErrorPopup;

    private System.Action callback;

    // Use this for initialization
    void Start () {
        // Zero-sized until OnUpdatePopup receives the first tween value.
        rectUpdate = new Rect(0, 0, 0, 0);
        // Both rects are 0.6 of the screen wide and centred horizontally, with a height of the
        // same pixel length (via OtherRatio). rectTo is centred vertically; rectFrom sits as far
        // above the top edge as rectTo sits below it.
        rectFrom = GuiHelper.RectWithRatio(0.2f, -(1 - GuiHelper.OtherRatio(0.6f, 1, true)) / 2, 0.6f, GuiHelper.OtherRatio(0.6f, 1, true));
        rectTo = GuiHelper.RectWithRatio(0.2f, (1 - GuiHelper.OtherRatio(0.6f, 1, true)) / 2, 0.6f, GuiHelper.OtherRatio(0.6f, 1, true)); 
    }

    void Awake()
    {
        // Only the first instance becomes the shared popup.
        if (popup == null) { popup = this; }
    }
    // Update is called once per frame
    void Update () {
        
    }

    void OnGUI()
    {
        if (isShowNetworkErrorPopup)
        {
            
            // Textures are loaded through Resources on every GUI pass.
            GUI.DrawTexture(rectUpdate, GuiHelper.getNormalTexture("JP-Real/4-Album/bg_popup"));            

            GUI.DrawTexture(new Rect(rectUpdate.x + 0.2f * rectUpdate.width, rectUpdate.y + 0.1f * rectUpdate.height, 0.6f * rectUpdate.width, 0.6f * rectUpdate.height), GuiHelper.getNormalTexture("JP-Real/Network/textnetwork"));

            GUI.DrawTexture(new Rect(rectUpdate.x + 0.3f * rectUpdate.width, rectUpdate.y + 0.75f * rectUpdate.height, 0.4f * rectUpdate.width, 0.15f * rectUpdate.height - 5), GuiHelper.getNormalTexture("JP-Real/4-Album/btn_ok"));
            // The invisible button uses exactly the OK texture's rect, in the lower middle of the
            // popup.
            if (GUI.Button(new Rect(rectUpdate.x + 0.3f * rectUpdate.width, rectUpdate.y + 0.75f * rectUpdate.height, 0.4f * rectUpdate.width, 0.15f * rectUpdate.height - 5), string.Empty, GUIStyle.none))
            {
                BGMManager.bgmManager.SE.PlayOneShot(BGMManager.bgmManager.SE.clip);
                isShowNetworkErrorPopup = false;
                // Moves the popup back to its start position so the next show slides in again,
                // before the callback runs.
                rectUpdate = rectFrom;
                if (callback != null)       
                    callback();                 
            }
        }
    }

    /// <summary>
    /// Receives each interpolated Rect from the tween started in ShowPopupGUI.
    /// </summary>
    void OnUpdatePopup(Rect rect)
    {
        rectUpdate = rect;
    }

    /// <summary>
    /// Show popup GUI with callback ok when finish press OK button
    /// </summary>
    /// <param name="callback"></param>
    public void ShowPopupGUI(System.Action callback)
    {
        iTween.ValueTo(gameObject, iTween.Hash("from", rectFrom,
                                                  "to", rectTo,
                                                  "time", 0.5f,
                                                  "onupdatetarget", gameObject,
                                                  "onupdate", "OnUpdatePopup",
                                                  "easetype", iTween.EaseType.easeOutBack,
                                                  "onupdateparams", rectFrom));
        // A later call replaces any earlier callback.
        this.callback = callback;
        isShowNetworkErrorPopup = true;
    }

    /// <summary>
    /// Just Show popup GUI
    /// </summary>
    public void ShowPopupGUI()
    {
        iTween.ValueTo(gameObject, iTween.Hash("from", rectFrom,
                                                  "to", rectTo,
                                                  "time", 0.5f,
                                                  "onupdatetarget", gameObject,
                                                  "onupdate", "OnUpdatePopup",
                                                  "easetype", iTween.EaseType.easeOutBack,
                                                  "onupdateparams", rectFrom));
        // Clears any callback left over from an earlier show.
        this.callback = null;
        isShowNetworkErrorPopup = true;
    }
}
