/*
 * Values match Win32 registry access rights, and a Wow flag can be OR'ed in to pick a registry
 * view.
 */
namespace Pritebex.Toolkit.Win32 {
    public enum RegistryKeyAccessMask {
        None = 0,
        AllAccess = 0xF003F,
        Read = 0x20019,
        Write = 0x20006,
        CreateSubKey = 4,
        EnumerateSubKeys = 8,
        SetValue = 2,
        Wow6432Key = 0x200,
        Wow6464Key = 0x100
    }
}
