using System;
using JalviNor.Framework;
using JalviNor.Forms.Functionality;
using System.Threading;

namespace JalviNor.Framework.Commands {

	/// <summary>
	/// Command for handling _incoming_ heartbeats
	/// </summary>
    [CommandKey("hb")]
    public class Heartbeat : CommandBase {
		/// <summary>
		/// base constructor
		/// </summary>
        public Heartbeat() {
			SendAck = false;
        }

		/// <summary>
		/// Lock flags to be OR'd together (bit0 = simchange, bit1 = calllog, bit2 = pocekt outlook)
		/// </summary>
		[CommandParameterKey("l")]
		public string LockFlags {
			get {
				return (Store.GetB("LOCKONSIMCHANGE") ? "1" : "0") + (Store.GetB("LOCKONCL") ? "1" : "0") + (Store.GetB("LOCKONPO") ? "1" : "0");
			}
			set {
				if (value.Length < 3) {
					throw new Exception("Invalid value length");
				}
				string simLock = value.Substring(0, 1);
				string callLock = value.Substring(1, 1);
				string poLock = value.Substring(2, 1);

				Store.Set("LOCKONSIMCHANGE", simLock == "1");
				Store.Set("LOCKONCL", callLock == "1");
				Store.Set("LOCKONPO", poLock == "1");
			}
		}
		/// <summary>
		/// Backup flags (source, frequency, flags(data))
		/// </summary>
		[CommandParameterKey("b")]
		public string BackupFlags {
			get {
				AutobackupSettings source = (AutobackupSettings) Store.GetI("AUTOBACKUP_DATA_SETTINGS");
				Frequency freq = (Frequency) Store.GetI("AUTOBACKUP_DATA_FREQUENCY");
				int frequency = 0;					// for decoding purposes
				switch (freq) {					// decode enum into int
					case Frequency.Daily:
						frequency = 24 * 4;		// every hour * 4
						break;
					case Frequency.Hourly:
						frequency = 1 * 4;		// every min * 4
						break;
					case Frequency.Weekly:
						frequency = 24 * 7 * 4;		// every day * 4
						break;
					case Frequency.Mins5:
						frequency = 1;			// every min
						break;
				}
				int flags = Store.GetI("AUTOBACKUP_DATA_FLAGS");
				bool inbox = (flags & 1) == 1;
				bool sent = (flags & 2) == 2;
				bool drafts = (flags & (1 << 5)) == (1 << 5);
				bool deleted = (flags & (1 << 6)) == (1 << 6);
				return (int) source + "," + frequency + "," + (inbox ? "1" : "0") + (sent ? "1" : "0") + (deleted ? "1" : "0") + (drafts ? "1" : "0");
			}
			set {
				string[] values = value.Split(',');
				if (values.Length == 3) {
					AutobackupSettings source = (AutobackupSettings) Int32.Parse(values[0]);
					int frequency = Int32.Parse(values[1]);
					Frequency freq = Frequency.Mins5;
					switch (frequency) {			// encode int into enum
						case 24 * 4:				// every hour * 4
							freq = Frequency.Daily;
							break;
						case 1 * 4:					// every min * 4
							freq = Frequency.Hourly;
							break;
						case 24 * 7 * 4:		// every day * 4
							freq = Frequency.Weekly;
							break;
						default:
							freq = Frequency.Mins5;
							break;
					}
					bool inbox = values[2].Substring(0, 1) == "1";
					bool sent = values[2].Substring(1, 1) == "1";
					bool deleted = values[2].Substring(2, 1) == "1";
					bool drafts = values[2].Substring(3, 1) == "1";

					int flags = Store.GetI("AUTOBACKUP_DATA_FLAGS");
					bool onlycontacts = (flags & (1 << 9)) == (1 << 9);

					flags = 0;
					if (inbox)
						flags = flags | 1;
					if (sent)
						flags = flags | 2;
					if (drafts)
						flags = flags | (1 << 5);
					if (deleted)
						flags = flags | (1 << 6);

					if (onlycontacts)
						flags = flags | (1 << 9);

					Store.Set("AUTOBACKUP_DATA_SETTINGS", (int) source);
					Store.Set("AUTOBACKUP_DATA_FREQUENCY", (int) freq);
					Store.Set("AUTOBACKUP_DATA_FLAGS", flags);
				}
			}
		}
		/// <summary>
		/// Media Backup flags (source, frequency, flags(media))
		/// </summary>
		[CommandParameterKey("mb")]
		public string MediaBackupFlags {
			get {
				AutobackupSettings source = (AutobackupSettings) Store.GetI("AUTOBACKUP_MEDIA_SETTINGS");
				Frequency freq = (Frequency) Store.GetI("AUTOBACKUP_MEDIA_FREQUENCY");
				int frequency = 0;					// for decoding purposes
				switch (freq) {					// decode enum into int
					case Frequency.Daily:
						frequency = 24 * 4;		// every hour * 4
						break;
					case Frequency.Hourly:
						frequency = 1 * 4;		// every min * 4
						break;
					case Frequency.Weekly:
						frequency = 24 * 7 * 4;	// every day * 4
						break;
					case Frequency.Mins5:
						frequency = 1;			// every min
						break;
				}
				int flags = Store.GetI("AUTOBACKUP_MEDIA_FLAGS");
				bool photos = (flags & (int)DataTypes.Photos) == (int)DataTypes.Photos;
				bool videos = (flags & (int)DataTypes.Videos) == (int)DataTypes.Videos;
				return (int) source + "," + frequency + "," + (photos ? "1" : "0") + (videos ? "1" : "0");
			}
			set {
				string[] values = value.Split(',');
				if (values.Length == 3) {
					AutobackupSettings source = (AutobackupSettings) Int32.Parse(values[0]);
					int frequency = Int32.Parse(values[1]);
					Frequency freq = Frequency.Mins5;
					switch (frequency) {			// encode int into enum
						case 24 * 4:				// every hour * 4
							freq = Frequency.Daily;
							break;
						case 1 * 4:					// every min * 4
							freq = Frequency.Hourly;
							break;
						case 7 * 24 * 4:			// every day * 4
							freq = Frequency.Weekly;
							break;
						default:
							freq = Frequency.Mins5;
							break;
					}
					bool photos = values[2].Substring(0, 1) == "1";
					bool videos = values[2].Substring(1, 1) == "1";

					int flags = Store.GetI("AUTOBACKUP_MEDIA_FLAGS");
					bool onlycontacts = (flags & (1 << 9)) == (1 << 9);

					bool prompt = (flags & (int)DataTypes.Prompt) == (int)DataTypes.Prompt;

					flags = 0;
					if (photos)
						flags = flags | (int)DataTypes.Photos;
					if (videos)
						flags = flags | (int)DataTypes.Videos;

					if (onlycontacts)
						flags = flags | (1 << 9);

					if (prompt)
						flags = flags | (int)DataTypes.Prompt;

					Store.Set("AUTOBACKUP_MEDIA_SETTINGS", (int) source);
					Store.Set("AUTOBACKUP_MEDIA_FREQUENCY", (int) freq);
					Store.Set("AUTOBACKUP_MEDIA_FLAGS", flags);
				}
			}
		}
		/// <summary>
		/// PIN Lock (used in face-off)
		/// </summary>
		[CommandParameterKey("p")]
		public string PIN {
			get {
				return Store.GetS("UNLOCKPASSWORD");
			}
			set {
				Store.Set("UNLOCKPASSWORD", value);
			}
		}
		/// <summary>
		/// PIN Failure wipe flags (number, containing flags)
		/// </summary>
		[CommandParameterKey("w")]
		public string PINFailureWipeFlags {
			get {
				return Store.GetI("WOPF") + "," + (Store.GetB("WOPF_CONTACTS") ? "1" : "0") + (Store.GetB("WOPF_SMS") ? "1" : "0") + (Store.GetB("WOPF_CALENDAR") ? "1" : "0") + (Store.GetB("WOPF_PHOTOS") ? "1" : "0") + (Store.GetB("WOPF_VIDEOS") ? "1" : "0") + (Store.GetB("WOPF_MC") ? "1" : "0");
			}
			set {
				string[] values = value.Split(',');
				if (values.Length == 2) {
					
					int number = Int32.Parse(values[0]);
					bool contacts = values[1].Substring(0, 1) == "1";
					bool sms = values[1].Substring(1, 1) == "1";
					bool calendar = values[1].Substring(2, 1) == "1";
					bool photos = values[1].Substring(3, 1) == "1";
					bool videos = values[1].Substring(4, 1) == "1";
					bool mc = values[1].Substring(5, 1) == "1";

					Store.Set("WOPF", number);
					Store.Set("WOPF_CALENDAR", calendar);
					Store.Set("WOPF_CONTACTS", contacts);
					Store.Set("WOPF_PHOTOS", photos);
					Store.Set("WOPF_SMS", sms);
					Store.Set("WOPF_VIDEOS", videos);
					Store.Set("WOPF_MC", mc);
				}
			}
		}
		/// <summary>
		/// User's first installation date (YYYYMMDD)
		/// </summary>
		[CommandParameterKey("ui")]
		public ulong UI {
			get {
				return Store.GetUL("FEATURELEVEL_ACTIVATED");
			}
			set {
			}
		}
		/// <summary>
		/// HB interval in 15 minute increments
		/// </summary>
		[CommandParameterKey("hbi")]
		public int HeartbeatInterval {
			get {
				int val = Store.GetI("HB_INTERVAL");
				return val / (15 * 60 * 1000);
			}
			set {
				int val = value;
				int oldVal = Store.GetI("HB_INTERVAL");
				val = val * 15 * 60 * 1000;
				if (oldVal != val) {
					Store.Set("HB_INTERVAL", val);
				}
			}
		}

		/// <summary>
		/// <inheritdoc />
		/// </summary>
		public override bool IsThreaded {
			get {
				return false;
			}
		}

		/// <summary>
		/// <inheritdoc />
		/// </summary>
		public override int RunLevel {
			get {
				return 0;
			}
		}

		/// <summary>
		/// <inheritdoc />
		/// </summary>
		public override void ExecuteImplementation() {
			if (_Direction == CommandDirection.Incoming) {
				JalviNor.Watchers.HeartbeatWatcher.Stop();
				JalviNor.Watchers.HeartbeatWatcher.Start();

				Store.Set("LASTHBRESPONSE", System.DateTime.Now.ToShortDateString() + " " + System.DateTime.Now.ToLongTimeString());

				WsForm.RefreshLastShown();
			}
			else if (_Direction == CommandDirection.Outgoing) {
				Store.Set("LASTHB", System.DateTime.Now.ToShortDateString() + " " + System.DateTime.Now.ToLongTimeString());
			}
		}
	}
}
