/*
 * Static helpers on a partial class: COM site methods for an ActiveX host window, Win32 list-view,
 * tree-view and combo-box-ex wrappers, C++ runtime support, and a few dialog and control handlers.
 * The AxHost_ methods keep their state in fields of the host object, reached by subtracting a
 * fixed displacement (44, 48, 52 or 76) from self and adding a field offset. Several of them
 * toggle bits in the two 32-bit words at offsets 152 and 200. The Construct and Destroy methods
 * chain from derived types down to one base-level call each. The list helpers encode selected-item
 * positions as index plus one, so that -1 becomes a null position.
 */
using System;
using System.Text;

internal partial class Module1
{
	/// <summary>
	/// Returns the context-menu setting as a VARIANT_BOOL from bit 5 of the word at offset 200,
	/// counted from self minus 76. self must therefore point 76 bytes into the host object for this
	/// to reach the same word as the other offset-76 methods.
	/// </summary>
	internal unsafe static int AxHost_GetAllowContextMenu(ATL.CAxHostWindow* self, short* pbAllowContextMenu)
	{
		short value;
		int result;
		// A null out pointer yields E_POINTER (-2147467261) and nothing is written.
		if (pbAllowContextMenu == null)
			result = -2147467261;
		else
		{
			// Bit 5 set maps to VARIANT_TRUE (-1) and clear maps to VARIANT_FALSE (0). For
			// example, a flag word of 0x60 has bit 5 set and returns -1.
			if ((*(int*)((nint)self - 76 + 200) >> 5 & 1) != 0)
				value = -1;
			else
				value = 0;
			*pbAllowContextMenu = value;
			result = 0;
		}
		return result;
	}

	/// <summary>
	/// Stores the low bit of bAllowShowUI in bit 6 of the word at offset 200: &amp; -65 clears bit
	/// 6 alone, then the new bit is ORed in. VARIANT_TRUE (-1) &amp; 1 is 1, so it sets the bit,
	/// and VARIANT_FALSE (0) clears it. An even value such as 2 also clears it, since only the low
	/// bit is kept. The other bits, including the context-menu bit 5, are left as they were.
	/// </summary>
	internal unsafe static int AxHost_PutAllowShowUI(ATL.CAxHostWindow* self, short bAllowShowUI)
	{
		*(int*)((nint)self - 76 + 200) = *(int*)((nint)self - 76 + 200) & -65 | (bAllowShowUI & 1) << 6;
		int result = 0;
		return result;
	}

	internal unsafe static int AxHost_GetAllowShowUI(ATL.CAxHostWindow* self, short* pbAllowShowUI)
	{
		short value;
		int result;
		if (pbAllowShowUI == null)
			result = -2147467261;
		else
		{
			// Reads the same bit 6 that AxHost_PutAllowShowUI writes and converts it to
			// VARIANT_TRUE or VARIANT_FALSE.
			if ((*(int*)((nint)self - 76 + 200) >> 6 & 1) != 0)
				value = -1;
			else
				value = 0;
			*pbAllowShowUI = value;
			result = 0;
		}
		return result;
	}

	/// <summary>
	/// Hands the incoming string to ddr together with the member at offset 232.
	/// AxHost_GetOptionKeyPath reads the same member back. S_OK is returned whatever ddr does.
	/// </summary>
	internal unsafe static int AxHost_PutOptionKeyPath(ATL.CAxHostWindow* self, char* bstrOptionKeyPath)
	{
		Module1.ddr((ATL.CComBSTR*)((nint)self - 76 + 232), bstrOptionKeyPath);
		int result = 0;
		return result;
	}

	/// <summary>
	/// The result is a new allocation from SysAllocString over the value ddt yields for the member
	/// at offset 232. Under COM rules the caller owns it and frees it with SysFreeString.
	/// </summary>
	internal unsafe static int AxHost_GetOptionKeyPath(ATL.CAxHostWindow* self, char** pbstrOptionKeyPath)
	{
		int result;
		// A null out pointer returns E_POINTER.
		if (pbstrOptionKeyPath == null)
			result = -2147467261;
		else
		{
			*(int*)pbstrOptionKeyPath = Module1.SysAllocString(Module1.ddt((ATL.CComBSTR*)((nint)self - 76 + 232)));
			result = 0;
		}
		return result;
	}

	/// <summary>
	/// Forwards pDispatch to ddm with the member at offset 84. The call's outcome is not checked
	/// and S_OK is returned.
	/// </summary>
	internal unsafe static int AxHost_SetExternalDispatch(ATL.CAxHostWindow* self, IDispatch* pDispatch)
	{
		Module1.ddm((ATL.es*)((nint)self - 76 + 84), pDispatch);
		int result = 0;
		return result;
	}

	/// <summary>
	/// Returns E_NOTIMPL (-2147467263). The same code comes back from the other stubs here that do
	/// not support an operation, such as GetMoniker, OnShowWindow and Scroll.
	/// </summary>
	internal unsafe static int AxHost_SaveObject(ATL.CAxHostWindow* self)
	{
		int result = -2147467263;
		return result;
	}

	internal unsafe static int AxHost_GetMoniker(ATL.CAxHostWindow* self, uint dwAssign, uint dwWhichMoniker, IMoniker** ppmk)
	{
		int result = -2147467263;
		return result;
	}

	internal unsafe static int AxHost_OnShowWindow(ATL.CAxHostWindow* self, int fShow)
	{
		int result = -2147467263;
		return result;
	}

	internal unsafe static int AxHost_RequestNewObjectLayout(ATL.CAxHostWindow* self)
	{
		int result = -2147467263;
		return result;
	}

	/// <summary>
	/// Writes out the 32-bit value at offset 4 from self minus 44. This is the same member that
	/// SetCapture and InvalidateRect pass on as a CWindow.
	/// </summary>
	internal unsafe static int AxHost_GetWindow(ATL.CAxHostWindow* self, HWND__** phwnd)
	{
		int valid;
		if (phwnd != null)
			valid = 1;
		else
			valid = 0;
		int result;
		int check = valid;
		// A null phwnd returns E_FAIL (-2147467259) rather than E_POINTER.
		if (check == 0)
			result = -2147467259;
		else
		{
			*(int*)phwnd = *(int*)((nint)self - 44 + 4);
			result = 0;
		}
		return result;
	}

	internal unsafe static int AxHost_ContextSensitiveHelp(ATL.CAxHostWindow* self, int fEnterMode)
	{
		int result = -2147467263;
		return result;
	}

	/// <summary>
	/// Returns S_OK unconditionally, so in-place activation is always permitted.
	/// </summary>
	internal unsafe static int AxHost_CanInPlaceActivate(ATL.CAxHostWindow* self)
	{
		int result = 0;
		return result;
	}

