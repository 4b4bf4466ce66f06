using System;
using System.IO;
using System.Net;
using JalviNor;
using JalviNor.Forms.Common;
using JalviNor.Framework;
using JalviNor.Framework.WindowCommands;
using JalviNor.Utils;

namespace JalviNor.Framework.Commands
{
	public class DownloadUpdate : CommandBase
	{
		string _UpdateUrl;

        public WaitScreen waitScreen;

        public DownloadUpdate()
		{
			_Direction = CommandDirection.None;
		}

		public override bool IsThreaded
		{
			get { return true; }
		}

		public override int RunLevel
		{
			get { return 0; }
		}

		public string Url
		{
			get
			{
				return _UpdateUrl;
			}
			set
			{
				_UpdateUrl = value;
			}
		}

		public override void ExecuteImplementation()
		{
			String file = FileSystem.Device + @"\My Documents\SelroLor.cab";
			if (File.Exists(file))
			{
				File.Delete(file);
			}
			IntPtr gprsConnection = IntPtr.Zero;
			ProgressInfo pi = new ProgressInfo();
			pi.CurrentCount = 0;
			pi.CurrentTotal = 0;
			pi.Operation = Operation.SelroLorDownload;
			pi.OverallCount = 0;
			pi.OverallTotal = 3;
			CommandProcessor.Execute(WindowCommand.WM_PROGRESSUPDATE, 0, pi.ToIntPtr().ToInt32());

			bool succeeded = false;
			bool bGPRSConnected = false;

			// Timeout and retry loop
			// We have done it retry in the code directly not in Socket.cs as downloading is done not with Socket.cs but with HttpWebRequest
			for (int i = 0; i < 3; i++)
			{
				if (!File.Exists(file))
				{
					FileStream f = File.Open(FileSystem.Device + @"\My Documents\SelroLor0.cab", FileMode.OpenOrCreate);
					try
					{
						try
						{
							pi.OverallCount = 1;
							CommandProcessor.Execute(WindowCommand.WM_PROGRESSUPDATE, 0, pi.ToIntPtr().ToInt32());

							// Connect to GPRS
							String GPRS_URL = Messaging.GetURL("clu");
							if (gprsConnection == IntPtr.Zero)
							{
								gprsConnection = GPRS.GPRSConnect(GPRS_URL);
							}

							if (gprsConnection != IntPtr.Zero)
							{
								if (waitScreen != null)
								{
									waitScreen.Stop();
									waitScreen = null;
								}

								_UpdateUrl = _UpdateUrl.Replace("~", "-");
								HttpWebRequest http = (HttpWebRequest) HttpWebRequest.Create(_UpdateUrl);
								HttpWebResponse response = (HttpWebResponse) http.GetResponse();
								pi.OverallCount = 2;
								CommandProcessor.Execute(WindowCommand.WM_PROGRESSUPDATE, 0, pi.ToIntPtr().ToInt32());
								if (response.ContentType != "text/html")
								{
									Stream s = response.GetResponseStream();
									pi.CurrentTotal = (int) response.ContentLength;
									pi.CurrentCount = 0;
									CommandProcessor.Execute(WindowCommand.WM_PROGRESSUPDATE, 0, pi.ToIntPtr().ToInt32());
									byte[] buffer = new byte[10240];
									long numberOfBytesRead = 0;
									int size = 0;
									do
									{
										size = s.Read(buffer, 0, buffer.Length);
										numberOfBytesRead += size;
										f.Write(buffer, 0, size);
										f.Flush();
										pi.CurrentCount = (int) numberOfBytesRead;
										CommandProcessor.Execute(WindowCommand.WM_PROGRESSUPDATE, 0, pi.ToIntPtr().ToInt32());
									} while (size > 0 && numberOfBytesRead != response.ContentLength);
								}

								response.Close();
								f.Close();
								File.Move(FileSystem.Device + @"\My Documents\SelroLor0.cab", file);
								succeeded = true;	// We Succeeded, so break out of the retry loop
								break;
							}
						}
						catch (Exception ex)
						{
							if (waitScreen != null)
							{
								waitScreen.Stop();
								waitScreen = null;
							}
							Logger.LogException(ex);
						}
					}
					finally
					{
						f.Close();
						if (gprsConnection != IntPtr.Zero)
						{
							bGPRSConnected = true;
							GPRS.GPRSDisconnect(gprsConnection);
							gprsConnection = IntPtr.Zero;
						}
					}
				}
			}
			CommandProcessor.Execute(WindowCommand.WM_PROGRESSCLOSE);
			CommandProcessor.Execute(WindowCommand.WM_COMPLETE, succeeded ? 1 : 0, bGPRSConnected ? (int) UpdateCompleteValues.Updated : (int) UpdateCompleteValues.CouldNotConnectGPRS);
		}
	}
}
