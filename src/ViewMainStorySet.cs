/*
 * Keeps the first instance as the static shared, destroys later copies, and makes the yes buttons
 * of both story popups load the album scene.
 */
using System;
using UnityEngine;


public class ViewMainStorySet : MonoBehaviour
{
    //Change Story
    public PopUpControl popUpChangeStory;
    public PopUpControl popUpSetStory;


    public static ViewMainStorySet shared;
    // Use this for initialization
    void Awake()
    {
        if (shared == null)
        {
            shared = this;
        }
        else
        {
            // Destroy takes effect later, so the lines below still point the popups' buttons at
            // this copy's handler.
            Destroy(gameObject);
        }
        popUpChangeStory.yesChangeStory.onClick = this.clickYesChangeStory;
        popUpSetStory.yesChangeStory.onClick = this.clickYesChangeStory;
    }

    void clickYesChangeStory(System.Object sender)
    {
        changeScene();
    }

    private void changeScene()
    {
        SceneLevel.Load("4-AlbumScene");
    }
  
}
