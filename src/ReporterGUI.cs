/*
 * Each OnGUI call is forwarded to the sibling Reporter component cached in Awake.
 */
using UnityEngine;


public class ReporterGUI : MonoBehaviour {

    private Reporter reporter;

    private void Awake()
    {
        reporter = gameObject.GetComponent<Reporter>();
    }

    private void OnGUI()
    {
        reporter.OnGUIDraw();
    }

}
