using System;

namespace JalviNor.Framework.WindowCommands
{

    public partial class WindowCommandKey : Attribute
    {
    }
}
