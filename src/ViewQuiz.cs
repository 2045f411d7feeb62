/*
 * A quiz popup whose option buttons all report taps through one didmakechoice delegate, with each
 * button's tag set to its array index. disableButtons switches the option buttons off, and hiding
 * the popup switches them back on.
 */
using UnityEngine;

public class ViewQuiz : SpritePopup {
    public delegate void DidMakeChoice(System.Object sender);

    public SpriteButton[] buttonOptions;
    public DidMakeChoice didmakechoice;
    public TextMesh[] labels;
    public GUIStyle guiStyle;

	void Start () {
        for (int i = 0; i < buttonOptions.Length; i++)
        {
            buttonOptions[i].onClick = OnPickAnAnswer;
            buttonOptions[i].tag = i;
        }
	}

    public void disableButtons()
    {
        for (int i = 0; i < buttonOptions.Length; i++)
        {
            buttonOptions[i].GetComponent<SpriteButton>().enabled = false;
        }
    }

    protected override void Hidening()
    {
        for (int i = 0; i < buttonOptions.Length; i++)
        {
            buttonOptions[i].GetComponent<SpriteButton>().enabled = true;
        }
    }

    void FixedUpdate()
    {
        if (!Visible)
        {
            return;
        }
    }

    void OnPickAnAnswer(System.Object sender)
    {
        if (didmakechoice != null)
        {
            // When no delegate is assigned, a tap is ignored.
            didmakechoice(sender);
        }
    }
}
