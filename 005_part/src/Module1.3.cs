/*
 * Holds low-level helpers behind native objects: finding a note's resource by a case-insensitive
 * name, flag-driven destroyers for several native structs, accessors that keep managed objects
 * alive through GCHandle values stored as 32-bit integers in native memory, and routines for a
 * wide-character string with an inline or heap buffer, a byte buffer and an int buffer laid out as
 * three pointers. Ownership runs through chains in which clearing a pointer slot calls a destroyer
 * that runs cleanup and, when bit 0 of its flag is set, frees the object with its size. Handle
 * slots must be allocated before their target is read or set, and they are zeroed after freeing.
 * Element counts are checked against 32-bit limits before they are turned into byte counts.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Cryptography;

internal unsafe partial class Module1
{
    /// <summary>
    /// Walks note.Resources in order and returns the first resource whose text from fuz equals
    /// resName, ignoring case. A null Resources list, or no match, gives null. Because
    /// string.Compare treats two nulls as equal, a null resName matches a resource whose text is
    /// also null.
    /// </summary>
    internal static Evernote.EDAM.Type.Resource fva(CEvernoteWrapper* c, Evernote.EDAM.Type.Note note, string resName)
    {
        Evernote.EDAM.Type.Resource result;
        Evernote.EDAM.Type.Resource resource = null;
        string text = null;
        if (note.Resources != null)
        {
            foreach (Evernote.EDAM.Type.Resource current in note.Resources)
            {
                resource = current;
                text = fuz(c, resource);
                if (string.Compare(resName, text, true) == 0)
                {
                    result = resource;
                    return result;
                }
            }
        }
        result = null;
        return result;
    }

    /// <summary>
    /// Runs fvg on c and frees c as a 16-byte block only when bit 0 of A_0 is set. c is returned in
    /// both cases, so a flag of 0 runs the cleanup but keeps the storage.
    /// </summary>
    internal static void* fvd(_EAttachment* c, uint A_0)
    {
        fvg(c);
        if ((A_0 & 1u) != 0)
        {
            delete(c, 16u);
        }
        return c;
    }

    /// <summary>
    /// Same pattern as fvd: fvh always runs, and the 12-byte block is freed only when bit 0 of A_0
    /// is set.
    /// </summary>
    internal static void* fve(_ENote* c, uint A_0)
    {
        fvh(c);
        if ((A_0 & 1u) != 0)
        {
            delete(c, 12u);
        }
        return c;
    }

    /// <summary>
    /// Same pattern: fvi always runs, and the 16-byte block is freed only when bit 0 of A_0 is set.
    /// </summary>
    internal static void* fvf(_ENotebook* c, uint A_0)
    {
        fvi(c);
        if ((A_0 & 1u) != 0)
        {
            delete(c, 16u);
        }
        return c;
    }

    /// <summary>
    /// Reads the object through fyh, which turns the first 32-bit word at c into a GCHandle and
    /// casts its target.
    /// </summary>
    internal static MD5CryptoServiceProvider fvt(msclr.ama* c)
    {
        return fyh((anh*)c);
    }

    /// <summary>
    /// Stores _ptr by having fyj allocate a fresh handle and write its value into the first word at
    /// c.
    /// </summary>
    internal static msclr.ama* fvu(msclr.ama* c, MD5CryptoServiceProvider _ptr)
    {
        fyj((anh*)c, _ptr);
        return c;
    }

    internal static int fvv(std.amb* c)
    {
        return 0;
    }

    internal static int fvw(std.amb* c)
    {
        return 6;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool fvx(std.amb* c)
    {
        return false;
    }

    internal static int fvy(std.amb* c, _Mbstatet* _State, sbyte* _First1, sbyte* _Last1, uint _Count)
    {
        return gbp(c, _State, _First1, _Last1, _Count);
    }

    /// <summary>
    /// Sets *_Mid2 to _First2, so the output position equals the input start, and returns 3 without
    /// reading the state or the rest of either range.
    /// </summary>
    internal static int fvz(std.amb* c, _Mbstatet* __unnamed000, sbyte* _First2, sbyte* __unnamed002, sbyte** _Mid2)
    {
        *_Mid2 = _First2;
        return 3;
    }

    /// <summary>
    /// Returns the byte distance from the pointer at offset 0 to the one at offset 4. For example,
    /// 0x1000 and 0x1010 give 16.
    /// </summary>
    internal static uint fwg(std.alx* c)
    {
        std.aoa* ptr = (std.aoa*)c;
        return (uint)(*(int*)((nint)ptr + 4) - *(int*)ptr);
    }

    /// <summary>
    /// Builds iterator h from the pointer at offset 4, the same end that fwg measures to, plus the
    /// container itself. fwi does the same from offset 0.
    /// </summary>
    internal static std.ald* fwh(std.alx* c, std.ald* h)
    {
        std.aoa* ptr = (std.aoa*)c;
        fya(h, *(byte**)((nint)ptr + 4), (std._Container_base0*)gbs(ptr));
        return h;
    }

    internal static std.ald* fwi(std.alx* c, std.ald* h)
    {
        std.aoa* ptr = (std.aoa*)c;
        fya(h, *(byte**)ptr, (std._Container_base0*)gbs(ptr));
        return h;
    }

    internal static byte* fwj(std.alx* c)
    {
        return gbt(*(byte**)c);
    }

    internal static void fwk(std.alx* c)
    {
        fyo(c);
    }

    internal static crypto* fwl(std.amd* c)
    {
        return *(crypto**)c;
    }

    /// <summary>
    /// Frees only when the slot is non-null. fyq calls gaf with flag 1, and gah then releases the
    /// engine pointer held in the crypto object's first word through fww before the 4-byte crypto
    /// block is deleted. The slot itself keeps its old value.
    /// </summary>
    internal static void fwm(std.amd* c)
    {
        if (*(crypto**)c != null)
        {
            fyq(fyp((std.anj*)c), *(crypto**)c);
        }
    }

    internal static std.amf* fwn(std.ame* c)
    {
        return fyg(fyr(c));
    }

    /// <summary>
    /// Inequality is the negation of fys, which compares only the first 32-bit word of each
    /// iterator.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool fwo(std.amg* c, std.amg* _Right)
    {
        return !fys(c, _Right);
    }

    /// <summary>
    /// Looks up _Keyval with gbu and wraps the node it returns, together with the list from fyu,
    /// into iterator h.
    /// </summary>
    internal static std.ame* fwp(std.amh* c, std.ame* h, std.jm* _Keyval)
    {
        fyb(h, gbu(c, _Keyval), fyu(c));
        return h;
    }

    /// <summary>
    /// Builds h from the node pointer stored in the first word of the list that fyu returns.
    /// </summary>
    internal static std.ame* fwq(std.amh* c, std.ame* h)
    {
        std.ane* ptr = fyu(c);
        fyb(h, *(std.anc**)ptr, ptr);
        return h;
    }

    internal static void fwr(std.amh* c)
    {
        gbv(fyu(c), fyv(c));
    }

    /// <summary>
    /// Stores the two int pointers at offsets 0 and 4. fyx and fyw read them back in that order.
    /// </summary>
    internal static std.alc* fws(std.alc* c, int* _First_arg, int* _Last_arg)
    {
        *(int**)c = _First_arg;
        *(int**)((nint)c + 4) = _Last_arg;
        return c;
    }

    internal static void fwt(std.alu* c)
    {
        fyz(c);
    }

    internal static std.ami* fwv(std.ami* c)
    {
        return c;
    }

    /// <summary>
    /// The null test here is what guards the engine pointer, because fzd deletes it as 4 bytes
    /// without a check of its own.
    /// </summary>
    internal static void fww(std.aly* c)
    {
        if (*(ICryptorEngine**)c != null)
        {
            fzd(fzc((std.anq*)c), *(ICryptorEngine**)c);
        }
    }

    internal static delay_load_helper* fwy(std.anb* c)
    {
        return *(delay_load_helper**)c;
    }

    /// <summary>
    /// A non-null helper goes to gag with flag 1, which runs gzi and then deletes the 8-byte block.
    /// The slot is not reset afterwards.
    /// </summary>
    internal static void fwz(std.anb* c)
    {
        if (*(delay_load_helper**)c != null)
        {
            fzf(fze((std.ans*)c), *(delay_load_helper**)c);
        }
    }

    /// <summary>
    /// Converts the 32-bit value at c back into a GCHandle and casts its target. A target of
    /// another type makes the cast throw InvalidCastException, and a zero slot, as fxd leaves it,
    /// makes the conversion throw InvalidOperationException. fxb does the same in one expression.
    /// </summary>
    [SecuritySafeCritical]
    internal static EvernoteSharp.StoreFactory fxa(kw* c)
    {
        IntPtr intPtr = new IntPtr(*(int*)c);
        return (EvernoteSharp.StoreFactory)((GCHandle)intPtr).Target;
    }

    [SecuritySafeCritical]
    internal static EvernoteSharp.StoreFactory fxb(kw* c)
    {
        return (EvernoteSharp.StoreFactory)((GCHandle)new IntPtr(*(int*)c)).Target;
    }

    /// <summary>
    /// Replaces the target of the existing handle in place. No handle is allocated, so the slot
    /// value stays the same.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static kw* fxc(kw* c, EvernoteSharp.StoreFactory t)
    {
        GCHandle handle = (GCHandle)new IntPtr(*(int*)c);
        handle.Target = t;
        return c;
    }

    /// <summary>
    /// Frees the handle and then zeroes the slot. After this, every getter on the slot fails until
    /// fxe allocates again.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static void fxd(kw* c)
    {
        GCHandle handle = (GCHandle)new IntPtr(*(int*)c);
        handle.Free();
        *(int*)c = 0;
    }

    /// <summary>
    /// Allocates a normal handle with a null target and stores its value in the 32-bit slot. This
    /// must run before fxc sets a target or fxa reads one.
    /// </summary>
    [SecuritySafeCritical]
    [DebuggerStepThrough]
    internal static kw* fxe(kw* c)
    {
        *(int*)c = (int)(IntPtr)GCHandle.Alloc(null);
        return c;
    }

    /// <summary>
    /// Compares the two strings by passing gcd each one's data pointer, inline or heap as chosen by
    /// fzv, and its length from offset 16.
    /// </summary>
    internal static int fxf(std.jm* c, std.jm* _Right)
    {
        return gcd(fzv((std.qf*)c), *(uint*)((nint)c + 16), fzv((std.qf*)_Right), *(uint*)((nint)_Right + 16));
    }

    /// <summary>
    /// Searches for the null-terminated _Ptr starting at char offset _Off. gad supplies the needle
    /// length, and gce returns the match index or uint.MaxValue.
    /// </summary>
    internal static uint fxh(std.jm* c, char* _Ptr, uint _Off)
    {
        return gce(fzv((std.qf*)c), *(uint*)((nint)c + 16), _Off, _Ptr, gad(_Ptr));
    }

    /// <summary>
    /// A string counts as empty exactly when the length word at offset 16 is 0.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool fxi(std.jm* c)
    {
        return fzk(c) == 0;
    }

    internal static uint fxj(std.jm* c)
    {
        return *(uint*)((nint)c + 16);
    }

    internal static char* fxk(std.jm* c)
    {
        return fzv((std.qf*)c);
    }

    /// <summary>
    /// Returns the address _Off chars past the data start. Offsets are scaled by 2 bytes, so an
    /// _Off of 3 lands 6 bytes in.
    /// </summary>
    internal static char* fxl(std.jm* c, uint _Off)
    {
        return (char*)((nint)hbg((std.qf*)c) + (int)(_Off * 2u));
    }

    internal static std.jm* fxm(std.jm* c, char* _Ptr)
    {
        return fzn(c, _Ptr);
    }

    internal static sbyte* fxp(std.jl* c)
    {
        return ejt((std.qg*)c);
    }

    internal static std.qm* fxq(std.qm* c)
    {
        return c;
    }

    /// <summary>
    /// Uses the same handle scheme as the StoreFactory helpers, here for a string dictionary: fxv
    /// allocates, fxt sets the target, fxr and fxs read it, and fxu frees and zeroes the slot.
    /// </summary>
    [SecuritySafeCritical]
    internal static Dictionary<string, string> fxr(kz* c)
    {
        IntPtr intPtr = new IntPtr(*(int*)c);
        return (Dictionary<string, string>)((GCHandle)intPtr).Target;
    }

    [SecuritySafeCritical]
    internal static Dictionary<string, string> fxs(kz* c)
    {
        return (Dictionary<string, string>)((GCHandle)new IntPtr(*(int*)c)).Target;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static kz* fxt(kz* c, Dictionary<string, string> t)
    {
        GCHandle handle = (GCHandle)new IntPtr(*(int*)c);
        handle.Target = t;
        return c;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static void fxu(kz* c)
    {
        GCHandle handle = (GCHandle)new IntPtr(*(int*)c);
        handle.Free();
        *(int*)c = 0;
    }

    [DebuggerStepThrough]
    [SecuritySafeCritical]
    internal static kz* fxv(kz* c)
    {
        *(int*)c = (int)(IntPtr)GCHandle.Alloc(null);
        return c;
    }

    /// <summary>
    /// Only reads the handle target here, and fxx replaces it. Neither method allocates or frees
    /// the handle.
    /// </summary>
    [SecuritySafeCritical]
    internal static EvernoteSharp.NoteStoreWrapper fxw(la* c)
    {
        IntPtr intPtr = new IntPtr(*(int*)c);
        return (EvernoteSharp.NoteStoreWrapper)((GCHandle)intPtr).Target;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static la* fxx(la* c, EvernoteSharp.NoteStoreWrapper t)
    {
        GCHandle handle = (GCHandle)new IntPtr(*(int*)c);
        handle.Target = t;
        return c;
    }

    internal static std.ald* fya(std.ald* c, byte* A_0, std._Container_base0* A_1)
    {
        fyl((std.ani*)c, A_0, A_1);
        return c;
    }

    internal static std.ame* fyb(std.ame* c, std.anc* A_0, std.ane* A_1)
    {
        fyd((std.amg*)c, A_0, A_1);
        return c;
    }

    internal static void fyc(std.qa* c)
    {
        fye((std.qf*)c);
    }

    internal static std.amg* fyd(std.amg* c, std.anc* A_0, std.ane* A_1)
    {
        fyt((std.anl*)c, A_0, A_1);
        return c;
    }

    internal static void fye(std.qf* c)
    {
        fzu((std.qf._Bxty*)c);
    }

    internal static void fyf(std.anf* c)
    {
        if (*(std.alu**)c != null)
        {
            fyz(*(std.alu**)c);
        }
    }

    internal static std.amf* fyg(std.amf* _Val)
    {
        return gck(_Val);
    }

    [SecuritySafeCritical]
    internal static MD5CryptoServiceProvider fyh(anh* c)
    {
        IntPtr intPtr = new IntPtr(*(int*)c);
        return (MD5CryptoServiceProvider)((GCHandle)intPtr).Target;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static void fyi(anh* c)
    {
        GCHandle handle = (GCHandle)new IntPtr(*(int*)c);
        handle.Free();
        *(int*)c = 0;
    }

    internal static anh* fyj(anh* c, MD5CryptoServiceProvider t)
    {
        *(int*)c = (int)(IntPtr)GCHandle.Alloc(t);
        return c;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool fyk(msclr.ama* c)
    {
        return fyh((anh*)c) != null;
    }

    /// <summary>
    /// Stores the raw pointer first, then fjh links the iterator to its container.
    /// </summary>
    internal static std.ani* fyl(std.ani* c, byte* _Parg, std._Container_base0* _Pvector)
    {
        *(byte**)c = _Parg;
        fjh((std._Iterator_base0*)c, (void*)_Pvector);
        return c;
    }

    /// <summary>
    /// Releases a buffer whose first, last and end-of-storage pointers sit in three consecutive
    /// words. dxs runs first, gaj forwards to the empty gcy, and gak frees end-of-storage minus
    /// first bytes through eqi; for example, first 0x2000 and end 0x2040 free 64 bytes. The words
    /// are nulled only when first was non-null, so a cleared buffer is left as it is.
    /// </summary>
    internal static void fyo(std.alx* c)
    {
        byte** ptr = (byte**)c;
        byte** ptr2 = ptr + 1;
        byte** ptr3 = ptr + 2;
        dxs((std._Container_base0*)c);
        if (*ptr != null)
        {
            gaj(c, *ptr, *ptr2);
            gak(gai(c), *ptr, (uint)(*ptr3 - *ptr));
            *ptr = null;
            *ptr2 = null;
            *ptr3 = null;
        }
    }

    internal static std.ank* fyp(std.anj* c)
    {
        return (std.ank*)c;
    }

    /// <summary>
    /// Ignores null. Otherwise it calls gaf with flag 1, which runs gah and then deletes the 4-byte
    /// object.
    /// </summary>
    internal static void fyq(std.ank* c, crypto* _Ptr)
    {
        if (_Ptr != null)
        {
            gaf(_Ptr, 1u);
        }
    }

    internal static std.amf* fyr(std.ame* c)
    {
        return gal((std.amg*)c);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool fys(std.amg* c, std.amg* _Right)
    {
        return *(int*)c == *(int*)_Right;
    }

    internal static std.anl* fyt(std.anl* c, std.anc* _Pnode, std.ane* _Plist)
    {
        *(std.anc**)c = _Pnode;
        fjh((std._Iterator_base0*)c, (void*)_Plist);
        return c;
    }

    internal static std.ane* fyu(std.amh* c)
    {
        return gcm((std.ane*)c);
    }

    internal static std.anm* fyv(std.amh* c)
    {
        return gam((std.anx*)c);
    }

    internal static int* fyw(std.alc* c)
    {
        return *(int**)((nint)c + 4);
    }

    internal static int* fyx(std.alc* c)
    {
        return *(int**)c;
    }

    internal static std.ami* fyy(std.alu* c)
    {
        return gan((std.any*)c);
    }

    internal static std.ami* hbe(std.alu* c)
    {
        return hbh((std.any*)c);
    }

    /// <summary>
    /// Follows the same release steps as fyo, but for int elements. Here end minus first is an
    /// element count, so gaq multiplies it by 4 before eqi; 16 ints free 64 bytes.
    /// </summary>
    internal static void fyz(std.alu* c)
    {
        int** ptr = (int**)c;
        int** ptr2 = ptr + 1;
        int** ptr3 = ptr + 2;
        dxs((std._Container_base0*)c);
        if (*ptr != null)
        {
            gao(c, *ptr, *ptr2);
            gaq(hbe(c), *ptr, (uint)(*ptr3 - *ptr));
            *ptr = null;
            *ptr2 = null;
            *ptr3 = null;
        }
    }

    /// <summary>
    /// Allocates room for _Newcapacity ints through gap, whose gda check rejects counts above
    /// 1073741823. First and last both point at the new block, leaving it empty, and end-of-storage
    /// lies _Newcapacity*4 bytes in, so 10 gives 40. Earlier values in the three words are
    /// overwritten without being released.
    /// </summary>
    internal static void fza(std.alu* c, uint _Newcapacity)
    {
        int** ptr = (int**)c;
        int** ptr2 = ptr + 1;
        int** ptr3 = ptr + 2;
        int* ptr4 = gap(hbe(c), _Newcapacity);
        *ptr = ptr4;
        *ptr2 = ptr4;
        *ptr3 = (int*)((nint)ptr4 + (int)_Newcapacity * 4);
    }

    internal static std.ami* fzb(std.ami* c, std.ami* _Al)
    {
        return c;
    }

    internal static std.anr* fzc(std.anq* c)
    {
        return (std.anr*)c;
    }

    internal static void fzd(std.anr* c, ICryptorEngine* _Ptr)
    {
        delete(_Ptr, 4u);
    }

    internal static std.ant* fze(std.ans* c)
    {
        return (std.ant*)c;
    }

    /// <summary>
    /// Ignores null. Otherwise it calls gag with flag 1, which runs gzi and then frees 8 bytes.
    /// </summary>
    internal static void fzf(std.ant* c, delay_load_helper* _Ptr)
    {
        if (_Ptr != null)
        {
            gag(_Ptr, 1u);
        }
    }

    internal static std.ql* fzg(std.jm* c)
    {
        return gar((std.qa*)c);
    }

    internal static std.ql* hbf(std.jm* c)
    {
        return hbi((std.qa*)c);
    }

    /// <summary>
    /// The result of fzg is discarded, and h is returned as it was passed in.
    /// </summary>
    internal static std.ql* fzj(std.jm* c, std.ql* h)
    {
        fzg(c);
        return h;
    }

    internal static uint fzk(std.jm* c)
    {
        return *(uint*)((nint)c + 16);
    }

    /// <summary>
    /// Measures _Ptr with gad, passes the length through ftn, and forwards to the three-argument
    /// fzn overload.
    /// </summary>
    internal static std.jm* fzn(std.jm* c, char* _Ptr)
    {
        return fzn(c, _Ptr, ftn(gad(_Ptr)));
    }

    internal static void fzs(std.jm* c, std.jm* _Right)
    {
        gav(c, _Right);
        fzi(_Right);
    }

    /// <summary>
    /// Runs fzh on c, then gcu, which only hands _Right's allocator to gcg, and finally fzs, which
    /// calls gav and then fzi on _Right.
    /// </summary>
    internal static void fzt(std.jm* c, std.jm* _Right, std._Equal_allocators __unnamed001)
    {
        fzh(c);
        gcu(hbf(c), hbf(_Right));
        fzs(c, _Right);
    }

    internal static void fzu(std.qf._Bxty* c)
    {
    }

    /// <summary>
    /// Returns the character data. When gaw finds the capacity word at offset 20 is 8 or more, the
    /// first word holds a heap pointer; below 8, the characters live inline at c. So capacity 7
    /// gives c itself and capacity 15 gives the stored pointer.
    /// </summary>
    internal static char* fzv(std.qf* c)
    {
        char* result = (char*)c;
        if (gaw(c))
        {
            result = gcs(*(char**)c);
        }
        return result;
    }

    internal static char* hbg(std.qf* c)
    {
        char* result = (char*)c;
        if (gaw(c))
        {
            result = gcs(*(char**)c);
        }
        return result;
    }

    internal static std.ql* fzw(std.ql* c, std.ql* _Al)
    {
        return c;
    }

    internal static uint fzx(std.jl* c)
    {
        return *(uint*)((nint)c + 16);
    }

    /// <summary>
    /// Narrow-character counterpart of fzn: gac measures the null-terminated bytes, and ftn
    /// processes the length before forwarding.
    /// </summary>
    internal static std.jl* gaa(std.jl* c, sbyte* _Ptr)
    {
        return gaa(c, _Ptr, ftn(gac(_Ptr)));
    }

    /// <summary>
    /// Narrow counterpart of fzv. emt chooses between the inline bytes at c and the pointer stored
    /// in the first word.
    /// </summary>
    internal static sbyte* has(std.qg* c)
    {
        sbyte* result = (sbyte*)c;
        if (emt(c))
        {
            result = eqd(*(sbyte**)c);
        }
        return result;
    }

    /// <summary>
    /// Counts bytes up to the first zero byte, so two letters followed by a zero give 2.
    /// </summary>
    internal static uint gac(sbyte* _First)
    {
        sbyte* ptr = _First;
        while (*ptr != 0)
        {
            ptr = (sbyte*)((nint)ptr + 1);
        }
        return (uint)(int)((nint)ptr - (nint)_First);
    }

    /// <summary>
    /// Counts 16-bit units up to the first zero unit. The byte distance is halved, so three chars
    /// (6 bytes) before the terminator give 3.
    /// </summary>
    internal static uint gad(char* _First)
    {
        char* ptr = _First;
        while (*(ushort*)ptr != 0)
        {
            ptr = (char*)((nint)ptr + 2);
        }
        return (uint)(int)((nint)ptr - (nint)_First >> 1);
    }

    /// <summary>
    /// Runs gah, which releases the engine pointer, and frees the 4-byte object only when bit 0 of
    /// A_0 is set.
    /// </summary>
    internal static void* gaf(crypto* c, uint A_0)
    {
        gah(c);
        if ((A_0 & 1u) != 0)
        {
            delete(c, 4u);
        }
        return c;
    }

    internal static void* gag(delay_load_helper* c, uint A_0)
    {
        gzi(c);
        if ((A_0 & 1u) != 0)
        {
            delete(c, 8u);
        }
        return c;
    }

    internal static void gah(crypto* c)
    {
        fww((std.aly*)c);
    }

    internal static std.anw* gai(std.alx* c)
    {
        return gbc((std.anz*)c);
    }

    /// <summary>
    /// gcy has an empty body, so this step only forwards the range and the allocator.
    /// </summary>
    internal static void gaj(std.alx* c, byte* _First, byte* _Last)
    {
        gcy(_First, _Last, gai(c));
    }

    /// <summary>
    /// Frees _Count bytes at _Ptr through eqi. The allocator argument c is not used.
    /// </summary>
    internal static void gak(std.anw* c, byte* _Ptr, uint _Count)
    {
        eqi(_Ptr, _Count);
    }

    /// <summary>
    /// The value area of a node starts 16 bytes past the node address held in the iterator's first
    /// word.
    /// </summary>
    internal static std.amf* gal(std.amg* c)
    {
        return (std.amf*)(*(byte**)c + 16);
    }

    internal static std.anm* gam(std.anx* c)
    {
        return (std.anm*)c;
    }

    internal static std.ami* gan(std.any* c)
    {
        return (std.ami*)c;
    }

    internal static std.ami* hbh(std.any* c)
    {
        return (std.ami*)c;
    }

    internal static void gao(std.alu* c, int* _First, int* _Last)
    {
        gcz(_First, _Last, hbe(c));
    }

    /// <summary>
    /// gda turns the int count into bytes and calls dxl on overflow, then eqm allocates that many
    /// bytes.
    /// </summary>
    internal static int* gap(std.ami* c, uint _Count)
    {
        return (int*)eqm(gda(_Count));
    }

    /// <summary>
    /// Converts the element count to bytes (count*4) before freeing, to match what gap allocated.
    /// </summary>
    internal static void gaq(std.ami* c, int* _Ptr, uint _Count)
    {
        eqi(_Ptr, _Count * 4u);
    }

    internal static std.ql* gar(std.qa* c)
    {
        return (std.ql*)c;
    }

    internal static std.ql* hbi(std.qa* c)
    {
        return (std.ql*)c;
    }

    internal static void gas(std.jm* c, std.jm* _Right)
    {
        dxt((std._Container_base0*)c, (std._Container_base0*)_Right);
    }

    /// <summary>
    /// gbe checks that _Roff does not exceed _Right's length, calling gbg otherwise, and gbd may
    /// adjust _Count. The characters are then taken from _Roff chars into _Right's data. With
    /// length 5, _Roff 5 is accepted and _Roff 6 fails.
    /// </summary>
    internal static std.jm* fzn(std.jm* c, std.jm* _Right, uint _Roff, uint _Count)
    {
        gbe((std.qf*)_Right, _Roff);
        _Count = gbd((std.qf*)_Right, _Roff, _Count);
        return fzn(c, (char*)((nint)fzv((std.qf*)_Right) + (int)(_Roff * 2u)), _Count);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool gaw(std.qf* c)
    {
        // A capacity word of 8 or more marks a heap buffer. Smaller values mean the characters are
        // stored inline.
        return *(uint*)((nint)c + 20) >= 8u;
    }

    /// <summary>
    /// gde rejects oversized counts and converts chars to bytes before eqm allocates them.
    /// </summary>
    internal static char* gax(std.ql* c, uint _Count)
    {
        return (char*)eqm(gde(_Count));
    }

    internal static void gay(std.ql* c, char* _Ptr, uint _Count)
    {
        eqi(_Ptr, _Count * 2u);
    }

    internal static sbyte* gaz(sbyte* _First1, sbyte* _First2, uint _Count)
    {
        memmove(_First1, _First2, _Count);
        return _First1;
    }

    internal static void gba(char* _Left, char* _Right)
    {
        *(ushort*)_Left = *(ushort*)_Right;
    }

    /// <summary>
    /// Note the argument order: wmemset takes the character before the count.
    /// </summary>
    internal static char* gba(char* _First, uint _Count, [MarshalAs(UnmanagedType.U2)] char _Ch)
    {
        return wmemset(_First, _Ch, _Count);
    }

    /// <summary>
    /// memmove tolerates overlapping ranges, and _Count chars become _Count*2 bytes.
    /// </summary>
    internal static char* gbb(char* _First1, char* _First2, uint _Count)
    {
        memmove(_First1, _First2, _Count * 2u);
        return _First1;
    }

    internal static std.anw* gbc(std.anz* c)
    {
        return (std.anw*)c;
    }

    /// <summary>
    /// An offset equal to the length is allowed. Only a larger one calls gbg.
    /// </summary>
    internal static void gbe(std.qf* c, uint _Off)
    {
        if (*(uint*)((nint)c + 16) < _Off)
        {
            gbg();
        }
    }

    /// <summary>
    /// This constant equals the largest count that gde accepts.
    /// </summary>
    internal static uint gbf(std.ql* A_0)
    {
        return 2147483647u;
    }

    internal static void gbh(sbyte** _First, sbyte** _Last)
    {
    }

    /// <summary>
    /// Returns _Right only when its value is strictly smaller, so ties return _Left.
    /// </summary>
    internal static int* gbi(int* _Left, int* _Right)
    {
        return (*_Right < *_Left) ? _Right : _Left;
    }

    internal static byte* gbr(std.ald* _It)
    {
        return gdf(_It);
    }

    internal static std.aoa* gbs(std.aoa* _Val)
    {
        return _Val;
    }

    internal static byte* gbt(byte* _Ptr)
    {
        return _Ptr;
    }

    internal static std.ami* gbw(std.ami* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Swaps in the new pointer: it saves the old value at *_Val, stores *_New_val there and
    /// returns the old one.
    /// </summary>
    internal static int* gbx(int** _Val, void** _New_val)
    {
        int* result = *_Val;
        *_Val = (int*)(*_New_val);
        return result;
    }

    internal static std.any* gby(std.any* c, std._One_then_variadic_args_t __unnamed000, std.ami* _Val1, int** h, int** n, int** p)
    {
        gel(_Val1);
        gdg((std.aoi*)c, *gem(h), *gem(n), *gem(p));
        return c;
    }

    internal static std.any* gbz(std.any* c, std._One_then_variadic_args_t __unnamed000, std.ami* _Val1)
    {
        gel(_Val1);
        gdg((std.aoi*)c);
        return c;
    }

    internal static int* gca(std.alu* c, int* _First, int* _Last, int* _Dest)
    {
        return gen(_First, _Last, _Dest, hbe(c));
    }

    internal static std.any* gcb(std.any* c, std._One_then_variadic_args_t __unnamed000, std.ami* _Val1)
    {
        gep(_Val1);
        gdg((std.aoi*)c);
        return c;
    }

    /// <summary>
    /// Returns the first index at or after _Start_at where _Needle occurs, or uint.MaxValue if
    /// there is none. The first test rejects a needle longer than the haystack and any start past
    /// the last place a match fits: with hay 5 and needle 2, starts 0 to 3 pass and start 4 fails.
    /// An empty needle returns _Start_at, which may equal _Hay_size.
    /// </summary>
    internal static uint gce(char* _Haystack, uint _Hay_size, uint _Start_at, char* _Needle, uint _Needle_size)
    {
        if (_Needle_size > _Hay_size || _Start_at > _Hay_size - _Needle_size)
        {
            return uint.MaxValue;
        }
        if (_Needle_size == 0)
        {
            return _Start_at;
        }
        // ptr marks one char past the last possible match start; with hay 5 and needle 2 that is
        // index 4. Each gdq call therefore scans only positions where a full match can still fit.
        char* ptr = (char*)((nint)_Haystack + (int)((_Hay_size - _Needle_size) * 2u) + 2);
        char* ptr2 = (char*)((nint)_Haystack + (int)(_Start_at * 2u));
        while (true)
        {
            // A null from gdq ends the search. Otherwise gdr compares the whole needle at the
            // candidate, and on a mismatch the scan resumes one char later.
            ptr2 = gdq(ptr2, (uint)(int)((nint)ptr - (nint)ptr2 >> 1), _Needle);
            if (ptr2 == null)
            {
                return uint.MaxValue;
            }
            if (gdr(ptr2, _Needle, _Needle_size) == 0)
            {
                return (uint)(int)((nint)ptr2 - (nint)_Haystack >> 1);
            }
            ptr2 = (char*)((nint)ptr2 + 2);
        }
    }

    internal static std.jm* gcf(std.jm* _Val)
    {
        return _Val;
    }

    internal static std.ql* gcg(std.ql* _Arg)
    {
        return _Arg;
    }

    internal static std.qa* gch(std.qa* c, std._One_then_variadic_args_t __unnamed000, std.ql* _Val1)
    {
        ges(_Val1);
        gdn((std.qf*)c);
        return c;
    }

    internal static std.qa* gci(std.qa* c, std._Zero_then_variadic_args_t A_0)
    {
        gdo((std.ql*)c);
        gdn((std.qf*)c);
        return c;
    }

    internal static std.qb* gcj(std.qb* c, std._Zero_then_variadic_args_t A_0)
    {
        fxq((std.qm*)c);
        eqw((std.qg*)c);
        return c;
    }

    internal static std.amf* gck(std.amf* _Val)
    {
        return _Val;
    }

    internal static std.ane* gcm(std.ane* _Val)
    {
        return _Val;
    }

    internal static void gcn(char** _Obj)
    {
    }

    internal static void gcr(char** _Obj, char** h)
    {
        *(int*)@new(4u, gev(geu(_Obj))) = *(int*)gew(h);
    }

    internal static char* gcs(char* _Ptr)
    {
        return _Ptr;
    }

    internal static void gct(char** _Obj, char** h)
    {
        *(int*)@new(4u, gev(geu(_Obj))) = *(int*)gex(h);
    }

    internal static void gcu(std.ql* _Left, std.ql* _Right)
    {
        gcg(_Right);
    }

    internal static std.qa* gcv(std.qa* c, std._One_then_variadic_args_t __unnamed000, std.ql* _Val1)
    {
        gey(_Val1);
        gdn((std.qf*)c);
        return c;
    }

    internal static void gcy(byte* _First, byte* _Last, std.anw* _Al)
    {
    }

    internal static void gcz(int* _First, int* _Last, std.ami* _Al)
    {
    }

    /// <summary>
    /// Rejects counts whose byte size would not fit in 32 bits: 1073741823*4 is 0xFFFFFFFC, and one
    /// more would wrap.
    /// </summary>
    internal static uint gda(uint _Count)
    {
        if (_Count > 1073741823u)
        {
            dxl();
        }
        return _Count * 4u;
    }

    internal static std.qf* gdb(std.qf* _Val)
    {
        return _Val;
    }

    internal static std.qf* gdd(std.qf* _Val)
    {
        return _Val;
    }

    /// <summary>
    /// Applies the same guard for 2-byte chars, where 2147483647*2 is 0xFFFFFFFE.
    /// </summary>
    internal static uint gde(uint _Count)
    {
        if (_Count > 2147483647u)
        {
            dxl();
        }
        return _Count * 2u;
    }
}
