using System;
using System.Runtime.InteropServices;
using JalviNor.Utils;

namespace JalviNor.Framework
{
    public class ProgressInfo
    {

        #region Constructor

        public ProgressInfo()
        {
            Operation = Operation.None;
            Type = DataTypes.Contacts;
            CurrentCount = 0;
            CurrentTotal = 0;
            OverallCount = 0;
            OverallTotal = 0;
            FileName = string.Empty;
        }

        #endregion

        #region Properties
        public Operation Operation;
        public DataTypes Type;
        public int CurrentCount;
        public int CurrentTotal;
        public int OverallCount;
        public int OverallTotal;
        public string FileName;
        #endregion

        #region Interop Bridge
        public IntPtr ToIntPtr()
        {
            _ProgressInfo info = new _ProgressInfo();
            info.Operation = (int)Operation;
            info.Type = (int)Type;
            info.CurrentCount = CurrentCount;
            info.CurrentTotal = CurrentTotal;
            info.OverallCount = OverallCount;
            info.OverallTotal = OverallTotal;
            info.FileName = Marshal2.StringToHLocal(FileName);
            
            IntPtr ptr = Marshal2.AllocHLocal(Marshal.SizeOf(typeof(_ProgressInfo)));
            Marshal.StructureToPtr(info, ptr, false);

            return ptr;
        }

        public static ProgressInfo FromPtr(IntPtr p)
        {
            ProgressInfo info = new ProgressInfo();
            _ProgressInfo struc = (_ProgressInfo)Marshal.PtrToStructure(p, typeof(_ProgressInfo));
            info.Operation = (Operation)struc.Operation;
            info.Type = (DataTypes)struc.Type;
            info.CurrentCount = struc.CurrentCount;
            info.CurrentTotal = struc.CurrentTotal;
            info.OverallCount = struc.OverallCount;
            info.OverallTotal = struc.OverallTotal;
            info.FileName = Marshal.PtrToStringUni(struc.FileName);
            Marshal2.FreeHLocal(struc.FileName);

            return info;
        }

        private struct _ProgressInfo
        {
            public int Operation;
            public int Type;
            public int CurrentCount;
            public int CurrentTotal;
            public int OverallCount;
            public int OverallTotal;
            public IntPtr FileName;
        }
        #endregion
    }
}