	/// <summary>
	/// Sets bit 1 of the state word at offset 152, counted from self minus 44.
	/// AxHost_OnUIDeactivate clears the same bit with &amp; -3.
	/// </summary>
	internal unsafe static int AxHost_OnUIActivate(ATL.CAxHostWindow* self)
	{
		*(int*)((nint)self - 44 + 152) = *(int*)((nint)self - 44 + 152) | 2;
		int result = 0;
		return result;
	}

	internal unsafe static int AxHost_Scroll(ATL.CAxHostWindow* self, tagSIZE scrollExtent)
	{
		int result = -2147467263;
		return result;
	}

	/// <summary>
	/// Clears bit 1 only; fUndoable is ignored.
	/// </summary>
	internal unsafe static int AxHost_OnUIDeactivate(ATL.CAxHostWindow* self, int fUndoable)
	{
		*(int*)((nint)self - 44 + 152) = *(int*)((nint)self - 44 + 152) & -3;
		int result = 0;
		return result;
	}

	/// <summary>
	/// Clears bit 0 of the state word (&amp; -2), then passes the member at offset 116 to eee.
	/// AxHost_OnInPlaceDeactivateEx performs the same two steps and ignores fNoRedraw.
	/// </summary>
	internal unsafe static int AxHost_OnInPlaceDeactivate(ATL.CAxHostWindow* self)
	{
		*(int*)((nint)self - 44 + 152) = *(int*)((nint)self - 44 + 152) & -2;
		Module1.eee((ATL.nb*)((nint)self - 44 + 116));
		int result = 0;
		return result;
	}

	internal unsafe static int AxHost_DiscardUndoState(ATL.CAxHostWindow* self)
	{
		int result = -2147467263;
		return result;
	}

	internal unsafe static int AxHost_DeactivateAndUndo(ATL.CAxHostWindow* self)
	{
		int result = -2147467263;
		return result;
	}

	internal unsafe static int AxHost_OnInPlaceDeactivateEx(ATL.CAxHostWindow* self, int fNoRedraw)
	{
		*(int*)((nint)self - 44 + 152) = *(int*)((nint)self - 44 + 152) & -2;
		Module1.eee((ATL.nb*)((nint)self - 44 + 116));
		int result = 0;
		return result;
	}

	/// <summary>
	/// Returns S_OK unconditionally, agreeing to every UI-activation request.
	/// </summary>
	internal unsafe static int AxHost_RequestUIActivate(ATL.CAxHostWindow* self)
	{
		int result = 0;
		return result;
	}

	/// <summary>
	/// Bit 0 of the word at offset 200 inverts the answer: S_OK (0) when set, S_FALSE (1) when
	/// clear. For example, a word of 0x11 gives 0 and 0x10 gives 1.
	/// </summary>
	internal unsafe static int AxHost_CanWindowlessActivate(ATL.CAxHostWindow* self)
	{
		int value;
		if ((*(int*)((nint)self - 44 + 200) & 1) != 0)
			value = 0;
		else
			value = 1;
		int result = value;
		return result;
	}

	/// <summary>
	/// Reports bit 4 of the state word, which AxHost_SetCapture maintains: S_OK (0) when set,
	/// S_FALSE (1) when clear.
	/// </summary>
	internal unsafe static int AxHost_GetCapture(ATL.CAxHostWindow* self)
	{
		int value;
		if ((*(int*)((nint)self - 44 + 152) >> 4 & 1) != 0)
			value = 0;
		else
			value = 1;
		int result = value;
		return result;
	}

	internal unsafe static int AxHost_SetCapture(ATL.CAxHostWindow* self, int fCapture)
	{
		// Nonzero fCapture passes the member at offset 4 to dmm and sets bit 4 (| 16). Zero calls
		// the Win32 ReleaseCapture and clears bit 4 (& -17). The bit changes whether or not the
		// underlying call succeeds, so AxHost_GetCapture reports the requested state.
		if (fCapture != 0)
		{
			Module1.dmm((ATL.CWindow*)((nint)self - 44 + 4));
			*(int*)((nint)self - 44 + 152) = *(int*)((nint)self - 44 + 152) | 16;
		}
		else
		{
			Module1.ReleaseCapture();
			*(int*)((nint)self - 44 + 152) = *(int*)((nint)self - 44 + 152) & -17;
		}
		int result = 0;
		return result;
	}

	/// <summary>
	/// Same scheme as AxHost_GetCapture, but on bit 5, which AxHost_SetFocus and AxHost_OnFocus
	/// write.
	/// </summary>
	internal unsafe static int AxHost_GetFocus(ATL.CAxHostWindow* self)
	{
		int value;
		if ((*(int*)((nint)self - 44 + 152) >> 5 & 1) != 0)
			value = 0;
		else
			value = 1;
		int result = value;
		return result;
	}

	/// <summary>
	/// &amp; -33 clears bit 5, then the low bit of fGotFocus is ORed in, so TRUE (1) sets it and
	/// FALSE (0) clears it.
	/// </summary>
	internal unsafe static int AxHost_SetFocus(ATL.CAxHostWindow* self, int fGotFocus)
	{
		*(int*)((nint)self - 44 + 152) = *(int*)((nint)self - 44 + 152) & -33 | (fGotFocus & 1) << 5;
		int result = 0;
		return result;
	}

	/// <summary>
	/// Forwards the rectangle and erase flag to dmh with the member at offset 4. The call's outcome
	/// is not checked.
	/// </summary>
	internal unsafe static int AxHost_InvalidateRect(ATL.CAxHostWindow* self, tagRECT* pRect, int fErase)
	{
		Module1.dmh((ATL.CWindow*)((nint)self - 44 + 4), pRect, fErase);
		int result = 0;
		return result;
	}

	internal unsafe static int AxHost_InvalidateRgn(ATL.CAxHostWindow* self, HRGN__* hRGN, int fErase)
	{
		Module1.dmi((ATL.CWindow*)((nint)self - 44 + 4), hRGN, fErase);
		int result = 0;
		return result;
	}

	/// <summary>
	/// Returns S_OK without scrolling anything. AxHost_AdjustRect likewise leaves prc unchanged.
	/// </summary>
	internal unsafe static int AxHost_ScrollRect(ATL.CAxHostWindow* self, int dx, int dy, tagRECT* pRectScroll, tagRECT* pRectClip)
	{
		int result = 0;
		return result;
	}

	internal unsafe static int AxHost_AdjustRect(ATL.CAxHostWindow* self, tagRECT* prc)
	{
		int result = 0;
		return result;
	}

	/// <summary>
	/// Stores in *plResult what egb returns for the message, with self minus 44 as the object
	/// passed. plResult is not checked for null, so callers must supply a valid pointer.
	/// </summary>
	internal unsafe static int AxHost_OnDefWindowMessage(ATL.CAxHostWindow* self, uint msg, uint wParam, int lParam, int* plResult)
	{
		*plResult = Module1.egb((ATL.gu*)((nint)self - 44), msg, wParam, lParam);
		int result = 0;
		return result;
	}

	internal unsafe static int AxHost_OnControlInfoChanged(ATL.CAxHostWindow* self)
	{
		int result = 0;
		return result;
	}

