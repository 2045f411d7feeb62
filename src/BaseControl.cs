using UnityEngine;

public class BaseControl : MonoBehaviour
{
    public BaseControl ()
    {
    }

    /// <summary>
    /// Sets the reference resolution to the Android size of 720x1080, so every BaseControl scene
    /// lays out against it.
    /// </summary>
    void Awake ()
    {
        Constanst.width = Constanst.widthAndr;
        Constanst.heightToAutoresize = Constanst.heightAndr;
    }

    /// <summary>
    /// Subclasses draw in customOnGUI at reference scale. The old matrix is restored afterwards so
    /// other OnGUI code is not scaled.
    /// </summary>
    void OnGUI ()
    {
        Matrix4x4 oldMatrix = GUI.matrix;
        autoResize (Constanst.width, Constanst.heightToAutoresize);
        customOnGUI ();
        GUI.matrix = oldMatrix;
    }

    protected virtual void customOnGUI ()
    {
    }

    // Tu dong chinh kich thuoc hien thi theo thien man hinh dc quy dinh phu hop cho viec viet mot gia tri
    private void autoResize (int screenWidth, int screenHeight)
    {
        // Scales each axis on its own; on a 1440x2160 screen with a 720x1080 reference, the scale
        // is 2x2.
        GUI.matrix = Matrix4x4.TRS (Vector3.zero, Quaternion.identity, new Vector3 ((float)Screen.width / screenWidth, (float)Screen.height / screenHeight, 1f));
    }
}
