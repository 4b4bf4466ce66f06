/*
 * Wraps one native contact record that is reached through wscore.dll entry points, and exposes its
 * id, name, birthday, e-mail, address and telephone fields as properties. Instances come only from
 * GetContactById or CreateContact. These pass the private constructors a native handle obtained
 * with POOMApp.Application, and every later call goes through that handle in pContact. Getters
 * fetch a field from native code on first read and cache it in the matching private field. Setters
 * update the cache, push the value to native code and call Save at once, so each assignment is its
 * own save. Dispose closes the handle when it is nonzero.
 */
using System;
using System.Runtime.InteropServices;
namespace JalviNor.Utils.POOM
{
	/// <summary>
	/// Callers should dispose each instance, for example with a using block, because disposing is
	/// the only path here that calls the native close entry for the handle.
	/// </summary>
	public class Contact:IDisposable	
	{
		/// <summary>
		/// int.MinValue means the id has not been read yet. GetContactById fills this from its
		/// argument. CreateContact leaves it at the marker, so the first read of ID asks native
		/// code.
		/// </summary>
		private int _ID=int.MinValue;
		
		/// <summary>
		/// For each string cache below, null means the field has not been fetched yet. After a
		/// setter runs, the field holds at least an empty string, so a field that has been set is
		/// never fetched again.
		/// </summary>
		private String _FirstName=null;
        private String _MiddleName=null;
		private String _LastName=null;
		private String _Suffix=null;
		private String _JobTitle=null;
        /// <summary>
        /// DateTime.MinValue means the birthday has not been fetched yet. A birthday that really
        /// equals MinValue, or an assignment of MinValue, makes every later read go back to native
        /// code.
        /// </summary>
        private DateTime _BirthDay=DateTime.MinValue;
		private String _Body=null;
		private String _WebPage=null;
		private String _Email1Address=null;
        private String _Email2Address=null;
        private String _Email3Address=null;
		private String _CompanyName=null;
		private String _Department=null;
		private String _BusinessAddressStreet=null;
		private String _BusinessAddressCity=null;
		private String _BusinessAddressState=null;
		private String _BusinessAddressPostalCode=null;
		private String _BusinessAddressCountry=null;
		private String _HomeAddressStreet=null;
		private String _HomeAddressCity=null;
		private String _HomeAddressState=null;
		private String _HomeAddressPostalCode=null;
		private String _HomeAddressCountry=null;
		private String _Business2TelephoneNumber=null;
		private String _BusinessFaxNumber=null;
		private String _BusinessTelephoneNumber=null;
		private String _CarTelephoneNumber=null;
		private String _Home2TelephoneNumber=null;
		private String _HomeFaxNumber=null;
		private String _HomeTelephoneNumber=null;
		private String _MobileTelephoneNumber=null;
		private String _PagerNumber=null;
		
		
		/// <summary>
		/// Takes the application handle and an existing record id and returns a handle to that
		/// record. The handle is stored in pContact.
		/// </summary>
		[DllImport("wscore.dll", EntryPoint="GetContact")]
		private static extern IntPtr _GetContact( IntPtr pApp, int id);

		/// <summary>
		/// Returns a handle for a new record. Its id is learned later through Get_Contact_ID.
		/// </summary>
		[DllImport("wscore.dll", EntryPoint="CreateContact")]
		private static extern IntPtr _CreateContact( IntPtr pApp);
		
		/// <summary>
		/// Persists the record behind the handle. Save calls it, and so does every property setter
		/// through Save.
		/// </summary>
		[DllImport("wscore.dll", EntryPoint="SaveContact")]
		private static extern void _SaveContact(IntPtr pContact);
		
		/// <summary>
		/// Releases the native handle. It is called from Dispose only when the handle is nonzero.
		/// </summary>
		[DllImport("wscore.dll", EntryPoint="CloseContact")]
		private static extern void _CloseContact(IntPtr pContact);
		
		/// <summary>
		/// Every Get entry takes a pointer-sized buffer that native code fills with a string
		/// pointer. Every Set entry takes the string pointer itself. Each field below follows this
		/// pair pattern except the id, which is returned directly, and the birthday, which uses a
		/// SYSTEMTIME buffer.
		/// </summary>
		[DllImport("wscore.dll")]
		private static extern void Get_Contact_LastName(IntPtr pContact, IntPtr b);
		[DllImport("wscore.dll")]
		private static extern void Set_Contact_LastName(IntPtr pContact, IntPtr b);

		[DllImport("wscore.dll")]
		private static extern void Get_Contact_MiddleName(IntPtr pContact, IntPtr b);
		[DllImport("wscore.dll")]
		private static extern void Set_Contact_MiddleName(IntPtr pContact, IntPtr b);

		[DllImport("wscore.dll")]
		private static extern void Get_Contact_FirstName(IntPtr pContact, IntPtr b);
		[DllImport("wscore.dll")]
		private static extern void Set_Contact_FirstName(IntPtr pContact, IntPtr b);

		[DllImport("wscore.dll")]
		private static extern void Get_Contact_Suffix(IntPtr pContact, IntPtr b);
		[DllImport("wscore.dll")]
		private static extern void Set_Contact_Suffix(IntPtr pContact, IntPtr b);

		[DllImport("wscore.dll")]
		private static extern void Get_Contact_JobTitle(IntPtr pContact, IntPtr b);
		[DllImport("wscore.dll")]
		private static extern void Set_Contact_JobTitle(IntPtr pContact, IntPtr b);

		/// <summary>
		/// Returns the id as a plain int with no buffer. The ID getter calls it only while _ID
		/// still holds the int.MinValue marker.
		/// </summary>
		[DllImport("wscore.dll")]
		private static extern int Get_Contact_ID(IntPtr pContact);

		[DllImport("wscore.dll")]
		private static extern void Get_Contact_Body(IntPtr pContact, IntPtr b);
		[DllImport("wscore.dll")]
		private static extern void Set_Contact_Body(IntPtr pContact, IntPtr b);