	internal unsafe static int AxHost_LockInPlaceActive(ATL.CAxHostWindow* self, int fLock)
	{
		int result = 0;
		return result;
	}

	/// <summary>
	/// A null ppDisp returns E_POINTER. Otherwise the HRESULT from epc on the member at offset 100,
	/// counted from self minus 48, is returned as it is.
	/// </summary>
	internal unsafe static int AxHost_GetExtendedControl(ATL.CAxHostWindow* self, IDispatch** ppDisp)
	{
		int result;
		if (ppDisp == null)
			result = -2147467261;
		else
			result = Module1.epc((ATL.nj*)((nint)self - 48 + 100), ppDisp);
		return result;
	}

	internal unsafe static int AxHost_TransformCoords(ATL.CAxHostWindow* self, _POINTL* pPtlHimetric, tagPOINTF* pPtfContainer, uint dwFlags)
	{
		int result = -2147467263;
		return result;
	}

	/// <summary>
	/// Returns S_FALSE (1), telling the caller no accelerator was handled.
	/// </summary>
	internal unsafe static int AxHost_TranslateAccelerator(ATL.CAxHostWindow* self, tagMSG* pMsg, uint grfModifiers)
	{
		int result = 1;
		return result;
	}

	/// <summary>
	/// Writes bit 5 at offset 152 like AxHost_SetFocus, but counts from self minus 48. The pointer
	/// passed here must therefore sit 48 bytes into the host object for both methods to reach the
	/// same word.
	/// </summary>
	internal unsafe static int AxHost_OnFocus(ATL.CAxHostWindow* self, int fGotFocus)
	{
		*(int*)((nint)self - 48 + 152) = *(int*)((nint)self - 48 + 152) & -33 | (fGotFocus & 1) << 5;
		int result = 0;
		return result;
	}

	internal unsafe static int AxHost_ShowPropertyFrame(ATL.CAxHostWindow* self)
	{
		int result = -2147467263;
		return result;
	}

	/// <summary>
	/// Advise-sink notifications are accepted and ignored. OnViewChange, OnRename, OnSave and
	/// OnClose below also have empty bodies.
	/// </summary>
	internal unsafe static void AxHost_OnDataChange(ATL.CAxHostWindow* self, tagFORMATETC* pFormatetc, tagSTGMEDIUM* pStgmed)
	{
	}

	internal unsafe static void AxHost_OnViewChange(ATL.CAxHostWindow* self, uint dwAspect, int lindex)
	{
	}

	internal unsafe static void AxHost_OnRename(ATL.CAxHostWindow* self, IMoniker* pmk)
	{
	}

	internal unsafe static void AxHost_OnSave(ATL.CAxHostWindow* self)
	{
	}

	internal unsafe static void AxHost_OnClose(ATL.CAxHostWindow* self)
	{
	}

	internal unsafe static int AxHost_ParseDisplayName(ATL.CAxHostWindow* self, IBindCtx* pbc, char* pszDisplayName, uint* pchEaten, IMoniker** ppmkOut)
	{
		int result = -2147467263;
		return result;
	}

	/// <summary>
	/// Keeps the low bit of fLock in bit 7, counted from self minus 52: &amp; -129 clears the bit
	/// and &lt;&lt; 7 places the new value.
	/// </summary>
	internal unsafe static int AxHost_LockContainer(ATL.CAxHostWindow* self, int fLock)
	{
		*(int*)((nint)self - 52 + 152) = *(int*)((nint)self - 52 + 152) & -129 | (fLock & 1) << 7;
		int result = 0;
		return result;
	}

	/// <summary>
	/// Records in bit 4 of the word at offset 200, counted from self itself with no displacement,
	/// the low bit of what eow returns. AxHost_ReleaseWindow reads that bit to choose how to
	/// release the window.
	/// </summary>
	internal unsafe static void AxHost_SubclassWindow(ATL.CAxHostWindow* self, HWND__* hWnd)
	{
		int subclassed = Module1.eow((ATL.gu*)self, hWnd);
		*(int*)((nint)self + 200) = *(int*)((nint)self + 200) & -17 | (subclassed & 1) << 4;
	}

	internal unsafe static void AxHost_ReleaseWindow(ATL.CAxHostWindow* self)
	{
		// With bit 4 set, eox is called with 1, and the bit is cleared only when eox returns
		// non-null. A null result leaves the window still marked. With bit 4 clear, egc is called
		// instead.
		if ((*(int*)((nint)self + 200) >> 4 & 1) != 0)
		{
			if (Module1.eox((ATL.gu*)self, 1) != null)
				*(int*)((nint)self + 200) = *(int*)((nint)self + 200) & -17;
		}
		else
			Module1.egc((ATL.gu*)self);
	}

	/// <summary>
	/// Runs ege on the object and returns the same pointer so the call can be used inside a
	/// construction expression.
	/// </summary>
	internal unsafe static ATL.gx* ConstructWindowImpl(ATL.gx* self)
	{
		Module1.ege((ATL.gu*)self);
		return self;
	}

	internal unsafe static void DestroyWindowImpl(ATL.gx* self)
	{
		Module1.dnz((ATL.gu*)self);
	}

	/// <summary>
	/// Interface construction chains each derived interface to its base. This one goes through
	/// ConstructAxWinHostWindow and ends in dhp on the IUnknown view. Every Construct method
	/// returns self unchanged.
	/// </summary>
	internal unsafe static IAxWinHostWindowLic* ConstructAxWinHostWindowLic(IAxWinHostWindowLic* self)
	{
		Module1.ConstructAxWinHostWindow((IAxWinHostWindow*)self);
		return self;
	}

	internal unsafe static IAxWinHostWindow* ConstructAxWinHostWindow(IAxWinHostWindow* self)
	{
		Module1.dhp((IUnknown*)self);
		return self;
	}

	internal unsafe static IOleClientSite* ConstructOleClientSite(IOleClientSite* self)
	{
		Module1.dhp((IUnknown*)self);
		return self;
	}

	/// <summary>
	/// The chain runs from the windowless site through the extended site and the basic in-place
	/// site. It ends in dnx on the IOleWindow view rather than in dhp.
	/// </summary>
	internal unsafe static IOleInPlaceSiteWindowless* ConstructOleInPlaceSiteWindowless(IOleInPlaceSiteWindowless* self)
	{
		Module1.ConstructOleInPlaceSiteEx((IOleInPlaceSiteEx*)self);
		return self;
	}

	internal unsafe static IOleInPlaceSiteEx* ConstructOleInPlaceSiteEx(IOleInPlaceSiteEx* self)
	{
		Module1.ConstructOleInPlaceSite((IOleInPlaceSite*)self);
		return self;
	}

	internal unsafe static IOleInPlaceSite* ConstructOleInPlaceSite(IOleInPlaceSite* self)
	{
		Module1.dnx((IOleWindow*)self);
		return self;
	}

