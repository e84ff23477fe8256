// Stand-in for the CAD program's native API: the global functions the add-in's module calls, over
// the stand-in's in-memory drawing. C# has no global functions: the callers name this class in a
// `using static`. Built into the module (002), as the native libraries are linked into it.
using System;
using System.Collections;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;

public static unsafe class AcNative
{
    /// <summary>
    /// Opens the object of the id when it is of the class or derived from it: its pointer goes to
    /// pObj, null on failure. The stand-in's objects need no opening, so the mode is not kept.
    /// </summary>
    public static Acad.ErrorStatus acdbOpenAcDbObject(AcDbObject** pObj, AcDbObjectId id, AcDb.OpenMode mode, AcRxClass* pClass, bool openErased)
    {
        *pObj = null;
        ObjectId objId = new ObjectId(id.asOldId());
        if (objId.IsNull)
        {
            return Acad.ErrorStatus.eNullObjectId;
        }
        if (!objId.IsValid)
        {
            return Acad.ErrorStatus.eUnknownHandle;
        }
        using (Transaction objTransaction = objId.Database.TransactionManager.StartTransaction())
        {
            DBObject objTarget = objTransaction.GetObject(objId, OpenMode.ForRead, true);
            if (objTarget.IsErased && !openErased)
            {
                return Acad.ErrorStatus.eWasErased;
            }
            bool bOfClass = false;
            foreach (DictionaryEntry objEntry in SystemObjects.ClassDictionary)
            {
                RXClass objClass = (RXClass)objEntry.Value;
                if (objClass.UnmanagedObject == (IntPtr)pClass)
                {
                    bOfClass = objId.ObjectClass.IsDerivedFrom(objClass);
                }
            }
            if (!bOfClass)
            {
                return Acad.ErrorStatus.eNotThatKindOfClass;
            }
            *pObj = (AcDbObject*)objTarget.UnmanagedObject;
            return Acad.ErrorStatus.eOk;
        }
    }

    /// <summary>
    /// The class of dictionaries.
    /// </summary>
    public static AcRxClass* getDictionaryDesc()
    {
        return (AcRxClass*)RXObject.GetClass(typeof(DBDictionary)).UnmanagedObject;
    }

    /// <summary>
    /// The handle of the CAD program's main window (the stand-in host has none).
    /// </summary>
    public static void* adsw_acadMainWnd()
    {
        return (void*)Autodesk.AutoCAD.ApplicationServices.Core.Application.MainWindow.Handle;
    }
}