		[DllImport("wscore.dll")]
		private static extern void Get_Contact_WebPage(IntPtr pContact, IntPtr b);
		[DllImport("wscore.dll")]
		private static extern void Set_Contact_WebPage(IntPtr pContact, IntPtr b);

		
		/// <summary>
		/// Both birthday entries take a pointer to a block the size of Win32.SYSTEMTIME. Native
		/// code fills it for Get, and the managed side fills it before the call for Set.
		/// </summary>
		[DllImport("wscore.dll")]
		private static extern void Get_Contact_Birthday(IntPtr pContact, IntPtr st);
		[DllImport("wscore.dll")]
		private static extern void Set_Contact_Birthday(IntPtr pContact, IntPtr st);
		
		
		[DllImport("wscore.dll")]
		private static extern void Get_Contact_Email1(IntPtr pContact, IntPtr b);
		[DllImport("wscore.dll")]
		private static extern void Set_Contact_Email1(IntPtr pContact, IntPtr b);


		[DllImport("wscore.dll")]
		private static extern void Get_Contact_Email2(IntPtr pContact, IntPtr b);
		[DllImport("wscore.dll")]
		private static extern void Set_Contact_Email2(IntPtr pContact, IntPtr b);


		[DllImport("wscore.dll")]
		private static extern void Get_Contact_Email3(IntPtr pContact, IntPtr b);
		[DllImport("wscore.dll")]
		private static extern void Set_Contact_Email3(IntPtr pContact, IntPtr b);


		[DllImport("wscore.dll")]
		private static extern void Get_Contact_CompanyName(IntPtr pContact, IntPtr b);
		[DllImport("wscore.dll")]
		private static extern void Set_Contact_CompanyName(IntPtr pContact, IntPtr b);

		[DllImport("wscore.dll")]
		private static extern void Get_Contact_Department(IntPtr pContact, IntPtr b);
		[DllImport("wscore.dll")]
		private static extern void Set_Contact_Department(IntPtr pContact, IntPtr b);

		[DllImport("wscore.dll")]
		private static extern void Get_Contact_BusinessAddressStreet(IntPtr pContact, IntPtr b);
		[DllImport("wscore.dll")]
		private static extern void Set_Contact_BusinessAddressStreet(IntPtr pContact, IntPtr b);

		[DllImport("wscore.dll")]
		private static extern void Get_Contact_BusinessAddressCity(IntPtr pContact, IntPtr b);
		[DllImport("wscore.dll")]
		private static extern void Set_Contact_BusinessAddressCity(IntPtr pContact, IntPtr b);

		[DllImport("wscore.dll")]
		private static extern void Get_Contact_BusinessAddressState(IntPtr pContact, IntPtr b);
		[DllImport("wscore.dll")]
		private static extern void Set_Contact_BusinessAddressState(IntPtr pContact, IntPtr b);

		[DllImport("wscore.dll")]
		private static extern void Get_Contact_BusinessAddressPostalCode(IntPtr pContact, IntPtr b);
		[DllImport("wscore.dll")]
		private static extern void Set_Contact_BusinessAddressPostalCode(IntPtr pContact, IntPtr b);

		[DllImport("wscore.dll")]
		private static extern void Get_Contact_BusinessAddressCountry(IntPtr pContact, IntPtr b);
		[DllImport("wscore.dll")]
		private static extern void Set_Contact_BusinessAddressCountry(IntPtr pContact, IntPtr b);

		[DllImport("wscore.dll")]
		private static extern void Get_Contact_HomeAddressStreet(IntPtr pContact, IntPtr b);
		[DllImport("wscore.dll")]
		private static extern void Set_Contact_HomeAddressStreet(IntPtr pContact, IntPtr b);

		[DllImport("wscore.dll")]
		private static extern void Get_Contact_HomeAddressCity(IntPtr pContact, IntPtr b);
		[DllImport("wscore.dll")]
		private static extern void Set_Contact_HomeAddressCity(IntPtr pContact, IntPtr b);

		[DllImport("wscore.dll")]
		private static extern void Get_Contact_HomeAddressState(IntPtr pContact, IntPtr b);
		[DllImport("wscore.dll")]
		private static extern void Set_Contact_HomeAddressState(IntPtr pContact, IntPtr b);

		[DllImport("wscore.dll")]
		private static extern void Get_Contact_HomeAddressPostalCode(IntPtr pContact, IntPtr b);
		[DllImport("wscore.dll")]
		private static extern void Set_Contact_HomeAddressPostalCode(IntPtr pContact, IntPtr b);

		[DllImport("wscore.dll")]
		private static extern void Get_Contact_HomeAddressCountry(IntPtr pContact, IntPtr b);
		[DllImport("wscore.dll")]
		private static extern void Set_Contact_HomeAddressCountry(IntPtr pContact, IntPtr b);


		[DllImport("wscore.dll")]
		private static extern void Get_Contact_Business2TelephoneNumber(IntPtr pContact, IntPtr b);
		[DllImport("wscore.dll")]
		private static extern void Set_Contact_Business2TelephoneNumber(IntPtr pContact, IntPtr b);

		[DllImport("wscore.dll")]
		private static extern void Get_Contact_BusinessFaxNumber(IntPtr pContact, IntPtr b);
		[DllImport("wscore.dll")]
		private static extern void Set_Contact_BusinessFaxNumber(IntPtr pContact, IntPtr b);


		[DllImport("wscore.dll")]
		private static extern void Get_Contact_BusinessTelephoneNumber(IntPtr pContact, IntPtr b);
		[DllImport("wscore.dll")]
		private static extern void Set_Contact_BusinessTelephoneNumber(IntPtr pContact, IntPtr b);


		[DllImport("wscore.dll")]
		private static extern void Get_Contact_CarTelephoneNumber(IntPtr pContact, IntPtr b);
		[DllImport("wscore.dll")]
		private static extern void Set_Contact_CarTelephoneNumber(IntPtr pContact, IntPtr b);


		[DllImport("wscore.dll")]
		private static extern void Get_Contact_Home2TelephoneNumber(IntPtr pContact, IntPtr b);
		[DllImport("wscore.dll")]
		private static extern void Set_Contact_Home2TelephoneNumber(IntPtr pContact, IntPtr b);


		[DllImport("wscore.dll")]
		private static extern void Get_Contact_HomeFaxNumber(IntPtr pContact, IntPtr b);
		[DllImport("wscore.dll")]
		private static extern void Set_Contact_HomeFaxNumber(IntPtr pContact, IntPtr b);


		[DllImport("wscore.dll")]
		private static extern void Get_Contact_HomeTelephoneNumber(IntPtr pContact, IntPtr b);
		[DllImport("wscore.dll")]
		private static extern void Set_Contact_HomeTelephoneNumber(IntPtr pContact, IntPtr b);