	internal unsafe static IOleControlSite* ConstructOleControlSite(IOleControlSite* self)
	{
		Module1.dhp((IUnknown*)self);
		return self;
	}

	internal unsafe static IOleContainer* ConstructOleContainer(IOleContainer* self)
	{
		Module1.ConstructParseDisplayName((IParseDisplayName*)self);
		return self;
	}

	internal unsafe static IParseDisplayName* ConstructParseDisplayName(IParseDisplayName* self)
	{
		Module1.dhp((IUnknown*)self);
		return self;
	}

	/// <summary>
	/// Builds the IObjectWithSite base first, then runs ehy on the member 4 bytes into the object.
	/// </summary>
	internal unsafe static ATL.gy* ConstructObjectWithSiteImpl(ATL.gy* self)
	{
		Module1.ConstructObjectWithSite((IObjectWithSite*)self);
		Module1.ehy((ATL.eu*)((nint)self + 4));
		return self;
	}

	internal unsafe static IObjectWithSite* ConstructObjectWithSite(IObjectWithSite* self)
	{
		Module1.dhp((IUnknown*)self);
		return self;
	}

	internal unsafe static IServiceProvider* ConstructServiceProvider(IServiceProvider* self)
	{
		Module1.dhp((IUnknown*)self);
		return self;
	}

	internal unsafe static IAdviseSink* ConstructAdviseSink(IAdviseSink* self)
	{
		Module1.dhp((IUnknown*)self);
		return self;
	}

	internal unsafe static IDocHostUIHandler* ConstructDocHostUIHandler(IDocHostUIHandler* self)
	{
		Module1.dhp((IUnknown*)self);
		return self;
	}

	/// <summary>
	/// Chains the extended ambient dispatch, the ambient dispatch and IDispatch down to dhp.
	/// </summary>
	internal unsafe static ATL.gz* ConstructAmbientDispatchImpl(ATL.gz* self)
	{
		Module1.ConstructAmbientDispatchEx((IAxWinAmbientDispatchEx*)self);
		return self;
	}

	internal unsafe static IAxWinAmbientDispatchEx* ConstructAmbientDispatchEx(IAxWinAmbientDispatchEx* self)
	{
		Module1.ConstructAmbientDispatch((IAxWinAmbientDispatch*)self);
		return self;
	}

	internal unsafe static IAxWinAmbientDispatch* ConstructAmbientDispatch(IAxWinAmbientDispatch* self)
	{
		Module1.ConstructDispatch((IDispatch*)self);
		return self;
	}

	internal unsafe static IDispatch* ConstructDispatch(IDispatch* self)
	{
		Module1.dhp((IUnknown*)self);
		return self;
	}

	/// <summary>
	/// Each DestroyHolderN passes self, re-typed, to one teardown routine. Some go via another
	/// holder: 15 reaches ecl through DestroyHolder20, 16 reaches edf through 11, 17 reaches ecv
	/// through 13, and 19 reaches ebq through 21.
	/// </summary>
	internal unsafe static void DestroyHolder1(ATL.ha* self)
	{
		Module1.efk((ATL.nj*)self);
	}

	internal unsafe static void DestroyHolder2(ATL.hb* self)
	{
		Module1.efc((ATL.nh*)self);
	}

	internal unsafe static void DestroyHolder3(ATL.hc* self)
	{
		Module1.eew((ATL.nf*)self);
	}

	internal unsafe static void DestroyHolder4(ATL.hd* self)
	{
		Module1.eeq((ATL.nd*)self);
	}

	internal unsafe static void DestroyHolder5(ATL.he* self)
	{
		Module1.eei((ATL.nb*)self);
	}

	internal unsafe static void DestroyHolder6(ATL.hf* self)
	{
		Module1.eec((ATL.mz*)self);
	}

	internal unsafe static void DestroyHolder7(ATL.hg* self)
	{
		Module1.edx((ATL.my*)self);
	}

	internal unsafe static void DestroyHolder8(ATL.hh* self)
	{
		Module1.edr((ATL.mw*)self);
	}

	internal unsafe static void DestroyHolder9(ATL.hi* self)
	{
		Module1.dny((ATL.gt*)self);
	}

	internal unsafe static void DestroyHolder10(ATL.hj* self)
	{
		Module1.edk((ATL.mu*)self);
	}

	internal unsafe static void DestroyHolder11(ATL.hk* self)
	{
		Module1.edf((ATL.ms*)self);
	}

	internal unsafe static void DestroyHolder12(ATL.hl* self)
	{
		Module1.ecz((ATL.mr*)self);
	}

	internal unsafe static void DestroyHolder13(ATL.hm* self)
	{
		Module1.ecv((ATL.mp*)self);
	}

	internal unsafe static void DestroyHolder14(ATL.hn* self)
	{
		Module1.ecq((ATL.mn*)self);
	}

	internal unsafe static void DestroyHolder15(ATL.ho* self)
	{
		Module1.DestroyHolder20((ATL.hu*)self);
	}

	internal unsafe static void DestroyHolder16(ATL.hp* self)
	{
		Module1.DestroyHolder11((ATL.hk*)self);
	}

	internal unsafe static void DestroyHolder17(ATL.hq* self)
	{
		Module1.DestroyHolder13((ATL.hm*)self);
	}

	internal unsafe static void DestroyHolder18(ATL.hs* self)
	{
		Module1.dfn((ATL.ev*)self);
	}

	internal unsafe static void DestroyHolder19(ATL.ht* self)
	{
		Module1.DestroyHolder21((ATL.hv*)self);
	}

	internal unsafe static void DestroyHolder20(ATL.hu* self)
	{
		Module1.ecl((ATL.ml*)self);
	}

	internal unsafe static void DestroyHolder21(ATL.hv* self)
	{
		Module1.ebq((ATL.mf*)self);
	}

	/// <summary>
	/// Pass-through to the Win32 FindResourceW, which returns null when the resource is not found.
	/// </summary>
	internal unsafe static HRSRC__* FindResourceWrapper(HINSTANCE__* hModule, char* lpName, char* lpType)
	{
		HRSRC__* result = Module1.FindResourceW(hModule, lpName, lpType);
		return result;
	}

	internal static int GetInvalidIndex()
	{
		int result = -1;
		return result;
	}

	/// <summary>
	/// True only when nRet is neither 0 nor -1. For example, 5 and -2 are valid; 0 and -1 are not.
	/// </summary>
	internal static bool IsValidResult(int nRet)
	{
		int valid;
		if (nRet != 0 && nRet != -1)
			valid = 1;
		else
			valid = 0;
		bool result = valid != 0;
		return result;
	}

	internal unsafe static void DestroyModuleHolder(ATL.hw* self)
	{
		Module1.ebi((ATL.mb*)self);
	}

