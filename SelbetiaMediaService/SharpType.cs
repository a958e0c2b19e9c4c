namespace Selbetia.MediaService
{
    /// <summary>
    /// Shape kinds that can be drawn on the video; the name is used as it stands.
    /// </summary>
    public enum SharpType
    {
        line,     //线
        rect,     //矩形
        text,     //文本
        ellipse,  //椭圆
        arrow,     //箭头
    }
}
