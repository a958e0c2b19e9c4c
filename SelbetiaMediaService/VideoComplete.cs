/*
 * An event handler signature taking a sender and plain EventArgs.
 */
using System;

namespace Selbetia.MediaService
{
    public delegate void VideoComplete(object sender, EventArgs e);
}
