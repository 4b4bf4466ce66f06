using System;
using System.Diagnostics;

namespace JalviNor.Utils
{
    public enum RegistryValueKind
    {
        Binary = 3,
        DWord = 4,
        ExpandString = 2,
        MultiString = 7,
        String = 1,
        Unknown = 0
    }
    public enum ProcessWindowStyle
    {
        Hidden = 0,
        Maximized = 3,
        Minimized = 2,
        Normal = 1
    }
}
