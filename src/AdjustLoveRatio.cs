/*
 * Holds four text meshes and keeps one shared instance that survives scene loads. Awake destroys
 * any later copy, so only the first instance created stays in shared.
 */
using UnityEngine;

public class AdjustLoveRatio : MonoBehaviour
{
    public static AdjustLoveRatio shared;

    public TextMesh goodAnswer;
    public TextMesh badAnswer;
    public TextMesh reachRangeText1;
    public TextMesh reachRangeText2;

    // Use this for initialization
    void Awake()
    {
        if (shared == null)
        {
            shared = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    void adjustLove(float love)
    {
        if (love > 0)
        {

        }
        else
        {

        }
    }

}
