/*
 * Static helpers for Unity's immediate-mode GUI that work in fractions of the screen size instead
 * of pixels. RectWithRatio and ConvertToRatio convert between fractions and pixels. OtherRatio
 * re-expresses a fraction of one screen axis as the same pixel length measured on the other axis.
 * The drawText overloads draw labels through one shared GUIStyle, scale the font against a
 * 640-pixel-wide reference and shift the text up slightly, while Button combines a texture, an
 * enlarged invisible hit area and such a label. The string helpers measure text with
 * GUIStyle.CalcSize, then wrap it onto several lines or cut it with an ellipsis.
 */
using UnityEngine;

public class GuiHelper
{
    /// <summary>
    /// All arguments are fractions of the screen. Example on 1280×720: (0.2, 0.1, 0.6, 0.5) gives a
    /// Rect at (256, 72) of size 768×360.
    /// </summary>
    public static Rect RectWithRatio(float x, float y, float width, float height)
    {
        return new Rect(Screen.width * x, Screen.height * y, Screen.width * width, Screen.height * height);
    }

    /// <summary>
    /// Inverse of RectWithRatio for a point: pixels become screen fractions.
    /// </summary>
    public static Vector2 ConvertToRatio(Vector2 position)
    {
        return new Vector2(position.x / Screen.width, position.y / Screen.height);
    }

    /// <summary>
    /// ratio chuyển đổi sang đơn vị tỷ lệ theo chiều dọc hoặc chiều ngang
    /// isInputWidth để xác định tỷ lệ nhập vào là theo chiều ngang hay chiều dọc (true nếu là theo chiều ngang )
    /// </summary>
    /// <param name="sizeRatio"></param>
    /// <param name="ratio"></param>
    /// <param name="isInputWidth"></param>
    /// <returns></returns>
    public static float OtherRatio(float sizeRatio, float ratio, bool isInputWidth = true)
    {
        // Example on 1280×720: a width fraction of 0.6 with ratio 1 becomes 0.6 × 1280/720 ≈ 1.067
        // of the height, the same 768 pixels. Passing isInputWidth false converts a height
        // fraction into a width fraction instead.
        float sizeRatioNew = 0f;
        sizeRatioNew = sizeRatio * ratio;

        if (isInputWidth)
            sizeRatioNew *= (float)Screen.width / Screen.height;
        else
            sizeRatioNew *= (float)Screen.height / Screen.width;

        return sizeRatioNew;
    }

    #region Button
    /// <summary>
    /// Draws guiStyle's normal background, then an invisible button that shows the same texture
    /// while pressed, then the text with a shadow, using guiStyle's alignment, size and colour.
    /// Empty text skips the label.
    /// </summary>
    public static bool Button(Rect rect, string text, GUIStyle guiStyle)
    {
        GUI.DrawTexture(rect, guiStyle.normal.background);

        GUIStyle style = new GUIStyle();
        style.active.background = guiStyle.normal.background;

        // The hit area extends 10% of the height beyond each edge. Example: a rect at (10,10) of
        // size 100×40 clicks as (6,6) of size 108×48.
        bool isClicked = GUI.Button(new Rect(rect.x - 0.1f * rect.height, rect.y - 0.1f * rect.height, rect.width + rect.height * 0.2f, rect.height * 1.2f), string.Empty, style);

        if(text != string.Empty)
            drawText(rect, text, true, guiStyle.alignment, guiStyle.fontSize, guiStyle.normal.textColor);

        return isClicked;
    }
    #endregion

    #region Text
    /// <summary>
    /// One style is shared and changed by every drawText call, and each call resets what it uses.
    /// Each call loads its own font into it.
    /// </summary>
    public static GUIStyle textStyle = new GUIStyle();
    /// <summary>
    /// Shadowed, unwrapped label in one fixed font. Every setting it uses is overwritten on the
    /// shared style before drawing.
    /// </summary>
    public static void drawText(Rect rect, string text, bool isShadow, TextAnchor textAnchor, float fontSize, Color color)
    {
        if(textStyle == null)
        {
            textStyle = new GUIStyle();
        }
        textStyle.font = Resources.Load("Font/migmix-1p-bold") as Font;                   

        textStyle.alignment = textAnchor;
        // Font size is scaled from a 640-pixel-wide reference and truncated to an int. Example: 20
        // on a 1280-wide screen gives 40.
        textStyle.fontSize = (int)(fontSize * Screen.width / 640);

        textStyle.wordWrap = false;

        Rect rectUpper = rect;
        // Shifts the label up by 0.002 × width² / height pixels. Example: about 4.55 pixels on
        // 1280×720.
        rectUpper.y = rect.y - GuiHelper.OtherRatio(0.002f, 1, true) * Screen.width;        

        // The black copy is drawn first, offset 1 pixel right and down, so the coloured text lands
        // on top of it.
        if(isShadow)
        {
            textStyle.normal.textColor = Color.black;
            GUI.Label(new Rect(rectUpper.x + 1, rectUpper.y + 1, rectUpper.width, rectUpper.height), text, textStyle);
        }

        textStyle.normal.textColor = color;
        GUI.Label(rectUpper, text, textStyle);
    }

