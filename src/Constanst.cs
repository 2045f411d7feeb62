/// <summary>
/// Global, mutable screen sizes and display strings. BaseControl.Awake copies widthAndr and
/// heightAndr into width and heightToAutoresize. Its OnGUI then scales the GUI matrix by the real
/// screen size divided by those two values. Each format string takes one {0} argument.
/// </summary>
public static class Constanst
{
    public static int width = 640;
    public static int height = 960;
    public static int heightIP5 = 1136;
    public static int widthAndr = 720;
    public static int heightAndr = 1080;
    public static int widthAndrReti = 1080;
    public static int heightToAutoresize;
    public static int widthToAutoresize;
    public static float widthRatio;
    public static float textRatio;
    public static readonly string popUpReachRangeText1Format = "第{0}话解锁";
    public static readonly string popUpReachRangeText2Format = "亲密度{0}%达成！！";
    public static readonly string text_1 = "一";
    public static readonly string text_2 = "二";
    public static readonly string text_3 = "三";
    public static readonly string text_4 = "终";

    public static float defaultPosition = 273;
}