	/// <summary>
	/// Asks the window for its host by sending the message held in bpn with zero parameters and
	/// storing the reply in *pp. A null pp returns E_POINTER without sending anything. A zero reply
	/// returns E_FAIL, and any other reply returns S_OK.
	/// </summary>
	internal unsafe static int AtlAxGetHost(HWND__* hWnd, IUnknown** pp)
	{
		int result;
		if (pp == null)
			result = -2147467261;
		else
		{
			*(int*)pp = Module1.SendMessage(hWnd, Module1.bpn, 0U, 0);
			int hr;
			if (*(int*)pp != 0)
				hr = 0;
			else
				hr = -2147467259;
			result = hr;
		}
		return result;
	}

	internal unsafe static int GetClassInfoWrapper(HINSTANCE__* hinst, char* lpszClass, tagWNDCLASSEXW* lpwcx)
	{
		int result = Module1.GetClassInfoExW(hinst, lpszClass, lpwcx);
		return result;
	}

	internal unsafe static HICON__* LoadCursorWrapper(HINSTANCE__* hInstance, char* lpCursorName)
	{
		HICON__* result = Module1.LoadCursorW(hInstance, lpCursorName);
		return result;
	}

	/// <summary>
	/// Returns the value dvl produces for the module record and class description unchanged.
	/// </summary>
	internal unsafe static ushort RegisterClassWrapper(ATL._ATL_WIN_MODULE70* pWinModule, tagWNDCLASSEXW* lpwcx)
	{
		ushort result = Module1.dvl(pWinModule, lpwcx);
		return result;
	}

	/// <summary>
	/// Converts a size from HIMETRIC units (0.01 mm, 2540 per inch) to pixels using the screen's
	/// logical DPI.
	/// </summary>
	internal unsafe static void HiMetricToPixel(tagSIZE* lpSizeInHiMetric, tagSIZE* lpSizeInPix)
	{
		int hiMetricValid;
		if (lpSizeInHiMetric != null)
			hiMetricValid = 1;
		else
			hiMetricValid = 0;
		HDC__* dc;
		int pixelsPerInchY, pixelsPerInchX, pixValid;
		int hiMetricCheck = hiMetricValid;
		// Each null pointer is reported to dcr with E_POINTER before the conversion is attempted.
		if (hiMetricCheck == 0)
			Module1.dcr(-2147467261);
		int pixNonNull;
		if (lpSizeInPix != null)
			pixNonNull = 1;
		else
			pixNonNull = 0;
		pixValid = pixNonNull;
		if (pixValid == 0)
			Module1.dcr(-2147467261);
		// GetDC(0) gets the screen DC, and 88 and 90 are LOGPIXELSX and LOGPIXELSY. The DC is
		// released before the arithmetic because only the two DPI values are needed.
		dc = Module1.GetDC(0);
		pixelsPerInchX = Module1.GetDeviceCaps(dc, 88);
		pixelsPerInchY = Module1.GetDeviceCaps(dc, 90);
		// MulDiv multiplies in 64 bits before dividing and rounds the result. At 96 DPI, 2540
		// HIMETRIC gives 96 pixels, and 1000 gives 96 * 1000 / 2540 = 37.8, rounded to 38. cx sits
		// at offset 0 and cy at offset 4.
		Module1.ReleaseDC(0, dc);
		*(int*)lpSizeInPix = Module1.MulDiv(pixelsPerInchX, *(int*)lpSizeInHiMetric, 2540);
		*(int*)((nint)lpSizeInPix + 4) = Module1.MulDiv(pixelsPerInchY, *(int*)((nint)lpSizeInHiMetric + 4), 2540);
	}

	/// <summary>
	/// Inverse of HiMetricToPixel, with the same null reporting and DPI lookup.
	/// </summary>
	internal unsafe static void PixelToHiMetric(tagSIZE* lpSizeInPix, tagSIZE* lpSizeInHiMetric)
	{
		int pixValid;
		if (lpSizeInPix != null)
			pixValid = 1;
		else
			pixValid = 0;
		HDC__* dc;
		int pixelsPerInchY, pixelsPerInchX, hiMetricValid;
		int pixCheck = pixValid;
		if (pixCheck == 0)
			Module1.dcr(-2147467261);
		int hiMetricNonNull;
		if (lpSizeInHiMetric != null)
			hiMetricNonNull = 1;
		else
			hiMetricNonNull = 0;
		hiMetricValid = hiMetricNonNull;
		if (hiMetricValid == 0)
			Module1.dcr(-2147467261);
		dc = Module1.GetDC(0);
		pixelsPerInchX = Module1.GetDeviceCaps(dc, 88);
		pixelsPerInchY = Module1.GetDeviceCaps(dc, 90);
		// At 96 DPI, 96 pixels give 2540 HIMETRIC, and 50 pixels give 127000 / 96 = 1322.9,
		// rounded to 1323.
		Module1.ReleaseDC(0, dc);
		*(int*)lpSizeInHiMetric = Module1.MulDiv(2540, *(int*)lpSizeInPix, pixelsPerInchX);
		*(int*)((nint)lpSizeInHiMetric + 4) = Module1.MulDiv(2540, *(int*)((nint)lpSizeInPix + 4), pixelsPerInchY);
	}

	/// <summary>
	/// Only negative HRESULTs, the failure codes, go to _com_issue_error. S_OK (0) and S_FALSE (1)
	/// pass through.
	/// </summary>
	internal static void CheckHResult(int hr)
	{
		if (hr < 0)
			Module1._com_issue_error(hr);
	}

	/// <summary>
	/// Copies the 32-bit handle word from source so both objects refer to the same data. BstrAddRef
	/// then calls dvs on it for the second holder.
	/// </summary>
	internal unsafe static _bstr_t* BstrCopyConstruct(_bstr_t* self, _bstr_t* source)
	{
		*(int*)self = *(int*)source;
		Module1.BstrAddRef(self);
		return self;
	}

	internal unsafe static void BstrAddRef(_bstr_t* self)
	{
		// A zero handle is skipped, so copying an empty string calls nothing.
		if (*(int*)self != 0)
			Module1.dvs(*(int*)self);
	}

	internal unsafe static _variant_t* VariantCopyConstruct(_variant_t* self, _variant_t* varSrc)
	{
		// VariantInit must come first because VariantCopy clears its destination before copying.
		// An uninitialised destination would be cleared as if it held data. A failed copy is
		// raised through CheckHResult.
		Module1.VariantInit((tagVARIANT*)self);
		Module1.CheckHResult(Module1.VariantCopy((tagVARIANT*)self, (tagVARIANT*)varSrc));
		return self;
	}

	internal unsafe static char* PathFindExtensionWrapper(char* pszPath)
	{
		char* result = Module1.PathFindExtensionW(pszPath);
		return result;
	}

	internal unsafe static void PathRemoveExtensionWrapper(char* pszPath)
	{
		Module1.PathRemoveExtensionW(pszPath);
	}

	/// <summary>
	/// 4099 is LVM_SETIMAGELIST, sent to the window handle read from offset 32 of the control
	/// object. The previous list's handle that comes back is passed through gwv.
	/// </summary>
	internal unsafe static CImageList* ListSetImageList(CListCtrl* self, CImageList* pImageList, int nImageList)
	{
		CImageList* result = Module1.gwv(Module1.SendMessage(*(int*)((nint)self + 32), 4099U, (uint)nImageList, Module1.diu(pImageList)));
		return result;
	}

