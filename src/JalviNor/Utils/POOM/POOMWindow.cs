using System;
using System.Runtime.InteropServices;
using Microsoft.WindowsCE.Forms;

namespace JalviNor.Utils.POOM
{
    /// <summary>
    /// Receives Pocket Outlook's notices of the items created, changed or deleted on the phone
    /// </summary>
    class POOMWindow : MessageWindow
    {
        private const int PIM_ITEM_CREATED_LOCAL = 0x8100;
        private const int PIM_ITEM_DELETED_LOCAL = 0x8101;
        private const int PIM_ITEM_CHANGED_LOCAL = 0x8102;

        [DllImport("wscore.dll")]
        private static extern bool SetPOOMNotifyWindow(IntPtr pApp, IntPtr hwnd);

        /// <summary>
        /// An item was created or changed: its id and folder (DataType)
        /// </summary>
        public event PimItemHandler PimItemCreatedOrChanged;

        public event PimItemHandler PimItemDeleted;

        public POOMWindow()
        {
            SetPOOMNotifyWindow(POOMApp.Application, Hwnd);
        }

        protected override void WndProc(ref Message m)
        {
            PimItemHandler handler = null;
            if (m.Msg == PIM_ITEM_CREATED_LOCAL || m.Msg == PIM_ITEM_CHANGED_LOCAL)
                handler = PimItemCreatedOrChanged;
            else if (m.Msg == PIM_ITEM_DELETED_LOCAL)
                handler = PimItemDeleted;

            if (handler != null)
                handler(m.WParam.ToInt32(), m.LParam.ToInt32());
            base.WndProc(ref m);
        }

        public new void Dispose()
        {
            SetPOOMNotifyWindow(POOMApp.Application, IntPtr.Zero);
            base.Dispose();
        }
    }
}
