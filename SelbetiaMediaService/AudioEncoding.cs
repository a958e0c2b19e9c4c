namespace Selbetia.MediaService
{
    /// <summary>
    /// A settings section of UntitledStruct; nothing reads its values yet.
    /// </summary>
    public struct AudioEncoding
    {
    }
}
