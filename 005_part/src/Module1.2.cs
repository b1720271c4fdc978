/*
 * Gathers the low-level helpers behind a COM connector for Evernote. They cover raw heap
 * allocation and placement construction for ATL and standard-library style containers, a
 * string-keyed tree map ordered without regard to case, wide-string utilities, COM registration
 * entry points, and managed wrappers that page through notes and name resources. Most unmanaged
 * helpers take a structure pointer and read or write fields at fixed byte offsets, so the shared
 * layouts must stay in step: tree nodes of 52 bytes with the value at offset 16, map values of 36
 * bytes and menu items of 32 bytes. Managed calls need Initialize to have stored a StoreFactory at
 * offset 4 of the wrapper, and they read the note store from offset 8.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using Evernote.EDAM.NoteStore;
using Evernote.EDAM.Type;
using EvernoteSharp;

internal unsafe partial class Module1
{
    /// <summary>
    /// Allocates nBytes through AllocateRaw and stores the pointer in the holder's first word. A
    /// null result is turned into an AtlThrow before anything is stored, so the holder never
    /// receives null from this path.
    /// </summary>
    internal static void AllocateBytes(ATL.HeapPtrByte* holder, uint nBytes)
    {
        byte* buffer = (byte*)AllocateRaw(nBytes);
        if (buffer == null)
            AtlThrow(-2147024882);
        *(byte**)holder = buffer;
    }

    /// <summary>
    /// Same contract as AllocateBytes. nBytes is a byte count, not a character count, so callers
    /// must already have multiplied by the character size.
    /// </summary>
    internal static void AllocateChars(ATL.HeapPtrChar* holder, uint nBytes)
    {
        char* buffer = (char*)AllocateRaw(nBytes);
        if (buffer == null)
            AtlThrow(-2147024882);
        *(char**)holder = buffer;
    }

    /// <summary>
    /// Wide-character variant of the same allocate-or-throw pattern. The size passed is in bytes.
    /// </summary>
    internal static void AllocateWideChars(ATL.HeapPtrWideChar* holder, uint nBytes)
    {
        char* buffer = (char*)AllocateRaw(nBytes);
        if (buffer == null)
            AtlThrow(-2147024882);
        *(char**)holder = buffer;
    }

    /// <summary>
    /// The allocator sits at the start of the vector pair, so the pair's address is reused as the
    /// allocator's address.
    /// </summary>
    internal static std.VectorAllocator* GetVectorAllocator(std.VectorPair* pair)
    {
        std.VectorAllocator* allocator = (std.VectorAllocator*)pair;
        return allocator;
    }

    /// <summary>
    /// Locks the SAFEARRAY whose handle is read as the first int of the smart-pointer structure.
    /// The HRESULT from SafeArrayLock is returned unchanged.
    /// </summary>
    internal static int LockSafeArray(ATL.SafeArrayPtr* array)
    {
        int result = SafeArrayLock(*(int*)array);
        return result;
    }

    /// <summary>
    /// Builds an empty vector in place. It constructs the allocator and then zeroes the three words
    /// of the vector value, which share the same base address.
    /// </summary>
    internal static std.VectorPair* ConstructVector(std.VectorPair* pair, std._Zero_then_variadic_args_t tag)
    {
        ConstructVectorAllocator((std.VectorAllocator*)pair);
        ConstructVectorVal((std.VectorVal*)pair);
        return pair;
    }

    internal static std.TreeVal* ForwardTreeVal(std.TreeVal* value)
    {
        std.TreeVal* result = value;
        return result;
    }

    /// <summary>
    /// Constructs a tree's compare/allocator pair in place. The compare object needs no work, so
    /// the call only forwards it, and the allocator pair then gets an empty tree value.
    /// </summary>
    internal static std.TreeComparePair* ConstructTreeComparePair(std.TreeComparePair* pair, std._One_then_variadic_args_t tag, std.KeyCompare* compare, std._Zero_then_variadic_args_t* innerTag)
    {
        ForwardKeyCompare(compare);
        ConstructTreeAllocPair((std.TreeAllocPair*)pair, *ForwardZeroArgs(innerTag));
        return pair;
    }

    /// <summary>
    /// Placement helper that constructs nothing and returns the target address for the caller to
    /// write into.
    /// </summary>
    internal static void* ConstructStringAt(uint size, char** where)
    {
        void* result = (void*)where;
        return result;
    }

    internal static void DestroyStringAt(void* where, char** value)
    {
    }

    /// <summary>
    /// Walks a half-open range [first, last) with a 32-byte stride, which matches the size
    /// DeleteMenuItem frees. Each item is destroyed but not freed, because the vector owns the
    /// storage. An empty range (first == last) does nothing.
    /// </summary>
    internal static void DestroyMenuItemRange(MenuItem* first, MenuItem* last, std.VectorAllocator* allocator)
    {
        while (first != last)
        {
            DestroyMenuItemWith(allocator, ForwardMenuItem(first));
            first = (MenuItem*)((byte*)first + 32);
        }
    }

    /// <summary>
    /// The dialog's window handle is read from offset 4 of the dialog object and passed with
    /// nRetCode to EndDialog.
    /// </summary>
    internal static int EndDialogImpl(ATL.DialogImpl* dialog, int nRetCode)
    {
        int result = EndDialog(*(int*)((byte*)dialog + 4), nRetCode);
        return result;
    }

    internal static int GetDialogResourceId(ATL.DialogImpl* dialog)
    {
        int result = 22;
        return result;
    }

    /// <summary>
    /// The byte count comes from GetNodeAllocationSize, which throws before any allocation when
    /// count is too large.
    /// </summary>
    internal static std.TreeNode* AllocateNodes(std.NodeAllocator* allocator, uint count)
    {
        std.TreeNode* nodes = (std.TreeNode*)AllocateOperatorNew(GetNodeAllocationSize(count));
        return nodes;
    }

    /// <summary>
    /// Zeroes the three 4-byte fields at offsets 0, 4 and 8, which gives an empty vector with no
    /// storage.
    /// </summary>
    internal static std.VectorVal* ConstructVectorVal(std.VectorVal* value)
    {
        *(int*)value = 0;
        *(int*)((byte*)value + 4) = 0;
        *(int*)((byte*)value + 8) = 0;
        return value;
    }

    internal static std.VectorAllocator* ConstructVectorAllocator(std.VectorAllocator* allocator)
    {
        return allocator;
    }

    /// <summary>
    /// Prepares the allocator and then empties the tree value at the same base address.
    /// </summary>
    internal static std.TreeAllocPair* ConstructTreeAllocPair(std.TreeAllocPair* pair, std._Zero_then_variadic_args_t tag)
    {
        ForwardNodeAllocator((std.NodeAllocator*)pair);
        ConstructTreeVal((std.TreeVal*)pair);
        return pair;
    }

    /// <summary>
    /// Releases a single 52-byte node. The three pointer fields at offsets 0, 4 and 8 go through
    /// DestroyNodePtr, which does nothing, and then the memory goes back through DeallocateNodes.
    /// The stored value is not destroyed here; FreeNodeWithValue does that.
    /// </summary>
    internal static void FreeNode(std.NodeAllocator* allocator, std.TreeNode* node)
    {
        DestroyNodePtr((std.TreeNode**)node);
        DestroyNodePtr((std.TreeNode**)((byte*)node + 4));
        DestroyNodePtr((std.TreeNode**)((byte*)node + 8));
        DeallocateNodes(allocator, node, 1u);
    }

    internal static std.KeyCompare* ForwardKeyCompare(std.KeyCompare* compare)
    {
        std.KeyCompare* result = compare;
        return result;
    }

    internal static std._Zero_then_variadic_args_t* ForwardZeroArgs(std._Zero_then_variadic_args_t* tag)
    {
        std._Zero_then_variadic_args_t* result = tag;
        return result;
    }

    internal static void ConstructNodePtr(std.TreeNode** target, std.TreeNode** source)
    {
        *(int*)@new(4u, VoidifyNodePtr(ForwardNodePtrAddress(target))) = *(int*)ForwardNodePtr(source);
    }

    internal static MenuItem* ForwardMenuItem(MenuItem* item)
    {
        MenuItem* result = item;
        return result;
    }

    /// <summary>
    /// Passing flags 0 to DeleteMenuItem runs the destructor only, leaving the memory with the
    /// allocator.
    /// </summary>
    internal static void DestroyMenuItemWith(std.VectorAllocator* allocator, MenuItem* item)
    {
        DeleteMenuItem(item, 0u);
    }

    /// <summary>
    /// Guards the multiplication by 52 bytes per node. The limit 82595524 is the largest count
    /// whose product fits in a uint: 82595524 × 52 = 4,294,967,248, while 82595525 × 52 would
    /// exceed 4,294,967,295 and wrap.
    /// </summary>
    internal static uint GetNodeAllocationSize(uint count)
    {
        uint size, maxCount;
        maxCount = 82595524u;
        if (count > maxCount)
            ThrowBadArrayLength();
        size = count * 52u;
        return size;
    }

    /// <summary>
    /// Destroys the item and frees its 32 bytes only when bit 0 of flags is set. In both cases the
    /// original pointer is returned.
    /// </summary>
    internal static void* DeleteMenuItem(MenuItem* item, uint flags)
    {
        DestroyMenuItem(item);
        if ((flags & 1u) != 0u)
            delete((void*)item, 32u);
        void* result = (void*)item;
        return result;
    }

    /// <summary>
    /// An empty tree value has a null head-node word at offset 0 and a count of 0 at offset 4.
    /// CheckTreeSize reads that count.
    /// </summary>
    internal static std.TreeVal* ConstructTreeVal(std.TreeVal* value)
    {
        *(int*)value = 0;
        *(int*)((byte*)value + 4) = 0;
        return value;
    }

    /// <summary>
    /// Frees count × 52 bytes, the size that AllocateNodes requested.
    /// </summary>
    internal static void DeallocateNodes(std.NodeAllocator* allocator, std.TreeNode* node, uint count)
    {
        DeallocateSized((void*)node, count * 52u);
    }

    internal static std.NodeAllocator* ForwardNodeAllocator(std.NodeAllocator* allocator)
    {
        return allocator;
    }

    /// <summary>
    /// Writes the new pointer into the slot and returns the one it replaced.
    /// </summary>
    internal static std.TreeNode* ExchangeNode(std.TreeNode** value, std.TreeNode** newValue)
    {
        std.TreeNode* oldValue = *value;
        *(int*)value = *(int*)newValue;
        return oldValue;
    }

    /// <summary>
    /// The map value lives inside the node at offset 16, so it must be destroyed before FreeNode
    /// returns the node's memory.
    /// </summary>
    internal static void FreeNodeWithValue(std.NodeAllocator* allocator, std.TreeNode* node)
    {
        DestroyMapValueWith(allocator, ForwardMapValue((std.MapValue*)((byte*)node + 16)));
        FreeNode(allocator, node);
    }

    internal static void DestroyNodePtr(std.TreeNode** pointer)
    {
    }

    internal static std.TreeNode** ForwardNodePtrAddress(std.TreeNode** pointer)
    {
        std.TreeNode** result = pointer;
        return result;
    }

    internal static void* VoidifyNodePtr(std.TreeNode** pointer)
    {
        void* result = (void*)pointer;
        return result;
    }

    internal static std.TreeNode** ForwardNodePtr(std.TreeNode** pointer)
    {
        std.TreeNode** result = pointer;
        return result;
    }

    internal static std.MapValue* ForwardMapValue(std.MapValue* value)
    {
        std.MapValue* result = value;
        return result;
    }

    internal static void DestroyMapValueWith(std.NodeAllocator* allocator, std.MapValue* value)
    {
        DeleteMapValue(value, 0u);
    }

    /// <summary>
    /// Same flag convention as DeleteMenuItem, with a 36-byte map value.
    /// </summary>
    internal static void* DeleteMapValue(std.MapValue* value, uint flags)
    {
        DestroyMapValue(value);
        if ((flags & 1u) != 0u)
            delete((void*)value, 36u);
        void* result = (void*)value;
        return result;
    }

    /// <summary>
    /// Placement new that ignores size and returns where, so the caller constructs at a given
    /// address.
    /// </summary>
    internal static void* @new(uint size, void* where, StdNew.__clr_placement_new_t tag)
    {
        void* result = where;
        return result;
    }

    /// <summary>
    /// Returns the last occurrence of ch found by FindLastCharacter.
    /// </summary>
    internal static char* wcsrchr(char* text, [MarshalAs(UnmanagedType.U2)] char ch)
    {
        char* result = FindLastCharacter(text, ch);
        return result;
    }

    internal static uint GetTempFileName(char* lpPathName, char* lpPrefixString, uint uUnique, char* lpTempFileName)
    {
        uint result = GetTempFileNameW(lpPathName, lpPrefixString, uUnique, lpTempFileName);
        return result;
    }

    internal static void AdoptContainer(std._Iterator_base0* iterator, void* container)
    {
    }

    /// <summary>
    /// Iterators here carry no container link, so this always returns null. ToUncheckedIterator
    /// passes that null on as the tree value.
    /// </summary>
    internal static std._Container_base0* GetContainer(std._Iterator_base0* iterator)
    {
        std._Container_base0* container = null;
        return container;
    }

    /// <summary>
    /// Sets the byte at offset 28 of the document to 1.
    /// </summary>
    internal static void SetDocumentFlag(Document* document)
    {
        *(sbyte*)((byte*)document + 28) = 1;
    }

    /// <summary>
    /// Removes the temporary file whose full path is stored at offset 16 of the document. If the
    /// path has a backslash after its first character, the string is cut there and that folder is
    /// removed too. For example, "C:\\T\\x\\a.png" deletes the file and then tries to remove
    /// "C:\\T\\x". The path string is cleared whether or not it was empty.
    /// </summary>
    internal static void DeleteTempImages(Document* document)
    {
        ATL.SimpleString* tempPath = (ATL.SimpleString*)((byte*)document + 16);
        if (!StringIsEmpty(tempPath))
        {
            DeleteFile(StringGetString(tempPath));
            int separator = StringReverseFind((ATL.StringW*)((byte*)document + 16), '\\');
            if (separator > 0)
            {
                StringTruncate(tempPath, separator);
                RemoveDirectoryW(StringGetString(tempPath));
            }
        }
        StringEmpty(tempPath);
    }

    /// <summary>
    /// Reads the map value stored in the node the iterator points at.
    /// </summary>
    internal static std.MapValue* GetIteratorValue(std.TreeIterator* iterator)
    {
        std.MapValue* value = ForwardValue(IteratorDereference(iterator));
        return value;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IteratorsDiffer(std.TreeConstIterator* left, std.TreeConstIterator* right)
    {
        int differ;
        if (!IteratorsEqual(left, right))
        {
            differ = 1;
        }
        else
        {
            differ = 0;
        }
        bool result = differ != 0;
        return result;
    }

    /// <summary>
    /// Wraps the node from FindLowerBoundNode in an iterator bound to this tree's value. Callers
    /// pair it with KeyMatchesNode to find an exact key.
    /// </summary>
    internal static std.TreeIterator* LowerBound(std.Tree* tree, std.TreeIterator* result, ATL.StringW* key)
    {
        ConstructIterator(result, FindLowerBoundNode(tree, key), GetTreeVal(tree));
        std.TreeIterator* iterator = result;
        return iterator;
    }

    /// <summary>
    /// The end iterator points at the head node, whose address is the first word of the tree value.
    /// </summary>
    internal static std.TreeIterator* End(std.Tree* tree, std.TreeIterator* result)
    {
        std.TreeVal* data = GetTreeVal(tree);
        ConstructIterator(result, *(std.TreeNode**)data, data);
        std.TreeIterator* iterator = result;
        return iterator;
    }

    internal static std.TreeIterator* ConstructIterator(std.TreeIterator* iterator, std.TreeNode* node, std.TreeVal* data)
    {
        ConstructConstIterator((std.TreeConstIterator*)iterator, node, data);
        return iterator;
    }

    internal static std.TreeConstIterator* ConstructConstIterator(std.TreeConstIterator* iterator, std.TreeNode* node, std.TreeVal* data)
    {
        ConstructUncheckedIterator((std.TreeUncheckedConstIterator*)iterator, node, data);
        return iterator;
    }

    internal static std.MapValue* ForwardValue(std.MapValue* value)
    {
        std.MapValue* result = ForwardMapValue(value);
        return result;
    }

    internal static std.MapValue* IteratorDereference(std.TreeIterator* iterator)
    {
        std.MapValue* value = ConstIteratorDereference((std.TreeConstIterator*)iterator);
        return value;
    }

    /// <summary>
    /// Two iterators are equal when their first words, the node pointers, match. The container word
    /// is not compared.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IteratorsEqual(std.TreeConstIterator* left, std.TreeConstIterator* right)
    {
        int equal;
        if (*(int*)left == *(int*)right)
        {
            equal = 1;
        }
        else
        {
            equal = 0;
        }
        bool result = equal != 0;
        return result;
    }

    internal static std.TreeConstIterator* PreIncrement(std.TreeConstIterator* iterator)
    {
        IncrementUncheckedIterator((std.TreeUncheckedConstIterator*)iterator);
        std.TreeConstIterator* result = iterator;
        return result;
    }

    /// <summary>
    /// Stores the node pointer in the iterator's first word. AdoptContainer keeps nothing, so the
    /// tree value is dropped.
    /// </summary>
    internal static std.TreeUncheckedConstIterator* ConstructUncheckedIterator(std.TreeUncheckedConstIterator* iterator, std.TreeNode* node, std.TreeVal* data)
    {
        *(std.TreeNode**)iterator = node;
        AdoptContainer((std._Iterator_base0*)iterator, (void*)data);
        return iterator;
    }

    /// <summary>
    /// The value field starts 16 bytes into a tree node, the same offset FreeNodeWithValue and
    /// KeyMatchesNode use.
    /// </summary>
    internal static std.MapValue* ConstIteratorDereference(std.TreeConstIterator* iterator)
    {
        std.MapValue* value = (std.MapValue*)((byte*)*(std.TreeNode**)iterator + 16);
        return value;
    }

    /// <summary>
    /// Inserts only if the key is not already present; EmplaceUnique fills result with the node and
    /// a flag.
    /// </summary>
    internal static std.InsertResult* InsertValue(std.Map* map, std.InsertResult* result, std.InsertValue* value)
    {
        EmplaceUnique((std.Tree*)map, result, ForwardInsertValue(value));
        std.InsertResult* inserted = result;
        return inserted;
    }

    internal static std.TreeUncheckedIterator* ToUncheckedIterator(std.TreeIterator* iterator, std.TreeUncheckedIterator* result)
    {
        ConstructUncheckedMutableIterator(result, *(std.TreeNode**)iterator, (std.TreeVal*)GetContainer((std._Iterator_base0*)iterator));
        std.TreeUncheckedIterator* @unchecked = result;
        return @unchecked;
    }

    internal static std.TreeVal* GetTreeValOf(std.Tree* tree)
    {
        std.TreeVal* data = PassTreeVal((std.TreeVal*)tree);
        return data;
    }

    internal static std.TreeUncheckedIterator* ConstructUncheckedMutableIterator(std.TreeUncheckedIterator* iterator, std.TreeNode* node, std.TreeVal* data)
    {
        ConstructUncheckedIterator((std.TreeUncheckedConstIterator*)iterator, node, data);
        return iterator;
    }

    internal static void OrphanNode(std.TreeVal* data, std.TreeNode* node)
    {
    }

    internal static ATL.StringW* ForwardString(ATL.StringW* value)
    {
        ATL.StringW* result = value;
        return result;
    }

    internal static Document* ForwardDocument(Document* document)
    {
        Document* result = document;
        return result;
    }

    internal static std.InsertValue* ForwardInsertValue(std.InsertValue* value)
    {
        std.InsertValue* result = value;
        return result;
    }

    /// <summary>
    /// The byte at offset 13 of bound must be zero, and key must not compare less than the node's
    /// key. When bound comes from a lower-bound search, the node's key is already not less than
    /// key, so both tests together mean the keys are equal ignoring case.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool KeyMatchesNode(std.Tree* tree, std.TreeNode* bound, ATL.StringW* key)
    {
        int matches;
        if (*(sbyte*)((byte*)bound + 13) == 0 && !CompareKeys(GetKeyCompare(tree), key, GetKeyOfValue((std.MapValue*)((byte*)bound + 16))))
        {
            matches = 1;
        }
        else
        {
            matches = 0;
        }
        bool result = matches != 0;
        return result;
    }

    internal static std.TreeVal* PassTreeVal(std.TreeVal* value)
    {
        std.TreeVal* result = value;
        return result;
    }

    /// <summary>
    /// Keys are ordered by StringLessNoCase, so "Abc" and "aBC" count as the same key in the map.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool CompareKeys(std.KeyCompare* compare, ATL.StringW* left, ATL.StringW* right)
    {
        bool result = StringLessNoCase(left, right);
        return result;
    }

    internal static std.KeyCompare* GetKeyCompare(std.Tree* tree)
    {
        std.KeyCompare* compare = GetFirstOfPair((std.TreeComparePair*)tree);
        return compare;
    }

    internal static std.KeyCompare* GetFirstOfPair(std.TreeComparePair* pair)
    {
        std.KeyCompare* compare = (std.KeyCompare*)pair;
        return compare;
    }

    /// <summary>
    /// True only when StringCompareNoCase returns a negative value, so equal strings are not
    /// "less".
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool StringLessNoCase(ATL.StringW* str1, ATL.StringW* str2)
    {
        int less;
        if (StringCompareNoCase(str1, StringGetString((ATL.SimpleString*)str2)) < 0)
        {
            less = 1;
        }
        else
        {
            less = 0;
        }
        bool result = less != 0;
        return result;
    }

    /// <summary>
    /// The key is the first member of a map value, so both share the same address.
    /// </summary>
    internal static ATL.StringW* GetKeyOfValue(std.MapValue* value)
    {
        ATL.StringW* key = (ATL.StringW*)value;
        return key;
    }

    internal static sbyte* ForwardSByte(sbyte* value)
    {
        sbyte* result = value;
        return result;
    }

    internal static ATL.StringW* GetKeyOfInsertValue(std.InsertValue* value)
    {
        ATL.StringW* key = (ATL.StringW*)value;
        return key;
    }

    /// <summary>
    /// The element count at offset 4 of the tree value is compared with MaxSize, and the call
    /// throws once the tree is full, before another node is added.
    /// </summary>
    internal static void CheckTreeSize(std.Tree* tree)
    {
        if ((int)MaxSize(tree) == *(int*)((byte*)GetTreeVal(tree) + 4))
        {
            ThrowTreeTooLong();
        }
    }

    internal static void DestroyTempNode(std.TempNode* node)
    {
        FreeTempNode((std.TempNodeHolder*)node);
    }

    /// <summary>
    /// The holder keeps the allocator at offset 0 and a node pointer at offset 4. Memory is
    /// released only when that pointer is non-zero, so an empty holder is harmless to destroy.
    /// </summary>
    internal static void FreeTempNode(std.TempNodeHolder* holder)
    {
        if (*(int*)((byte*)holder + 4) != 0)
        {
            DeallocateNodeSpan(*(std.NodeAllocator**)holder, *(std.TreeNode**)((byte*)holder + 4), 1u);
        }
    }

    internal static std.NodeAllocator* GetNodeAllocator(std.Tree* tree)
    {
        std.NodeAllocator* allocator = GetPairAllocator((std.TreeAllocPair*)tree);
        return allocator;
    }

    /// <summary>
    /// Same limit as GetNodeAllocationSize: the largest count whose 52-byte total fits in a uint.
    /// </summary>
    internal static uint MaxNodeCount(std.NodeAllocator* allocator)
    {
        uint count = 82595524u;
        return count;
    }

    internal static void DeallocateNodeSpan(std.NodeAllocator* allocator, std.TreeNode* node, uint count)
    {
        DeallocateSized((void*)node, count * 52u);
    }

    internal static std.NodeAllocator* GetPairAllocator(std.TreeAllocPair* pair)
    {
        std.NodeAllocator* allocator = (std.NodeAllocator*)pair;
        return allocator;
    }

    /// <summary>
    /// Lays out the insert result as a node pointer at offset 0 and a one-byte inserted flag at
    /// offset 4.
    /// </summary>
    internal static std.NodeBoolPair* ConstructNodeBoolPair(std.NodeBoolPair* pair, std.TreeNode** node, bool* inserted)
    {
        *(int*)pair = *(int*)ForwardNodeRef(node);
        *((byte*)pair + 4) = *(byte*)ForwardBoolRef(inserted);
        return pair;
    }

    internal static std.NodeBoolPair* ConstructNodeBoolPairFrom(std.NodeBoolPair* pair, std.TreeNode** node, bool* inserted)
    {
        *(int*)pair = *(int*)ForwardNodeArgument(node);
        *((byte*)pair + 4) = *(byte*)ForwardBoolRef(inserted);
        return pair;
    }

    internal static std.TreeIterator* ForwardIterator(std.TreeIterator* iterator)
    {
        std.TreeIterator* result = iterator;
        return result;
    }

    internal static bool* ForwardBool(bool* value)
    {
        bool* result = value;
        return result;
    }

    internal static std.TreeNode* ExchangeNodeVoid(std.TreeNode** value, void** newValue)
    {
        std.TreeNode* oldValue = *value;
        *(int*)value = *(int*)newValue;
        return oldValue;
    }

    /// <summary>
    /// Points the holder at one freshly allocated node from the holder's own allocator.
    /// AllocateNodes throws if the size check fails.
    /// </summary>
    internal static void AllocateTempNode(std.TempNodeHolder* holder)
    {
        *(int*)((byte*)holder + 4) = 0;
        *(std.TreeNode**)((byte*)holder + 4) = AllocateNodes(*(std.NodeAllocator**)holder, 1u);
    }

    /// <summary>
    /// Starts a holder with no node, so FreeTempNode skips deallocation until AllocateTempNode
    /// runs.
    /// </summary>
    internal static std.TempNodeHolder* ConstructTempNodeHolder(std.TempNodeHolder* holder, std.NodeAllocator* allocator)
    {
        *(std.NodeAllocator**)holder = allocator;
        *(int*)((byte*)holder + 4) = 0;
        return holder;
    }

    internal static std.TreeNode** ForwardNodeRef(std.TreeNode** node)
    {
        std.TreeNode** result = node;
        return result;
    }

    internal static bool* ForwardBoolRef(bool* value)
    {
        bool* result = value;
        return result;
    }

    /// <summary>
    /// Builds the 36-byte map value in place at target from the insert value.
    /// </summary>
    internal static void ConstructMapValueAt(std.NodeAllocator* allocator, std.MapValue* target, std.InsertValue* value)
    {
        ConstructMapValue((std.MapValue*)@new(36u, VoidifyMapValue(target)), ForwardInsertValue(value));
    }

    internal static void ConstructNodeRef(std.TreeNode** target, std.TreeNode** source)
    {
        *(int*)@new(4u, VoidifyNodePtr(ForwardNodePtrAddress(target))) = *(int*)ForwardNodeRef(source);
    }

    internal static std.TreeNode** ForwardNodeArgument(std.TreeNode** node)
    {
        std.TreeNode** result = node;
        return result;
    }

    internal static void* VoidifyMapValue(std.MapValue* value)
    {
        void* result = (void*)value;
        return result;
    }

    internal static ATL.StringW* ForwardStringRef(ATL.StringW* value)
    {
        ATL.StringW* result = value;
        return result;
    }

    internal static Document* ForwardDocumentRef(Document* document)
    {
        Document* result = document;
        return result;
    }

    /// <summary>
    /// Compares the two 16-byte GUIDs byte by byte, in the same order as memcmp, and returns 1 when
    /// every byte matches, otherwise 0. If the third bytes are 0x10 and 0x20, the loop stops there
    /// with comparison -1 and the result is 0.
    /// </summary>
    internal static int IsEqualGUID(_GUID* rguid1, _GUID* rguid2)
    {
        uint remaining = 16u;
        int comparison = 0;
        byte* left = (byte*)rguid1;
        byte* right = (byte*)rguid2;
        byte leftByte, rightByte;
        if (remaining != 0u)
        {
            while (true)
            {
                leftByte = *left;
                rightByte = *right;
                if (leftByte < rightByte)
                {
                    comparison = -1;
                    break;
                }
                else if (leftByte > rightByte)
                {
                    comparison = 1;
                    break;
                }
                else if (remaining == 1u)
                    break;
                else
                {
                    remaining--;
                    left++;
                    right++;
                }
            }
        }
        int equal;
        if (comparison == 0)
        {
            equal = 1;
        }
        else
        {
            equal = 0;
        }
        return equal;
    }

    /// <summary>
    /// Returns lp unchanged; no conversion is needed when the source is already wide.
    /// </summary>
    internal static char* OLE2T_EX(char* lp, uint size)
    {
        char* result = lp;
        return result;
    }

    /// <summary>
    /// The errno from wcscpy_s is passed to AfxCrtErrorCheck, which handles the failure cases.
    /// </summary>
    internal static void SafeStringCopy(char* _S1, uint _S1max, char* _S2)
    {
        AfxCrtErrorCheck(wcscpy_s(_S1, _S1max, _S2));
    }

    /// <summary>
    /// Copies at most _Count characters into a buffer of _SizeInChars. The value returned is
    /// whatever AfxCrtErrorCheck gives back.
    /// </summary>
    internal static int SafeStringCopyCount(char* _Dest, uint _SizeInChars, char* _Source, uint _Count)
    {
        int result = AfxCrtErrorCheck(wcsncpy_s(_Dest, _SizeInChars, _Source, _Count));
        return result;
    }

    internal static void SafeStringConcat(char* _Dst, uint _SizeInChars, char* _Src)
    {
        AfxCrtErrorCheck(wcscat_s(_Dst, _SizeInChars, _Src));
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool BstrNotEqualsNull(ATL.CComBSTR* bstr, int nNull)
    {
        int notNull;
        if (!BstrEqualsNull(bstr, nNull))
        {
            notNull = 1;
        }
        else
        {
            notNull = 0;
        }
        bool result = notNull != 0;
        return result;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool BstrEqualsNull(ATL.CComBSTR* bstr, int nNull)
    {
        bool result = BstrIsEmpty(bstr);
        return result;
    }

    /// <summary>
    /// Stores the key handle at offset 0 and zeroes the two fields at offsets 4 and 8.
    /// </summary>
    internal static ATL.CRegKey* ConstructRegKey(ATL.CRegKey* key, HKEY__* hKey)
    {
        *(HKEY__**)key = hKey;
        *(int*)((byte*)key + 4) = 0;
        *(int*)((byte*)key + 8) = 0;
        return key;
    }

    /// <summary>
    /// Returns a pointer to the last '.' (code 46) that follows the last backslash (code 92), or to
    /// the terminating null when there is no such dot. For "a\\b.txt" it returns ".txt". For
    /// "d.v\\f" the backslash clears the earlier dot, so the empty tail is returned. Null input
    /// gives null.
    /// </summary>
    internal static char* FindExtension(char* psz)
    {
        char* extension;
        int current;
        char* result;
        if (psz == null)
        {
            result = null;
        }
        else
        {
            extension = null;
            // CharNextW steps by character rather than by code unit, so a surrogate pair is
            // skipped as one.
            while (*(ushort*)psz != 0)
            {
                current = *(ushort*)psz;
                switch (current)
                {
                    case 46:
                        extension = psz;
                        break;
                    case 92:
                        extension = null;
                        break;
                }
                psz = CharNextW(psz);
            }
            char* found;
            if (extension == null)
            {
                found = psz;
            }
            else
            {
                found = extension;
            }
            result = found;
        }
        return result;
    }

    /// <summary>
    /// Only records the flag in RegisterPerUser and reports success; no registry work is done here.
    /// </summary>
    internal static int AtlSetPerUserRegistration([MarshalAs(UnmanagedType.U1)] bool bEnable)
    {
        RegisterPerUser = bEnable;
        int result = 0;
        return result;
    }

    internal static void ReleaseCatRegisterPtr(ATL.CatRegisterPtr* pointer)
    {
        ReleaseCatRegister((ATL.CatRegisterPtrBase*)pointer);
    }

    /// <summary>
    /// Returns how many characters precede the file name, that is the position just after the last
    /// '\\', '/' or ':'. For "C:\\d/a.txt" the slash is at index 5, so the result is 6. Null or a
    /// path without separators gives 0.
    /// </summary>
    internal static uint GetFileNameOffset(char* lpszPathName)
    {
        char* current, next, fileName;
        uint offset;
        if (lpszPathName == null)
        {
            offset = 0u;
        }
        else
        {
            fileName = lpszPathName;
            current = lpszPathName;
            while (*(ushort*)current != 0)
            {
                next = CharNextW(current);
                if (*(ushort*)current == 92 || *(ushort*)current == 47 || *(ushort*)current == 58)
                {
                    fileName = next;
                }
                current = next;
            }
            offset = (uint)(fileName - lpszPathName);
        }
        return offset;
    }

    internal static void ReleaseTypeLibPtr(ATL.TypeLibPtr* pointer)
    {
        ReleaseTypeLib((ATL.TypeLibPtrBase*)pointer);
    }

    /// <summary>
    /// Saves the thread locale, sets locale 2048 for the duration, and restores the saved value
    /// afterwards on both success and failure. The server is unregistered before the AppId, the
    /// reverse of RegisterServer, and the AppId step runs only if the first HRESULT is
    /// non-negative.
    /// </summary>
    internal static int UnregisterServer(ATL.DllModule* module, int bUnRegTypeLib)
    {
        int result;
        CEvernoteConnectorModule* connectorModule;
        uint locale = GetThreadLocale();
        SetThreadLocale(2048u);
        connectorModule = (CEvernoteConnectorModule*)module;
        result = UnregisterServerCore((ATL.ComModule*)connectorModule, bUnRegTypeLib, 0);
        if (result >= 0)
        {
            result = UnregisterAppId((ATL.ComModule*)connectorModule);
        }
        SetThreadLocale(locale);
        return result;
    }

    /// <summary>
    /// Registers the AppId first and the server only if that succeeded. The locale is handled the
    /// same way as in UnregisterServer.
    /// </summary>
    internal static int RegisterServer(ATL.DllModule* module, int bRegTypeLib)
    {
        int result;
        CEvernoteConnectorModule* connectorModule;
        uint locale = GetThreadLocale();
        SetThreadLocale(2048u);
        connectorModule = (CEvernoteConnectorModule*)module;
        result = RegisterAppId((ATL.ComModule*)connectorModule);
        if (result >= 0)
        {
            result = RegisterServerCore((ATL.ComModule*)connectorModule, bRegTypeLib, 0);
        }
        SetThreadLocale(locale);
        return result;
    }

    internal static int GetClassObject(ATL.DllModule* module, _GUID* rclsid, _GUID* riid, void** ppv)
    {
        CEvernoteConnectorModule* connectorModule = (CEvernoteConnectorModule*)module;
        int result = GetClassObjectCore((ATL.DllModule*)connectorModule, rclsid, riid, ppv);
        return result;
    }

    internal static ATL.TypeLibPtr* ConstructTypeLibPtr(ATL.TypeLibPtr* pointer)
    {
        ConstructTypeLibPtrBase((ATL.TypeLibPtrBase*)pointer);
        return pointer;
    }

    /// <summary>
    /// Returns the interface pointer held in the smart pointer's first word without adding a
    /// reference.
    /// </summary>
    internal static ATL.TypeLibNoAddRef* GetTypeLibNoAddRef(ATL.TypeLibPtrBase* pointer)
    {
        ATL.TypeLibNoAddRef* typeLib = *(ATL.TypeLibNoAddRef**)pointer;
        return typeLib;
    }

    /// <summary>
    /// Exposes the slot itself so a callee can write a new interface pointer into it.
    /// </summary>
    internal static ITypeLib** GetTypeLibAddress(ATL.TypeLibPtrBase* pointer)
    {
        ITypeLib** address = (ITypeLib**)pointer;
        return address;
    }

    internal static ITypeLib* GetTypeLib(ATL.TypeLibPtrBase* pointer)
    {
        ITypeLib* typeLib = *(ITypeLib**)pointer;
        return typeLib;
    }

    internal static ATL.CatRegisterPtr* ConstructCatRegisterPtr(ATL.CatRegisterPtr* pointer)
    {
        ConstructCatRegisterPtrBase((ATL.CatRegisterPtrBase*)pointer);
        return pointer;
    }

    internal static ATL.CatRegisterNoAddRef* GetCatRegisterNoAddRef(ATL.CatRegisterPtrBase* pointer)
    {
        ATL.CatRegisterNoAddRef* catRegister = *(ATL.CatRegisterNoAddRef**)pointer;
        return catRegister;
    }

    internal static ICatRegister** GetCatRegisterAddress(ATL.CatRegisterPtrBase* pointer)
    {
        ICatRegister** address = (ICatRegister**)pointer;
        return address;
    }

    internal static int UnregisterAppId(ATL.ComModule* module)
    {
        int result = UpdateRegistryAppId(0);
        return result;
    }

    internal static int RegisterAppId(ATL.ComModule* module)
    {
        int result = UpdateRegistryAppId(1);
        return result;
    }

    /// <summary>
    /// A zero first word marks the smart pointer as holding no interface.
    /// </summary>
    internal static ATL.TypeLibPtrBase* ConstructTypeLibPtrBase(ATL.TypeLibPtrBase* pointer)
    {
        *(int*)pointer = 0;
        return pointer;
    }

    internal static ATL.CatRegisterPtrBase* ConstructCatRegisterPtrBase(ATL.CatRegisterPtrBase* pointer)
    {
        *(int*)pointer = 0;
        return pointer;
    }

    /// <summary>
    /// Does no registry work and always returns 0, so the AppId step in RegisterServer and
    /// UnregisterServer always succeeds.
    /// </summary>
    internal static int UpdateRegistryAppId(int bRegister)
    {
        int result = 0;
        return result;
    }

    internal static void* @new(uint size, void* where, AtlNew.__clr_placement_new_t tag)
    {
        void* result = where;
        return result;
    }

    internal static void delete(void* where, void* value, AtlNew.__clr_placement_new_t tag)
    {
    }

    /// <summary>
    /// Searches at most _N characters and returns the first match or null. _N of 0 returns null at
    /// once.
    /// </summary>
    internal static char* wmemchr(char* _S, [MarshalAs(UnmanagedType.U2)] char _C, uint _N)
    {
        char* found = null;
        while (0u < _N)
        {
            if (*(ushort*)_S == _C)
            {
                found = _S;
                break;
            }
            _S++;
            _N--;
        }
        return found;
    }

    /// <summary>
    /// Compares up to _N characters as unsigned 16-bit values and returns -1, 0 or 1 at the first
    /// difference. _N of 0 gives 0.
    /// </summary>
    internal static int wmemcmp(char* _S1, char* _S2, uint _N)
    {
        int result = 0;
        while (0u < _N)
        {
            if (*(ushort*)_S1 != *(ushort*)_S2)
            {
                int order;
                if (*(ushort*)_S1 < *(ushort*)_S2)
                {
                    order = -1;
                }
                else
                {
                    order = 1;
                }
                result = order;
                break;
            }
            _S1++;
            _S2++;
            _N--;
        }
        return result;
    }

    /// <summary>
    /// Fills _N characters with _C and returns the start of the buffer.
    /// </summary>
    internal static char* wmemset(char* _S, [MarshalAs(UnmanagedType.U2)] char _C, uint _N)
    {
        char* current = _S;
        while (0u < _N)
        {
            *current = _C;
            current++;
            _N--;
        }
        char* result = _S;
        return result;
    }

    /// <summary>
    /// The element count is the int at offset 12 of the map.
    /// </summary>
    internal static int GetMapCount(CMapStringToPtr* map)
    {
        int count = *(int*)((byte*)map + 12);
        return count;
    }

    /// <summary>
    /// Writes newValue through the slot address that GetMapSlot returns for key.
    /// </summary>
    internal static void SetMapValue(CMapStringToPtr* map, char* key, void* newValue)
    {
        *(void**)GetMapSlot(map, key) = newValue;
    }

    /// <summary>
    /// An empty map yields a null position. Otherwise the code returns the sentinel -1 cast to a
    /// pointer, which marks a walk that has not yet reached its first entry.
    /// </summary>
    internal static __POSITION* GetMapStartPosition(CMapStringToPtr* map)
    {
        int start;
        if (*(int*)((byte*)map + 12) == 0)
        {
            start = 0;
        }
        else
        {
            start = -1;
        }
        __POSITION* position = (__POSITION*)start;
        return position;
    }

    internal static int DeleteAllTreeItems(CTreeCtrl* tree)
    {
        // Sends the message to the control whose window handle is stored at offset 32.
        int result = SendMessage(*(int*)((byte*)tree + 32), 4353u, 0u, -65536);
        return result;
    }

    /// <summary>
    /// The separator string lives at offset 8 of the enumerator.
    /// </summary>
    internal static void SetSeparator(EvernoteEnumerator* enumerator, ATL.StringW* sep)
    {
        StringAssign((ATL.StringW*)((byte*)enumerator + 8), sep);
    }

    internal static void SetEnumeratorNoteStore(EvernoteEnumerator* enumerator, NoteStoreWrapper noteStore)
    {
        AssignNoteStore((NoteStoreRoot*)((byte*)enumerator + 12), noteStore);
    }

    /// <summary>
    /// Looks up the extension in the dictionary and falls back to "application/octet-stream" when
    /// it is absent. Whether the lookup ignores case depends on how that dictionary was built.
    /// </summary>
    internal static string GetMimeType(MimeTypes* mimeTypes, string ext)
    {
        string mimeType;
        string found = string.Empty;
        if (GetMimeDictionary((MimeDictionaryRoot*)mimeTypes).TryGetValue(ext, out found))
        {
            mimeType = found;
        }
        else
        {
            mimeType = "application/octet-stream";
        }
        return mimeType;
    }

    internal static uint ForwardLength(uint _Len)
    {
        uint length = _Len;
        return length;
    }

    internal static StoreFactory GetStoreFactory(CEvernoteWrapper* wrapper)
    {
        StoreFactory factory = GetStoreFactoryRoot((StoreFactoryRoot*)((byte*)wrapper + 4));
        return factory;
    }

    /// <summary>
    /// Stores the implementation pointer from CreateLocaleImpl at offset 4.
    /// </summary>
    internal static std.locale* ConstructLocale(std.locale* locale)
    {
        *(int*)((byte*)locale + 4) = CreateLocaleImpl(true);
        return locale;
    }

    /// <summary>
    /// The length counts the terminator, so "abc" gives 4 characters: calloc reserves 8 zeroed
    /// bytes and wmemcpy copies the null as well. An allocation failure throws rather than
    /// returning null.
    /// </summary>
    internal static char* DuplicateString(char* text)
    {
        char* end = text;
        while (*(short*)end != 0)
        {
            end++;
        }
        uint length = (uint)(end - text + 1);
        char* copy = (char*)calloc(length, 2u);
        if (copy == null)
            ThrowComOutOfMemory();
        wmemcpy(copy, text, length);
        return copy;
    }

    /// <summary>
    /// Handles only requests from assemblies whose full name begins with "EvernoteConnector"; all
    /// other requests get null so other resolvers can act. The simple name is the text before the
    /// first comma, so "Thrift, Version=…" looks for "&lt;dir&gt;\\Evernote\\Thrift.dll" next to
    /// the executing assembly.
    /// </summary>
    internal static Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
    {
        string directory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
        int comma = args.Name.IndexOf(',');
        string assemblyName = comma >= 0 ? args.Name.Substring(0, comma) : args.Name;
        if (args.RequestingAssembly == null || !args.RequestingAssembly.FullName.StartsWith("EvernoteConnector"))
            return null;

        string assemblyPath = Path.Combine(directory, "Evernote", assemblyName + ".dll");
        if (File.Exists(assemblyPath))
            return Assembly.LoadFrom(assemblyPath);

        // If no file is found, a request for this assembly's own full name is answered with the
        // assembly that is already loaded.
        if (Assembly.GetExecutingAssembly().FullName == args.Name)
            return Assembly.GetExecutingAssembly();
        return null;
    }

    /// <summary>
    /// Adds the offset saved by Initialize, so with offset 1000 a base ID of 5 gives 1005. If
    /// Initialize has not run, the static's current value is used as it stands.
    /// </summary>
    internal static uint GetResourceId(CEvernoteWrapper* wrapper, uint baseResID)
    {
        uint resourceId = ResourceIdOffset + baseResID;
        return resourceId;
    }

    /// <summary>
    /// Initialize must run before GetStoreFactory or GetResourceId. It stores the factory at offset
    /// 4 of the wrapper and sets the shared static ResourceIdOffset, so the last call made by any
    /// wrapper wins.
    /// </summary>
    internal static int Initialize(CEvernoteWrapper* wrapper, uint offset)
    {
        SetStoreFactoryRoot((StoreFactoryRoot*)((byte*)wrapper + 4), new StoreFactory(new Uri("https://www.evernote.com/"), "YOUR_CONSUMER_KEY", "YOUR_CONSUMER_SECRET"));
        ResourceIdOffset = offset;
        int result = 0;
        return result;
    }

    internal static void DestroyAllocatorWrapper(std.AllocatorWrapper* wrapper)
    {
        DestroyAllocatorBase((std.AllocatorBase*)wrapper);
    }

    internal static void SetMessageBoxOwner(CEvernoteWrapper* wrapper, HWND__* hWnd)
    {
        // Wraps the native window handle as an IntPtr so the note store object at offset 8 can use
        // it as the owner of its message boxes.
        IntPtr owner = new IntPtr((void*)hWnd);
        GetNoteStoreRoot((NoteStoreRoot*)((byte*)wrapper + 8)).MsgBoxOwner = owner;
    }

    internal static List<Note> GetNotebookNotes(CEvernoteWrapper* wrapper, Notebook notebook)
    {
        List<Note> notes = new List<Note>();
        NoteFilter filter = new NoteFilter();
        filter.NotebookGuid = notebook.Guid;
        // A first call with offset 0 and a limit of 0 only reads TotalNotes. A null reply leaves
        // the result list empty.
        NoteList countList = GetNoteStoreRoot((NoteStoreRoot*)((byte*)wrapper + 8)).FindNotes(filter, 0, 0);
        if (countList != null)
        {
            int remaining = countList.TotalNotes;
            if (remaining > 0)
            {
                int offset = 0;
                // Ascending order is set before paging, so successive offsets walk one stable
                // order.
                filter.Ascending = true;
                NoteList page;
                // Each page asks for every remaining note starting at the running offset and
                // advances by the number actually returned. With 120 notes and a first page of 50,
                // remaining becomes 70 and offset 50, and a second page of 70 ends the loop. An
                // empty page also stops the loop, so a server that returns fewer notes than
                // TotalNotes cannot cause an endless loop.
                do
                {
                    page = GetNoteStoreRoot((NoteStoreRoot*)((byte*)wrapper + 8)).FindNotes(filter, offset, remaining);
                    if (page != null)
                    {
                        List<Note> pageNotes = page.Notes;
                        int count = pageNotes.Count;
                        if (count > 0)
                        {
                            notes.AddRange(pageNotes);
                            remaining -= count;
                            offset += count;
                        }
                        else
                        {
                            break;
                        }
                    }
                } while (remaining > 0 && page != null);
            }
        }
        return notes;
    }

    internal static Note GetNote(CEvernoteWrapper* wrapper, uint cachedNote, [MarshalAs(UnmanagedType.U1)] bool bWithContent)
    {
        // cachedNote is treated as the address of a string that holds the note's GUID.
        // bWithContent is passed through to GetNote on the note store.
        string noteGuid = new string(StringGetString((ATL.SimpleString*)cachedNote));
        Note note = GetNoteStoreRoot((NoteStoreRoot*)((byte*)wrapper + 8)).GetNote(noteGuid, bWithContent);
        return note;
    }

    internal static string GetResourceFileName(CEvernoteWrapper* wrapper, Resource res)
    {
        // res.Attributes must be non-null. When it has no file name, the resource GUID is used as
        // the name instead.
        ResourceAttributes attributes = res.Attributes;
        string fileName;
        if (string.IsNullOrEmpty(attributes.FileName))
        {
            fileName = res.Guid;
        }
        else
        {
            fileName = attributes.FileName;
        }
        return fileName;
    }
}
