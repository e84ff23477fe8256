// Stand-in for the vendor's native MEP engine, which no file holds and which is not rebuilt: the
// types the add-in's module names. The engine's objects and commands reach the module only as
// pointers it hands back, so they are empty unmanaged structs.
using System;

public struct SyraRelWrapperObject
{
}

public struct IDSMEPElectricalConduitCmd
{
}

public struct IDSMEPCmdProductInsert
{
}

public static class SyraRelMEPSystem
{
    [Flags]
    public enum MainEntityType
    {
        Pipe = 1,
        Fitting = 2,
        Equipment = 4
    }
}

public static partial class SyraRelMEPElectricalSystem
{
    /// <summary>
    /// Each value is the number 006's CategoryEnum gives the category, as Module1's Contains*
    /// compare them.
    /// </summary>
    [Flags]
    public enum ElectricalObjetCategory
    {
        WallBox = 2,
        Lighting = 16,
        Switch = 32,
        Outlet = 128,
        Panel = 512
    }
}

public static class SyraRelAutoCADInterface
{
    public enum SyraRelDefaultDock
    {
        ESyraRelDctLeft
    }
}

public static class SdPrompt
{
    public enum Status
    {
        kOk,
        kKeyword,
        kCancel
    }
}
