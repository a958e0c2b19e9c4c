namespace Selbetia.MediaService
{
    /// <summary>
    /// Raised when a driver install ends; e.Status tells how, e.Data holds devcon's output.
    /// </summary>
    public delegate void InstallComplete(object sender, InstallEventArgs e);
}