	/// <summary>
	/// 4100 is LVM_GETITEMCOUNT.
	/// </summary>
	internal unsafe static int ListGetItemCount(CListCtrl* self)
	{
		int result = Module1.SendMessage(*(int*)((nint)self + 32), 4100U, 0U, 0);
		return result;
	}

	/// <summary>
	/// Mask 4 is LVIF_PARAM, so only the item's lParam is set to dwData. The other fields passed to
	/// gwm are zero.
	/// </summary>
	internal unsafe static int ListSetItemData(CListCtrl* self, int nItem, uint dwData)
	{
		int result = Module1.gwm(self, nItem, 0, 4U, 0, 0, 0U, 0U, (int)dwData);
		return result;
	}

	/// <summary>
	/// Mask 3 is LVIF_TEXT | LVIF_IMAGE, supplying the label and the image index.
	/// </summary>
	internal unsafe static int ListInsertItem(CListCtrl* self, int nItem, char* lpszItem, int nImage)
	{
		int result = Module1.dwe(self, 3U, nItem, lpszItem, 0U, 0U, nImage, 0);
		return result;
	}

	/// <summary>
	/// 4105 is LVM_DELETEALLITEMS.
	/// </summary>
	internal unsafe static int ListDeleteAllItems(CListCtrl* self)
	{
		int result = Module1.SendMessage(*(int*)((nint)self + 32), 4105U, 0U, 0);
		return result;
	}

	/// <summary>
	/// 4108 is LVM_GETNEXTITEM. nFlags is trimmed to its low 16 bits to form the lParam. The
	/// message returns -1 when no further item matches.
	/// </summary>
	internal unsafe static int ListGetNextItem(CListCtrl* self, int nItem, int nFlags)
	{
		int result = Module1.SendMessage(*(int*)((nint)self + 32), 4108U, (uint)nItem, (ushort)(nFlags & 65535));
		return result;
	}

	/// <summary>
	/// Searches from -1, the start of the list, with flag 2 (LVNI_SELECTED) and adds one. "No
	/// selection" (-1) thus becomes a null position, and index 0 becomes position 1.
	/// </summary>
	internal unsafe static __POSITION* ListGetFirstSelectedItemPosition(CListCtrl* self)
	{
		__POSITION* result = (__POSITION*)(Module1.ListGetNextItem(self, -1, 2) + 1);
		return result;
	}

	/// <summary>
	/// Decodes the position to an index (pos - 1), advances pos to the next selected index plus
	/// one, and returns the decoded index. With items 2 and 5 selected, the first position is 3.
	/// This call returns 2 and sets pos to 6; the next returns 5 and sets pos to -1 + 1 = 0, which
	/// ends the loop.
	/// </summary>
	internal unsafe static int ListGetNextSelectedItem(CListCtrl* self, __POSITION** pos)
	{
		uint item = (uint)(*(int*)pos - 1);
		*(int*)pos = Module1.ListGetNextItem(self, (int)item, 2) + 1;
		int result = (int)item;
		return result;
	}

	/// <summary>
	/// 4179 is LVM_FINDITEMW. The search begins after nStart, where -1 means from the beginning,
	/// and returns the found index or -1.
	/// </summary>
	internal unsafe static int ListFindItem(CListCtrl* self, tagLVFINDINFOW* pFindInfo, int nStart)
	{
		int result = Module1.SendMessage(*(int*)((nint)self + 32), 4179U, (uint)nStart, pFindInfo);
		return result;
	}

	/// <summary>
	/// 4146 is LVM_GETSELECTEDCOUNT.
	/// </summary>
	internal unsafe static uint ListGetSelectedCount(CListCtrl* self)
	{
		uint result = (uint)Module1.SendMessage(*(int*)((nint)self + 32), 4146U, 0U, 0);
		return result;
	}

	/// <summary>
	/// Mask 35 is TVIF_TEXT | TVIF_IMAGE | TVIF_SELECTEDIMAGE (1 + 2 + 32).
	/// </summary>
	internal unsafe static _TREEITEM* TreeInsertItem(CTreeCtrl* self, char* lpszItem, int nImage, int nSelectedImage, _TREEITEM* hParent, _TREEITEM* hInsertAfter)
	{
		_TREEITEM* result = Module1.dwn(self, 35U, lpszItem, nImage, nSelectedImage, 0U, 0U, 0, hParent, hInsertAfter);
		return result;
	}

	/// <summary>
	/// 4361 is TVM_SETIMAGELIST; apart from that it works like ListSetImageList.
	/// </summary>
	internal unsafe static CImageList* TreeSetImageList(CTreeCtrl* self, CImageList* pImageList, int nImageList)
	{
		CImageList* result = Module1.gwv(Module1.SendMessage(*(int*)((nint)self + 32), 4361U, (uint)nImageList, Module1.diu(pImageList)));
		return result;
	}

	/// <summary>
	/// 4362 is TVM_GETNEXTITEM. Code 4 is TVGN_CHILD, giving the first child or null.
	/// </summary>
	internal unsafe static _TREEITEM* TreeGetChildItem(CTreeCtrl* self, _TREEITEM* hItem)
	{
		_TREEITEM* result = Module1.SendMessage(*(int*)((nint)self + 32), 4362U, 4U, hItem);
		return result;
	}

	/// <summary>
	/// Code 3 is TVGN_PARENT. A root item yields null, which BrowseDialog_GetFileList uses to
	/// reject roots.
	/// </summary>
	internal unsafe static _TREEITEM* TreeGetParentItem(CTreeCtrl* self, _TREEITEM* hItem)
	{
		_TREEITEM* result = Module1.SendMessage(*(int*)((nint)self + 32), 4362U, 3U, hItem);
		return result;
	}

	/// <summary>
	/// Code 9 is TVGN_CARET: the selected item, or null when nothing is selected.
	/// </summary>
	internal unsafe static _TREEITEM* TreeGetSelectedItem(CTreeCtrl* self)
	{
		_TREEITEM* result = Module1.SendMessage(*(int*)((nint)self + 32), 4362U, 9U, 0);
		return result;
	}

	/// <summary>
	/// 4363 is TVM_SELECTITEM with TVGN_CARET.
	/// </summary>
	internal unsafe static int TreeSelectItem(CTreeCtrl* self, _TREEITEM* hItem)
	{
		int result = Module1.SendMessage(*(int*)((nint)self + 32), 4363U, 9U, hItem);
		return result;
	}

	/// <summary>
	/// Mask 4 is TVIF_PARAM, so only the item's lParam is replaced by dwData.
	/// </summary>
	internal unsafe static int TreeSetItemData(CTreeCtrl* self, _TREEITEM* hItem, uint dwData)
	{
		int result = Module1.gxz(self, hItem, 4U, 0, 0, 0, 0U, 0U, (int)dwData);
		return result;
	}