		[DllImport("wscore.dll")]
		private static extern void Get_Contact_MobileTelephoneNumber(IntPtr pContact, IntPtr b);
		[DllImport("wscore.dll")]
		private static extern void Set_Contact_MobileTelephoneNumber(IntPtr pContact, IntPtr b);


		[DllImport("wscore.dll")]
		private static extern void Get_Contact_PagerNumber(IntPtr pContact, IntPtr b);
		[DllImport("wscore.dll")]
		private static extern void Set_Contact_PagerNumber(IntPtr pContact, IntPtr b);

		/// <summary>
		/// Native handle, set once by a constructor and passed to every entry point. It is never
		/// reassigned, so the zero test in Dispose only catches a zero handle returned at creation.
		/// </summary>
		private IntPtr pContact;
		
		/// <summary>
		/// Lazy read of the id. For a contact from CreateContact, the first read calls
		/// Get_Contact_ID and caches the result, and later reads return the cached value. If native
		/// code returns int.MinValue itself, every read asks again.
		/// </summary>
		public int ID{get{
			if(_ID==int.MinValue)
			{
				_ID=Contact.Get_Contact_ID(pContact);
			}
			return _ID;
		}}
	
		
		/// <summary>
		/// Used when the id is already known, so no native id lookup is needed later.
		/// </summary>
		private Contact (int id, IntPtr p)
		{
			this._ID=id;
			this.pContact=p;
		}

		/// <summary>
		/// Used for new records. _ID keeps its marker until ID is first read.
		/// </summary>
		private Contact (IntPtr p)
		{
			this.pContact=p;
		}
		
		/// <summary>
		/// Every string property in this class follows this same fetch-and-cache getter and
		/// set-then-save setter. Once read, the value is served from the cache for the life of the
		/// object, even if the native record changes in the meantime.
		/// </summary>
		public String          FirstName
		{
			get
			{
				if(_FirstName==null)
				{
					// Allocates a buffer the size of one pointer, 4 bytes in a 32-bit process and
					// 8 in a 64-bit one, for native code to write the string pointer into.
					IntPtr vPtrPtr=Marshal2.AllocHLocal(Marshal.SizeOf(typeof(IntPtr)));
					Get_Contact_FirstName(pContact,vPtrPtr);
					// Reads back the string pointer that Get_Contact_FirstName wrote into the
					// buffer.
					IntPtr vPtr=(IntPtr)Marshal.PtrToStructure(vPtrPtr, typeof(IntPtr));
					// An explicit length makes PtrToStringUni copy exactly that many UTF-16
					// characters, so embedded null characters are kept. For example, a reported
					// length of 4 yields a 4-character string, and a length of 0 yields an empty
					// string.
					String str= Marshal.PtrToStringUni(vPtr,Win32.SysStringLen(vPtr));
					// Releases the pointer-sized buffer. The managed copy in str no longer depends
					// on it.
					Marshal2.FreeHLocal(vPtrPtr);
					_FirstName=str;
				}
				return _FirstName;
			}
			set
			{
				// Concatenating with String.Empty turns a null value into "". For example,
				// FirstName = null stores "", sends an empty string to native code and keeps the
				// cache non-null, so the next read does not refetch.
				_FirstName=value+String.Empty;
				// Win32.SysAllocString builds the native string passed to the setter, and it is
				// released right after the call returns.
				IntPtr pStr=Win32.SysAllocString(_FirstName);
				Set_Contact_FirstName(pContact,pStr);
				Win32.SysFreeString(pStr);
				// Saving here makes every assignment persist immediately. Setting several fields
				// in a row costs one native save per field.
				Save();
			}
		}
		/// <summary>
		/// Same pattern as FirstName. The first read of MiddleName caches the native value, and
		/// later reads skip native code.
		/// </summary>
		public String          MiddleName
		{
			get
			{
				if(_MiddleName==null)
				{
					IntPtr vPtrPtr=Marshal2.AllocHLocal(Marshal.SizeOf(typeof(IntPtr)));
					Get_Contact_MiddleName(pContact,vPtrPtr);
					IntPtr vPtr=(IntPtr)Marshal.PtrToStructure(vPtrPtr, typeof(IntPtr));
					String str= Marshal.PtrToStringUni(vPtr,Win32.SysStringLen(vPtr));
					Marshal2.FreeHLocal(vPtrPtr);
					_MiddleName=str;
				}
				return _MiddleName;
			}
			set
			{
				// A null middle name is stored and sent as an empty string, as in the other
				// setters.
				_MiddleName=value+String.Empty;
				IntPtr pStr=Win32.SysAllocString(_MiddleName);
				Set_Contact_MiddleName(pContact,pStr);
				Win32.SysFreeString(pStr);
				Save();
			}
		}
		/// <summary>
		/// Same pattern as FirstName, backed by the LastName entry pair.
		/// </summary>
		public String          LastName
		{
			get
			{
				if(_LastName==null)
				{
					IntPtr vPtrPtr=Marshal2.AllocHLocal(Marshal.SizeOf(typeof(IntPtr)));
					Get_Contact_LastName(pContact,vPtrPtr);
					IntPtr vPtr=(IntPtr)Marshal.PtrToStructure(vPtrPtr, typeof(IntPtr));
					String str= Marshal.PtrToStringUni(vPtr,Win32.SysStringLen(vPtr));
					Marshal2.FreeHLocal(vPtrPtr);
					_LastName=str;
				}
				return _LastName;
			}
			set
			{
				// Assigning the same last name twice still makes two native set calls and two
				// saves, because the setter never compares against the cache.
				_LastName=value+String.Empty;
				IntPtr pStr=Win32.SysAllocString(_LastName);
				Set_Contact_LastName(pContact,pStr);
				Win32.SysFreeString(pStr);
				Save();
			}
		}
		/// <summary>
		/// Same pattern, backed by the Suffix entry pair.
		/// </summary>
		public String          Suffix
		{
			get
			{
				if(_Suffix==null)
				{
					IntPtr vPtrPtr=Marshal2.AllocHLocal(Marshal.SizeOf(typeof(IntPtr)));
					Get_Contact_Suffix(pContact,vPtrPtr);
					IntPtr vPtr=(IntPtr)Marshal.PtrToStructure(vPtrPtr, typeof(IntPtr));
					String str= Marshal.PtrToStringUni(vPtr,Win32.SysStringLen(vPtr));
					Marshal2.FreeHLocal(vPtrPtr);
					_Suffix=str;
				}
				return _Suffix;
			}
			set
			{
				_Suffix=value+String.Empty;
				IntPtr pStr=Win32.SysAllocString(_Suffix);
				Set_Contact_Suffix(pContact,pStr);
				Win32.SysFreeString(pStr);
				Save();
			}
		}
		/// <summary>
		/// Same pattern, backed by the JobTitle entry pair.
		/// </summary>
		public String          JobTitle
		{
			get
			{
				if(_JobTitle==null)
				{
					IntPtr vPtrPtr=Marshal2.AllocHLocal(Marshal.SizeOf(typeof(IntPtr)));
					Get_Contact_JobTitle(pContact,vPtrPtr);
					IntPtr vPtr=(IntPtr)Marshal.PtrToStructure(vPtrPtr, typeof(IntPtr));
					String str= Marshal.PtrToStringUni(vPtr,Win32.SysStringLen(vPtr));
					Marshal2.FreeHLocal(vPtrPtr);
					_JobTitle=str;
				}
				return _JobTitle;
			}
			set
			{
				_JobTitle=value+String.Empty;
				IntPtr pStr=Win32.SysAllocString(_JobTitle);
				Set_Contact_JobTitle(pContact,pStr);
				Win32.SysFreeString(pStr);
				Save();
			}
		}
		/// <summary>
		/// Unlike the string properties, the birthday travels as a SYSTEMTIME structure rather than
		/// a string pointer, and its cache uses DateTime.MinValue rather than null as the
		/// not-fetched marker.
		/// </summary>
		public DateTime  Birthday
		{
			get
			{
				if(_BirthDay==DateTime.MinValue)
				{
					// The buffer is sized to Win32.SYSTEMTIME so that native code can write the
					// whole structure into it.
					IntPtr vPtrPtr=Marshal2.AllocHLocal(Marshal.SizeOf(typeof(Win32.SYSTEMTIME)));
					Get_Contact_Birthday(pContact,vPtrPtr);
					// Copies the structure into managed memory before the buffer is freed on the
					// next line.
					Win32.SYSTEMTIME st=(Win32.SYSTEMTIME)Marshal.PtrToStructure(vPtrPtr, typeof(Win32.SYSTEMTIME));
					Marshal2.FreeHLocal(vPtrPtr);
					// Maps the structure's fields in order of year, month, day, hour, minute,
					// second and millisecond. For example, 1980, 5, 17, 0, 0, 0, 0 gives 17 May
					// 1980 at midnight with Kind Unspecified. Out-of-range fields, such as month
					// 0, make the DateTime constructor throw ArgumentOutOfRangeException.
					_BirthDay=new DateTime(st.Year,st.Month,st.Day,st.Hour,st.Minute,st.Second,st.MilliSecond);
				}
				return _BirthDay;
			}
			set
			{
				// The cache takes the value before conversion. A later read returns exactly what
				// was assigned, without a round trip through native code.
				_BirthDay=value;					
				Win32.SYSTEMTIME st=Win32.ConvertToSystemTime(_BirthDay);
				IntPtr pTime=Marshal2.AllocHLocal(Marshal.SizeOf(typeof(Win32.SYSTEMTIME)));
				// The fresh buffer holds nothing that needs releasing, so passing false to
				// StructureToPtr is enough.
				Marshal.StructureToPtr(st,pTime,false);
				Set_Contact_Birthday(pContact,pTime);
				// The buffer is freed right after the set call, before the record is saved.
				Marshal2.FreeHLocal(pTime);
				Save();
			
			}
		}
		
