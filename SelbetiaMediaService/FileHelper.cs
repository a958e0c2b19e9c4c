using System;
using System.IO;
using System.Text;

namespace Selbetia.MediaService
{
	public class FileHelper
	{
		public static string CURRENT_DIR = AppDomain.CurrentDomain.BaseDirectory;
		/// <summary>
		/// Appends a timestamped line to a per-day file named yyyyMMdd.txt, encoded as GB2312.
		/// FileMode.Append creates only the file, so the log folder must exist. CURRENT_DIR is
		/// concatenated with "log", so it must end in a separator.
		/// </summary>
		public static void WriteLog(string text)
		{
			try
			{
				string fname = string.Format("{0}.txt", DateTime.Now.ToString("yyyyMMdd"));
				text = string.Format("[{0}]{1}{2}", DateTime.Now, text, "\r\n");
				string path = Path.Combine(CURRENT_DIR + "log", fname);
				// FileShare.ReadWrite lets other handles on the same file stay open while this one
				// writes.
				FileStream fs = new FileStream(path, FileMode.Append, FileAccess.Write, FileShare.ReadWrite);
				byte[] buffer = Encoding.GetEncoding("gb2312").GetBytes(text);
				fs.Write(buffer, 0, buffer.Length);
				fs.Flush();
				fs.Close();
			}
			catch (Exception ex)
			{
				// Only the message is kept; the original exception is not attached as inner.
				throw new Exception(string.Format("写日志文件失败，({0})", ex.Message));
			}
		}
	}
}