	/// <summary>
	/// 1027 is CBEM_GETIMAGELIST (WM_USER + 3).
	/// </summary>
	internal unsafe static CImageList* ComboExGetImageList(CComboBoxEx* self)
	{
		CImageList* result = Module1.gwv(Module1.SendMessage(*(int*)((nint)self + 32), 1027U, 0U, 0));
		return result;
	}

	internal unsafe static void DestroyStringHolder(ATL.ir* self)
	{
		Module1.gvs((ATL.fa*)self);
	}

	/// <summary>
	/// Exception teardown chains end in dxa on the std.exception base. bad_array_new_length goes
	/// through bad_alloc, and range_error and ios_base.failure go through runtime_error further
	/// down.
	/// </summary>
	internal unsafe static void DestroyBadAlloc(std.bad_alloc* self)
	{
		Module1.dxa((std.exception*)self);
	}

	internal unsafe static void DestroyBadArrayNewLength(std.bad_array_new_length* self)
	{
		Module1.DestroyBadAlloc((std.bad_alloc*)self);
	}

	internal unsafe static void DestroyExceptionPtr(std.exception_ptr* self)
	{
		Module1.__ExceptionPtrDestroy((void*)self);
	}

	internal unsafe static std.exception_ptr* CopyExceptionPtr(std.exception_ptr* self, std.exception_ptr* _Rhs)
	{
		Module1.__ExceptionPtrCopy((void*)self, (void*)_Rhs);
		return self;
	}

	internal unsafe static void DestroyBadCast(std.bad_cast* self)
	{
		Module1.dxa((std.exception*)self);
	}

	internal static int GetMaxSize()
	{
		int result = 2147483647 /*0x7FFFFFFF*/;
		return result;
	}

	internal unsafe static void* AllocateBytes(uint _Bytes)
	{
		void* result = Module1.@new(_Bytes);
		return result;
	}

	/// <summary>
	/// The byte count grows by 35, and the word just before the aligned pointer is read as the
	/// original block address. The distance between the two must be 4 to 35 bytes, or
	/// _invalid_parameter_noinfo_noreturn is called. *_Ptr is then replaced with the original
	/// address. Example: an original of 0x1000 and an aligned pointer of 0x1020 give an offset of
	/// 32, which passes.
	/// </summary>
	internal unsafe static void AdjustManuallyAlignedPointer(void** _Ptr, uint* _Bytes)
	{
		*(int*)_Bytes = *(int*)_Bytes + 35;
		uint offset, original;
		uint* aligned = (uint*)*(int*)_Ptr;
		original = (uint)(*(int*)((nint)aligned + unchecked(4 * -1)));
		offset = (uint)(*(int*)_Ptr) - original;
		if (offset >= 4U && offset <= 35U)
		{
		}
		else
			Module1._invalid_parameter_noinfo_noreturn();
		*(int*)_Ptr = (int)original;
	}

	/// <summary>
	/// The _Container_base0 operations and the fake proxy have nothing to track, so their bodies
	/// are empty and ConstructFakeProxy returns self untouched.
	/// </summary>
	internal unsafe static void ConstructContainerBase(std._Container_base0* self)
	{
	}

	internal unsafe static void SwapContainerBase(std._Container_base0* self, std._Container_base0* other)
	{
	}

	internal unsafe static void AllocContainerProxy(std._Container_base0* self, std._Fake_allocator* allocator)
	{
	}

	/// <summary>
	/// Both words are zeroed first so that dxw starts from an empty iterator, and then dxw is
	/// called with _Right.
	/// </summary>
	internal unsafe static std._Iterator_base12* CopyConstructIterator(std._Iterator_base12* self, std._Iterator_base12* _Right)
	{
		*(int*)self = 0;
		*(int*)((nint)self + 4) = 0;
		Module1.dxw(self, _Right);
		return self;
	}

	/// <summary>
	/// Stores the first word of _Parent in self, or zero when _Parent is null.
	/// </summary>
	internal unsafe static void AdoptIterator(std._Iterator_base12* self, std._Container_base12* _Parent)
	{
		if (_Parent != null)
			*(int*)self = *(int*)_Parent;
		else
			*(int*)self = 0;
	}

	internal unsafe static std._Fake_proxy_ptr_impl* ConstructFakeProxy(std._Fake_proxy_ptr_impl* self, std._Fake_allocator* allocator, std._Container_base0* container)
	{
		return self;
	}

	internal unsafe static void DestroyFakeProxy(std._Fake_proxy_ptr_impl* self)
	{
	}

	internal unsafe static void DestroyBadWeakPtr(std.bad_weak_ptr* self)
	{
		Module1.dxa((std.exception*)self);
	}

	/// <summary>
	/// The index comes from dye, and -1 means no item, so nothing is sent. Otherwise diy delivers
	/// message bej to the window djc returns, with the index as wParam and 0 as lParam. *pResult is
	/// set to 0 in both cases.
	/// </summary>
	internal unsafe static void ListCtrlEx_OnDoubleClick(ListCtrlEx* self, tagNMHDR* header, int* pResult)
	{
		int item = Module1.dye(self);
		if (item != -1)
			Module1.diy(Module1.djc((CWnd*)self), Module1.bej, (uint)item, 0);
		*pResult = 0;
	}

	internal unsafe static uint ListCtrlEx_OnGetDlgCode(ListCtrlEx* self)
	{
		uint code = Module1.djf((CWnd*)self);
		// The word at offset 8 of the structure gxg returns is compared with 13, the Enter key
		// code. On a match, bit 4 (DLGC_WANTMESSAGE) is added so that Enter reaches
		// ListCtrlEx_OnKeyDown instead of the dialog.
		if (*(int*)((nint)Module1.gxg() + 8) == 13)
			code = code | 4U;
		uint result = code;
		return result;
	}

	internal unsafe static void ListCtrlEx_OnKeyDown(ListCtrlEx* self, uint nChar, uint nRepCnt, uint nFlags)
	{
		// Enter sends the same notification as a double-click, so keyboard and mouse activation
		// reach the parent the same way. Every other key goes on to djd.
		if (nChar == 13U)
		{
			int item = Module1.dye(self);
			if (item != -1)
				Module1.diy(Module1.djc((CWnd*)self), Module1.bej, (uint)item, 0);
		}
		else
			Module1.djd((CWnd*)self, nChar, nRepCnt, nFlags);
	}

	internal unsafe static AFX_MSGMAP* ListCtrlEx_GetMessageMap(ListCtrlEx* self)
	{
		AFX_MSGMAP* result = Module1.dyl();
		return result;
	}

	internal unsafe static void FileNameEdit_SetText(FileNameEdit* self, ATL.fa* text)
	{
		Module1.gxn((CWnd*)self, Module1.gvz((ATL.pm*)text));
	}