		/// <summary>
		/// Same string pattern. The explicit length read keeps the whole body text, including any
		/// embedded null characters, in one fetch.
		/// </summary>
		public String          Body
		{
			get
			{
				if(_Body==null)
				{
					IntPtr vPtrPtr=Marshal2.AllocHLocal(Marshal.SizeOf(typeof(IntPtr)));
					Get_Contact_Body(pContact,vPtrPtr);
					IntPtr vPtr=(IntPtr)Marshal.PtrToStructure(vPtrPtr, typeof(IntPtr));
					String str= Marshal.PtrToStringUni(vPtr,Win32.SysStringLen(vPtr));
					Marshal2.FreeHLocal(vPtrPtr);
					_Body=str;
				}
				return _Body;
			}
			set
			{
				// A null body is saved as an empty string rather than being left untouched.
				_Body=value+String.Empty;
				IntPtr pStr=Win32.SysAllocString(_Body);
				Set_Contact_Body(pContact,pStr);
				Win32.SysFreeString(pStr);
				Save();
			}
		}
		/// <summary>
		/// Same string pattern, backed by the WebPage entry pair.
		/// </summary>
		public String          WebPage
		{
			get
			{
				
				if(_WebPage==null)
				{
					
					IntPtr vPtrPtr=Marshal2.AllocHLocal(Marshal.SizeOf(typeof(IntPtr)));
					
                    Get_Contact_WebPage(pContact,vPtrPtr);
					
                    IntPtr vPtr=(IntPtr)Marshal.PtrToStructure(vPtrPtr, typeof(IntPtr));
					
                    String str= Marshal.PtrToStringUni(vPtr,Win32.SysStringLen(vPtr));
					
                    Marshal2.FreeHLocal(vPtrPtr);
					
                    _WebPage=str;
				}
				return _WebPage;
			}
			set
			{
				
                // As in the other setters, null becomes "" before it reaches native code.
                _WebPage=value+String.Empty;
				
                IntPtr pStr=Win32.SysAllocString(_WebPage);
				
                Set_Contact_WebPage(pContact,pStr);
				
                Win32.SysFreeString(pStr);
				Save();
			}
		}
		/// <summary>
		/// Same pattern, backed by Get_Contact_Email1 and Set_Contact_Email1. The three e-mail
		/// properties each keep a separate cache.
		/// </summary>
		public String          Email1Address
		{
			get
			{
				if(_Email1Address==null)
				{
					IntPtr vPtrPtr=Marshal2.AllocHLocal(Marshal.SizeOf(typeof(IntPtr)));
					Get_Contact_Email1(pContact,vPtrPtr);
					IntPtr vPtr=(IntPtr)Marshal.PtrToStructure(vPtrPtr, typeof(IntPtr));
					String str= Marshal.PtrToStringUni(vPtr,Win32.SysStringLen(vPtr));
					Marshal2.FreeHLocal(vPtrPtr);
					_Email1Address=str;
				}
				return _Email1Address;
			}
			set
			{
				_Email1Address=value+String.Empty;
				IntPtr pStr=Win32.SysAllocString(_Email1Address);
				Set_Contact_Email1(pContact,pStr);
				Win32.SysFreeString(pStr);
				Save();
			}
		}
		/// <summary>
		/// Second address, backed by the Email2 entry pair. Reading it does not fetch the other two
		/// addresses.
		/// </summary>
		public String          Email2Address
		{
			get
			{
				if(_Email2Address==null)
				{
					IntPtr vPtrPtr=Marshal2.AllocHLocal(Marshal.SizeOf(typeof(IntPtr)));
					Get_Contact_Email2(pContact,vPtrPtr);
					IntPtr vPtr=(IntPtr)Marshal.PtrToStructure(vPtrPtr, typeof(IntPtr));
					String str= Marshal.PtrToStringUni(vPtr,Win32.SysStringLen(vPtr));
					Marshal2.FreeHLocal(vPtrPtr);
					_Email2Address=str;
				}
				return _Email2Address;
			}
			set
			{
				_Email2Address=value+String.Empty;
				IntPtr pStr=Win32.SysAllocString(_Email2Address);
				Set_Contact_Email2(pContact,pStr);
				Win32.SysFreeString(pStr);
				Save();
			}
		}
		/// <summary>
		/// Third address, backed by the Email3 entry pair. It follows the same null-to-empty rule
		/// on set.
		/// </summary>
		public String          Email3Address
		{
			get
			{
				if(_Email3Address==null)
				{
					IntPtr vPtrPtr=Marshal2.AllocHLocal(Marshal.SizeOf(typeof(IntPtr)));
					Get_Contact_Email3(pContact,vPtrPtr);
					IntPtr vPtr=(IntPtr)Marshal.PtrToStructure(vPtrPtr, typeof(IntPtr));
					String str= Marshal.PtrToStringUni(vPtr,Win32.SysStringLen(vPtr));
					Marshal2.FreeHLocal(vPtrPtr);
					_Email3Address=str;
				}
				return _Email3Address;
			}
			set
			{
				_Email3Address=value+String.Empty;
				IntPtr pStr=Win32.SysAllocString(_Email3Address);
				Set_Contact_Email3(pContact,pStr);
				Win32.SysFreeString(pStr);
				Save();
			}
		}
		