    /// <summary>
    /// Same as the overload above, but loads the named font from Resources under "Font/".
    /// </summary>
    public static void drawText(Rect rect, string text, bool isShadow, TextAnchor textAnchor, string font, float fontSize, Color color)
    {
        if(textStyle == null)
        {
            textStyle = new GUIStyle();
        }
        textStyle.font = Resources.Load("Font/" + font) as Font;                   

        textStyle.alignment = textAnchor;
        textStyle.fontSize = (int)(fontSize * Screen.width / 640);

        textStyle.wordWrap = false;

        Rect rectUpper = rect;
        rectUpper.y = rect.y - GuiHelper.OtherRatio(0.002f, 1, true) * Screen.width;        

        if(isShadow)
        {
            textStyle.normal.textColor = Color.black;
            GUI.Label(new Rect(rectUpper.x + 1, rectUpper.y + 1, rectUpper.width, rectUpper.height), text, textStyle);
        }

        textStyle.normal.textColor = color;
        GUI.Label(rectUpper, text, textStyle);
    }

    /// <summary>
    /// No shadow; word wrap is on, so long text breaks within rect.
    /// </summary>
    public static void drawText(Rect rect, string text, TextAnchor textAnchor, string font, float fontSize, Color color)
    {
        if(textStyle == null)
        {
            textStyle = new GUIStyle();
        }
        textStyle.font = Resources.Load("Font/" + font) as Font;                   

        textStyle.alignment = textAnchor;
        textStyle.fontSize = (int)(fontSize * Screen.width / 640);

        textStyle.wordWrap = true;

        Rect rectUpper = rect;
        rectUpper.y = rect.y - GuiHelper.OtherRatio(0.002f, 1, true) * Screen.width;        

        textStyle.normal.textColor = color;
        GUI.Label(rectUpper, text, textStyle);
    }

    /// <summary>
    /// Does not set fontSize, so the text keeps whatever size the previous call left on the shared
    /// style.
    /// </summary>
    public static void drawText(Rect rect, string text, TextAnchor textAnchor, string font, Color color)
    {
        if(textStyle == null)
        {
            textStyle = new GUIStyle();
        }
        textStyle.font = Resources.Load("Font/" + font) as Font;                   

        textStyle.alignment = textAnchor;
        textStyle.wordWrap = true;

        Rect rectUpper = rect;
        rectUpper.y = rect.y - GuiHelper.OtherRatio(0.002f, 1, true) * Screen.width;        

        textStyle.normal.textColor = color;
        GUI.Label(rectUpper, text, textStyle);
    }

    /// <summary>
    /// Uses the caller's style unchanged and applies only the upward shift.
    /// </summary>
    public static void drawText(Rect rect, string text, GUIStyle style)
    {        
        Rect rectUpper = rect;
        rectUpper.y = rect.y - GuiHelper.OtherRatio(0.002f, 1, true) * Screen.width;        

        GUI.Label(rectUpper, text, style);
    }
    #endregion

    /// <summary>
    /// Returns null when nothing is found at path or the asset is not a Texture2D.
    /// </summary>
    public static Texture2D getNormalTexture(string path)
    {
        return Resources.Load(path) as Texture2D;
    }
    /// <summary>
    /// Thu nho text neu text qua gioi han cho
    /// </summary>
    /// <param name="str"></param>
    /// <param name="guiStyle"></param>
    /// <param name="widthLimit"></param>
    /// <returns></returns>    
    public static string fixStrWithScreen(string str, GUIStyle guiStyle, float widthLimit)
    {        
        // The limit is scaled by Constanst.textRatio before measuring. The full string's width is
        // also recorded into MainScript.textLength as text.
        widthLimit *= Constanst.textRatio;
        MainScript.textLength = guiStyle.CalcSize(new GUIContent(str)).x.ToString();
        return _fixStrWithScreen(str, guiStyle, widthLimit);
    }

    private static string _fixStrWithScreen(string str, GUIStyle guiStyle, float widthLimit)
    {
        // Adds characters until the prefix is wider than widthLimit. It keeps the part that fit
        // (at least one character) and recurses on the rest on a new line, starting at the
        // character that overflowed.
        string result = str;
        if (guiStyle.CalcSize(new GUIContent(str)).x > widthLimit)
        {
            char[] characters = str.ToCharArray();
            string s1 = string.Empty;
            string s2 = string.Empty;
            for (int i = 0; i < characters.Length; i++)
            {
                s2 += characters[i];
                
                Vector2 size = guiStyle.CalcSize(new GUIContent(s2));
                // Appends each measured prefix width to MainScript.textLength.
                MainScript.textLength = MainScript.textLength + string.Empty + size.x;
                // The i > 0 guard keeps at least one character per line, so each recursion gets a
                // shorter string and ends. Example: if "abc" fits but "abcd" does not, "abcdefg"
                // becomes "abc\ndef\ng".
                if (size.x > widthLimit && i > 0)
                {
                    result = s1 + "\n" + _fixStrWithScreen(str.Substring(i), guiStyle, widthLimit);
                    break;
                }
                s1 = s2;
            }
        }
        return result;
    }
    /// <summary>
    /// Thu nho text neu text qua gioi han cho
    /// </summary>
    /// <param name="str"></param>
    /// <param name="guiStyle"></param>
    /// <param name="widthLimit"></param>
    /// <returns></returns>
    public static string cutStrWithLimit(string str, GUIStyle guiStyle, float widthLimit)
    {
        // Keeps the longest prefix that fits the scaled limit and appends "...". The width check
        // does not include the appended dots. If even the first character overflows, the result is
        // only "...".
        widthLimit *= Constanst.textRatio;
        string result = str;
        if (guiStyle.CalcSize(new GUIContent(str)).x > widthLimit)
        {
            char[] characters = str.ToCharArray();
            string s1 = string.Empty;
            string s2 = string.Empty;
            for (int i = 0; i < characters.Length; i++)
            {
                s2 += characters[i];
                if (guiStyle.CalcSize(new GUIContent(s2)).x > widthLimit)
                {
                    result = s1 + "...";
                    break;
                }
                s1 = s2;
            }
        }
        return result;
    }
}
