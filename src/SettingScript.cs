/*
 * Fills the settings screen with the user's login id and password from TopDataController and wires
 * three buttons. Help opens a web page. Mail passes the current Android activity and a support
 * address to a Java plugin. Serial loads the serial code scene.
 */
using UnityEngine;

public class SettingScript : MonoBehaviour
{
    public SpriteButton helpBtn;
    public TextMesh userNameTxt;
    public TextMesh passTxt;
    public SpriteButton mailBtn;
    public SpriteButton serialBtn;

    private void Start ()
    {
        helpBtn.onClick = OnTapHelpBtn;
        mailBtn.onClick = OnTapMailBtn;
        serialBtn.onClick = OnTapSerialBtn;

        TR_USERS user = TopDataController.getUser ();
        userNameTxt.text = user.login_id.ToString ();
        passTxt.text = user.password;
    }

    void OnTapHelpBtn (object sender)
    {
        Application.OpenURL("http://help.example/help.html");
    }

    void OnTapMailBtn (object sender)
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");

        AndroidJavaClass jclass = new AndroidJavaClass("jp.co.zaltavia.LoveDeath.BridgeUnity");
        // The int returned by OpenPluginEmail is discarded.
        jclass.CallStatic<int>("OpenPluginEmail", new object[] { jo,"info@support.example"} );
    }

    void OnTapSerialBtn (object sender)
    {
        SceneLevel.Load ("5-SeriaCodeScene");
    }
}