		/// <summary>
		/// Same pattern, backed by the CompanyName entry pair.
		/// </summary>
		public String          CompanyName
		{
			get
			{
				if(_CompanyName==null)
				{
					IntPtr vPtrPtr=Marshal2.AllocHLocal(Marshal.SizeOf(typeof(IntPtr)));
					Get_Contact_CompanyName(pContact,vPtrPtr);
					IntPtr vPtr=(IntPtr)Marshal.PtrToStructure(vPtrPtr, typeof(IntPtr));
					String str= Marshal.PtrToStringUni(vPtr,Win32.SysStringLen(vPtr));
					Marshal2.FreeHLocal(vPtrPtr);
					_CompanyName=str;
				}
				return _CompanyName;
			}
			set
			{
				_CompanyName=value+String.Empty;
				IntPtr pStr=Win32.SysAllocString(_CompanyName);
				Set_Contact_CompanyName(pContact,pStr);
				Win32.SysFreeString(pStr);
				Save();
			}
		}
		/// <summary>
		/// Same pattern, backed by the Department entry pair.
		/// </summary>
		public String          Department
		{
			get
			{
				if(_Department==null)
				{
					IntPtr vPtrPtr=Marshal2.AllocHLocal(Marshal.SizeOf(typeof(IntPtr)));
					Get_Contact_Department(pContact,vPtrPtr);
					IntPtr vPtr=(IntPtr)Marshal.PtrToStructure(vPtrPtr, typeof(IntPtr));
					String str= Marshal.PtrToStringUni(vPtr,Win32.SysStringLen(vPtr));
					Marshal2.FreeHLocal(vPtrPtr);
					_Department=str;
				}
				return _Department;
			}
			set
			{
				_Department=value+String.Empty;
				IntPtr pStr=Win32.SysAllocString(_Department);
				Set_Contact_Department(pContact,pStr);
				Win32.SysFreeString(pStr);
				Save();
			}
		}
		/// <summary>
		/// The business address is split into five separately cached fields, and this is the
		/// street. Changing all five means five native set calls and five saves.
		/// </summary>
		public String          BusinessAddressStreet
		{
			get
			{
				if(_BusinessAddressStreet==null)
				{
					IntPtr vPtrPtr=Marshal2.AllocHLocal(Marshal.SizeOf(typeof(IntPtr)));
					Get_Contact_BusinessAddressStreet(pContact,vPtrPtr);
					IntPtr vPtr=(IntPtr)Marshal.PtrToStructure(vPtrPtr, typeof(IntPtr));
					String str= Marshal.PtrToStringUni(vPtr,Win32.SysStringLen(vPtr));
					Marshal2.FreeHLocal(vPtrPtr);
					_BusinessAddressStreet=str;
				}
				return _BusinessAddressStreet;
			}
			set
			{
				_BusinessAddressStreet=value+String.Empty;
				IntPtr pStr=Win32.SysAllocString(_BusinessAddressStreet);
				Set_Contact_BusinessAddressStreet(pContact,pStr);
				Win32.SysFreeString(pStr);
				Save();
			}
		}
		/// <summary>
		/// City part of the business address, with the same fetch-once cache.
		/// </summary>
		public String          BusinessAddressCity
		{
			get
			{
				if(_BusinessAddressCity==null)
				{
					IntPtr vPtrPtr=Marshal2.AllocHLocal(Marshal.SizeOf(typeof(IntPtr)));
					Get_Contact_BusinessAddressCity(pContact,vPtrPtr);
					IntPtr vPtr=(IntPtr)Marshal.PtrToStructure(vPtrPtr, typeof(IntPtr));
					String str= Marshal.PtrToStringUni(vPtr,Win32.SysStringLen(vPtr));
					Marshal2.FreeHLocal(vPtrPtr);
					_BusinessAddressCity=str;
				}
				return _BusinessAddressCity;
			}
			set
			{
				_BusinessAddressCity=value+String.Empty;
				IntPtr pStr=Win32.SysAllocString(_BusinessAddressCity);
				Set_Contact_BusinessAddressCity(pContact,pStr);
				Win32.SysFreeString(pStr);
				Save();
			}
		}
		/// <summary>
		/// State part of the business address.
		/// </summary>
		public String          BusinessAddressState
		{
			get
			{
				if(_BusinessAddressState==null)
				{
					IntPtr vPtrPtr=Marshal2.AllocHLocal(Marshal.SizeOf(typeof(IntPtr)));
					Get_Contact_BusinessAddressState(pContact,vPtrPtr);
					IntPtr vPtr=(IntPtr)Marshal.PtrToStructure(vPtrPtr, typeof(IntPtr));
					String str= Marshal.PtrToStringUni(vPtr,Win32.SysStringLen(vPtr));
					Marshal2.FreeHLocal(vPtrPtr);
					_BusinessAddressState=str;
				}
				return _BusinessAddressState;
			}
			set
			{
				_BusinessAddressState=value+String.Empty;
				IntPtr pStr=Win32.SysAllocString(_BusinessAddressState);
				Set_Contact_BusinessAddressState(pContact,pStr);
				Win32.SysFreeString(pStr);
				Save();
			}
		}
		/// <summary>
		/// Postal code of the business address. It is handled as text, so any leading zeros are
		/// kept as given.
		/// </summary>
		public String          BusinessAddressPostalCode
		{
			get
			{
				if(_BusinessAddressPostalCode==null)
				{
					IntPtr vPtrPtr=Marshal2.AllocHLocal(Marshal.SizeOf(typeof(IntPtr)));
					Get_Contact_BusinessAddressPostalCode(pContact,vPtrPtr);
					IntPtr vPtr=(IntPtr)Marshal.PtrToStructure(vPtrPtr, typeof(IntPtr));
					String str= Marshal.PtrToStringUni(vPtr,Win32.SysStringLen(vPtr));
					Marshal2.FreeHLocal(vPtrPtr);
					_BusinessAddressPostalCode=str;
				}
				return _BusinessAddressPostalCode;
			}
			set
			{
				_BusinessAddressPostalCode=value+String.Empty;
				IntPtr pStr=Win32.SysAllocString(_BusinessAddressPostalCode);
				Set_Contact_BusinessAddressPostalCode(pContact,pStr);
				Win32.SysFreeString(pStr);
				Save();
			}
		}
		/// <summary>
		/// Country part of the business address, the last of the five business address fields.
		/// </summary>
		public String          BusinessAddressCountry
		{
			get
			{
				if(_BusinessAddressCountry==null)
				{
					IntPtr vPtrPtr=Marshal2.AllocHLocal(Marshal.SizeOf(typeof(IntPtr)));
					Get_Contact_BusinessAddressCountry(pContact,vPtrPtr);
					IntPtr vPtr=(IntPtr)Marshal.PtrToStructure(vPtrPtr, typeof(IntPtr));
					String str= Marshal.PtrToStringUni(vPtr,Win32.SysStringLen(vPtr));
					Marshal2.FreeHLocal(vPtrPtr);
					_BusinessAddressCountry=str;
				}
				return _BusinessAddressCountry;
			}
			set
			{
				_BusinessAddressCountry=value+String.Empty;
				IntPtr pStr=Win32.SysAllocString(_BusinessAddressCountry);
				Set_Contact_BusinessAddressCountry(pContact,pStr);
				Win32.SysFreeString(pStr);
				Save();
			}
		}
		/// <summary>
		/// Street part of the home address. The five home address fields mirror the business ones
		/// and are cached independently of them.
		/// </summary>
		public String          HomeAddressStreet
		{
			get
			{
				if(_HomeAddressStreet==null)
				{
					IntPtr vPtrPtr=Marshal2.AllocHLocal(Marshal.SizeOf(typeof(IntPtr)));
					Get_Contact_HomeAddressStreet(pContact,vPtrPtr);
					IntPtr vPtr=(IntPtr)Marshal.PtrToStructure(vPtrPtr, typeof(IntPtr));
					String str= Marshal.PtrToStringUni(vPtr,Win32.SysStringLen(vPtr));
					Marshal2.FreeHLocal(vPtrPtr);
					_HomeAddressStreet=str;
				}
				return _HomeAddressStreet;
			}
			set
			{
				_HomeAddressStreet=value+String.Empty;
				IntPtr pStr=Win32.SysAllocString(_HomeAddressStreet);
				Set_Contact_HomeAddressStreet(pContact,pStr);
				Win32.SysFreeString(pStr);
				Save();
			}
		}
		/// <summary>
		/// City part of the home address.
		/// </summary>
		public String          HomeAddressCity
		{
			get
			{
				if(_HomeAddressCity==null)
				{
					IntPtr vPtrPtr=Marshal2.AllocHLocal(Marshal.SizeOf(typeof(IntPtr)));
					Get_Contact_HomeAddressCity(pContact,vPtrPtr);
					IntPtr vPtr=(IntPtr)Marshal.PtrToStructure(vPtrPtr, typeof(IntPtr));
					String str= Marshal.PtrToStringUni(vPtr,Win32.SysStringLen(vPtr));
					Marshal2.FreeHLocal(vPtrPtr);
					_HomeAddressCity=str;
				}
				return _HomeAddressCity;
			}
			set
			{
				_HomeAddressCity=value+String.Empty;
				IntPtr pStr=Win32.SysAllocString(_HomeAddressCity);
				Set_Contact_HomeAddressCity(pContact,pStr);
				Win32.SysFreeString(pStr);
				Save();
			}
		}
		/// <summary>
		/// State part of the home address.
		/// </summary>
		public String          HomeAddressState
		{
			get
			{
				if(_HomeAddressState==null)
				{
					IntPtr vPtrPtr=Marshal2.AllocHLocal(Marshal.SizeOf(typeof(IntPtr)));
					Get_Contact_HomeAddressState(pContact,vPtrPtr);
					IntPtr vPtr=(IntPtr)Marshal.PtrToStructure(vPtrPtr, typeof(IntPtr));
					String str= Marshal.PtrToStringUni(vPtr,Win32.SysStringLen(vPtr));
					Marshal2.FreeHLocal(vPtrPtr);
					_HomeAddressState=str;
				}
				return _HomeAddressState;
			}
			set
			{
				_HomeAddressState=value+String.Empty;
				IntPtr pStr=Win32.SysAllocString(_HomeAddressState);
				Set_Contact_HomeAddressState(pContact,pStr);
				Win32.SysFreeString(pStr);
				Save();
			}
		}
		/// <summary>
		/// Postal code of the home address, kept as text like the business one.
		/// </summary>
		public String          HomeAddressPostalCode
		{
			get
			{
				if(_HomeAddressPostalCode==null)
				{
					IntPtr vPtrPtr=Marshal2.AllocHLocal(Marshal.SizeOf(typeof(IntPtr)));
					Get_Contact_HomeAddressPostalCode(pContact,vPtrPtr);
					IntPtr vPtr=(IntPtr)Marshal.PtrToStructure(vPtrPtr, typeof(IntPtr));
					String str= Marshal.PtrToStringUni(vPtr,Win32.SysStringLen(vPtr));
					Marshal2.FreeHLocal(vPtrPtr);
					_HomeAddressPostalCode=str;
				}
				return _HomeAddressPostalCode;
			}
			set
			{
				_HomeAddressPostalCode=value+String.Empty;
				IntPtr pStr=Win32.SysAllocString(_HomeAddressPostalCode);
				Set_Contact_HomeAddressPostalCode(pContact,pStr);
				Win32.SysFreeString(pStr);
				Save();
			}
		}
		/// <summary>
		/// Country part of the home address.
		/// </summary>
		public String          HomeAddressCountry
		{
			get
			{
				if(_HomeAddressCountry==null)
				{
					IntPtr vPtrPtr=Marshal2.AllocHLocal(Marshal.SizeOf(typeof(IntPtr)));
					Get_Contact_HomeAddressCountry(pContact,vPtrPtr);
					IntPtr vPtr=(IntPtr)Marshal.PtrToStructure(vPtrPtr, typeof(IntPtr));
					String str= Marshal.PtrToStringUni(vPtr,Win32.SysStringLen(vPtr));
					Marshal2.FreeHLocal(vPtrPtr);
					_HomeAddressCountry=str;
				}
				return _HomeAddressCountry;
			}
			set
			{
				_HomeAddressCountry=value+String.Empty;
				IntPtr pStr=Win32.SysAllocString(_HomeAddressCountry);
				Set_Contact_HomeAddressCountry(pContact,pStr);
				Win32.SysFreeString(pStr);
				Save();
			}
		}

