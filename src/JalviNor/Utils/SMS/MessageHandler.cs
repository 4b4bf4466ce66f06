using System;
using JalviNor.Utils;

namespace JalviNor.Utils.SMS
{
    // Delegate for the Message Event Handler
    public delegate void MessageReceivedHandler(string message, string from);

    enum FolderType
    {
    	Invalid,
    	Inbox,
    	Sent,
    	Drafts,
    	Outbox,
    	Trash,
    	SIM
    }
}
