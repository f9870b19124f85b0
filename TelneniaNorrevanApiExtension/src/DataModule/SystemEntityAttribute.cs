using System;

namespace Telnenia.Norrevan.Api.Extension.DataModule
{    
    // conecção ao banco do sistema... default
    public class SystemEntityAttribute : Attribute
    {
    }
}
