using JalviNor.Utils;
using Microsoft.WindowsCE.Forms;

namespace JalviNor.Framework
{
    class CommandWindow : MessageWindow
    {
        private MessageHandler OnMessageReceivedEvent;

        public event MessageHandler OnMessageReceived
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                OnMessageReceivedEvent += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                OnMessageReceivedEvent -= value;
            }
        }

        public CommandWindow()
        {            
            //no handlers registered at creation
            OnMessageReceivedEvent = null;
        }

        protected override void WndProc(ref Message m)
        {
            // Invoke the delegates
            if (OnMessageReceivedEvent != null)
            {
                OnMessageReceivedEvent(m);
            }

            base.WndProc (ref m);
            
        }

    }
}