		/// <summary>
		/// The telephone and fax numbers below are plain strings with no parsing or format check on
		/// either side of the native call.
		/// </summary>
		public String          Business2TelephoneNumber
		{
			get
			{
				if(_Business2TelephoneNumber==null)
				{
					IntPtr vPtrPtr=Marshal2.AllocHLocal(Marshal.SizeOf(typeof(IntPtr)));
					Get_Contact_Business2TelephoneNumber(pContact,vPtrPtr);
					IntPtr vPtr=(IntPtr)Marshal.PtrToStructure(vPtrPtr, typeof(IntPtr));
					String str= Marshal.PtrToStringUni(vPtr,Win32.SysStringLen(vPtr));
					Marshal2.FreeHLocal(vPtrPtr);
					_Business2TelephoneNumber=str;
				}
				return _Business2TelephoneNumber;
			}
			set
			{
				_Business2TelephoneNumber=value+String.Empty;
				IntPtr pStr=Win32.SysAllocString(_Business2TelephoneNumber);
				Set_Contact_Business2TelephoneNumber(pContact,pStr);
				Win32.SysFreeString(pStr);
				Save();
			}
		}
		/// <summary>
		/// Business fax number, following the same get and set pattern.
		/// </summary>
		public String          BusinessFaxNumber
		{
			get
			{
				if(_BusinessFaxNumber==null)
				{
					IntPtr vPtrPtr=Marshal2.AllocHLocal(Marshal.SizeOf(typeof(IntPtr)));
					Get_Contact_BusinessFaxNumber(pContact,vPtrPtr);
					IntPtr vPtr=(IntPtr)Marshal.PtrToStructure(vPtrPtr, typeof(IntPtr));
					String str= Marshal.PtrToStringUni(vPtr,Win32.SysStringLen(vPtr));
					Marshal2.FreeHLocal(vPtrPtr);
					_BusinessFaxNumber=str;
				}
				return _BusinessFaxNumber;
			}
			set
			{
				_BusinessFaxNumber=value+String.Empty;
				IntPtr pStr=Win32.SysAllocString(_BusinessFaxNumber);
				Set_Contact_BusinessFaxNumber(pContact,pStr);
				Win32.SysFreeString(pStr);
				Save();
			}
		}
		/// <summary>
		/// Main business telephone number. It is separate from Business2TelephoneNumber, and each
		/// has its own cache and entry pair.
		/// </summary>
		public String          BusinessTelephoneNumber
		{
			get
			{
				if(_BusinessTelephoneNumber==null)
				{
					IntPtr vPtrPtr=Marshal2.AllocHLocal(Marshal.SizeOf(typeof(IntPtr)));
					Get_Contact_BusinessTelephoneNumber(pContact,vPtrPtr);
					IntPtr vPtr=(IntPtr)Marshal.PtrToStructure(vPtrPtr, typeof(IntPtr));
					String str= Marshal.PtrToStringUni(vPtr,Win32.SysStringLen(vPtr));
					Marshal2.FreeHLocal(vPtrPtr);
					_BusinessTelephoneNumber=str;
				}
				return _BusinessTelephoneNumber;
			}
			set
			{
				_BusinessTelephoneNumber=value+String.Empty;
				IntPtr pStr=Win32.SysAllocString(_BusinessTelephoneNumber);
				Set_Contact_BusinessTelephoneNumber(pContact,pStr);
				Win32.SysFreeString(pStr);
				Save();
			}
		}
		/// <summary>
		/// Car telephone number.
		/// </summary>
		public String          CarTelephoneNumber
		{
			get
			{
				if(_CarTelephoneNumber==null)
				{
					IntPtr vPtrPtr=Marshal2.AllocHLocal(Marshal.SizeOf(typeof(IntPtr)));
					Get_Contact_CarTelephoneNumber(pContact,vPtrPtr);
					IntPtr vPtr=(IntPtr)Marshal.PtrToStructure(vPtrPtr, typeof(IntPtr));
					String str= Marshal.PtrToStringUni(vPtr,Win32.SysStringLen(vPtr));
					Marshal2.FreeHLocal(vPtrPtr);
					_CarTelephoneNumber=str;
				}
				return _CarTelephoneNumber;
			}
			set
			{
				_CarTelephoneNumber=value+String.Empty;
				IntPtr pStr=Win32.SysAllocString(_CarTelephoneNumber);
				Set_Contact_CarTelephoneNumber(pContact,pStr);
				Win32.SysFreeString(pStr);
				Save();
			}
		}
		/// <summary>
		/// Second home telephone number, separate from HomeTelephoneNumber.
		/// </summary>
		public String          Home2TelephoneNumber
		{
			get
			{
				if(_Home2TelephoneNumber==null)
				{
					IntPtr vPtrPtr=Marshal2.AllocHLocal(Marshal.SizeOf(typeof(IntPtr)));
					Get_Contact_Home2TelephoneNumber(pContact,vPtrPtr);
					IntPtr vPtr=(IntPtr)Marshal.PtrToStructure(vPtrPtr, typeof(IntPtr));
					String str= Marshal.PtrToStringUni(vPtr,Win32.SysStringLen(vPtr));
					Marshal2.FreeHLocal(vPtrPtr);
					_Home2TelephoneNumber=str;
				}
				return _Home2TelephoneNumber;
			}
			set
			{
				_Home2TelephoneNumber=value+String.Empty;
				IntPtr pStr=Win32.SysAllocString(_Home2TelephoneNumber);
				Set_Contact_Home2TelephoneNumber(pContact,pStr);
				Win32.SysFreeString(pStr);
				Save();
			}
		}
		/// <summary>
		/// Home fax number.
		/// </summary>
		public String          HomeFaxNumber
		{
			get
			{
				if(_HomeFaxNumber==null)
				{
					IntPtr vPtrPtr=Marshal2.AllocHLocal(Marshal.SizeOf(typeof(IntPtr)));
					Get_Contact_HomeFaxNumber(pContact,vPtrPtr);
					IntPtr vPtr=(IntPtr)Marshal.PtrToStructure(vPtrPtr, typeof(IntPtr));
					String str= Marshal.PtrToStringUni(vPtr,Win32.SysStringLen(vPtr));
					Marshal2.FreeHLocal(vPtrPtr);
					_HomeFaxNumber=str;
				}
				return _HomeFaxNumber;
			}
			set
			{
				_HomeFaxNumber=value+String.Empty;
				IntPtr pStr=Win32.SysAllocString(_HomeFaxNumber);
				Set_Contact_HomeFaxNumber(pContact,pStr);
				Win32.SysFreeString(pStr);
				Save();
			}
		}
		/// <summary>
		/// Main home telephone number.
		/// </summary>
		public String          HomeTelephoneNumber
		{
			get
			{
				if(_HomeTelephoneNumber==null)
				{
					IntPtr vPtrPtr=Marshal2.AllocHLocal(Marshal.SizeOf(typeof(IntPtr)));
					Get_Contact_HomeTelephoneNumber(pContact,vPtrPtr);
					IntPtr vPtr=(IntPtr)Marshal.PtrToStructure(vPtrPtr, typeof(IntPtr));
					String str= Marshal.PtrToStringUni(vPtr,Win32.SysStringLen(vPtr));
					Marshal2.FreeHLocal(vPtrPtr);
					_HomeTelephoneNumber=str;
				}
				return _HomeTelephoneNumber;
			}
			set
			{
				_HomeTelephoneNumber=value+String.Empty;
				IntPtr pStr=Win32.SysAllocString(_HomeTelephoneNumber);
				Set_Contact_HomeTelephoneNumber(pContact,pStr);
				Win32.SysFreeString(pStr);
				Save();
			}
		}
		/// <summary>
		/// Mobile telephone number.
		/// </summary>
		public String          MobileTelephoneNumber
		{
			get
			{
				if(_MobileTelephoneNumber==null)
				{
					IntPtr vPtrPtr=Marshal2.AllocHLocal(Marshal.SizeOf(typeof(IntPtr)));
					Get_Contact_MobileTelephoneNumber(pContact,vPtrPtr);
					IntPtr vPtr=(IntPtr)Marshal.PtrToStructure(vPtrPtr, typeof(IntPtr));
					String str= Marshal.PtrToStringUni(vPtr,Win32.SysStringLen(vPtr));
					Marshal2.FreeHLocal(vPtrPtr);
					_MobileTelephoneNumber=str;
				}
				return _MobileTelephoneNumber;
			}
			set
			{
				_MobileTelephoneNumber=value+String.Empty;
				IntPtr pStr=Win32.SysAllocString(_MobileTelephoneNumber);
				Set_Contact_MobileTelephoneNumber(pContact,pStr);
				Win32.SysFreeString(pStr);
				Save();
			}
		}
		/// <summary>
		/// Pager number, the last field in the class that uses the string get and set pattern.
		/// </summary>
		public String          PagerNumber
		{
			get
			{
				if(_PagerNumber==null)
				{
					IntPtr vPtrPtr=Marshal2.AllocHLocal(Marshal.SizeOf(typeof(IntPtr)));
					Get_Contact_PagerNumber(pContact,vPtrPtr);
					IntPtr vPtr=(IntPtr)Marshal.PtrToStructure(vPtrPtr, typeof(IntPtr));
					String str= Marshal.PtrToStringUni(vPtr,Win32.SysStringLen(vPtr));
					Marshal2.FreeHLocal(vPtrPtr);
					_PagerNumber=str;
				}
				return _PagerNumber;
			}
			set
			{
				_PagerNumber=value+String.Empty;
				IntPtr pStr=Win32.SysAllocString(_PagerNumber);
				Set_Contact_PagerNumber(pContact,pStr);
				Win32.SysFreeString(pStr);
				Save();
			}
		}
		
		/// <summary>
		/// Every setter already calls this. An explicit call is only needed to persist a record,
		/// such as a newly created one, without assigning any property.
		/// </summary>
		public void Save()
		{
			Contact._SaveContact(this.pContact);
		}
		
		/// <summary>
		/// Closes the native handle. After this, property reads that are not yet cached still pass
		/// the same handle to native code.
		/// </summary>
		public void Dispose()
		{
			
			
			// The zero test skips the close call when creation or lookup returned a zero handle.
			if(pContact!=IntPtr.Zero)
			{
				Contact._CloseContact(pContact);
			}
		}
	
		/// <summary>
		/// Builds a wrapper with the id already known, so reading ID never calls Get_Contact_ID for
		/// this instance.
		/// </summary>
		public static Contact GetContactById(int id)
		{
			return new Contact(id, Contact._GetContact(POOMApp.Application, id));
						
		}
		
		/// <summary>
		/// Creates a new native record and wraps its handle. The id is fetched on the first read of
		/// ID.
		/// </summary>
		public static Contact CreateContact()
		{
			return new Contact(Contact._CreateContact(POOMApp.Application));
		}
	}
}
