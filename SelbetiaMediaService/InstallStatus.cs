namespace Selbetia.MediaService
{
    /// <summary>
    /// 驱动安装结果
    /// </summary>
    public enum InstallStatus
    {
        Success,
        Failed,
    }
}
