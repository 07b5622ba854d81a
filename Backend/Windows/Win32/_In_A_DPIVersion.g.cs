namespace Windows.Win32;


internal interface IComIID
{
    internal static abstract ref readonly global::System.Guid Guid { get; }
}


internal interface IVTable
{
    static abstract unsafe global::Windows.Win32.System.Com.IUnknown.Vtbl* VTable { get; }
}
