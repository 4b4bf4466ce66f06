/*
 * Keeps a small persistent key/value store of bool, int, long, ulong and string values in two
 * files: an index file of fixed 109-byte records and a data file of raw value bytes. Set and the
 * typed getters all go through _LoadRecordByName, which finds a record by its lower-cased name and
 * caches it in a shared Hashtable. Reads decode the bytes once and keep the decoded value on the
 * cached record. The static constructor must finish first: it takes a named mutex, opens both
 * files exclusively, and on first run seeds the store from an embedded config resource.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using System.IO;
using System.Collections;
using System.Runtime.InteropServices;
using System.Threading;

namespace JalviNor.Framework
{
    public class Store
    {
        /// <summary>
        /// In-memory copy of one index record plus its decoded value; Value stays null until _Get
        /// first reads the data bytes.
        /// </summary>
        private class Record
        {
            public string Name;
            public int DataIndex;
            public int Size;
            /// <summary>
            /// Type tag stored in byte 108 of the index record: 1 bool, 2 int, 3 string, 4 long, 5
            /// ulong.
            /// </summary>
            public byte Flag;
            /// <summary>
            /// Byte offset of this record inside the index file, used to patch its fields in place.
            /// </summary>
            public int FileIndex;
            public object Value;

            public Record()
            {
                // 100 matches none of the type tags, so the first Set on a new record always
                // writes the flag byte to the index file.
                Flag = 100;
                Value = null;
            }
        }

        /// <summary>
        /// Index record layout: bytes 0-99 hold the NUL-padded UTF-8 name, 100-103 the data offset,
        /// 104-107 the data size, and 108 the type flag.
        /// </summary>
        private const int RecordSize = 109;
        private static FileStream _IndexStream;
        private static FileStream _DataStream;
        /// <summary>
        /// Cache from lower-cased name to Record; also the lock object that every read and write
        /// takes.
        /// </summary>
        private static Hashtable _StoreMap;
        private static Object _Sync;
        const string Tag = "Store ";
		public const int ERROR_ALREADY_EXISTS = 183;
		 [DllImport("coredll.dll", EntryPoint = "CreateMutex", SetLastError = true)]
        public static extern IntPtr CreateMutex(IntPtr lpMutexAttributes, bool bInitialOwner, String lpName);

        [DllImport("coredll.dll", EntryPoint = "ReleaseMutex")]
        public static extern bool ReleaseMutex(IntPtr hMutex);

        internal static void Log(string message)
        {
        }

        /// <summary>
        /// Runs before any other Store member, so every caller sees open streams and seeded
        /// defaults.
        /// </summary>
        static Store()
        {
            _Sync = new Object();

            IntPtr mutexAttr = new IntPtr(0);
			// Asks for ownership of a named mutex that other processes share; ERROR_ALREADY_EXISTS
			// means another holder created it first.
			IntPtr mutex = CreateMutex(mutexAttr, true, "TC_WS_MUTEX");

			int win32Error = Marshal.GetLastWin32Error();
			// Polls once a second, closing and re-creating the handle each time, until the mutex
			// is created without the already-exists error.
			while ( mutex != IntPtr.Zero && win32Error == ERROR_ALREADY_EXISTS) 
			{
				Logger.Log(Tag, "Waiting for release of mutex");
				Utils.Win32.CloseHandle(mutex);
				mutex = CreateMutex(mutexAttr, true, "TC_WS_MUTEX");
				win32Error = Marshal.GetLastWin32Error();
				Thread.Sleep(1000);
			}

            _StoreMap = new Hashtable();

            lock (_StoreMap)
            {
                Logger.Log(Tag, "Created hashtable");
                if (!Directory.Exists(Utils.FileSystem.SelroLor))
                {
                    Directory.CreateDirectory(Utils.FileSystem.SelroLor);
                    Logger.Log(Tag, "Created directory");
                }

                bool loadData = false;
                // The first-run check has to happen before File.Open, because OpenOrCreate would
                // create the index file and hide a fresh install.
                if (!File.Exists(Path.Combine(Utils.FileSystem.SelroLor, "StoreIndex.db")))
                {
                    loadData = true;
                    Logger.Log(Tag, "Load data is true");
                }

                // FileShare.None keeps other processes from opening either file while this process
                // holds the streams.
                _IndexStream = File.Open(Path.Combine(Utils.FileSystem.SelroLor, "StoreIndex.db"), FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
                _DataStream = File.Open(Path.Combine(Utils.FileSystem.SelroLor, "StoreData.db"), FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);

                Logger.Log(Tag, "Opened streams");

                if (loadData == true)
                {
                    // On first run every config entry is written, then the sequence numbers and
                    // key ID are set to zero-based strings.
                    LoadData(true);
                    Logger.Log(Tag, "Getting zero");
                    string keyID = Utils.NumberFormat.GetBaseNumberStringfromInt(0, 4);
                    string zero = Utils.NumberFormat.GetBaseNumberStringfromInt(0, 3);                    

                    Logger.Log(Tag, "Got zero");

                    Set("SERVERSEQNO",zero);

                    Logger.Log(Tag, "Set server sequence number");

                    Set("CLIENTSEQNO", zero);
                    Logger.Log(Tag, "Set client sequence number");

                    Set("KEYID", keyID);
                    Logger.Log(Tag, "Key ID reset to: " + keyID);                    

                    Logger.Log(Tag, "Set keyid");                   
                }

                // A stored REPARSE_CONFIG of true re-reads the config, but only entries marked for
                // a forced write get written.
                if (GetB("REPARSE_CONFIG") == true)
                    LoadData(false);

                string newToken = GetS("MIGRATION_V3_OLD_TOKEN");
                string oldToken = GetS("WS_MSG_PREFIX");
                Logger.Log(Tag, "New Token " + newToken);
                Logger.Log(Tag, "Old Token " + oldToken);

                // GetS never returns null, so two missing keys compare equal as empty strings and
                // also set MIGRATION_REQUIRED.
                if (newToken.Equals(oldToken))
                {

                    Logger.Log(Tag, "migration required");
                    Set("MIGRATION_REQUIRED", true);
                }

                Logger.Log(Tag, "Exit from constructor");

				// Releases and closes the mutex only after all seeding and checks are done, so
				// another process waiting on it sees a fully initialised store.
				if (mutex != IntPtr.Zero ) 
				{
					if ( ReleaseMutex(mutex)) {
						Logger.Log(Tag, "mutex released " );
					}
					Utils.Win32.CloseHandle(mutex);
				}
            }
        }


        /// <summary>
        /// Each non-empty config line has the form name;TYPE;value with an optional fourth field;
        /// it needs at least three fields or the indexing below throws.
        /// </summary>
        private static void LoadData(bool forceOverwrite)
        {
            // Load all the data from "Framework/config.txt"
            StreamReader sr = new StreamReader(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("DorvoTia.Framework.config.txt"));
            string line = "";
            while ((line = sr.ReadLine()) != null)
            {
                line = line.Trim();
                if (line == "")
                    continue;
                
				Logger.Log("Line is: " + line);
                Logger.Log(Tag, "Line is : " + line);
                string[] values = line.Split(';');
                Logger.Log(Tag, "Line split into " + values.Length + " parts");

                for (int i = 0; i < values.Length; i++)
                {
                    values[i] = values[i].Trim();
                }
                Logger.Log(Tag, "Trimmed all parts");

                object obj = null;
                // Any type word other than INT, BOOL, LONG or ULONG is kept as a string, so the
                // entry is stored with string flag 3.
                if (values[1] == "INT")
                {
                    Logger.Log("Parsing " + values[2] + " as int");
                    obj = int.Parse(values[2]);
                }
                else if (values[1] == "BOOL")
                {
                    Logger.Log("Parsing " + values[2] + " as bool");
                    obj = bool.Parse(values[2]);
                }
				else if (values[1] == "LONG")
                {
                    Logger.Log("Parsing " + values[2] + " as long");
                    obj = long.Parse(values[2]);
                }
                else if (values[1] == "ULONG")
                {
                    Logger.Log("Parsing " + values[2] + " as ulong");
                    obj = ulong.Parse(values[2]);
                }
                else
                {
                    Logger.Log("Parsing " + values[2] + " as string");
                    obj = values[2];
                }

                bool forceWrite = false;
                // A fourth field such as "true" forces the write even when forceOverwrite is
                // false; it must parse as a bool.
                if (values.Length == 4)
                {
                    forceWrite = bool.Parse(values[3]);
                }

                if (forceOverwrite || forceWrite)
                {
                    Logger.Log("Writing value: " + values[0] + "," + obj.ToString());
                    Set(values[0], obj);
                    Logger.Log("Wrote value: " + values[0] + "," + obj.ToString());
                }
            }
            sr.Close();
        }

        /// <summary>
        /// strName is passed by ref and lower-cased here, so callers such as Set go on to use the
        /// lower-cased name too.
        /// </summary>
        private static Record _LoadRecordByName(ref string strName)
        {
            strName = strName.ToLower();

            if (_StoreMap.ContainsKey(strName))
                return (Record)_StoreMap[strName];

            long length = _IndexStream.Length;
            // Whole records only; a trailing partial record is ignored. The scan is linear, so a
            // miss reads every record.
            long recordCount = (length / RecordSize);
            for (long i = 0; i < recordCount; ++i)
            {
                _IndexStream.Seek(i * RecordSize, SeekOrigin.Begin);
                byte[] bytes = new byte[RecordSize];
                _IndexStream.Read(bytes, 0, bytes.Length);
                // Names are stored NUL-padded to 100 bytes, so the padding is trimmed before
                // comparing.
                string name = Encoding.UTF8.GetString(bytes, 0, 100).Trim('\0').ToLower();
                if (name == strName)
                {
                    Record r = new Record();
                    r.Name = name;
                    r.DataIndex = BitConverter.ToInt32(bytes, 100);
                    r.Size = BitConverter.ToInt32(bytes, 104);
                    r.Flag = bytes[108];
                    // For example, the record at i = 2 starts at byte 218, so its flag sits at
                    // byte 326.
                    r.FileIndex = (int)(i * RecordSize);
                    _StoreMap.Add(name, r);
                    return r;
                }
            }

            return null;
        }

        private static void _LoadDataByRecord(ref Record r)
        {
            // Reads exactly Size bytes from DataIndex; the caller decodes them by the record's
            // flag.
            _DataStream.Seek(r.DataIndex, SeekOrigin.Begin);
            byte[] value = new byte[r.Size];
            _DataStream.Read(value, 0, value.Length);
            r.Value = value;
        }

        /// <summary>
        /// A value that fits in the slot already reserved is written over it in place; a larger one
        /// gets a new slot appended at the end of the data file.
        /// </summary>
        private static void _StoreDataByRecord(ref Record r, ref byte[] data)
        {
            // Example: a string slot of 3 bytes ("ab" plus NUL) receiving "abcd" plus NUL (5
            // bytes) moves to the end, and the index gets the new offset and size. A new record
            // has Size 0, so its first write always takes this branch.
            if (data.Length > r.Size)
            {
                r.DataIndex = (int)_DataStream.Length;
                r.Size = data.Length;

                _DataStream.SetLength(r.DataIndex + data.Length);

                byte[] temp = BitConverter.GetBytes(r.DataIndex);
                // Data offset and size are adjacent in the record (bytes 100 and 104), so the
                // second write follows the first without a seek.
                _IndexStream.Seek(r.FileIndex + 100, SeekOrigin.Begin);
                _IndexStream.Write(temp, 0, temp.Length);
                temp = BitConverter.GetBytes(r.Size);
                _IndexStream.Write(temp, 0, temp.Length);
                _IndexStream.Flush();
            }

            // A shorter value leaves older bytes after it inside the slot, and Size is not
            // reduced.
            _DataStream.Seek(r.DataIndex, SeekOrigin.Begin);
            _DataStream.Write(data, 0, data.Length);
            _DataStream.Flush();
        }

        private static object _Get(string strName)
        {
            object ret = null;
            
            lock (_StoreMap)
            {
                Record r = _LoadRecordByName(ref strName);
                if (r == null)
                    return null;

                // A cached Value means the bytes were already read and decoded, so the data file
                // is not touched again.
                if (r.Value == null)
                {
                    _LoadDataByRecord(ref r);

                    byte[] data = (byte[])r.Value;
                    // A flag outside 1 to 5 leaves Value as the raw byte array.
                    switch (r.Flag)
                    {
                        case 1: // bool
                            r.Value = BitConverter.ToBoolean(data, 0);
                            break;
                        case 2: // int
                            r.Value = BitConverter.ToInt32(data, 0);
                            break;
                        case 3: // string
                            // Takes the text up to the first NUL, which drops leftover bytes from
                            // a longer earlier value that shared the slot.
                            r.Value = System.Text.RegularExpressions.Regex.Match(
                                    Encoding.UTF8.GetString(data, 0, data.Length),
                                    @"(.*?)\0", System.Text.RegularExpressions.RegexOptions.Singleline).Groups[1].Value;

                            break;
                        case 4: // long
                            r.Value = BitConverter.ToInt64(data, 0);
                            break;
                        case 5: // ulong
                            r.Value = BitConverter.ToUInt64(data, 0);
                            break;
                    }
                }
                ret = r.Value;
            }

            return ret;
        }

        public static void Set(string strName, object value)
        {
            lock (_StoreMap)
            {
                Record r = _LoadRecordByName(ref strName);

                byte flag = 0;
                byte[] data = null;

                // Tests run in order, so an int or enum value lands in flag 2. Any other type
                // returns without writing anything.
                if (value is bool)
                {
                    flag = 1;
                    data = BitConverter.GetBytes((bool)value);
                }
                else if (value is int || value is Enum)
                {
                    flag = 2;
                    data = BitConverter.GetBytes((int)value);
                }
                else if (value is long)
                {
                    flag = 4;
                    data = BitConverter.GetBytes((long)value);
                }
                else if (value is ulong)
                {
                    flag = 5;
                    data = BitConverter.GetBytes((ulong)value);
                }
                else if (value is string)
                {
                    flag = 3;
                    // The trailing NUL marks where the string ends when _Get reads it back.
                    data = Encoding.UTF8.GetBytes(value + "\0");
                }
                else
                {
                    return;
                }

                // New names get a fresh 109-byte record appended to the index file. Only the name
                // is written here; the flag, offset and size follow below.
                if (r == null)
                {
                    r = new Record();
                    r.Name = strName + "\0";
                    r.Size = 0;
                    long length = _IndexStream.Length;
                    _IndexStream.SetLength(length + RecordSize);
                    r.FileIndex = (int)length;
                    _IndexStream.Seek(length, SeekOrigin.Begin);
                    byte[] name = Encoding.UTF8.GetBytes(strName);
                    byte[] temp = new byte[100];
                    // The UTF-8 encoded name has to fit in the 100-byte name field.
                    Array.Copy(name, 0, temp, 0, name.Length);
                    _IndexStream.Write(temp, 0, temp.Length);
                    _IndexStream.Flush();
                }

                // The flag is rewritten only when the value's type changes, for example an int key
                // later set to a string.
                if (r.Flag != flag)
                {
                    r.Flag = flag;
                    _IndexStream.Seek(r.FileIndex + 108, SeekOrigin.Begin);
                    _IndexStream.WriteByte(flag);
                }

                // The cached Value is updated before the write, so later reads return it without
                // decoding.
                r.Value = value;
                _StoreDataByRecord(ref r, ref data);
            }
        }

        public static object GetO(string strName)
        {
            return _Get(strName);
        }

        public static string GetS(string strName)
        {
            // Concatenating with "" turns a missing key into an empty string and any other stored
            // type into its ToString text.
            return _Get(strName) + "";
        }

        /// <summary>
        /// Missing keys give int.MinValue. A key stored as another type makes the unboxing cast
        /// throw InvalidCastException.
        /// </summary>
        public static int GetI(string strName)
        {
            object obj = _Get(strName);
            if (obj == null)
                return int.MinValue;
            else
                return (int)obj;
        }

        public static long GetL(string strName)
        {
            object obj = _Get(strName);
            if (obj == null)
                return long.MinValue;
            else
                return (long)obj;
        }

        /// <summary>
        /// ulong.MinValue is 0, so a missing key cannot be told apart from a stored zero.
        /// </summary>
        public static ulong GetUL(string strName)
        {
            object obj = _Get(strName);
            if (obj == null)
                return ulong.MinValue;
            else
                return (ulong)obj;
        }

        /// <summary>
        /// Missing keys read as false and are logged.
        /// </summary>
        public static bool GetB(string strName)
        {
            object obj = _Get(strName);
            if (obj == null)
            {
                Logger.Log(Tag, " GetB String not found:" + strName);
                return false;
            }
            else
                return (bool)obj;
        }
    }
}
