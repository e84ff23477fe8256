// The layouts of the native containers the module's glue names (the C++ standard library's tree map, ATL's
// strings, handles and maps): Module1 reaches them through pointers into HGlobal memory.

namespace std
{
    internal struct NativeBuffer
    {
    }

    internal struct NativeMapBase
    {
    }

    /// <summary>
    /// An owner of one object: its first field points at it.
    /// </summary>
    internal unsafe struct NativeObject
    {
        internal void* _pObject;
    }

    internal struct NativeLessComparer
    {
    }

    internal struct NativeNodeAllocator
    {
    }

    /// <summary>
    /// A tree map; a missing child or parent is null.
    /// </summary>
    internal struct NativeTreeMap
    {
        internal unsafe struct _Node
        {
            internal _Node* _Left;
            internal _Node* _Parent;
            internal _Node* _Right;
        }
    }

    internal struct NativeIterable
    {
        internal unsafe struct const_iterator
        {
            internal NativeTreeMap._Node* _Ptr;
        }
    }

    internal struct NativeValidationList
    {
    }
}

namespace ATL
{
    /// <summary>
    /// A string handle: its first field points at the string's null-terminated characters.
    /// </summary>
    internal unsafe struct NativeHandle
    {
        internal char* _pszData;
    }

    /// <summary>
    /// The read-only view of a string handle.
    /// </summary>
    internal unsafe struct NativeConstBase
    {
        internal char* _pszData;
    }
}

/// <summary>
/// A handle to an object: its first 8 bytes hold the object's address, zero for none.
/// </summary>
internal unsafe struct NativeHandle
{
    internal void* _pObject;
}

internal struct SymbolTable
{
    internal struct CAssoc
    {
    }
}

internal struct LayerSet
{
    internal struct CAssoc
    {
    }
}

/// <summary>
/// A map of typical data by key: a list of associations.
/// </summary>
internal unsafe struct PropertyTable
{
    internal CAssoc* _pHead;

    internal struct CAssoc
    {
        internal CAssoc* _pNext;
        internal ulong _ulKey;
        internal typicalData _objValue;
    }
}

internal struct typicalData
{
}
