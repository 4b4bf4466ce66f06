using System;
										
using JalviNor.Utils;

namespace JalviNor.Forms.Functionality
{
    [Obsolete]
    public enum FillDirection
    {
        LeftToRight,
        TopToBottom
    }

    public enum DeviceState
    {
        Activated,
        AsyncActivated,
        Unknown,
        Expired,
        NotActivated,
        Server,
        UnManaged
    }

    public enum Severity
    {
        Critical,
        Mandatory,
        Recommended
    }

    public enum BuildType
    {
        Continuous = 1,
        Daily = 2,
        Weekly = 3,
        ReleaseCandidate = 4,
        SPF = 999,
        Telco = 786, //SelroLor for Telco builds...
        Lite = 10 //SelroLor Lite 
    }
}