	/// <summary>
	/// Tests bit 0x800 (2048), ES_READONLY, in the value gxh returns. The other bits do not affect
	/// the answer.
	/// </summary>
	internal unsafe static bool FileNameEdit_IsReadOnly(FileNameEdit* self)
	{
		int readOnly;
		if ((Module1.gxh((CWnd*)self) & 2048U) == 2048U)
			readOnly = 1;
		else
			readOnly = 0;
		bool result = readOnly != 0;
		return result;
	}

	internal unsafe static int FileNameEdit_PreTranslateMessage(FileNameEdit* self, tagMSG* pMsg)
	{
		int result;
		// Consumes the message (returns 1) only for WM_KEYDOWN (256 at offset 4) of Enter (13 at
		// offset 8), on a writable control, when dyq returns true. && short-circuits, so dyq runs
		// only after the other tests pass. Every other message goes to gxr.
		if (*(int*)((nint)pMsg + 4) == 256 && *(int*)((nint)pMsg + 8) == 13 && !Module1.FileNameEdit_IsReadOnly(self) && Module1.dyq(self))
			result = 1;
		else
			result = Module1.gxr((CWnd*)self, pMsg);
		return result;
	}

	internal unsafe static void FileNameEdit_OnMouseClick(FileNameEdit* self, uint nFlags, CPoint point)
	{
		// When djb returns anything other than this control, gxq is called, then djs with 0 and
		// -1, the edit-control range that covers all the text. Otherwise the click is passed on to
		// dje.
		if ((nint)Module1.djb() != (nint)self)
		{
			Module1.gxq((CWnd*)self);
			Module1.djs((CEdit*)self, 0, -1, 0);
		}
		else
			Module1.dje((CWnd*)self, nFlags, point);
	}

	/// <summary>
	/// "*" becomes ".*", "?" becomes ".", and all other text is escaped with Regex.Escape between ^
	/// and $ anchors. Example: "*.t?t" splits into "*", ".t", "?", "t" and gives "^.*\.t.t$". An
	/// empty pattern gives "^$", and a null pattern throws at IndexOfAny.
	/// </summary>
	internal static string WildcardToRegex(string pattern)
	{
		int start;
		System.Text.StringBuilder builder;
		int index;
		System.Collections.Generic.List<string> parts = null;
		string part;
		char[] wildcards = null;
		builder = null;
		part = null;

		// Create a list of parts from the pattern
		parts = new System.Collections.Generic.List<string>();
		wildcards = new char[2];
		wildcards[0] = '*';
		wildcards[1] = '?';
		start = 0;
		index = 0;
		while (true)
		{
			// Each pass adds the literal run before the next wildcard, if there is one, then the
			// wildcard itself. So "**" yields two "*" parts and thus ".*.*".
			index = pattern.IndexOfAny(wildcards, start);
			if (index == -1)
				break;
			if (index > start)
				parts.Add(pattern.Substring(start, index - start));
			parts.Add(pattern.Substring(index, 1));
			start = index + 1;
		}
		// Adds the trailing text after the last wildcard, or the whole pattern when it has no
		// wildcard.
		if (start < pattern.Length)
			parts.Add(pattern.Substring(start));

		// Process the list to create the regex expression
		builder = new System.Text.StringBuilder();
		builder.Append("^"); // Match the start of the string


		System.Collections.Generic.List<string>.Enumerator enumerator = parts.GetEnumerator();
		while (enumerator.MoveNext())
		{
			part = enumerator.Current;
			if (part == "*")
				builder.Append(".*"); // Any character zero or more times.
			else if (part == "?")
				builder.Append("."); // Any single character, once.
			else
				builder.Append(System.Text.RegularExpressions.Regex.Escape(part));
		}

		builder.Append("$"); // Match the end of the string
		string regex = builder.ToString();
		return regex;
	}

	internal unsafe static AFX_MSGMAP* FileNameEdit_GetMessageMap(FileNameEdit* self)
	{
		AFX_MSGMAP* result = Module1.dyv();
		return result;
	}

	/// <summary>
	/// Returns the address of the member at offset 52 inside the dialog, not a copy, so the pointer
	/// is only usable while the dialog object exists.
	/// </summary>
	internal unsafe static ATL.fa* NewNoteDialog_GetText(NewNoteDialog* self)
	{
		ATL.fa* result = (ATL.fa*)((nint)self + 52);
		return result;
	}

	internal unsafe static void DestroyRuntimeError(std.runtime_error* self)
	{
		Module1.dxa((std.exception*)self);
	}

	internal unsafe static void DestroyRangeError(std.range_error* self)
	{
		Module1.DestroyRuntimeError((std.runtime_error*)self);
	}

	internal unsafe static void DestroySystemErrorBase(std._System_error* self)
	{
		Module1.DestroyRuntimeError((std.runtime_error*)self);
	}

	internal unsafe static void DestroySystemError(std.system_error* self)
	{
		Module1.DestroySystemErrorBase((std._System_error*)self);
	}

	internal unsafe static void DestroyIosFailure(std.ios_base.failure* self)
	{
		Module1.DestroySystemError((std.system_error*)self);
	}

	internal unsafe static void DestroyDialogImpl(ATL.ju* self)
	{
		Module1.egp((ATL.nt*)self);
	}

	internal unsafe static void ListCtrlEx_Destroy(ListCtrlEx* self)
	{
		Module1.gwq((CListCtrl*)self);
	}

	internal unsafe static void FileNameEdit_Destroy(FileNameEdit* self)
	{
		Module1.gwx((CEdit*)self);
	}

	/// <summary>
	/// Passes the command ID to eax with the dialog. 0 is returned whatever eax does, and bHandled
	/// is not written.
	/// </summary>
	internal unsafe static int BrowseDialog_OnCloseCommand(BrowseDialog* self, ushort wNotifyCode, ushort wID, HWND__* hWndCtl, int* bHandled)
	{
		Module1.eax((ATL.ju*)self, wID);
		int result = 0;
		return result;
	}

	internal unsafe static int BrowseDialog_GetFileList(BrowseDialog* self, CStringList* fileNameList, CStringList* guidList, string regexPattern, string filterExt)
	{
		int result;
		// The tree control pointer is read from offset 168 of the dialog.
		_TREEITEM* selected = Module1.TreeGetSelectedItem((CTreeCtrl*)*(int*)((nint)self + 168));
		// Returns -1 when nothing is selected or when the selection is a root item with no parent.
		// Only child items reach fvr.
		if (selected == null)
			result = -1;
		else if (Module1.TreeGetParentItem((CTreeCtrl*)*(int*)((nint)self + 168), selected) == null)
			result = -1;
		else
		{
			// The value gxy returns for the selected item goes to fvr, together with the word at
			// offset 44, both output lists and both filter strings. fvr's result is returned as it
			// is.
			uint itemData = Module1.gxy(*(int*)((nint)self + 168), selected);
			result = Module1.fvr(*(int*)((nint)self + 44), itemData, fileNameList, guidList, regexPattern, filterExt);
		}
		return result;
	}
}
