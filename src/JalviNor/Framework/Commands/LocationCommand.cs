using System;
using JalviNor.Utils;

namespace JalviNor.Framework.Commands {
	/// <summary>
	/// Command for setting location settings
	/// </summary>
    [CommandKey("l")]
    public class Location : CommandBase {
		/// <summary>
		/// Base constructor
		/// </summary>
        public Location() {
			SendLocationInAck = true;
        }

		/// <summary>
		/// Sending Frequency value (base 10, in minutes)
		/// </summary>
		[CommandParameterKey("sf")]
		public int SendingFrequency {
			get {
				return Store.GetI("LOCATION_SENDING_FREQ");
			}
			set {
				Store.Set("LOCATION_SENDING_FREQ", value);
			}
		}
		/// <summary>
		/// Location recording frequency (base 10, in min)
		/// </summary>
		[CommandParameterKey("lf")]
		public int RecordingFrequency {
			get {
				return Store.GetI("LOCATION_RECORDING_FREQ");
			}
			set {
				Store.Set("LOCATION_RECORDING_FREQ", value);
			}
		}
		/// <summary>
		/// The number of times to send location packets (base 10)
		/// </summary>
		[CommandParameterKey("ts")]
		public int TimesToSend {
			get {
				return Store.GetI("LOCATION_TIMES_TO_SEND");
			}
			set {
				Store.Set("LOCATION_TIMES_TO_SEND", value);
			}
		}
		/// <summary>
		/// Location list, delimited by semicolons, and each list is delimited by commas. HTTP will return full location data, SMS will only return long/lat
		/// </summary>
		[CommandParameterKey("li")]
		public string LocationList {
			get {
				string LocationList = Store.GetS("LOCATION_LIST");
				if (Channel == ChannelType.HTTP || Channel == ChannelType.ANY)		// Http
					return LocationList;
				else {									// Sms
					string locString = "";
					string[] locs = LocationList.Split(';');
					int len = locs.Length;
					int i = 1;
					foreach (string loc in locs) {
						if (i == 1) {
							locString = locString + loc;
						}
						else {
							string[] parts = loc.Split(',');		// Don't have to reasemble it, we're not modifying it or anything
							string longitude = parts[0];
							string latitude = parts[1];
							string altitude = parts[2];
							string speed = parts[3];
							string course = parts[4];
							string time = parts[5];

							if (locString != "")		// first entry
								locString += ";";

							if (course != "") {			// not google maps

								locString += ",,,," + course + "," + time;

							} else
								locString += loc;
						}
						i++;
					}
					return locString;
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
                JalviNor.Watchers.LocationWatcher.Stop();
                JalviNor.Watchers.LocationWatcher.Start();
            }
		}
	}
}
