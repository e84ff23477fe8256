// Stand-in for the CAD program's native API: the types the add-in's module names in the global
// namespace, with the members it uses. Its objects are reached through pointers, so each is an
// unmanaged struct; an object's pointer is the UnmanagedObject of its managed wrapper, as in the CAD
// program, and points at nothing the add-in reads. Built into the module (002), as the native
// libraries are linked into it.
using System;

public static class AcRx
{
    public enum AppRetCode
    {
        kRetOK = 0
    }
}

public static class Acad
{
    public enum ErrorStatus
    {
        eOk = 0,
        eNullObjectId,
        eUnknownHandle,
        eWasErased,
        eNotThatKindOfClass
    }
}

public static class AcDb
{
    public enum OpenMode
    {
        kForRead = 0,
        kForWrite = 1
    }
}

public struct AcRxObject
{
}

public struct AcRxClass
{
}

public struct AcRxArxApp
{
}

public struct AcDbObject
{
}

public struct AcDbDictionary
{
}

/// <summary>
/// The id of an object of a drawing: the number the managed ObjectId wraps (its OldIdPtr).
/// </summary>
public struct AcDbObjectId
{
    private readonly IntPtr _ptrId;

    public IntPtr asOldId()
    {
        return _ptrId;
    }
}

public struct AcGePoint3d
{
}

public struct AcDbText
{
    public enum AcTextAlignment
    {
        kTextAlignmentLeft = 0,
        kTextAlignmentCenter,
        kTextAlignmentRight,
        kTextAlignmentAligned,
        kTextAlignmentMiddle,
        kTextAlignmentFit,
        kTextAlignmentTopLeft,
        kTextAlignmentTopCenter,
        kTextAlignmentTopRight,
        kTextAlignmentMiddleLeft,
        kTextAlignmentMiddleCenter,
        kTextAlignmentMiddleRight,
        kTextAlignmentBottomLeft,
        kTextAlignmentBottomCenter,
        kTextAlignmentBottomRight
    }
}

public struct AcDbMText
{
    public enum AttachmentPoint
    {
        kTopLeft = 1,
        kTopCenter,
        kTopRight,
        kMiddleLeft,
        kMiddleCenter,
        kMiddleRight,
        kBottomLeft,
        kBottomCenter,
        kBottomRight
    }
}
